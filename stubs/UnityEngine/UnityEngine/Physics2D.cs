// Stands in for Unity's 2D physics: bodies move under gravity and impulses (no collisions); raycasts hit collider bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] bool m_hooked;
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        // unit mass and inertia
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f); Hook(); }
        public void AddTorque(float torque, ForceMode2D mode) { angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f); Hook(); }

        internal override void OnAttached() => Hook();
        void Hook()
        {
            if (m_hooked) return;
            m_hooked = true;
            UnityPlayer.s_fixedStepHooks.Add(Step);
        }
        void Step()
        {
            if (m_destroyed) { UnityPlayer.s_fixedStepHooks.Remove(Step); return; }
            if (!simulated || bodyType == RigidbodyType2D.Static || m_gameObject.m_isAsset || !gameObject.activeInHierarchy) return;
            float dt = Time.fixedDeltaTime;
            // Gravity is fixed at -9.81 on y in this stub, whereas Unity reads the settable
            // Physics2D.gravity, which has the same default.
            if (bodyType == RigidbodyType2D.Dynamic) velocity += new Vector2(0, -9.81f) * gravityScale * dt;
            var v = velocity;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            if (v != Vector2.zero) transform.position += (Vector3)(v * dt);
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && angularVelocity != 0) transform.Rotate(Vector3.forward, angularVelocity * dt, Space.World);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2[] LocalPoints => new[] { Vector2.zero };
        public Bounds bounds
        {
            get
            {
                var pts = LocalPoints;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue);
                foreach (var p in pts)
                {
                    var w = transform.TransformPoint(p);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), w.z);
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), w.z);
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2[] LocalPoints => new[] { size * -0.5f, size / 2, new Vector2(size.x, -size.y) / 2, new Vector2(-size.x, size.y) / 2 };
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2[] LocalPoints => points;
    }

    /// <summary>
    /// distance and collider are internal in this stub, and the struct has no normal or implicit
    /// bool conversion, whereas Unity's RaycastHit2D exposes all of these publicly.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        internal float distance;
        internal Collider2D collider;
    }

    public static class Physics2D
    {
        // nearest entry into an active collider's bounds on the layers in the mask
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            var d = direction.normalized;
            foreach (Collider2D c in UnityPlayer.FindAll(typeof(Collider2D)))
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float tmin = 0, tmax = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tmin, ref tmax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tmin, ref tmax)) continue;
                if (tmin < best.distance) best = new RaycastHit2D { point = origin + d * tmin, distance = tmin, collider = c };
            }
            return best.collider ? best : default;
        }
        static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }
    }
}
