// Stand-in for the engine's rendering (Renderer, SpriteRenderer, Sprite, Material, Camera, Font, Bounds, Handheld): holds what scripts set; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return floats.TryGetValue(propertyName, out float value) ? value : 0f;
        }
    }

    public class Renderer : Component
    {
        [System.NonSerialized] private Material ownMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material material
        {
            get => ownMaterial ??= new Material(gameObject.name + " (Instance)");
            set => ownMaterial = value;
        }

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(localSize, transform.lossyScale));

        internal virtual Vector2 localSize => Vector2.zero;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; }

        internal override Vector2 localSize => size;
    }

    public class Camera : Behaviour
    {
        private const float screenWidth = 1280f;
        private const float screenHeight = 720f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = screenWidth / screenHeight;

        internal static void PreRenderAll()
        {
            foreach (GameObject obj in new System.Collections.Generic.List<GameObject>(EngineHost.ActiveObjects()))
            {
                Camera cam = obj.GetComponent<Camera>();
                if (cam != null && cam.enabled)
                {
                    obj.SendMessage("OnPreRender", null);
                }
            }
        }

        public static Camera main
        {
            get
            {
                foreach (GameObject obj in EngineHost.ActiveObjects())
                {
                    Camera cam = obj.CompareTag("MainCamera") ? obj.GetComponent<Camera>() : null;
                    if (cam != null && cam.enabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            // Treats every camera as orthographic and unrotated on a fixed 1280 by 720 screen;
            // Unity uses the camera's projection, its rotation and the real screen size.
            return new Vector3(screenWidth * 0.5f * (1f + d.x / (orthographicSize * aspect)), screenHeight * 0.5f * (1f + d.y / orthographicSize), d.z);
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }

    public static class Handheld
    {
        public static string lastMovie { get; private set; }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            // Plays nothing: it records and prints the path and reports success.
            lastMovie = path;
            System.Console.WriteLine("movie: " + path);
            return true;
        }
    }
}
