// Part of the plain stand-in for the game engine (stubs/UnityEngine): renderers, sprites, materials,
// cameras, meshes, textures, GUI, gizmos, screen and cursor. Nothing is drawn; they only hold the state
// that would be shown, and GUI and Gizmos record what was drawn this frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { }
    }

    public class Font : Object
    {
        public Font() { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material ownMaterial;

        // Each renderer has its own material, made on first use; a copy made by Instantiate gets its own too.
        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material()); }
            set { ownMaterial = value; }
        }

        internal override void AfterCopy() { if (ownMaterial != null) ownMaterial = new Material(ownMaterial); }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white, endColor = Color.white;

        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }
        public Vector3 GetPosition(int index) { return index >= 0 && index < positions.Length ? positions[index] : Vector3.zero; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        [NonCopied] bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
        public float orthographicSize = 5f;

        // The first enabled camera on an active live object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public int appliedCount;  // how many times Apply was called

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        int Index(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return y * width + x;
        }
        public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
        public Color GetPixel(int x, int y) { return pixels.Length > 0 ? pixels[Index(x, y)] : Color.clear; }
        public void Apply() { appliedCount++; }
    }

    public class GUIStyleState { public Texture2D background; }
    public class GUIStyle { public GUIStyleState normal = new GUIStyleState(); }
    public class GUISkin { public GUIStyle box = new GUIStyle(); }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent();
        public string text = "";
        public GUIContent() { }
    }

    // One GUI call of this frame, with the GUI state at the time of the call.
    public struct GUIDrawn
    {
        public string kind;      // "Box" or "DrawTexture"
        public Rect rect;
        public Texture texture;  // DrawTexture's texture, or the skin's box background for Box
        public string text;      // Box's content text
        public Color color;
        public int depth;
        public override string ToString() { return kind + " " + rect + " " + (texture == null ? "no texture" : texture.name) + " " + color; }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static GUISkin skin = new GUISkin();
        public static readonly List<GUIDrawn> drawn = new List<GUIDrawn>();

        internal static bool insideOnGUI;

        internal static void BeginFrame() { drawn.Clear(); }

        // As in the engine, GUI functions may only be called from OnGUI.
        static void CheckInsideOnGUI() { if (!insideOnGUI) throw new System.ArgumentException("You can only call GUI functions from inside OnGUI."); }

        public static void Box(Rect position, GUIContent content)
        {
            CheckInsideOnGUI();
            drawn.Add(new GUIDrawn { kind = "Box", rect = position, texture = skin.box.normal.background, text = content == null ? "" : content.text, color = color, depth = depth });
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            CheckInsideOnGUI();
            if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
            drawn.Add(new GUIDrawn { kind = "DrawTexture", rect = position, texture = image, text = "", color = color, depth = depth });
        }
    }

    // One gizmo line of this frame, with the gizmo colour at the time of the call.
    public struct GizmoLine
    {
        public Vector3 from, to;
        public Color color;
        public override string ToString() { return from + " - " + to + " " + color; }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static readonly List<GizmoLine> drawn = new List<GizmoLine>();

        internal static void BeginFrame() { drawn.Clear(); }
        public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add(new GizmoLine { from = from, to = to, color = color }); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool fullScreen;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}
