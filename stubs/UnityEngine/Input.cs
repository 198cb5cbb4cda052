// Stand-in for Unity's input, cameras, 2D colliders and physics queries, and the event system's pointer interfaces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>Mouse button 0 and keys as the host set them for this frame; there are no touches.</summary>
    public static class Input
    {
        internal static bool held, wasHeld;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        internal static void EndFrame()
        {
            wasHeld = held;
            keys.Clear();
        }

        internal static void Clear()
        {
            held = wasHeld = false;
            keys.Clear();
        }
    }

    /// <summary>An orthographic camera looking along +z; the screen's height spans twice orthographicSize.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;

        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        float unitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public abstract Bounds bounds { get; }

        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>The world box around the transformed corners of offset ± size / 2.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue);
                for (int i = 0; i < 4; i++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3(offset.x + size.x * (i % 2 - 0.5f), offset.y + size.y * (i / 2 - 0.5f)));
                    min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), p.z);
                    max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), p.z);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public static class Physics2D
    {
        /// <summary>The active colliders on the mask's layers that hold the point, nearest z first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = ~0)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).ToArray();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    /// <summary>The left mouse pointer (id -1); position and delta in screen pixels.</summary>
    public class PointerEventData
    {
        public int pointerId = -1;
        public Vector2 position;
        public Vector2 delta;
    }
}
