// Stand-in for Unity's prefab assets: reads the team's indented text prefab format into an asset GameObject
// (not in the scene; no messages run on it). One node a line, two spaces a level, '#' comments:
//   name : Type(field=value, field=value), Type      ('-' before the name: starts inactive)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Load(string file, string resourcePath) => Parse(File.ReadAllText(file), resourcePath);

        internal static GameObject Parse(string text, string source)
        {
            var stack = new List<GameObject>();
            var fixups = new List<Action>();
            GameObject root = null;
            var lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd();
                string trimmed = raw.TrimStart();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                string where = $"{source}.prefab line {i + 1}";
                int spaces = raw.Length - trimmed.Length;
                if (raw.Substring(0, spaces).Contains('\t') || spaces % 2 != 0) throw new FormatException($"{where}: indent must be two spaces a level");
                int level = spaces / 2;

                string namePart = trimmed, compPart = null;
                int sep = trimmed.IndexOf(" : ", StringComparison.Ordinal);
                if (sep >= 0) { namePart = trimmed.Substring(0, sep); compPart = trimmed.Substring(sep + 3); }
                else if (trimmed.EndsWith(" :")) namePart = trimmed.Substring(0, trimmed.Length - 2);
                namePart = namePart.Trim();
                bool inactive = namePart.StartsWith("-");
                if (inactive) namePart = namePart.Substring(1).Trim();

                var go = new GameObject(namePart, true, true) { m_activeSelf = !inactive };
                if (level == 0)
                {
                    if (root != null) throw new FormatException($"{where}: a prefab has one root node");
                    root = go;
                }
                else
                {
                    if (level > stack.Count) throw new FormatException($"{where}: indented too deep");
                    go.m_transform.AttachInternal(stack[level - 1].m_transform);
                }
                if (stack.Count > level) stack.RemoveRange(level, stack.Count - level);
                stack.Add(go);

                if (!string.IsNullOrWhiteSpace(compPart))
                    foreach (var spec in SplitTop(compPart))
                        AddComponent(go, spec, where, fixups);
            }
            if (root == null) throw new FormatException($"{source}.prefab: empty prefab");
            root.name = LastSegment(source);
            foreach (var f in fixups) f();
            return root;
        }

        static string LastSegment(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        /// <summary>Splits on commas at parenthesis depth 0.</summary>
        internal static List<string> SplitTop(string s)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { parts.Add(s.Substring(start, i - start).Trim()); start = i + 1; }
            }
            var last = s.Substring(start).Trim();
            if (last.Length > 0) parts.Add(last);
            parts.RemoveAll(p => p.Length == 0);
            return parts;
        }

        static void AddComponent(GameObject go, string spec, string where, List<Action> fixups)
        {
            string typeName = spec, args = null;
            int p = spec.IndexOf('(');
            if (p >= 0)
            {
                int q = spec.LastIndexOf(')');
                if (q < p) throw new FormatException($"{where}: missing ')' in '{spec}'");
                typeName = spec.Substring(0, p);
                args = spec.Substring(p + 1, q - p - 1);
            }
            typeName = typeName.Trim();
            var type = StandInWorld.FindTypeByName(typeName, typeof(Component));
            if (type == null) throw new FormatException($"{where}: unknown component type '{typeName}'");
            Component comp = typeof(Transform).IsAssignableFrom(type) ? go.transform : StandInWorld.AddComponent(go, type, false);
            if (comp == null) throw new FormatException($"{where}: cannot add '{typeName}'");
            if (args == null) return;
            foreach (var arg in SplitTop(args))
            {
                int eq = arg.IndexOf('=');
                if (eq < 0) throw new FormatException($"{where}: expected field=value, got '{arg}'");
                SetMember(comp, arg.Substring(0, eq).Trim(), arg.Substring(eq + 1).Trim(), go, where, fixups);
            }
        }

        static void SetMember(Component comp, string member, string value, GameObject node, string where, List<Action> fixups)
        {
            FieldInfo field = null; PropertyInfo prop = null;
            for (var t = comp.GetType(); t != null && field == null && prop == null; t = t.BaseType)
            {
                field = t.GetField(member, Members);
                if (field == null)
                {
                    prop = t.GetProperty(member, Members);
                    if (prop != null && prop.GetSetMethod(true) == null) prop = null;
                }
            }
            if (field == null && prop == null) throw new FormatException($"{where}: {comp.GetType().Name} has no field or settable property '{member}'");
            Type mt = field?.FieldType ?? prop.PropertyType;
            Action<object> set = v => { if (field != null) field.SetValue(comp, v); else prop.SetValue(comp, v); };

            if (IsSceneRef(mt) || (ElementType(mt) is Type et && IsSceneRef(et)))
            {
                fixups.Add(() => set(ConvertRef(value, mt, node, where)));
                return;
            }
            set(ConvertValue(value, mt, where));
        }

        static bool IsSceneRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object ConvertRef(string value, Type t, GameObject node, string where)
        {
            var et = ElementType(t);
            if (et != null)
            {
                var items = value.Split('|');
                var arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(ConvertRef(items[i].Trim(), et, node, where), i);
                if (t.IsArray) return arr;
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in arr) list.Add(x);
                return list;
            }
            if (value.Length == 0 || value == "null") return null;
            var target = Resolve(node, value);
            if (target == null) throw new FormatException($"{where}: path '{value}' not found from '{node.name}'");
            if (t == typeof(GameObject)) return target;
            if (typeof(Transform).IsAssignableFrom(t)) return t.IsInstanceOfType(target.transform) ? target.transform : throw new FormatException($"{where}: '{value}' has no {t.Name}");
            var c = target.GetComponent(t);
            if (c == null) throw new FormatException($"{where}: '{value}' has no {t.Name} component");
            return c;
        }

        static GameObject Resolve(GameObject node, string path)
        {
            Transform t = node.transform;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0 || part == ".") continue;
                if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
                Transform next = null;
                foreach (var c in t.m_children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t.gameObject;
        }

        internal static object ConvertValue(string value, Type t, string where)
        {
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (t == typeof(string)) return value;
                if (t == typeof(bool)) return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
                if (t.IsEnum) return Enum.Parse(t, value.Replace('|', ','), true);
                if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(value, t, inv);
                if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color))
                {
                    if (t == typeof(Color) && value.StartsWith("#")) return ParseHex(value);
                    var f = Floats(value);
                    float g(int i, float d) => i < f.Length ? f[i] : d;
                    if (t == typeof(Vector2)) return new Vector2(g(0, 0), g(1, 0));
                    if (t == typeof(Vector3)) return new Vector3(g(0, 0), g(1, 0), g(2, 0));
                    if (t == typeof(Vector4)) return new Vector4(g(0, 0), g(1, 0), g(2, 0), g(3, 0));
                    if (t == typeof(Quaternion)) return Quaternion.Euler(g(0, 0), g(1, 0), g(2, 0));
                    return new Color(g(0, 1), g(1, 1), g(2, 1), g(3, 1));
                }
                if (typeof(Object).IsAssignableFrom(t))
                {
                    if (value.Length == 0 || value == "null") return null;
                    if (typeof(ScriptableObject).IsAssignableFrom(t)) return Resources.Load(value, t);
                    return Resources.Placeholder(t, value);
                }
                var et = ElementType(t);
                if (et != null)
                {
                    var items = value.Length == 0 ? new string[0] : value.Split('|');
                    var arr = Array.CreateInstance(et, items.Length);
                    for (int i = 0; i < items.Length; i++) arr.SetValue(ConvertValue(items[i].Trim(), et, where), i);
                    if (t.IsArray) return arr;
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in arr) list.Add(x);
                    return list;
                }
            }
            catch (Exception e) when (!(e is FormatException && e.Message.StartsWith(where)))
            {
                throw new FormatException($"{where}: cannot read '{value}' as {t.Name}: {e.Message}", e);
            }
            throw new FormatException($"{where}: fields of type {t.Name} cannot be set from a prefab");
        }

        static float[] Floats(string s)
        {
            var parts = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var f = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++) f[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            return f;
        }

        static Color ParseHex(string hex)
        {
            hex = hex.TrimStart('#');
            float b(int i) => Convert.ToInt32(hex.Substring(i, 2), 16) / 255f;
            return new Color(b(0), b(2), b(4), hex.Length >= 8 ? b(6) : 1f);
        }
    }
}
