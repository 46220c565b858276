// Stand-in for UnityEngine.Object: Unity null after Destroy, Instantiate (deep clone), Find, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object x, Object y) {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the hierarchy, so calling this on a child keeps its whole tree;
            // Unity instead warns that DontDestroyOnLoad only works for root objects or their
            // components and leaves the child alone.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object {
            var found = new List<T>();
            foreach (GameObject root in Engine.roots.ToArray()) {
                foreach (GameObject go in root.Walk(false)) {
                    if (go is T g) found.Add(g);
                    found.AddRange(go.components.OfType<T>());
                }
            }
            // Results come back in creation order; Unity promises no order for FindObjectsOfType.
            return found.OrderBy(o => o.id).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object {
            Transform t = SourceOf(original).transform;
            return Place(original, null, t.position, t.rotation, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Place(original, null, position, rotation, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Place(original, parent, default, default, true);

        static GameObject SourceOf(Object original) {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return original as GameObject ?? ((Component)original).gameObject;
        }

        static T Place<T>(T original, Transform parent, Vector3 position, Quaternion rotation, bool keepLocal) where T : Object {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone(SourceOf(original), map);
            clone.name += "(Clone)";
            if (keepLocal) {
                clone.transform.SetParent(parent, false);
            } else {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            Engine.Enter(clone);
            return (T)map[original];
        }

        /// <summary>Copies a hierarchy outside the scene: new components with the serialized state of the old,
        /// references into the hierarchy pointing at the copies.</summary>
        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map) {
            GameObject root = CloneObjects(original, map);
            foreach (var pair in map.ToArray()) {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            return root;
        }

        static GameObject CloneObjects(GameObject from, Dictionary<Object, Object> map) {
            var go = new GameObject(from.name, false) { layer = from.layer, activeSelf = from.activeSelf };
            map[from] = go;
            foreach (Component c in from.components) {
                Component copy = c is Transform ? go.transform : go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Transform t) {
                    if (t is RectTransform) copy = go.UseRectTransform();
                    ((Transform)copy).CopyLocal(t);
                }
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                map[c] = copy;
            }
            foreach (Transform child in from.transform.children) {
                CloneObjects(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            bool own = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // UnityEvent fields get a fresh empty instance or are left as constructed, so
                    // no listeners reach the clone, while Unity copies an event's persistent
                    // listeners.
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) {
                        if (own) f.SetValue(to, Activator.CreateInstance(f.FieldType, true));
                    } else if (own || IsSerialized(f)) {
                        f.SetValue(to, Copy(f.GetValue(from), map));
                    }
                }
            }
        }

        /// <summary>
        /// Attributes play no part here: a private field marked SerializeField is not copied and a
        /// public field marked NonSerialized is, the reverse of what Unity's serializer does.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f) =>
            f.IsPublic && !f.IsInitOnly && Serializable(f.FieldType);

        static bool Serializable(Type t) {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Namespace == "UnityEngine" && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string s: return s;
                case Array a:
                    Array arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Copy(arr.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Copy(item, map));
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly) return value;
            object clone = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (IsSerialized(f)) f.SetValue(clone, Copy(f.GetValue(value), map));
            }
            return clone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute {
        /// <summary>
        /// The text is dropped, whereas Unity's TooltipAttribute keeps it in a public tooltip
        /// field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute {
        public ContextMenu(string itemName) { }
    }
}
