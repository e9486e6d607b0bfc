// Stand-in for the Unity engine (materials, shaders, textures, sprites, resources): not the engine, only what
// the project's scripts call. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids_ = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (ids_)
            {
                if (!ids_.TryGetValue(name, out int id))
                    ids_.Add(name, id = ids_.Count + 1);
                return id;
            }
        }
    }

    /// <summary>
    /// Keeps each value under its property id; a property it doesn't hold reads as the type's default.
    /// </summary>
    public class Material : Object
    {
        internal Dictionary<int, object> properties_ = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture(Shader.PropertyToID("_MainTex")); }
            set { SetTexture(Shader.PropertyToID("_MainTex"), value); }
        }

        public bool HasProperty(int nameID) { return properties_.ContainsKey(nameID); }

        private T Get<T>(int nameID) { return properties_.TryGetValue(nameID, out object value) && value is T found ? found : default(T); }

        public Color GetColor(int nameID) { return Get<Color>(nameID); }
        public void SetColor(int nameID, Color value) { properties_[nameID] = value; }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID); }
        public void SetTexture(int nameID, Texture value) { properties_[nameID] = value; }
        public float GetFloat(int nameID) { return Get<float>(nameID); }
        public void SetFloat(int nameID, float value) { properties_[nameID] = value; }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public Vector4 GetVector(int nameID) { return Get<Vector4>(nameID); }
        public void SetVector(int nameID, Vector4 value) { properties_[nameID] = value; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    /// <summary>
    /// The host gives the texture and the rect that the engine would read from the sprite asset.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(Texture2D texture, Rect textureRect)
        {
            this.texture = texture;
            this.textureRect = textureRect;
        }

        public Texture2D texture { get; }
        public Rect textureRect { get; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class SpriteMask : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// The stand-in ships no resources.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return null; }
    }
}
