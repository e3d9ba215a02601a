// Stand-in-only API (no Unity counterpart): what the Player and the tests use to drive the engine stand-in —
// a fresh world, frame steps, input, pointer events, pause/quit, and where resources are read from.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class StandIn
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Raised by Reset after the world is cleared (DOTween, ES3 clear their static state here).</summary>
        public static event Action OnReset;
        /// <summary>Raised once a frame, after Update, coroutines and Invokes, before LateUpdate (DOTween updates here).</summary>
        public static event Action OnFrame;

        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string StreamingAssetsFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>Channel number the Android activity sends to AdManager.GetChannel once; null = none.</summary>
        public static string AndroidChannel { get; set; }
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// A fresh world: every scene object destroyed at once (no messages), pending Invokes/coroutines/destroys and
        /// scene loads dropped, time 0, input cleared, scene "boot", Resources cache cleared, then OnReset.
        /// </summary>
        public static void Reset(string persistentDataPath = null)
        {
            StandInWorld.ResetWorld();
            Time.ResetClock();
            Input.ResetInput();
            Resources.ClearCache();
            Application.ResetState(persistentDataPath);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            QuitRequested = false;
            OnReset?.Invoke();
        }

        /// <summary>
        /// One frame each: time advances; pending scene loads; Start (not yet started, enabled, active); Update;
        /// coroutines (null, WaitForSeconds, AsyncOperation ...); Invokes; OnFrame; LateUpdate; WaitForEndOfFrame
        /// coroutines; objects passed to Destroy; input "down this frame" flags cleared.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StandInWorld.StepOne();
        }

        internal static void RaiseOnFrame() => OnFrame?.Invoke();

        public static void RunSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        public static void SetMouse(bool held, Vector3 screenPosition) => Input.SetMouse(held, screenPosition);
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>"Root/child/grandchild" from the scene roots, inactive objects included; null when missing.</summary>
        public static GameObject FindPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Trim('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (var r in StandInWorld.RootsSnapshot())
            {
                if (r.name != first) continue;
                var t = rest.Length == 0 ? r.transform : r.transform.Find(rest);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static void PointerDown(GameObject go) => SendPointer<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData()));
        public static void PointerUp(GameObject go) => SendPointer<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData()));
        /// <summary>A tap: pointer down, up, click.</summary>
        public static void Click(GameObject go)
        {
            PointerDown(go);
            PointerUp(go);
            SendPointer<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData()));
        }

        /// <summary>
        /// Sends a pointer event to the components of the object (or, as Unity's event system does, of its nearest
        /// ancestor that handles it) that implement the handler, if active and enabled.
        /// </summary>
        static void SendPointer<T>(GameObject go, Action<T> send) where T : class
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var targets = new List<T>();
                foreach (var c in t.gameObject.GetComponents<Behaviour>())
                    if (c is T h && c.isActiveAndEnabled) targets.Add(h);
                if (targets.Count == 0) continue;
                foreach (var h in targets)
                {
                    if (((Object)(object)h).m_destroyed) continue;
                    try { send(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return;
            }
        }

        /// <summary>OnApplicationPause(paused) to every active behaviour.</summary>
        public static void SendPause(bool paused) => StandInWorld.Broadcast("OnApplicationPause", new object[] { paused }, true);

        /// <summary>OnApplicationQuit to every behaviour, as Unity does on quitting.</summary>
        public static void Quit() => StandInWorld.Broadcast("OnApplicationQuit", null, false);
    }
}
