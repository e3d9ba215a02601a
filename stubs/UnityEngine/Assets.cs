// Stand-in for Unity's art assets: Texture, Texture2D, Sprite, Material, Shader, AudioClip, TextAsset.
// Art is not shipped: these are blank placeholders that carry a name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        internal Texture2D() { }
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) => Color.white;
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; } = new Rect(0, 0, 100, 100);
        public Vector2 pivot { get; internal set; } = new Vector2(50, 50);
        public Bounds bounds => new Bounds();
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader;
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
            m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
        }
        internal Material() { }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public int renderQueue { get; set; } = 2000;
        public void SetFloat(string n, float v) => m_floats[n] = v;
        public float GetFloat(string n) => m_floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetInt(string n, int v) => m_floats[n] = v;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetColor(string n, Color c) => m_colors[n] = c;
        public Color GetColor(string n) => m_colors.TryGetValue(n, out var c) ? c : Color.white;
        public void SetTexture(string n, Texture t) => m_textures[n] = t;
        public Texture GetTexture(string n) => m_textures.TryGetValue(n, out var t) ? t : null;
        public void SetVector(string n, Vector4 v) => m_vectors[n] = v;
        public Vector4 GetVector(string n) => m_vectors.TryGetValue(n, out var v) ? v : Vector4.zero;
        public bool HasProperty(string n) => m_floats.ContainsKey(n) || m_colors.ContainsKey(n) || m_textures.ContainsKey(n) || m_vectors.ContainsKey(n);
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length => 0f;
        public int samples => 0;
        public int channels => 1;
        public int frequency => 44100;
        public bool LoadAudioData() => true;
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text ?? "");
        public override string ToString() => text;
    }
}
