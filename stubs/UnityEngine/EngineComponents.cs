// Stand-in for Unity's built-in components: Camera, Canvas, CanvasGroup, Animator, AudioSource, AudioListener,
// ParticleSystem, and the LayerMask value type. Nothing is drawn, animated or heard; state is only recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float depth;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Depth;
        public static Camera main
        {
            get
            {
                foreach (var o in StandInWorld.FindObjects(typeof(Camera), false))
                    if (o is Camera c && c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;
        public string sortingLayerName = "Default";
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    /// <summary>Records parameters and triggers; plays nothing. LastTrigger / TriggerHistory are stand-in extras for tests.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_triggers = new HashSet<string>();
        public float speed = 1f;
        public bool applyRootMotion;
        public string LastTrigger { get; private set; }
        public string LastState { get; private set; }
        public List<string> TriggerHistory { get; private set; } = new List<string>();

        public void SetTrigger(string name) { m_triggers.Add(name); LastTrigger = name; TriggerHistory.Add(name); }
        public void ResetTrigger(string name) => m_triggers.Remove(name);
        public bool IsTriggerSet(string name) => m_triggers.Contains(name);
        public void SetInteger(string name, int value) => m_ints[name] = value;
        public int GetInteger(string name) => m_ints.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetBool(string name, bool value) => m_bools[name] = value;
        public bool GetBool(string name) => m_bools.TryGetValue(name, out var v) && v;
        public void Play(string stateName) => LastState = stateName;
        public void Play(string stateName, int layer) => LastState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => LastState = stateName;
        public void CrossFade(string stateName, float duration) => LastState = stateName;
        public void Rebind() { m_triggers.Clear(); }
        public void Update(float deltaTime) { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        public float spatialBlend;
        public int priority = 128;
        bool m_playing;
        public bool isPlaying => m_playing && !m_destroyed;
        public AudioClip LastOneShot { get; private set; }
        public void Play() { m_playing = clip != null; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
        public void UnPause() { m_playing = clip != null; }
        public void PlayOneShot(AudioClip c) { LastOneShot = c; }
        public void PlayOneShot(AudioClip c, float volumeScale) { LastOneShot = c; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public sealed class ParticleSystem : Component
    {
        internal float m_startLifetime = 5f;
        internal float m_duration = 5f;
        internal bool m_loop = true;
        internal bool m_playOnAwake = true;
        internal float m_simulationSpeed = 1f;
        internal bool m_emissionEnabled = true;
        internal float m_rateOverTime = 10f;
        bool m_playing, m_paused;
        public float time { get; set; }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant;
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = max; constantMin = min; constantMax = max; }
            public float Evaluate(float t) => constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public MinMaxCurve startLifetime { get => new MinMaxCurve(m_ps.m_startLifetime); set => m_ps.m_startLifetime = value.constant; }
            public float startLifetimeMultiplier { get => m_ps.m_startLifetime; set => m_ps.m_startLifetime = value; }
            public float duration { get => m_ps.m_duration; set => m_ps.m_duration = value; }
            public bool loop { get => m_ps.m_loop; set => m_ps.m_loop = value; }
            public bool playOnAwake { get => m_ps.m_playOnAwake; set => m_ps.m_playOnAwake = value; }
            public float simulationSpeed { get => m_ps.m_simulationSpeed; set => m_ps.m_simulationSpeed = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get => m_ps != null && m_ps.m_emissionEnabled; set { if (m_ps != null) m_ps.m_emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get => new MinMaxCurve(m_ps.m_rateOverTime); set => m_ps.m_rateOverTime = value.constant; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => m_playing && !m_paused;
        public bool isPaused => m_paused;
        public bool isStopped => !m_playing;
        public bool isEmitting => m_playing && !m_paused && m_emissionEnabled;
        public int particleCount => 0;
        public bool IsAlive() => m_playing;
        public bool IsAlive(bool withChildren) => m_playing;

        IEnumerable<ParticleSystem> Targets(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Targets(withChildren)) { p.m_playing = true; p.m_paused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var p in Targets(withChildren)) { p.m_playing = false; p.m_paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Targets(withChildren)) p.m_paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) => Simulate(t, true, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var p in Targets(withChildren))
            {
                p.time = restart ? t : p.time + t;
                p.m_paused = true;
                p.m_playing = true;
            }
        }
    }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName) is int i && i >= 0 && layerName != "" ? i : -1;
        public static string LayerToName(int layer) => layer >= 0 && layer < s_names.Length ? s_names[layer] : "";
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
