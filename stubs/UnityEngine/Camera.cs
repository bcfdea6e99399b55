// Stands in for UnityEngine.Camera (projection from its transform and the screen), Ray, Physics (ground plane y = 0), RenderSettings, Light.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        const float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public bool useOcclusionCulling = true;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera primera = null;
                foreach (var c in StandIn.components)
                    if (c is Camera cam && cam.enabled && !cam.destroyed && cam.gameObject.activeInHierarchy)
                    {
                        if (cam.tag == "MainCamera") return cam;
                        if (primera == null) primera = cam;
                    }
                // Unity's Camera.main returns null when no enabled camera is tagged MainCamera;
                // this stub falls back to the first enabled, active camera instead.
                return primera;
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }
        float Tan { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        // Camera-space point (x right, y up, z along forward) of a screen point at depth z.
        Vector3 Local(float sx, float sy, float z)
        {
            float nx = sx / Screen.width * 2f - 1f, ny = sy / Screen.height * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            return new Vector3(nx * Tan * aspect * z, ny * Tan * z, z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var t = transform;
            if (orthographic) return new Ray(t.position + t.rotation * Local(pos.x, pos.y, nearClipPlane), t.forward);
            var dir = t.rotation * Local(pos.x, pos.y, 1f);
            return new Ray(t.position + dir * nearClipPlane, dir);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else { nx = l.x / (l.z * Tan * aspect); ny = l.y / (l.z * Tan); }
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 pos) { return new Vector3(pos.x / Screen.width, pos.y / Screen.height, pos.z); }
    }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        internal Vector3 origin { get { return o; } }
        internal Vector3 direction { get { return d; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    // The only collider is the terrain: the ground plane y = 0.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var o = ray.origin; var d = ray.direction;
            if (d.y == 0f) return false;
            float t = -o.y / d.y;
            if (t < 0f || t > maxDistance) return false;
            var p = o + d * t;
            hitInfo = new RaycastHit { point = new Vector3(p.x, 0f, p.z) };
            return true;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public class Light : Behaviour
    {
    }
}
