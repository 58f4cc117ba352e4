// Stand-in for UnityEngine's cameras, renderers, materials, textures and meshes (Unity is not available here): keeps state, renders nothing.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The near plane is fixed at Unity's default distance of 0.3, and this stub has no
        /// nearClipPlane to change it.
        /// </summary>
        const float near = 0.3f;

        public float fieldOfView { get; set; } = 60f;
        public float fov { get => fieldOfView; set => fieldOfView = value; }
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;

        // The first enabled camera tagged "MainCamera", else the first enabled camera (placeholder scenes carry no tags).
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public static Camera mainCamera => main;

        float TanHalfFov => (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => (float)Screen.width / Screen.height;

        // Perspective projection: x, y in pixels from the bottom-left; z is the distance along the view axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float ndcX = v.x / (v.z * TanHalfFov * Aspect), ndcY = v.y / (v.z * TanHalfFov);
            return new Vector3((ndcX + 1f) * 0.5f * Screen.width, (ndcY + 1f) * 0.5f * Screen.height, v.z);
        }

        // A ray from the near plane through the screen pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float ndcX = 2f * position.x / Screen.width - 1f, ndcY = 2f * position.y / Screen.height - 1f;
            Vector3 local = new Vector3(ndcX * TanHalfFov * Aspect, ndcY * TanHalfFov, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * near, direction);
        }
    }

    // In Unity 4 a Renderer is not a Behaviour: it has its own enabled flag.
    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity clones the shared material on first access. This stub makes a new Diffuse material
        /// only when none is set, then returns that same object every time.
        /// </summary>
        public Material material { get => m_Material ?? (m_Material = new Material(Shader.Find("Diffuse"))); set => m_Material = value; }
        /// <summary>
        /// Unity gives the world box of the drawn geometry. Here the box is centred on the
        /// transform and sized by its lossy scale, so it does not depend on any mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh m_Mesh;
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get => m_Mesh ?? (m_Mesh = new Mesh()); set => m_Mesh = value; }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh ?? (m_Mesh = new Mesh()); set => m_Mesh = value; }
    }

    public class Projector : Behaviour
    {
        Material m_Material;
        public Material material { get => m_Material ?? (m_Material = new Material(Shader.Find("Projector/Light"))); set => m_Material = value; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader it cannot find. Here every name yields a new shader with
        /// that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        /// <summary>
        /// The texture is discarded, so it cannot be read back.
        /// </summary>
        public void SetTexture(string propertyName, Texture texture) { }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        // A blank texture: every pixel is white.
        public Color GetPixelBilinear(float u, float v) => Color.white;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    // A mesh of one sub-mesh, blank unless its arrays are set.
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public int[] triangles { get; set; } = new int[0];
        public int subMeshCount => 1;
        /// <summary>
        /// The submesh index is ignored, and the single triangles array is returned for any index.
        /// </summary>
        public int[] GetTriangles(int submesh) => triangles;
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public class LightmapData { }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum RenderTextureFormat { ARGB32, RGB565 }
}
