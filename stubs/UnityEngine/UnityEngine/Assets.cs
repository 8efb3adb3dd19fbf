// Stands in for Unity's asset types (TextAsset, Texture, Texture2D, Sprite, Material, Shader, AudioClip): plain data, nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_bytes);
        public byte[] bytes => m_bytes;
        public override string ToString() => text;
    }

    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        // reads the size from PNG or JPEG headers; the pixels are not kept
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; return true; }
                i += 2 + len;
            }
            return false;
        }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        Texture2D m_texture;
        public Texture2D texture => m_texture ??= new Texture2D { name = name };
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { m_texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out var s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_values) m_values[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        T Get<T>(string n) => m_values.TryGetValue(n, out var v) && v is T t ? t : default;
        public bool HasProperty(string n) => m_values.ContainsKey(n);
        public void SetFloat(string n, float value) => m_values[n] = value;
        public float GetFloat(string n) => Get<float>(n);
        public void SetInt(string n, int value) => m_values[n] = (float)value;
        public void SetColor(string n, Color value) => m_values[n] = value;
        public Color GetColor(string n) => m_values.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetVector(string n, Vector4 value) => m_values[n] = value;
        public Vector4 GetVector(string n) => Get<Vector4>(n);
        public void SetTexture(string n, Texture value) => m_values[n] = value;
        public Texture GetTexture(string n) => Get<Texture>(n);
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();
        public int spriteCount => m_sprites.Count;
        // blank placeholder sprite per name
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!m_sprites.TryGetValue(name, out var s)) m_sprites[name] = s = Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            return s;
        }
    }
}
