// Stand-in for Unity's Material and Shader: a material keeps its named colors, floats and
// texture offsets and scales; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        // Unity finds built-in and included shaders by name; here every name gives a shader.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!found.TryGetValue(name, out s) || !s) { s = new Shader { name = name }; found[name] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        // The instance id that owns the dictionaries above: a copy made by Instantiate shares them
        // until its first change.
        int owner;

        Material() : this((Shader)null) { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "New Material" : shader.name;
            owner = GetInstanceID();
        }

        public Material(Material source)
        {
            owner = GetInstanceID();
            if (source == null) return;
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        void Own()
        {
            if (owner == GetInstanceID()) return;
            colors = new Dictionary<string, Color>(colors);
            floats = new Dictionary<string, float>(floats);
            textures = new Dictionary<string, Texture>(textures);
            offsets = new Dictionary<string, Vector2>(offsets);
            scales = new Dictionary<string, Vector2>(scales);
            owner = GetInstanceID();
        }

        public Shader shader { get; set; }

        /// <summary>
        /// The main texture here is always the "_MainTex" property; Unity uses whichever texture
        /// the shader marks with the [MainTexture] attribute, and "_MainTex" only by default.
        /// </summary>
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetColor(string name, Color value) { Own(); colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }

        public void SetFloat(string name, float value) { Own(); floats[name] = value; }

        public void SetTextureOffset(string name, Vector2 value) { Own(); offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { Own(); scales[name] = value; }
    }
}
