// Stand-in for the Unity engine (value types, colours, layers, random): not the engine, only what the project's
// scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public static class ColorUtility
    {
        /// <summary>
        /// Reads "#RGB", "#RRGGBB", "#RGBA" and "#RRGGBBAA".
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            // Only strings that start with '#' are read here, while Unity also accepts colour
            // names such as "red".
            if (htmlString == null || !htmlString.StartsWith("#"))
                return false;
            string hex = htmlString.Substring(1);
            int digits = hex.Length == 3 || hex.Length == 4 ? 1 : hex.Length == 6 || hex.Length == 8 ? 2 : 0;
            if (digits == 0 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _))
                return false;
            var channels = new float[] { 1f, 1f, 1f, 1f };
            for (int i = 0; i < hex.Length / digits; i++)
            {
                string part = hex.Substring(i * digits, digits);
                channels[i] = Convert.ToInt32(digits == 1 ? part + part : part, 16) / 255f;
            }
            color = new Color(channels[0], channels[1], channels[2], channels[3]);
            return true;
        }
    }

    public static class LayerMask
    {
        private static readonly string[] builtInLayers_ = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>
        /// Only the built-in names are known, so any layer named in the project settings gives -1,
        /// unlike Unity, which reads those names from the project.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtInLayers_, layerName); }
    }

    public static class Random
    {
        private static System.Random random_ = new System.Random();

        public static void InitState(int seed) { random_ = new System.Random(seed); }

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) { return random_.Next(minInclusive, maxExclusive); }

        /// <summary>
        /// Both ends are included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)(random_.Next(int.MaxValue) / (double)(int.MaxValue - 1));
        }
    }
}
