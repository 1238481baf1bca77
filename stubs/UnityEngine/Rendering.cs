// Stand-in for the Unity engine (not the engine itself): meshes, textures, materials, renderers
// and colliders only hold what they are given; nothing is drawn and there is no physics.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;

        /// <summary>
        /// Normals are not computed in this stub, unlike Unity, which derives them from the mesh.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void RecalculateTangents()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material material;
        public Bounds bounds;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size;
        public bool isTrigger;
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    public enum TextureFormat
    {
        RGBA32
    }

    public enum FilterMode
    {
        Point
    }

    public class Texture2D : Object
    {
        public FilterMode filterMode;
        private Color[] _pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
        }

        public void SetPixels(Color[] colors) => _pixels = colors;

        public void Apply()
        {
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture2D mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }
}
