// Stand-in for UnityEngine.MonoBehaviour with Invoke and coroutines, and the yield instructions.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() {
            foreach (Engine.Pending p in Engine.invokes.FindAll(p => p.owner == (object)this)) p.cancelled = true;
            Engine.invokes.RemoveAll(p => p.owner == (object)this);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);

        public Coroutine StartCoroutine(string methodName) {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            if (m != null) return StartRoutine((IEnumerator)m.Invoke(this, null), methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        Coroutine StartRoutine(IEnumerator routine, string methodName) {
            if (!owner.inScene || !owner.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, root = routine, methodName = methodName };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName) { Stop(c => c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.root == routine); }
        public void StopAllCoroutines() { Stop(c => true); }

        void Stop(System.Predicate<Coroutine> match) {
            foreach (Coroutine c in Engine.coroutines.FindAll(c => c.owner == (object)this && match(c))) c.Stop();
        }
    }

    /// <summary>A running routine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float due;
        internal int mark;
        internal bool done;

        internal void Stop() {
            done = true;
            Engine.coroutines.Remove(this);
        }

        /// <summary>Whether the thing yielded last is over, for the given phase (fixed step or frame).</summary>
        internal bool Ready(bool fixedPhase) {
            if (wait is WaitForFixedUpdate) return fixedPhase && Engine.fixedSteps > mark;
            if (fixedPhase) return false;
            if (wait is WaitForSeconds) return Time.time >= due;
            if (wait is Coroutine other) return other.done;
            return Time.frameCount > mark;
        }

        internal void Step() {
            while (!done && stack.Count > 0) {
                IEnumerator top = stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (System.Exception e) {
                    Debug.LogException(e);
                    more = false;
                    stack.Clear();
                }
                if (!more) {
                    if (stack.Count > 0) stack.Pop();
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested) {
                    stack.Push(nested);
                    continue;
                }
                mark = wait is WaitForFixedUpdate ? Engine.fixedSteps : Time.frameCount;
                if (wait is WaitForSeconds w) due = Time.time + w.seconds;
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate { }
}
