// Stand-in for Unity's player loop internals: the scene, message dispatch, object lifecycle, cloning,
// coroutines, Invoke and deferred destruction. Internal; driven by StandIn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class StandInWorld
    {
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const float Eps = 1e-4f;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        sealed class InvokeEntry { public MonoBehaviour mb; public string name; public float due; public float repeat; public bool done; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        sealed class PendingDestroy { public Object obj; public float due; }
        static readonly List<PendingDestroy> s_pendingDestroys = new List<PendingDestroy>();
        sealed class SceneOp { public AsyncOperation op; public string name; public int frame; }
        static readonly List<SceneOp> s_sceneOps = new List<SceneOp>();
        static string s_pendingScene;
        internal static string ActiveSceneName = "boot";

        // ---------------------------------------------------------------- scene roots
        internal static void AddRoot(GameObject go) { if (!go.m_isAsset && !s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_roots.Remove(go);
        internal static int RootIndex(GameObject go) => s_roots.IndexOf(go);
        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!s_roots.Remove(go)) return;
            s_roots.Insert(Math.Max(0, Math.Min(index, s_roots.Count)), go);
        }
        internal static GameObject[] RootsSnapshot() => s_roots.Where(r => !r.m_destroyed).ToArray();

        /// <summary>Pre-order walk; without includeInactive, inactive objects and their subtrees are skipped.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go == null || go.m_destroyed) yield break;
            if (!includeInactive && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (var c in go.m_transform.m_children.ToArray())
                foreach (var g in Walk(c.gameObject, includeInactive)) yield return g;
        }

        internal static GameObject FindActive(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? "" : path.Substring(slash + 1);
                foreach (var r in RootsSnapshot())
                {
                    if (r.name != first || !r.activeInHierarchy) continue;
                    var t = rest.Length == 0 ? r.transform : r.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var r in RootsSnapshot())
                foreach (var g in Walk(r, false)) if (g.name == name) return g;
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var r in RootsSnapshot())
                foreach (var g in Walk(r, includeInactive))
                {
                    if (type.IsInstanceOfType(g)) { yield return g; continue; }
                    foreach (var c in g.m_components.ToArray())
                        if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
                }
        }

        // ---------------------------------------------------------------- types
        static readonly Dictionary<string, List<Type>> s_typesByName = new Dictionary<string, List<Type>>();
        static int s_assemblyCount;
        static bool s_loadedReferences;

        internal static object CreateRaw(Type t) => Activator.CreateInstance(t, true);

        /// <summary>Finds a type by simple (or full) name across the loaded assemblies, preferring the global namespace.</summary>
        internal static Type FindTypeByName(string name, Type baseType)
        {
            var t = LookupType(name, baseType);
            if (t == null && !s_loadedReferences)
            {
                s_loadedReferences = true;
                LoadReferencedAssemblies();
                t = LookupType(name, baseType);
            }
            return t;
        }

        static Type LookupType(string name, Type baseType)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (asms.Length != s_assemblyCount)
            {
                s_assemblyCount = asms.Length;
                s_typesByName.Clear();
                foreach (var a in asms)
                {
                    if (a.IsDynamic) continue;
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    catch { continue; }
                    foreach (var ty in types)
                    {
                        if (ty.IsNested && !ty.IsNestedPublic) continue;
                        Add(ty.Name, ty);
                        if (ty.FullName != null && ty.FullName != ty.Name) Add(ty.FullName, ty);
                    }
                }
            }
            if (!s_typesByName.TryGetValue(name, out var list)) return null;
            var ok = list.Where(x => baseType == null || baseType.IsAssignableFrom(x)).Where(x => !x.IsGenericTypeDefinition).ToList();
            if (ok.Count == 0) return null;
            return ok.OrderBy(x => x.FullName == name ? 0 : x.Namespace == null ? 1 : x.Namespace.StartsWith("UnityEngine") ? 2 : 3)
                     .ThenBy(x => x.IsAbstract ? 1 : 0).First();
        }
        static void Add(string key, Type t)
        {
            if (!s_typesByName.TryGetValue(key, out var l)) s_typesByName[key] = l = new List<Type>();
            l.Add(t);
        }
        static void LoadReferencedAssemblies()
        {
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                AssemblyName[] refs;
                try { refs = a.GetReferencedAssemblies(); } catch { continue; }
                foreach (var r in refs)
                {
                    if (!seen.Add(r.Name)) continue;
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch { }
                }
            }
        }

        // ---------------------------------------------------------------- messages
        static readonly Dictionary<(Type, string, int), MethodInfo> s_messageCache = new Dictionary<(Type, string, int), MethodInfo>();

        static bool IsEngineBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        /// <summary>
        /// The method a message of that name reaches: the most derived declaration, any access, walking base classes
        /// (engine base classes excluded). argc 1 accepts a parameterless method when no one-parameter one exists.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_messageCache.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; !IsEngineBase(t) && found == null; t = t.BaseType)
            {
                MethodInfo fallback = null;
                foreach (var m in t.GetMethods(AllInstance))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc) { found = m; break; }
                    if (argc == 1 && n == 0 && fallback == null) fallback = m;
                }
                if (found == null) found = fallback;
            }
            s_messageCache[key] = found;
            return found;
        }

        /// <summary>Calls a message; exceptions are logged. Returns whether the target has such a method.</summary>
        internal static bool SendMessageTo(Object target, string name, object[] args)
        {
            if (Object.IsNull(target)) return false;
            var m = FindMessage(target.GetType(), name, args?.Length ?? 0);
            if (m == null) return false;
            Call(target, m, args);
            return true;
        }

        /// <summary>SendMessage semantics: a one-parameter method gets the value, else a parameterless one.</summary>
        internal static bool SendMessageTo(Object target, string name, object value, bool withValue)
        {
            if (Object.IsNull(target)) return false;
            var m = FindMessage(target.GetType(), name, withValue ? 1 : 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1) args = new[] { Coerce(value, ps[0].ParameterType) };
            Call(target, m, args);
            return true;
        }

        static object Coerce(object value, Type to)
        {
            if (value == null || to.IsInstanceOfType(value)) return value;
            try
            {
                if (to.IsEnum) return value is string s ? Enum.Parse(to, s, true) : Enum.ToObject(to, value);
                if (value is IConvertible) return Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { }
            return value;
        }

        static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------------------------------------------------------- lifecycle
        internal static Component AddComponent(GameObject go, Type type, bool messages)
        {
            if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError($"AddComponent asking for invalid type {type}");
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform)) return go.transform as RectTransform ?? ReplaceWithRectTransform(go);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogWarning($"Can't add component '{type.Name}' to {go.name} because it disallows multiple components of the same type.");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req, messages);
            var c = (Component)CreateRaw(type);
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (!go.m_isAsset && c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                if (messages && go.activeInHierarchy) AwakeAndEnable(mb);
            }
            return c;
        }

        static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            var old = go.m_transform;
            var rt = new RectTransform { m_gameObject = go };
            rt.CopyLocalFrom(old);
            rt.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (var c in old.m_children) { c.m_parent = rt; rt.m_children.Add(c); }
            old.m_children.Clear();
            go.m_components[0] = rt;
            go.m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                SendMessageTo(mb, "Awake", null);
            }
            if (!mb.m_destroyed && mb.m_enabled && !mb.m_enableSent && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_enableSent = true;
                SendMessageTo(mb, "OnEnable", null);
            }
        }

        static void ActivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && go.activeInHierarchy) AwakeAndEnable(mb);
            foreach (var child in go.m_transform.m_children.ToArray())
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                StopAllCoroutines(mb);
                if (mb.m_enableSent)
                {
                    mb.m_enableSent = false;
                    SendMessageTo(mb, "OnDisable", null);
                }
            }
            foreach (var child in go.m_transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf && !child.gameObject.m_destroyed) DeactivateTree(child.gameObject);
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (go.m_isAsset || go.m_destroyed) return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now) ActivateTree(go);
            else if (wasActive && !now) DeactivateTree(go);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.m_destroyed || mb.m_gameObject == null || mb.m_gameObject.m_isAsset) return;
            if (!mb.m_awoken || !mb.m_gameObject.activeInHierarchy) return;
            if (mb.m_enabled && !mb.m_enableSent) { mb.m_enableSent = true; SendMessageTo(mb, "OnEnable", null); }
            else if (!mb.m_enabled && mb.m_enableSent) { mb.m_enableSent = false; SendMessageTo(mb, "OnDisable", null); }
        }

        // ---------------------------------------------------------------- destruction
        internal static void QueueDestroy(Object obj, float delay)
        {
            s_pendingDestroys.Add(new PendingDestroy { obj = obj, due = Time.time + Math.Max(0f, delay) });
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c: DestroyComponent(c); break;
                default:
                    SendMessageTo(obj, "OnDestroy", null);
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroying) return;
            var tree = Walk(go, true).ToList();
            foreach (var g in tree) g.m_destroying = true;
            if (!go.m_isAsset && go.activeInHierarchy) DeactivateTree(go);
            foreach (var g in tree)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) SendMessageTo(mb, "OnDestroy", null);
            var t = go.m_transform;
            if (t.m_parent != null) { t.m_parent.m_children.Remove(t); t.m_parent = null; }
            else RemoveRoot(go);
            foreach (var g in tree) MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            foreach (var c in g.m_components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour mb) { StopAllCoroutines(mb); CancelInvoke(mb, null); }
            }
            g.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var go = c.m_gameObject;
            if (c is MonoBehaviour mb && !go.m_isAsset)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.m_enableSent) { mb.m_enableSent = false; SendMessageTo(mb, "OnDisable", null); }
                if (mb.m_awoken) SendMessageTo(mb, "OnDestroy", null);
            }
            go.m_components.Remove(c);
            c.m_destroyed = true;
        }

        static void RunPendingDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_pendingDestroys.Where(p => Time.time + Eps >= p.due).ToList();
                if (due.Count == 0) return;
                foreach (var p in due) s_pendingDestroys.Remove(p);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        // ---------------------------------------------------------------- instantiation
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)CreateRaw(original.GetType());
                CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var clone = CloneTree(srcGo, map, pairs);
            foreach (var (s, d) in pairs)
            {
                if (s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
                CopyFields(s, d, s.GetType(), map);
            }
            clone.name = srcGo.name + "(Clone)";
            if (parent != null && !Object.IsNull(parent)) clone.m_transform.AttachInternal(parent);
            else s_roots.Add(clone);
            foreach (var (_, d) in pairs) if (d is MonoBehaviour mb) s_behaviours.Add(mb);
            if (clone.activeInHierarchy) ActivateTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false, src.m_transform is RectTransform);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_transform.CopyLocalFrom(src.m_transform);
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var d = (Component)CreateRaw(c.GetType());
                d.m_gameObject = go;
                go.m_components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var child in src.m_transform.m_children)
                CloneTree(child.gameObject, map, pairs).m_transform.AttachInternal(go.m_transform);
            return go;
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        /// <summary>
        /// Copies a component's state as Unity's serialization would: public and [SerializeField] fields of game
        /// classes (and every field of the engine's own components), UnityEvents fresh per copy, delegates not copied,
        /// references into the copied tree remapped, lists and arrays copied.
        /// </summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; !IsEngineBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(AllInstance))
                {
                    if (f.IsLiteral) continue;
                    var ft = f.FieldType;
                    if (typeof(Delegate).IsAssignableFrom(ft)) continue;
                    var val = f.GetValue(src);
                    if (IsUnityEvent(ft) || (val != null && IsUnityEvent(val.GetType())))
                    {
                        if (val == null) continue;
                        var cur = f.GetValue(dst);
                        if (cur == null || ReferenceEquals(cur, val) || cur.GetType() != val.GetType())
                            try { f.SetValue(dst, CreateRaw(val.GetType())); } catch { }
                        continue;
                    }
                    bool serialized = engine || f.Name.StartsWith("<")
                        || (f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly)
                        || f.IsDefined(typeof(SerializeField), true);
                    if (!serialized) continue;
                    f.SetValue(dst, Remap(val, map));
                }
            }
        }

        static object Remap(object val, Dictionary<object, object> map)
        {
            if (val == null) return null;
            if (val is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var vt = val.GetType();
            if (vt.IsArray)
            {
                var arr = (Array)val;
                if (arr.Rank != 1) return arr.Clone();
                var copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (vt.IsGenericType)
            {
                var def = vt.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var list = (IList)CreateRaw(vt);
                    foreach (var item in (IList)val) list.Add(Remap(item, map));
                    return list;
                }
                if (def == typeof(Dictionary<,>))
                {
                    var d = (IDictionary)CreateRaw(vt);
                    foreach (DictionaryEntry e in (IDictionary)val) d[e.Key] = Remap(e.Value, map);
                    return d;
                }
                if (def == typeof(HashSet<>)) return Activator.CreateInstance(vt, val);
            }
            return val;
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_owner = mb, m_root = routine, m_methodName = methodName };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_finished) return;
                if (co.m_stack.Count == 0) { Finish(co); return; }
                var top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_finished) return;
                if (!moved) { co.m_stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                co.m_wait = y;
                co.m_yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_resumeTime = Time.time + w.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.m_finished = true; co.m_stack.Clear(); co.m_wait = null; }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.m_wait;
            if (endOfFrame) return w is WaitForEndOfFrame;
            if (w is WaitForEndOfFrame) return false;
            if (Time.frameCount <= co.m_yieldFrame) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.time + Eps >= co.m_resumeTime;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.m_finished;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_finished) continue;
                if (Object.IsNull(co.m_owner) || !co.m_owner.m_gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_finished);
        }

        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return;
            var mine = s_coroutines.Where(c => c.m_owner == (object)mb && !c.m_finished).ToList();
            var exact = mine.Where(c => ReferenceEquals(c.m_root, routine)).ToList();
            // A fresh enumerator of the same iterator method stops the running ones of that method.
            if (exact.Count == 0) exact = mine.Where(c => c.m_root.GetType() == routine.GetType()).ToList();
            foreach (var c in exact) Finish(c);
        }
        internal static void StopCoroutine(MonoBehaviour mb, Coroutine routine)
        {
            if (routine != null && routine.m_owner == (object)mb) Finish(routine);
        }
        internal static void StopCoroutine(MonoBehaviour mb, string methodName)
        {
            foreach (var c in s_coroutines.ToArray())
                if (c.m_owner == (object)mb && !c.m_finished &&
                    (c.m_methodName == methodName || c.m_root.GetType().Name.StartsWith("<" + methodName + ">")))
                    Finish(c);
        }
        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (var c in s_coroutines.ToArray()) if (c.m_owner == (object)mb) Finish(c);
        }

        // ---------------------------------------------------------------- Invoke
        internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeat)
        {
            if (Object.IsNull(mb)) return;
            s_invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var e in s_invokes) if (e.mb == (object)mb && (name == null || e.name == name)) e.done = true;
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name) =>
            s_invokes.Any(e => !e.done && e.mb == (object)mb && (name == null || e.name == name));

        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.done) continue;
                if (Object.IsNull(e.mb)) { e.done = true; continue; }
                if (Time.time + Eps < e.due) continue;
                if (e.repeat > 0f) e.due += e.repeat; else e.done = true;
                var m = FindMessage(e.mb.GetType(), e.name, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {e.mb.GetType().Name}.{e.name} couldn't be called.");
                else Call(e.mb, m, null);
            }
            s_invokes.RemoveAll(e => e.done);
        }

        // ---------------------------------------------------------------- scenes
        internal static void RequestSceneLoad(string name) => s_pendingScene = name;
        internal static AsyncOperation RequestSceneLoadAsync(string name)
        {
            var op = new AsyncOperation();
            s_sceneOps.Add(new SceneOp { op = op, name = name, frame = Time.frameCount });
            return op;
        }
        static void LoadSceneNow(string name)
        {
            foreach (var r in RootsSnapshot()) if (!r.m_keepOnLoad) DestroyNow(r);
            ActiveSceneName = name;
        }
        static void RunSceneLoads()
        {
            if (s_pendingScene != null) { var n = s_pendingScene; s_pendingScene = null; LoadSceneNow(n); }
            foreach (var s in s_sceneOps.ToArray())
            {
                if (Time.frameCount <= s.frame) continue;
                if (s.op.allowSceneActivation)
                {
                    s_sceneOps.Remove(s);
                    LoadSceneNow(s.name);
                    s.op.SetDoneInternal();
                }
                else s.op.SetProgressInternal(0.9f);
            }
        }

        // ---------------------------------------------------------------- frame
        static bool ShouldRun(MonoBehaviour mb) => !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.m_gameObject.activeInHierarchy;


        internal static void StepOne()
        {
            Time.Advance();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            RunSceneLoads();
            foreach (var mb in s_behaviours.ToArray())
                if (ShouldRun(mb) && !mb.m_started) { mb.m_started = true; SendMessageTo(mb, "Start", null); }
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && ShouldRun(mb)) SendMessageTo(mb, "Update", null);
            RunCoroutines(false);
            RunInvokes();
            try { StandIn.RaiseOnFrame(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && ShouldRun(mb)) SendMessageTo(mb, "LateUpdate", null);
            RunCoroutines(true);
            RunPendingDestroys();
            Input.EndFrame();
        }

        internal static void Broadcast(string message, object[] args, bool activeOnly)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_awoken) continue;
                if (activeOnly && !mb.m_gameObject.activeInHierarchy) continue;
                SendMessageTo(mb, message, args);
            }
        }

        internal static void ResetWorld()
        {
            foreach (var r in s_roots.ToArray())
                foreach (var g in Walk(r, true).ToList()) MarkDestroyed(g);
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingDestroys.Clear();
            s_sceneOps.Clear();
            s_pendingScene = null;
            ActiveSceneName = "boot";
        }
    }
}
