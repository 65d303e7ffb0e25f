// Stand-in for Unity's Camera (perspective mapping between screen and world), Physics.Raycast against BoxColliders, LayerMask, Collider, RaycastHit.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (var g in Engine.objects)
                {
                    if (g.destroyed || g.asset || g.tag != "MainCamera" || !g.activeInHierarchy) continue;
                    foreach (var c in g.components) if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
                }
                return null;
            }
        }

        float PixelX => rect.x * Screen.width;
        float PixelY => rect.y * Screen.height;
        float PixelW => rect.width * Screen.width;
        float PixelH => rect.height * Screen.height;
        float TanHalf => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        // Camera-space direction through a screen point, at depth 1 along the camera's +Z.
        Vector3 Direction(Vector3 screen)
        {
            float nx = (screen.x - PixelX) / PixelW * 2 - 1, ny = (screen.y - PixelY) / PixelH * 2 - 1;
            return new Vector3(nx * TanHalf * PixelW / PixelH, ny * TanHalf, 1);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx = l.x / (l.z * TanHalf * PixelW / PixelH), ny = l.y / (l.z * TanHalf);
            return new Vector3(PixelX + (nx + 1) / 2 * PixelW, PixelY + (ny + 1) / 2 * PixelH, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * (Direction(position) * position.z);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var d = transform.rotation * Direction(position);
            return new Ray(transform.position + d * nearClipPlane, d);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only these names resolve in this stub. NameToLayer gives -1 for Unity's built-in
        /// TransparentFX, Ignore Raycast and Water layers, which Unity numbers 1, 2 and 4, and for
        /// any layer a project adds.
        /// </summary>
        static readonly string[] names = { "Default", null, null, null, null, "UI", "Hex", "Unit" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Slab test against the world box (no rotation); a ray starting inside does not hit it.
        internal bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(s, center);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Math.Abs(size[i] * s[i]) / 2, o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < c[i] - half || o > c[i] + half) return false;
                    continue;
                }
                float t1 = (c[i] - half - o) / d, t2 = (c[i] + half - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Only BoxColliders, taken as unrotated boxes, are tested in this stub, unlike Unity's
        /// Raycast, which tests every collider type.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            hitInfo = default;
            bool any = false;
            foreach (var g in Engine.objects)
            {
                if (g.destroyed || g.asset || (layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy) continue;
                foreach (var c in g.components)
                {
                    if (c is BoxCollider b && !b.destroyed && b.Hit(ray, out float d) && d <= maxDistance && (!any || d < hitInfo.distance))
                    {
                        hitInfo = new RaycastHit { collider = b, distance = d };
                        any = true;
                    }
                }
            }
            return any;
        }
    }
}
