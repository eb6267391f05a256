// Stand-in of Unity's cameras and renderers (UnityEngine): an orthographic camera's screen
// conversions, and renderers, materials, meshes and sprites that hold their values and draw
// nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = transform.position
                + transform.right * ((position.x / Screen.width - 0.5f) * 2 * HalfWidth)
                + transform.up * ((position.y / Screen.height - 0.5f) * 2 * orthographicSize);
            return new Ray(origin, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / HalfWidth * 0.5f + 0.5f) * Screen.width, (local.y / orthographicSize * 0.5f + 0.5f) * Screen.height, local.z);
        }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> pair in source.colors) colors[pair.Key] = pair.Value;
        }

        internal Material(string name) { this.name = name; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : new Color(0, 0, 0, 0); }
        public void SetColor(string property, Color value) { colors[property] = value; }
    }

    public class Renderer : Component
    {
        Material shared, own;

        public bool enabled = true;
        public int sortingOrder;

        public Material sharedMaterial { get { return shared; } set { shared = value; own = null; } }

        // The renderer's own copy of its material, made on first use after each assignment, as in
        // Unity.
        public Material material
        {
            get
            {
                if (own == null) shared = own = shared == null ? new Material("Default-Material") : new Material(shared);
                return own;
            }
            set { shared = value; own = null; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
