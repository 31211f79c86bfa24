// Stand-in for Unity's editor drawing aids UnityEngine.Gizmos and UnityEngine.GUILayout (the real engine cannot be had here):
// there is no scene view, so nothing is drawn; Gizmos keeps its colour and matrix. The immediate-mode GUI (OnGUI, called each
// frame) keeps the buttons and labels of its last pass, which the host's "screen" prints; "click TEXT" presses a button of that
// text, which reports the press in the next pass.
using System.Collections.Generic;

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
        private static List<string> s_pass = new List<string>();
        private static List<string> s_lastPass = new List<string>();
        private static string s_pressed;

        /// <summary>True in the pass after a click on a button of that text.</summary>
        public static bool Button(string text)
        {
            s_pass.Add("[" + text + "]");
            if (s_pressed == text)
            {
                s_pressed = null;
                return true;
            }
            return false;
        }

        public static void Label(string text)
        {
            s_pass.Add("\"" + text + "\"");
        }

        /// <summary>The controls drawn by the last OnGUI pass, in order: buttons as [text], labels as "text".</summary>
        internal static IReadOnlyList<string> lastPass
        {
            get { return s_lastPass; }
        }

        internal static void BeginPass()
        {
            s_pass = new List<string>();
        }

        internal static void EndPass()
        {
            s_lastPass = s_pass;
            s_pressed = null;
        }

        /// <summary>A click on the button of that text, drawn by the last pass; false if there is none.</summary>
        internal static bool Press(string text)
        {
            if (!s_lastPass.Contains("[" + text + "]"))
            {
                return false;
            }
            s_pressed = text;
            return true;
        }
    }
}
