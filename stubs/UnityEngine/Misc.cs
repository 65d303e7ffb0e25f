// Stand-in for Unity's Renderer/MeshRenderer, Material (named colours), Shader, Sprite, Resources (blank placeholder sprites: the art is missing), WWWForm and Profiling.Profiler.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal Material[] mats = new Material[0];

        public Material material
        {
            // This returns the stored Material itself; Unity's material getter first replaces it
            // with a per-renderer copy.
            get => mats.Length > 0 ? mats[0] : null;
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }

        public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors;

        public Material(Shader shader)
        {
            name = shader ? shader.name : "";
            colors = new Dictionary<string, Color>();
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new();

        static Sprite Blank(string name)
        {
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite { name = name };
            return s;
        }

        /// <summary>
        /// Any path yields a cached blank Sprite, where Unity gives null if no asset is there;
        /// other types give null.
        /// </summary>
        public static T Load<T>(string path) where T : Object => typeof(T) == typeof(Sprite) ? (T)(Object)Blank(path) : null;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite)) return new T[0];
            var all = new T[32];
            for (int i = 0; i < all.Length; i++) all[i] = (T)(Object)Blank(path + "_" + i);
            return all;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
