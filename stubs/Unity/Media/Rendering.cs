// Stand-in for Unity rendering: renderers, materials, cameras, sprites and textures that only hold their values.
using System.Linq;

namespace UnityEngine
{
    /// <summary>An asset: <c>{"$type": "Texture2D", "width": 64, "height": 64}</c>.</summary>
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>An asset: <c>{"$type": "Sprite", "rect": [0, 0, 64, 64], "texture": {"$asset": ...}}</c> (texture optional).</summary>
    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture ? texture.name : "" };
    }

    /// <summary>An asset: <c>{"$type": "Material", "color": [1, 1, 1, 1]}</c>. SetColor("_Color") sets color.</summary>
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        /// <summary>Only "_Color" is held; nothing reads the shader's other properties.</summary>
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
    }

    /// <summary>material gives this renderer its own copy of sharedMaterial (made on first use), as Unity does.</summary>
    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool enabled = true;
        Material instance;

        public Material material
        {
            get
            {
                if (instance == null || sharedMaterial != instance)
                    sharedMaterial = instance = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
                return instance;
            }
            set => sharedMaterial = instance = value;
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToList();
                return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
