// Stand-in for the Unity player loop: the scene's root objects, the lifecycle messages (Awake, OnEnable,
// Start, FixedUpdate, Update, OnDisable, OnDestroy), pending Invokes, coroutines and end-of-frame destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Pending
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due, rate;
            internal bool cancelled;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int fixedSteps, busy;
        internal static string sceneToLoad;

        internal static void Reset() {
            foreach (GameObject root in roots.ToArray()) {
                foreach (GameObject go in root.Walk(true)) {
                    go.destroyed = true;
                    go.components.ForEach(c => c.destroyed = true);
                }
            }
            roots.Clear();
            live.Clear();
            invokes.Clear();
            coroutines.Clear();
            doomed.Clear();
            fixedSteps = busy = 0;
            sceneToLoad = null;
            Physics.contacts.Clear();
        }

        /// <summary>Puts built hierarchies into the scene: all of them are found before the first Awake runs.</summary>
        internal static void Enter(params GameObject[] gos) {
            foreach (GameObject go in gos) {
                foreach (GameObject g in go.Walk(true)) g.inScene = true;
                if (go.transform.parent == null && !roots.Contains(go)) roots.Add(go);
            }
            foreach (GameObject go in gos) Sync(go);
        }

        /// <summary>Brings the behaviours of a hierarchy (or the one given) in line with its active state.</summary>
        internal static void Sync(GameObject go, Behaviour only = null) {
            if (!go.inScene || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) {
                if (c is Behaviour b && (only == null || b == only)) Refresh(b);
            }
            if (only != null) return;
            foreach (Transform child in go.transform.children.ToArray()) Sync(child.gameObject);
        }

        static void Refresh(Behaviour b) {
            GameObject go = b.gameObject;
            if (b.destroyed || go.destroyed) return;
            if (!b.awoken && go.activeInHierarchy) {
                b.awoken = true;
                if (b is MonoBehaviour m) {
                    live.Add(m);
                    Send(m, "Awake");
                }
            }
            bool active = !b.destroyed && go.activeInHierarchy;
            if (active && b.isEnabled && !b.enableSent) {
                b.enableSent = true;
                Send(b, "OnEnable");
            } else if (!(active && b.isEnabled) && b.enableSent) {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
            if (!active) coroutines.FindAll(c => c.owner == (object)b).ForEach(c => c.Stop());
        }

        /// <summary>Outside a frame or a host call (a test's or the example's direct call) the object goes at once.</summary>
        internal static void Destroy(Object obj, bool now) {
            if (Object.IsNull(obj)) return;
            if (now || busy == 0) Kill(obj);
            else if (!doomed.Contains(obj)) doomed.Add(obj);
        }

        static void Kill(Object obj) {
            if (Object.IsNull(obj)) return;
            GameObject root = obj as GameObject;
            List<Component> comps = root != null
                ? root.Walk(true).SelectMany(g => g.components).ToList()
                : new List<Component> { (Component)obj };
            foreach (Behaviour b in comps.OfType<Behaviour>().Where(b => b.enableSent)) {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
            foreach (Behaviour b in comps.OfType<Behaviour>().Where(b => b.awoken)) Send(b, "OnDestroy");
            if (root != null) {
                if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
                roots.Remove(root);
                foreach (GameObject g in root.Walk(true)) g.destroyed = true;
            } else {
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
            foreach (Component c in comps) {
                c.destroyed = true;
                if (c is MonoBehaviour m) {
                    live.Remove(m);
                    invokes.RemoveAll(p => p.owner == (object)m);
                    coroutines.FindAll(co => co.owner == (object)m).ForEach(co => co.Stop());
                }
            }
        }

        /// <summary>Runs a host entry point as part of a frame: destroys and scene loads happen when it ends.</summary>
        internal static void Call(Action action) {
            busy++;
            try {
                action();
            } finally {
                if (--busy == 0) Flush();
            }
        }

        static void Flush() {
            while (doomed.Count > 0) {
                Object[] list = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in list) Kill(o);
            }
            // Unity loads a scene requested with LoadScene in the next frame; here it loads as
            // soon as the outermost call ends, after that call's pending destroys.
            if (sceneToLoad != null) {
                string name = sceneToLoad;
                sceneToLoad = null;
                SceneManagement.SceneManager.Load(name);
            }
        }

        internal static void Frame(float dt) {
            Call(() => {
                Time.Advance(dt);
                for (bool any = true; any;) {
                    any = false;
                    foreach (MonoBehaviour m in live.ToArray()) {
                        if (m.enableSent && !m.started && !m.destroyed) {
                            m.started = any = true;
                            Send(m, "Start");
                        }
                    }
                }
                // Every due fixed step runs, however long the frame was, whereas Unity caps this
                // catch-up through Time.maximumDeltaTime, which has no counterpart here.
                while (Time.timeScale > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
                    Time.fixedTime += Time.fixedDeltaTime;
                    fixedSteps++;
                    Each("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Resume(true);
                }
                Each("Update");
                foreach (Pending p in invokes.ToArray()) {
                    if (p.cancelled || Time.time < p.due) continue;
                    if (p.rate >= 0) p.due += Math.Max(p.rate, 1e-4f);
                    else invokes.Remove(p);
                    MethodInfo m = FindMethod(p.owner.GetType(), p.method, 0);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
                    else Call(p.owner, m, null);
                }
                Resume(false);
            });
        }

        static void Each(string message) {
            foreach (MonoBehaviour m in live.ToArray()) {
                if (m.enableSent && m.started && !m.destroyed) Send(m, message);
            }
        }

        static void Resume(bool fixedPhase) {
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!c.done && c.Ready(fixedPhase)) c.Step();
            }
        }

        /// <summary>Calls a message on one component, if its class (or a base class) declares it.</summary>
        internal static void Send(Component target, string message, object arg = null) {
            if (!(target is MonoBehaviour)) return;
            MethodInfo m = arg == null ? null : FindMethod(target.GetType(), message, 1);
            if (m != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) {
                Call(target, m, new[] { arg });
            } else if ((m = FindMethod(target.GetType(), message, 0)) != null) {
                Call(target, m, null);
            }
        }

        /// <summary>Sends a message to every script on the object, enabled or not.</summary>
        internal static void SendToAll(GameObject go, string message, object arg) {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray()) {
                if (m.awoken && !m.destroyed) Send(m, message, arg);
            }
        }

        static void Call(object target, MethodInfo m, object[] args) {
            try {
                m.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>A method by name with that many parameters, private ones and base classes' included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters) {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return methods[(type, name, parameters)] = found;
        }
    }
}
