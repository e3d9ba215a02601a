// Stand-in for Unity's prefab assets: reads the team's indented text prefab format into an asset GameObject
// (not in the scene; no messages run on it). One node a line, two spaces a level:
//   name : Type(field=value, field=value), Type      ('-' before the name: starts inactive)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Load(string file, string source)
        {
            var stack = new List<GameObject>();
            var fixups = new List<Action>();
            var lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string trimmed = lines[i].Trim();
                if (trimmed.Length == 0) continue;
                string where = $"{source}.prefab line {i + 1}";
                int level = (lines[i].Length - lines[i].TrimStart().Length) / 2;

                string namePart = trimmed, compPart = null;
                int sep = trimmed.IndexOf(" : ", StringComparison.Ordinal);
                if (sep >= 0) { namePart = trimmed.Substring(0, sep); compPart = trimmed.Substring(sep + 3); }
                bool inactive = namePart.StartsWith("-");
                if (inactive) namePart = namePart.Substring(1).Trim();

                var go = new GameObject(namePart, true, true) { m_activeSelf = !inactive };
                if (level > 0) go.m_transform.AttachInternal(stack[level - 1].m_transform);
                if (stack.Count > level) stack.RemoveRange(level, stack.Count - level);
                stack.Add(go);

                if (compPart != null)
                    foreach (var spec in SplitTop(compPart))
                        AddComponent(go, spec, where, fixups);
            }
            var root = stack[0];
            root.name = Path.GetFileName(source);
            foreach (var f in fixups) f();
            return root;
        }

        /// <summary>Splits on commas at parenthesis depth 0.</summary>
        static List<string> SplitTop(string s)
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
            parts.Add(s.Substring(start).Trim());
            return parts;
        }

        static void AddComponent(GameObject go, string spec, string where, List<Action> fixups)
        {
            string typeName = spec, args = null;
            int p = spec.IndexOf('(');
            if (p >= 0)
            {
                typeName = spec.Substring(0, p).Trim();
                args = spec.Substring(p + 1, spec.LastIndexOf(')') - p - 1);
            }
            var type = StandInWorld.FindComponentType(typeName);
            if (type == null) throw new FormatException($"{where}: unknown component type '{typeName}'");
            Component comp = StandInWorld.AddComponent(go, type);
            if (args == null) return;
            foreach (var arg in SplitTop(args))
            {
                int eq = arg.IndexOf('=');
                SetMember(comp, arg.Substring(0, eq).Trim(), arg.Substring(eq + 1).Trim(), go, where, fixups);
            }
        }

        // A field, or a property with a setter; a reference to a component or GameObject is a path from this node,
        // resolved once the whole prefab is read.
        static void SetMember(Component comp, string member, string value, GameObject node, string where, List<Action> fixups)
        {
            // Unity prefabs store only serialised fields, but here a settable property, or a
            // private field without [SerializeField], can also be set.
            FieldInfo field = null; PropertyInfo prop = null;
            for (var t = comp.GetType(); t != null && field == null && prop == null; t = t.BaseType)
            {
                field = t.GetField(member, Members);
                if (field == null) prop = t.GetProperty(member, Members);
            }
            if (field == null && prop?.GetSetMethod(true) == null) throw new FormatException($"{where}: {comp.GetType().Name} has no field or settable property '{member}'");
            Type mt = field?.FieldType ?? prop.PropertyType;
            Action<object> set = v => { if (field != null) field.SetValue(comp, v); else prop.SetValue(comp, v); };

            if (mt == typeof(GameObject) || typeof(Component).IsAssignableFrom(mt))
                fixups.Add(() => set(ConvertRef(value, mt, node, where)));
            else
                set(ConvertValue(value, mt, where));
        }

        static object ConvertRef(string value, Type t, GameObject node, string where)
        {
            var target = node.transform.Find(value);
            if (target == null) throw new FormatException($"{where}: path '{value}' not found from '{node.name}'");
            if (t == typeof(GameObject)) return target.gameObject;
            if (t.IsInstanceOfType(target)) return target;
            foreach (var c in target.gameObject.m_components) if (t.IsInstanceOfType(c)) return c;
            throw new FormatException($"{where}: '{value}' has no {t.Name}");
        }

        static object ConvertValue(string value, Type t, string where)
        {
            if (t == typeof(string)) return value;
            if (t == typeof(bool)) return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t.IsEnum) return Enum.Parse(t, value, true);
            if (t.IsPrimitive) return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector3))
            {
                var f = Array.ConvertAll(value.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
                return new Vector3(f[0], f[1], f[2]);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Placeholder(t, value);
            // Other field types are rejected here, though Unity prefabs also serialise types such
            // as lists, Color, Vector2 and nested serializable classes.
            throw new FormatException($"{where}: fields of type {t.Name} cannot be set from a prefab");
        }
    }
}
