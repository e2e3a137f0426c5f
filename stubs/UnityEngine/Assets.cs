// Part of the engine stand-in: named blank assets (textures, fonts, materials, sound clips).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Here a texture is only a name, with no size or pixels; Unity's Texture2D constructor
        /// takes a width and a height.
        /// </summary>
        public Texture2D(string name) : base(name) { }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = new Color(1, 1, 1) };
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>(), offsets = new Dictionary<string, Vector2>();
        internal Renderer owner;
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            scales = new Dictionary<string, Vector2>(source.scales);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string prop, Color c) => colors[prop] = c;
        public Color GetColor(string prop) => colors.TryGetValue(prop, out var c) ? c : default;
        public void SetTextureScale(string prop, Vector2 s) => scales[prop] = s;
        public Vector2 GetTextureScale(string prop) => scales.TryGetValue(prop, out var s) ? s : Vector2.one;
        public void SetTextureOffset(string prop, Vector2 o) => offsets[prop] = o;
        public Vector2 GetTextureOffset(string prop) => offsets.TryGetValue(prop, out var o) ? o : Vector2.zero;
    }
}
