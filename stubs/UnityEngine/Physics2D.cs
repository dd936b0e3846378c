// Stands in for the Unity engine's 2D physics: colliders, point raycasts and trigger enter messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        /// <summary>The collider in world space: a polygon, or a circle when Polygon is null.</summary>
        internal abstract Shape WorldShape();
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape WorldShape()
        {
            Vector2 h = size / 2f;
            return Shape.Of(new[]
            {
                (Vector2)transform.TransformPoint(new Vector2(-h.x, -h.y)),
                (Vector2)transform.TransformPoint(new Vector2(h.x, -h.y)),
                (Vector2)transform.TransformPoint(new Vector2(h.x, h.y)),
                (Vector2)transform.TransformPoint(new Vector2(-h.x, h.y)),
            });
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector2 c = transform.position;
            return new Shape { Center = c, Radius = r, Min = c - new Vector2(r, r), Max = c + new Vector2(r, r) };
        }
    }

    internal struct Shape
    {
        public Vector2[] Polygon;
        public Vector2 Center, Min, Max;
        public float Radius;

        public static Shape Of(Vector2[] polygon)
        {
            Shape s = new Shape { Polygon = polygon, Min = new Vector2(float.MaxValue, float.MaxValue), Max = new Vector2(float.MinValue, float.MinValue) };
            foreach (Vector2 p in polygon)
            {
                s.Min = new Vector2(Math.Min(s.Min.x, p.x), Math.Min(s.Min.y, p.y));
                s.Max = new Vector2(Math.Max(s.Max.x, p.x), Math.Max(s.Max.y, p.y));
            }
            return s;
        }

        public bool Contains(Vector2 p)
        {
            return Polygon == null ? (p - Center).sqrMagnitude <= Radius * Radius : Physics2D.InPolygon(Polygon, p);
        }

        public bool Overlaps(Shape o)
        {
            if (Max.x < o.Min.x || o.Max.x < Min.x || Max.y < o.Min.y || o.Max.y < Min.y)
            {
                return false;
            }
            if (Polygon == null && o.Polygon == null)
            {
                return (Center - o.Center).magnitude <= Radius + o.Radius;
            }
            if (Polygon == null || o.Polygon == null)
            {
                Shape circle = Polygon == null ? this : o, poly = Polygon == null ? o : this;
                if (poly.Contains(circle.Center))
                {
                    return true;
                }
                for (int i = 0; i < poly.Polygon.Length; i++)
                {
                    Vector2 a = poly.Polygon[i], b = poly.Polygon[(i + 1) % poly.Polygon.Length], ab = b - a;
                    float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(circle.Center - a, ab) / ab.sqrMagnitude) : 0f;
                    if ((a + ab * t - circle.Center).magnitude <= circle.Radius)
                    {
                        return true;
                    }
                }
                return false;
            }
            return !Separated(Polygon, o.Polygon) && !Separated(o.Polygon, Polygon);
        }

        private static bool Separated(Vector2[] a, Vector2[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                Vector2 edge = a[(i + 1) % a.Length] - a[i], axis = new Vector2(-edge.y, edge.x);
                float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                foreach (Vector2 p in a)
                {
                    float d = Vector2.Dot(p, axis);
                    minA = Math.Min(minA, d);
                    maxA = Math.Max(maxA, d);
                }
                foreach (Vector2 p in b)
                {
                    float d = Vector2.Dot(p, axis);
                    minB = Math.Min(minB, d);
                    maxB = Math.Max(maxB, d);
                }
                if (maxA < minB || maxB < minA)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        private static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Component c in Engine.SceneComponents())
            {
                if (c is Collider2D col)
                {
                    found.Add(col);
                }
            }
            return found;
        }

        /// <summary>
        /// The collider under the origin point (a zero-length cast); where several overlap, the one
        /// nearest the camera (lowest z) wins.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (Collider2D col in ActiveColliders())
            {
                // The direction is never used here: only colliders that contain the origin count,
                // while Unity's Physics2D.Raycast casts along the direction with no distance limit
                // and can hit colliders away from the origin.
                if (col.WorldShape().Contains(origin) && (best == null || col.transform.position.z <= best.transform.position.z))
                {
                    best = col;
                }
            }
            return new RaycastHit2D { collider = best };
        }

        internal static bool InPolygon(Vector2[] polygon, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector2 a = polygon[i], b = polygon[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>Sends OnTriggerEnter2D to both sides when two colliders, one a trigger, start to overlap.</summary>
        internal static void DetectTriggers()
        {
            List<Collider2D> colliders = ActiveColliders();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            if (colliders.Exists(c => c.isTrigger))
            {
                Shape[] shapes = colliders.ConvertAll(c => c.WorldShape()).ToArray();
                for (int i = 0; i < colliders.Count; i++)
                {
                    for (int j = i + 1; j < colliders.Count; j++)
                    {
                        Collider2D a = colliders[i], b = colliders[j];
                        // No Rigidbody2D is asked for here, whereas Unity sends trigger messages
                        // only when at least one of the two colliders has a Rigidbody2D.
                        if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && shapes[i].Overlaps(shapes[j]))
                        {
                            (int, int) key = (a.GetInstanceID(), b.GetInstanceID());
                            now.Add(key);
                            if (!contacts.Contains(key))
                            {
                                SendEnter(a.gameObject, b);
                                SendEnter(b.gameObject, a);
                            }
                        }
                    }
                }
            }
            contacts = now;
        }

        private static void SendEnter(GameObject go, Collider2D other)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    Engine.Send(b, "OnTriggerEnter2D", other);
                }
            }
        }
    }
}
