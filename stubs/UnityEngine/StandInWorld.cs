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
        sealed class InvokeEntry { public MonoBehaviour mb; public string name; public float due; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<GameObject> s_pendingDestroys = new List<GameObject>();
        sealed class SceneOp { public AsyncOperation op; public string name; public int frame; }
        static readonly List<SceneOp> s_sceneOps = new List<SceneOp>();
        static string s_pendingScene;
        internal static string ActiveSceneName = "boot";

        // ---------------------------------------------------------------- scene roots
        internal static void AddRoot(GameObject go) { if (!go.m_isAsset && !s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_roots.Remove(go);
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
            foreach (var r in RootsSnapshot())
                foreach (var g in Walk(r, false)) if (g.name == name) return g;
            return null;
        }

        /// <summary>Components of that type on active objects.</summary>
        internal static IEnumerable<Component> FindObjects(Type type)
        {
            foreach (var r in RootsSnapshot())
                foreach (var g in Walk(r, false))
                    foreach (var c in g.m_components.ToArray())
                        if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        // ---------------------------------------------------------------- types
        static readonly Dictionary<string, Type> s_componentTypes = new Dictionary<string, Type>();
        static bool s_loadedReferences;

        internal static object CreateRaw(Type t) => Activator.CreateInstance(t, true);

        /// <summary>A concrete Component class by simple name, across the loaded assemblies (and, failing that, the ones they reference).</summary>
        internal static Type FindComponentType(string name)
        {
            if (s_componentTypes.TryGetValue(name, out var cached)) return cached;
            var t = LookupType(name);
            if (t == null && !s_loadedReferences)
            {
                s_loadedReferences = true;
                LoadReferencedAssemblies();
                t = LookupType(name);
            }
            if (t != null) s_componentTypes[name] = t;
            return t;
        }

        static Type LookupType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && t.Name == name && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        static void LoadReferencedAssemblies()
        {
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            while (queue.Count > 0)
            {
                foreach (var r in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (!seen.Add(r.Name) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft")) continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch { }
                }
            }
        }

        // ---------------------------------------------------------------- messages
        static readonly Dictionary<(Type, string, int), MethodInfo> s_messageCache = new Dictionary<(Type, string, int), MethodInfo>();

        static bool IsEngineBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        /// <summary>
        /// The method a message of that name reaches: the most derived declaration, any access, walking base classes
        /// (engine base classes excluded). argc 1 accepts a parameterless method when no one-parameter one exists.
        /// </summary>
        static MethodInfo FindMessage(Type type, string name, int argc)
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

        /// <summary>Calls a message (a one-argument message may reach a parameterless method); exceptions are logged. Returns whether the target has such a method.</summary>
        internal static bool SendMessageTo(Component target, string name, object[] args)
        {
            if (Object.IsNull(target)) return false;
            var m = FindMessage(target.GetType(), name, args?.Length ?? 0);
            if (m == null) return false;
            Call(target, m, m.GetParameters().Length == 0 ? null : args);
            return true;
        }

        static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------------------------------------------------------- lifecycle
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            var c = (Component)CreateRaw(type);
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (!go.m_isAsset && c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                if (go.activeInHierarchy) AwakeAndEnable(mb);
            }
            return c;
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

        // ---------------------------------------------------------------- destruction (only GameObjects are destroyed in this game)
        internal static void QueueDestroy(Object obj) => s_pendingDestroys.Add((GameObject)obj);

        internal static void DestroyNow(Object obj)
        {
            // Only GameObjects are handled here, so a Component passed to Destroy fails the cast
            // with an InvalidCastException. Unity would remove just that component.
            var go = (GameObject)obj;
            if (Object.IsNull(go) || go.m_destroying) return;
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
                if (c is MonoBehaviour mb) StopAllCoroutines(mb);
            }
            g.m_destroyed = true;
        }

        // Objects passed to Destroy during these destructions (from OnDestroy) go too.
        static void RunPendingDestroys()
        {
            while (s_pendingDestroys.Count > 0)
            {
                var due = s_pendingDestroys.ToArray();
                s_pendingDestroys.Clear();
                foreach (var go in due) DestroyNow(go);
            }
        }

        // ---------------------------------------------------------------- instantiation
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var clone = CloneTree(original, map, pairs);
            foreach (var (s, d) in pairs)
            {
                if (s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
                CopyFields(s, d, map);
            }
            clone.name = original.name + "(Clone)";
            if (!Object.IsNull(parent)) clone.m_transform.AttachInternal(parent);
            else s_roots.Add(clone);
            foreach (var (_, d) in pairs) if (d is MonoBehaviour mb) s_behaviours.Add(mb);
            if (clone.activeInHierarchy) ActivateTree(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false, src.m_transform is RectTransform);
            go.m_activeSelf = src.m_activeSelf;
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

        /// <summary>
        /// Copies a component's state as Unity's serialization would: public and [SerializeField] fields of game
        /// classes (and every field of the engine's own components); delegates and readonly fields (the UI events) are
        /// not copied, so each copy keeps the fresh ones of its constructor; references into the copied tree remapped,
        /// lists and arrays copied.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(AllInstance))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                    if (serialized) f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object val, Dictionary<object, object> map)
        {
            if (val is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (val is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (val is IList list && val.GetType().IsGenericType)
            {
                var copy = (IList)CreateRaw(val.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return val;
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = mb, m_routine = routine };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool moved;
            try { moved = co.m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); moved = false; }
            if (co.m_finished) return;
            if (!moved) { Finish(co); return; }
            var y = co.m_routine.Current;
            co.m_wait = y;
            co.m_yieldFrame = Time.frameCount;
            if (y is WaitForSeconds w) co.m_resumeTime = Time.time + w.m_Seconds;
        }

        static void Finish(Coroutine co) { co.m_finished = true; co.m_wait = null; }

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
            // Unity stops only the coroutine started with that same enumerator instance. The
            // matching by enumerator type on the next line happens only in this stub.
            var exact = mine.Where(c => ReferenceEquals(c.m_routine, routine)).ToList();
            // A fresh enumerator of the same iterator method stops the running ones of that method.
            if (exact.Count == 0) exact = mine.Where(c => c.m_routine.GetType() == routine.GetType()).ToList();
            foreach (var c in exact) Finish(c);
        }
        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (var c in s_coroutines.ToArray()) if (c.m_owner == (object)mb) Finish(c);
        }

        // ---------------------------------------------------------------- Invoke
        internal static void AddInvoke(MonoBehaviour mb, string name, float delay)
        {
            s_invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (Object.IsNull(e.mb)) { s_invokes.Remove(e); continue; }
                if (Time.time + Eps < e.due) continue;
                s_invokes.Remove(e);
                var m = FindMessage(e.mb.GetType(), e.name, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {e.mb.GetType().Name}.{e.name} couldn't be called.");
                else Call(e.mb, m, null);
            }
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
            // Loading a scene only destroys the roots not marked to keep and renames the active
            // scene. No objects of the new scene are created, unlike Unity, which instantiates the
            // scene's contents.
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
                    s.op.SetDone();
                }
                else s.op.SetProgress(0.9f);
            }
        }

        // ---------------------------------------------------------------- frame
        static bool ShouldRun(MonoBehaviour mb) => !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.m_gameObject.activeInHierarchy;

        /// <summary>
        /// FixedUpdate is never sent in this stub's frame, unlike Unity's player loop, which calls
        /// it on behaviours during physics steps.
        /// </summary>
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
