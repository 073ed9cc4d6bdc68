// Stand-in for the Unity engine's Camera, Light and GeometryUtility (UnityEngine): pinhole projection, no drawing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// <summary>
        /// depth, clearFlags, backgroundColor, cullingMask and depthTextureMode are only stored,
        /// since this stub draws nothing. Unity uses them to order, clear and filter rendering. Of
        /// these camera settings, only rect and the projection values feed the point conversions.
        /// </summary>
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public DepthTextureMode depthTextureMode;
        private bool customProjection;
        private Matrix4x4 projection;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        internal float aspect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width * rect.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height * rect.height;
                return h > 0f ? w / h : 1f;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get { return customProjection ? projection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set
            {
                projection = value;
                customProjection = true;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            Vector4 clip = projectionMatrix * new Vector4(local.x, local.y, -local.z, 1f);
            if (Math.Abs(clip.w) < 1e-6f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(clip.x / clip.w * 0.5f + 0.5f, clip.y / clip.w * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            return new Vector3((rect.x + v.x * rect.width) * w, (rect.y + v.y * rect.height) * h, v.z);
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
            float tanY = (float)Math.Tan(camera.fieldOfView * 0.5f * Math.PI / 180.0);
            float tanX = tanY * camera.aspect;
            return new Plane[]
            {
                new Plane(Vector3.Cross(u, f - r * tanX), p),
                new Plane(Vector3.Cross(f + r * tanX, u), p),
                new Plane(Vector3.Cross(f - u * tanY, r), p),
                new Plane(Vector3.Cross(r, f + u * tanY), p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal, e = bounds.extents;
                Vector3 far = bounds.center + new Vector3(n.x >= 0f ? e.x : -e.x, n.y >= 0f ? e.y : -e.y, n.z >= 0f ? e.z : -e.z);
                if (plane.GetDistanceToPoint(far) < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
