// The host program: does Unity's part for the game (builds scene 0, runs the frames) and nothing more.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace Downhill.Host
{
    public static class Host
    {
        /// <summary>Scene 0 ("gameplay"): one object carrying the game, and the event system the UI needs.</summary>
        public static void BuildScene0()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            new GameObject("Game").AddComponent<Pelnevia.Downhill.Game>();
        }

        public static void Boot()
        {
            Devices.Reset();
            EngineLoop.Boot(BuildScene0);
        }

        /// <summary>What the editor's Add Component does: puts a component on an object, creating the object if it is missing.</summary>
        /// <param name="members">the inspector's values as JSON (the asset format; "#A/B" a scene object), or null</param>
        public static Component Add(string objectPath, string typeName, string members = null)
        {
            Type type = AssetLoader.ResolveType(typeName);
            GameObject go = GameObject.Find(objectPath);
            if (go == null)
            {
                Transform parent = null;
                foreach (string part in objectPath.Split('/'))
                {
                    Transform next = parent != null ? parent.Find(part) : GameObject.Find(part)?.transform;
                    if (next == null)
                    {
                        next = new GameObject(part).transform;
                        next.SetParent(parent, false);
                    }
                    parent = next;
                }
                go = parent.gameObject;
            }
            return members == null ? go.AddComponent(type) : AssetLoader.AddComponent(go, type, members);
        }

        /// <summary>What a renderer would show, as text: the active camera, the object nearest its line of sight, and the active UI.</summary>
        public static string Screen()
        {
            Camera cam = Camera.main ?? UnityEngine.Object.FindObjectOfType<Camera>();
            string camera = cam == null ? "camera: none" : string.Format(CultureInfo.InvariantCulture, "camera {0} at {1} looking at {2}",
                cam.name, cam.transform.position, LookedAt(cam.transform)?.name ?? "nothing");
            return camera + System.Environment.NewLine + UIStandIn.Describe();
        }

        /// <summary>The drawn root object (one with a renderer) in front of the camera that lies nearest to its line of sight.</summary>
        private static GameObject LookedAt(Transform cam)
        {
            GameObject best = null;
            float bestDistance = float.MaxValue;
            foreach (GameObject go in SceneRegistry.LiveObjects())
            {
                Vector3 offset = go.transform.position - cam.position;
                float along = Vector3.Dot(offset, cam.forward);
                float distance = (offset - cam.forward * along).magnitude;
                if (go.transform.parent == null && go.activeInHierarchy && along > 0f && distance < bestDistance && go.GetComponentInChildren<Renderer>() != null)
                {
                    best = go;
                    bestDistance = distance;
                }
            }
            return best;
        }

        private static float Seconds(string[] args, int index, float fallback)
        {
            return args.Length > index ? float.Parse(args[index], CultureInfo.InvariantCulture) : fallback;
        }

        /// <summary>Runs one command; false when the host should end.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0 || args[0].StartsWith("#"))
            {
                return true;
            }
            switch (args[0])
            {
                case "wait":
                    EngineLoop.Run(Seconds(args, 1, EngineLoop.FrameTime));
                    break;
                case "key":
                    // several keys held together: "key LeftControl+I"
                    KeyCode[] keys = args[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
                    foreach (KeyCode key in keys)
                    {
                        Devices.Keyboard.Press(key);
                    }
                    EngineLoop.Run(Seconds(args, 2, EngineLoop.FrameTime));
                    foreach (KeyCode key in keys)
                    {
                        Devices.Keyboard.Release(key);
                    }
                    EngineLoop.Frame();
                    break;
                case "click":
                    if (!UIStandIn.Click(string.Join(" ", args.Skip(1))))
                    {
                        output.WriteLine("nothing to click: " + string.Join(" ", args.Skip(1)));
                    }
                    EngineLoop.Frame();
                    break;
                case "pad":
                    Devices.Gamepad.Set(args[1], Seconds(args, 2, 0f));
                    EngineLoop.Frame();
                    break;
                case "touch":
                    Devices.Touchscreen.Begin(0, new Vector2(Seconds(args, 1, 0f), Seconds(args, 2, 0f)));
                    EngineLoop.Run(Seconds(args, 3, EngineLoop.FrameTime));
                    Devices.Touchscreen.End(0);
                    EngineLoop.Frame();
                    break;
                case "type":
                    // what typing does to the selected text field (the stand-in field takes no keys): its text becomes TEXT
                    GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
                    TMPro.TMP_InputField field = selected != null ? selected.GetComponent<TMPro.TMP_InputField>() : null;
                    if (field == null)
                    {
                        output.WriteLine("no text field selected");
                    }
                    else
                    {
                        field.text = line.Length > 5 ? line.Substring(5) : string.Empty;
                    }
                    EngineLoop.Frame();
                    break;
                case "screen":
                    output.WriteLine(Screen());
                    break;
                case "add":
                    Add(args[1], args[2], args.Length > 3 ? string.Join(" ", args.Skip(3)) : null);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }
            return !Application.quitRequested;
        }

        public static int Main(string[] argv)
        {
            Boot();
            EngineLoop.Frame();
            string line;
            while ((line = System.Console.In.ReadLine()) != null)
            {
                try
                {
                    if (!Execute(line.Trim(), System.Console.Out))
                    {
                        break;
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidDataException || e is System.Text.Json.JsonException)
                {
                    System.Console.Out.WriteLine("bad command: " + line + " (" + e.Message + ")");
                }
            }
            EngineLoop.Quit();
            return 0;
        }
    }
}
