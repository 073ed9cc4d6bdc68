// Stand-in for the Unity engine's renderers, MeshFilter and Mesh (UnityEngine): they hold their materials and meshes.
namespace UnityEngine
{
    /// <summary>
    /// Renderers only hold materials and meshes, and reading materials replaces each material this
    /// renderer does not own with an owned copy.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                {
                    if (shared[i] != null && shared[i].owner != this)
                    {
                        shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", owner = this };
                    }
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                if (shared.Length == 0)
                {
                    shared = new Material[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                }
                return materials[0];
            }
            set { shared = new Material[] { value }; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public Mesh sharedMesh;

        /// <summary>
        /// Only the name is copied into the mesh here, unlike Unity, which bakes the current
        /// skinned geometry.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.name = sharedMesh != null ? sharedMesh.name : name;
        }
    }

    public class LineRenderer : Renderer
    {
        public float widthMultiplier = 1f;
        public int numCapVertices;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
