// Stands in for Unity's asset types (TextAsset, Texture, Texture2D, Sprite, Material, Shader): plain data, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public int width { get; internal set; } = 2;
        public int height { get; internal set; } = 2;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        Texture2D m_texture;
        public Texture2D texture => m_texture ??= new Texture2D { name = name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { m_texture = texture, name = texture ? texture.name : "" };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Unity gives null for a shader name it cannot find; this stub makes and caches a
            // Shader for any name.
            if (!s_shaders.TryGetValue(name, out var s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        public Shader shader { get; }
        // nothing is drawn: shader properties are not kept
        public void SetFloat(string n, float value) { }
        public void SetVector(string n, Vector4 value) { }
        public void SetTexture(string n, Texture value) { }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();
        // blank placeholder sprite per name
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            // Unity gives null for a name not in the atlas; here any non-null name gets a cached
            // 64x64 sprite.
            if (!m_sprites.TryGetValue(name, out var s)) m_sprites[name] = s = Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 100);
            return s;
        }
    }
}
