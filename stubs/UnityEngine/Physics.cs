// Stand-in for Unity's camera, input and ray casting (engine not available here): a plain perspective camera, box colliders, host-set mouse.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            direction.Normalize();
            this.direction = direction;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            inNormal.Normalize();
            normal = inNormal;
            distance = -Vector3.Dot(inNormal, inPoint);
        }

        /// <summary>enter = distance along the ray to the plane; true if the plane is hit in front of the origin.</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (Math.Abs(along) < 1e-6f)
            {
                enter = 0;
                return false;
            }
            enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0;
        }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider collider { get; }
        public Vector3 point { get; }
        public float distance { get; }
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator LayerMask(int mask)
        {
            return new LayerMask { mask = mask };
        }

        public static implicit operator int(LayerMask layerMask)
        {
            return layerMask.mask;
        }
    }

    /// <summary>An axis-aligned box of size around the transform's position + center, both scaled with the object.</summary>
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Hit(Ray ray, out float distance)
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Mul(s, center), h = Vector3.Mul(s, size) * 0.5f;
            Vector3 o = ray.origin, d = ray.direction;
            float near = 0, far = float.PositiveInfinity;
            bool Slab(float origin, float dir, float mid, float half)
            {
                half = Math.Abs(half);
                if (Math.Abs(dir) < 1e-9f)
                {
                    return Math.Abs(origin - mid) <= half;
                }
                float t1 = (mid - half - origin) / dir, t2 = (mid + half - origin) / dir;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                return near <= far;
            }
            bool hit = Slab(o.x, d.x, c.x, h.x) && Slab(o.y, d.y, c.y, h.y) && Slab(o.z, d.z, c.z, h.z);
            distance = near;
            return hit;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest Collider on an active object along the ray. Layers are not modelled: layerMask is not used.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            foreach (Collider c in Engine.FindAll<Collider>(false))
            {
                if (c.Hit(ray, out float d) && d <= maxDistance && (!any || d < hitInfo.distance))
                {
                    any = true;
                    hitInfo = new RaycastHit(c, ray.GetPoint(d), d);
                }
            }
            return any;
        }
    }

    /// <summary>A perspective camera at its transform, looking along its local +z, with a vertical fieldOfView.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindAll<Camera>(false))
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float Focal
        {
            get { return Screen.height * 0.5f / (float)Math.Tan(fieldOfView * Math.PI / 360); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float f = Focal;
            var local = new Vector3((position.x - Screen.width * 0.5f) / f, (position.y - Screen.height * 0.5f) / f, 1);
            return new Ray(transform.position, Quaternion.Mul(transform.rotation, local));
        }

        /// <summary>Pixels from the bottom left; z = depth along the view direction. The inverse of ScreenPointToRay.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Mul(Quaternion.Inverse(transform.rotation), position - transform.position);
            float f = Focal;
            return new Vector3(Screen.width * 0.5f + f * l.x / l.z, Screen.height * 0.5f + f * l.y / l.z, l.z);
        }
    }

    public static class Input
    {
        static bool down;
        static int downButton;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return down && button == downButton;
        }

        /// <summary>Host side: moves the mouse; with down, that button counts as pressed for the next frame only.</summary>
        public static void SetMouse(Vector3 position, bool down, int button = 0)
        {
            mousePosition = position;
            Input.down = down;
            downButton = button;
        }

        internal static void EndFrame()
        {
            down = false;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }
}
