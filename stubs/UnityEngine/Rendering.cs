// Stand-in for the Unity engine: cameras, screen, renderers, materials and render settings (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>The viewport, normalized to the screen (0..1).</summary>
        public Rect rect = new Rect(0, 0, 1, 1);
        public float depth;
        public int cullingMask = -1;
        public float fieldOfView = 60f;

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

        /// <summary>Normalized viewport point; z is the distance along the view direction.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = v.z, ny, nx;
            float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), zz = Mathf.Abs(z) < 1e-6f ? 1e-6f : z;
            ny = v.y * f / zz; nx = v.x * f / (aspect * zz);
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, z);
        }

        /// <summary>Pixel point from the bottom-left of the screen (perspective projection); z is the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }
    }

    public class Shader : Object
    {
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader) { name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
    }

    public class Renderer : Component
    {
        Material m_Own;

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Own == null)
                {
                    m_Own = new Material((Shader)null) { name = "Default-Material" };
                    m_Own.name += " (Instance)";
                }
                return m_Own;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public static class RenderSettings
    {
        public static Color fogColor = Color.gray;
    }

    public enum ShadowQuality { Disable = 0, All = 2 }

    public static class QualitySettings
    {
        public static ShadowQuality shadows = ShadowQuality.All;
    }

    public static class SystemInfo
    {
        public static int graphicsShaderLevel { get { return 50; } }
    }
}
