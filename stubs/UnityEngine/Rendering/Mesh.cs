// Stand-in for Unity's UnityEngine.Mesh and MeshFilter (the real engine cannot be had here): a mesh is a placeholder asset
// holding vertices and normals; nothing is drawn.
//
// Asset (Resources/<path>.json): { "type": "UnityEngine.Mesh", "m_vertices": [[0,0,0],[1,0,0],[0,0,1]], "m_normals": [[0,1,0],[0,1,0],[0,1,0]] }
// In a prefab: { "type": "UnityEngine.MeshFilter", "m_sharedMesh": "@Meshes/Arrow" }
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] m_vertices = new Vector3[0];
        [SerializeField] private Vector3[] m_normals = new Vector3[0];

        /// <summary>A copy of the vertex positions.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
        }

        /// <summary>A copy of the vertex normals.</summary>
        public Vector3[] normals
        {
            get { return (Vector3[])m_normals.Clone(); }
        }

        public int vertexCount
        {
            get { return m_vertices.Length; }
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_sharedMesh;

        public Mesh sharedMesh
        {
            get { return m_sharedMesh; }
            set { m_sharedMesh = value; }
        }
    }
}
