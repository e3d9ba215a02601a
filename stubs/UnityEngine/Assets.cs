// Stand-in for Unity's art assets: Sprite, Material, AudioClip.
// Art is not shipped: these are blank placeholders that carry a name.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite() { }
    }

    public class Material : Object
    {
        internal Material() { }
        public void SetFloat(string name, float value) { }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }
}
