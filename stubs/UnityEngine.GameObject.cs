// Stand-in for UnityEngine.GameObject, Component and Behaviour: components, activation, lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, keepOnLoad;
        Transform ownTransform;

        public GameObject(string name) : this(name, false) {
            Engine.Enter(this);
        }

        internal GameObject(string name, bool unused) {
            this.name = name;
            ownTransform = (Transform)Attach(new Transform());
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component {
            if (typeof(T) == typeof(RectTransform)) return (T)(Component)UseRectTransform();
            T c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            Engine.Sync(this, c as Behaviour);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            Walk(false).SelectMany(go => go.components.OfType<T>()).ToArray();

        internal Component Attach(Component c) {
            c.owner = this;
            components.Add(c);
            return c;
        }

        /// <summary>Self and descendants, depth first; inactive subtrees left out unless asked for.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive) {
            if (!includeInactive && !activeSelf) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray()) {
                foreach (GameObject go in child.gameObject.Walk(includeInactive)) yield return go;
            }
        }

        internal RectTransform UseRectTransform() {
            if (ownTransform is RectTransform rt) return rt;
            rt = new RectTransform();
            rt.CopyLocal(ownTransform);
            rt.owner = this;
            rt.parentTransform = ownTransform.parentTransform;
            rt.children.AddRange(ownTransform.children);
            foreach (Transform child in rt.children) child.parentTransform = rt;
            if (rt.parentTransform != null) {
                List<Transform> siblings = rt.parentTransform.children;
                siblings[siblings.IndexOf(ownTransform)] = rt;
            }
            components[components.IndexOf(ownTransform)] = rt;
            ownTransform.destroyed = true;
            ownTransform = rt;
            return rt;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        /// <summary>
        /// Climbs to the root without looking at activation, so it can return a component on an
        /// inactive object, which Unity's GetComponentInParent skips unless told to include
        /// inactive ones.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent) {
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool awoken, enableSent, started;

        public bool enabled {
            get => isEnabled;
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.Sync(gameObject, this);
            }
        }

        public bool isActiveAndEnabled => isEnabled && owner.inScene && owner.activeInHierarchy;
    }
}
