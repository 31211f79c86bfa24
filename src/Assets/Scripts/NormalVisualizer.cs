/*
 * Draws each vertex normal of this object's MeshFilter mesh as a green gizmo line while the object
 * is selected, including in edit mode. The vertex and normal arrays are cached on enable, and
 * cached again before drawing while m_updateMesh is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NormalVisualizer : MonoBehaviour
{
    [SerializeField]
    private bool m_updateMesh = true;

    private Transform m_transform;

    private Vector3[] m_vertices;
    private Vector3[] m_normals;
    private int m_count;

    void OnEnable()
    {
        UpdateMesh();
    }


    void OnDisable()
    {
        m_vertices = null;
        m_normals = null;
    }

    void UpdateMesh()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        Mesh m = mf.sharedMesh;

        m_vertices = m.vertices;
        m_normals = m.normals;
        m_count = m.vertexCount;
        // Clearing the flag means later mesh edits are not seen until the flag is ticked again or
        // the component is re-enabled.
        m_updateMesh = false;
        m_transform = transform;
    }

    void OnDrawGizmosSelected()
    {
        if (m_updateMesh) { 
            UpdateMesh();
        }

        Gizmos.color = new Color(0.1f, 0.8f, 0.1f);

        Vector3 start;
        Vector3 end;
        for (int i = 0; i < m_count; ++i)
        {
            start = m_transform.TransformPoint(m_vertices[i]);
            // The normal is added in local space before TransformPoint, so each line is one local
            // unit long, scaled by the transform.
            end = m_transform.TransformPoint(m_vertices[i] + m_normals[i]);
            Gizmos.DrawLine(start, end);
        }
    }
}
