// Stand-in for Unity's built-in components: Camera, Animator, AudioSource, ParticleSystem, and the LayerMask value type.
// Nothing is drawn, animated, heard or emitted.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public void SetTrigger(string name) { }
        public void SetInteger(string name, int value) { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public void Play() { }
        public void PlayOneShot(AudioClip c) { }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_emissionEnabled = true;

        public struct MinMaxCurve
        {
            public float constant;
        }

        public struct MainModule
        {
            /// <summary>
            /// startLifetime is always a constant 5 here, whereas Unity's reads the particle
            /// system's configured lifetime, which scripts and the inspector can change.
            /// </summary>
            public MinMaxCurve startLifetime => new MinMaxCurve { constant = 5f };
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get => m_ps.m_emissionEnabled; set => m_ps.m_emissionEnabled = value; }
        }

        public MainModule main => new MainModule();
        public EmissionModule emission => new EmissionModule(this);
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public struct LayerMask
    {
    }
}
