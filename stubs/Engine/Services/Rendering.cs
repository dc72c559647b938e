// Stand-in for UnityEngine's Material, Renderer, Light and TextMesh (engine not available here): the state the code sets, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal Material() { }

        internal Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public Texture mainTexture
        {
            get => values.TryGetValue("_MainTex", out object t) ? (Texture)t : null;
            set => SetTexture("_MainTex", value);
        }

        public Color color
        {
            get => values.TryGetValue("_Color", out object c) ? (Color)c : Color.white;
            set => SetColor("_Color", value);
        }

        public void SetColor(string propertyName, Color color) { values[propertyName] = color; }

        public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] shared;
        Material[] own;

        public Material material
        {
            get => materials[0];
            set => materials = new[] { value };
        }

        public Material[] materials
        {
            get
            {
                if (own == null || shared != own)
                    shared = own = Array.ConvertAll(shared ?? new[] { new Material() }, m => new Material(m));
                return own;
            }
            set => shared = own = value;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
