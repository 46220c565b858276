// Stand-in for Unity's prefab and scene files (no Unity counterpart): builds the objects of a view, a plain
// text form of a prefab or scene, outside the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        static Type[] componentTypes;

        /// <summary>The root objects of the view, not yet in the scene.</summary>
        internal static GameObject[] Build(string text, string source) {
            var roots = new List<GameObject>();
            var levels = new List<GameObject>();
            var named = new List<GameObject>();
            var own = new List<GameObject>();
            var sets = new List<(GameObject, string, string, int)>();
            var explicitly = new HashSet<(object, string)>();
            string[] lines = text.Split('\n');
            for (int n = 0; n < lines.Length; n++) {
                string line = lines[n].TrimEnd('\r');
                string body = line.Trim();
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                int bar = body.IndexOf('|');
                string head = (bar < 0 ? body : body.Substring(0, bar)).Trim();
                GameObject go;
                try {
                    go = head.StartsWith("@") ? Instance(head.Substring(1).Trim()) : Create(head, own);
                } catch (Exception e) when (!(e is ViewException)) {
                    throw new ViewException(source, n, e.Message);
                }
                if (depth > levels.Count) throw new ViewException(source, n, "indented too deep");
                levels.RemoveRange(depth, levels.Count - depth);
                if (depth == 0) roots.Add(go);
                else go.transform.SetParent(levels[depth - 1].transform, false);
                levels.Add(go);
                named.AddRange(go.Walk(true));
                if (bar < 0) continue;
                foreach (string pair in body.Substring(bar + 1).Split(';')) {
                    int eq = pair.IndexOf('=');
                    string key = eq > 0 ? pair.Substring(0, eq).Trim() : null;
                    if (key == "name") go.name = pair.Substring(eq + 1).Trim();
                    else if (eq > 0) sets.Add((go, key, pair.Substring(eq + 1).Trim(), n));
                    else if (pair.Trim().Length > 0) throw new ViewException(source, n, "expected field=value, got '" + pair.Trim() + "'");
                }
            }
            foreach ((GameObject go, string key, string value, int n) in sets) {
                try {
                    explicitly.Add((Set(go, key, value, named), key));
                } catch (Exception e) when (!(e is ViewException)) {
                    throw new ViewException(source, n, e.Message);
                }
            }
            foreach (GameObject go in own) {
                foreach (Component c in go.components) Bind(c, explicitly);
            }
            return roots.ToArray();
        }

        static GameObject Instance(string path) {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null) throw new ArgumentException("no view Resources/" + path + ".txt");
            return Object.Clone(prefab, new Dictionary<Object, Object>());
        }

        static GameObject Create(string head, List<GameObject> own) {
            int colon = head.IndexOf(':');
            var go = new GameObject((colon < 0 ? head : head.Substring(0, colon)).Trim(), false);
            own.Add(go);
            if (colon < 0) return go;
            foreach (string part in head.Substring(colon + 1).Split(',')) {
                string typeName = part.Trim();
                if (typeName.Length == 0 || typeName == "Transform") continue;
                if (typeName == "RectTransform") {
                    go.UseRectTransform();
                    continue;
                }
                Type type = FindType(typeName) ?? throw new ArgumentException("no component class " + typeName);
                go.Attach((Component)Activator.CreateInstance(type, true));
            }
            return go;
        }

        /// <summary>A component class by name: the global namespace first, then any namespace.</summary>
        static Type FindType(string name) {
            if (componentTypes == null) {
                try {
                    AppDomain.CurrentDomain.Load("Game");
                } catch (System.IO.IOException) {
                }
                Assembly stubs = typeof(Component).Assembly;
                componentTypes = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
                    .SelectMany(a => a.GetTypes()).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            }
            return componentTypes.FirstOrDefault(t => t.FullName == name) ?? componentTypes.FirstOrDefault(t => t.Name == name && !t.IsNested);
        }

        /// <summary>Sets the first member of that name on the object or its components; returns its owner.</summary>
        static object Set(GameObject go, string key, string value, List<GameObject> named) {
            if (key == "active") {
                go.SetActive(bool.Parse(value));
                return go;
            }
            foreach (object target in new object[] { go }.Concat(go.components)) {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
                FieldInfo f = target.GetType().GetField(key, flags);
                PropertyInfo p = f == null ? target.GetType().GetProperty(key, flags) : null;
                if (f != null) f.SetValue(target, Parse(f.FieldType, value, named));
                else if (p != null && p.GetSetMethod() != null) p.SetValue(target, Parse(p.PropertyType, value, named));
                else continue;
                return target;
            }
            throw new ArgumentException("no public field or property '" + key + "' on " + go.name);
        }

        static object Parse(Type type, string value, List<GameObject> named) {
            var inv = CultureInfo.InvariantCulture;
            float[] Floats() => value.Split(',').Select(s => float.Parse(s, inv)).ToArray();
            if (type == typeof(string)) return value.Replace("\\n", "\n");
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type.IsPrimitive) return Convert.ChangeType(value, type, inv);
            if (type == typeof(Vector2)) return new Vector2(Floats()[0], Floats()[1]);
            if (type == typeof(Vector3)) {
                float[] v = Floats();
                return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            }
            if (type == typeof(Color)) {
                float[] v = Floats();
                return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1);
            }
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
            if (element != null) {
                IEnumerable<object> items;
                if (value.StartsWith("[") && value.EndsWith("]")) {
                    bool art = typeof(Object).IsAssignableFrom(element) && !typeof(Component).IsAssignableFrom(element) && element != typeof(GameObject);
                    items = Enumerable.Range(0, int.Parse(value.Substring(1, value.Length - 2)))
                        .Select(i => art ? Activator.CreateInstance(element, true) : null);
                } else {
                    items = value.Length == 0 ? new object[0] : value.Split(',').Select(s => Parse(element, s.Trim(), named));
                }
                return Collection(type, element, items.ToList());
            }
            if (value.Length == 0 || value == "null") return null;
            if (type == typeof(GameObject)) {
                return named.FirstOrDefault(g => g.name == value) ?? throw new ArgumentException("no object '" + value + "' in the view");
            }
            if (typeof(Component).IsAssignableFrom(type)) {
                return named.Where(g => g.name == value).Select(g => g.components.FirstOrDefault(type.IsInstanceOfType)).FirstOrDefault(c => c != null)
                    ?? throw new ArgumentException("no object '" + value + "' with a " + type.Name + " in the view");
            }
            if (typeof(Object).IsAssignableFrom(type)) {
                return typeof(Resources).GetMethod("Load", 1, new[] { typeof(string) }).MakeGenericMethod(type).Invoke(null, new object[] { value });
            }
            throw new ArgumentException("can't set a " + type.Name + " from a view");
        }

        static object Collection(Type type, Type element, List<object> items) {
            if (type.IsArray) {
                Array a = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            var list = (IList)Activator.CreateInstance(type);
            items.ForEach(i => list.Add(i));
            return list;
        }

        /// <summary>Unset public reference fields take the descendants named like the field.</summary>
        static void Bind(Component c, HashSet<(object, string)> explicitly) {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                if (explicitly.Contains((c, f.Name))) continue;
                Type type = f.FieldType, element = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                Type wanted = element ?? type;
                if (wanted != typeof(GameObject) && !typeof(Component).IsAssignableFrom(wanted)) continue;
                object current = f.GetValue(c);
                if (element == null ? current is Object o && o : current is ICollection col && col.Count > 0) continue;
                List<object> found = c.gameObject.Walk(true).Skip(1).Where(g => g.name == f.Name)
                    .Select(g => wanted == typeof(GameObject) ? g : (object)g.components.FirstOrDefault(wanted.IsInstanceOfType))
                    .Where(x => x != null).ToList();
                if (found.Count == 0) continue;
                f.SetValue(c, element == null ? found[0] : Collection(type, element, found));
            }
        }

        sealed class ViewException : Exception
        {
            internal ViewException(string source, int line, string message) : base(source + " line " + (line + 1) + ": " + message) { }
        }
    }
}
