// Stand-in for the engine's rendering and animation components: they keep the values they are given; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main =>
            Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>An orthographic camera: the screen's height spans twice orthographicSize.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            // Keeps the input z as the world z and ignores the camera's rotation. Unity places the
            // point p.z units in front of the camera.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 c = transform.position;
            // The returned z is always 0, where Unity gives the depth in front of the camera.
            return new Vector3(Screen.width / 2f + (w.x - c.x) * pixelsPerUnit, Screen.height / 2f + (w.y - c.y) * pixelsPerUnit, 0);
        }
    }

    public class Canvas : Behaviour { }

    /// <summary>Plays no clips and keeps no parameters; onTrigger lets the host fire a clip's events.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public Action<Animator, string> onTrigger;

        public void SetTrigger(string name) => onTrigger?.Invoke(this, name);
        public void SetInteger(string name, int v) { }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual float? Intersect(Vector2 origin, Vector2 dir) => null;
        internal virtual bool Contains(Vector2 p) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        void Box(out Vector2 min, out Vector2 max)
        {
            // Ignores the object's rotation, so the box always stays axis-aligned. In Unity the
            // box turns with its object.
            Vector3 s = transform.lossyScale;
            Vector2 c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            Vector2 half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            min = c - half; max = c + half;
        }

        internal override bool Contains(Vector2 p)
        {
            Box(out Vector2 min, out Vector2 max);
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }

        /// <summary>Slab test: the distance along dir to the box, 0 when the ray starts inside it.</summary>
        internal override float? Intersect(Vector2 o, Vector2 d)
        {
            Box(out Vector2 min, out Vector2 max);
            float tmin = 0, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y }, dd = { d.x, d.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(dd[i]) < 1e-7f) { if (oo[i] < lo[i] || oo[i] > hi[i]) return null; continue; }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Mover", "Arrow", "dpad" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name) is int i && i >= 0 && name != "" ? i : -1;
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    /// <summary>Hits enabled 2D colliders on active objects of the layers in the mask.</summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static IEnumerable<Collider2D> Colliders(int mask) =>
            Engine.objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask).ToList())
            {
                float? t = c.Intersect(origin, d);
                if (t.HasValue && t.Value <= distance && t.Value < bestT)
                {
                    bestT = t.Value;
                    best = new RaycastHit2D { collider = c };
                }
            }
            return best;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).FirstOrDefault(c => c.Contains(point));
    }
}
