// Stand-in for Unity's editor drawing aids UnityEngine.Gizmos and UnityEngine.GUILayout (the real engine cannot be had here):
// there is no scene view and no immediate-mode GUI, so nothing is drawn; Gizmos keeps its colour and matrix, and no GUI button is ever pressed.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawMesh(Mesh mesh, Vector3 position)
        {
        }

        public static void DrawWireMesh(Mesh mesh, Vector3 position)
        {
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }

    public static class GUILayout
    {
        /// <summary>No one can click a GUI that is not drawn: always false.</summary>
        public static bool Button(string text)
        {
            return false;
        }

        public static void Label(string text)
        {
        }
    }
}
