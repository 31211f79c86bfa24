// Stand-in for Rewired's Rewired.InputManager (the plug-in cannot be had here): the component that carries the action map
// and makes ReInput ready while it is enabled.
//
// The action map is serialized data of the component (asset Input/RewiredInputManager.json):
//   m_actions: the actions, { "id": action id as in RewiredConsts.Action, "name": the name the code asks for }
//   m_maps:    controller maps, as Rewired keeps them: one per controller type, category and layout.
//              { "controllerType": Keyboard | Mouse | Joystick,
//                "categoryId": map category (RewiredConsts.Category), "layoutId": layout (RewiredConsts.Layout.<type>),
//                "enabled": whether the map is on at start (the game switches maps with SetMapsEnabled / map.enabled),
//                "bindings": [ { "actionId": action id,
//                                "element": Keyboard: a UnityEngine.KeyCode name ("LeftArrow", "Space", "Return"...)
//                                           Mouse: "AxisX", "AxisY" (move since last frame, pixels), "LeftButton",
//                                                  "RightButton", "MiddleButton", "Button4", "Button5"
//                                           Joystick: a UnityEngine.StandIn.GamepadElement name ("LeftStickX", "RightTrigger",
//                                                  "ButtonA", "Start", "DPadUp"...; sticks -1..1, triggers 0..1, buttons 0/1),
//                                "axisRange": Full (default) | Positive | Negative - the part of an axis element used
//                                             (a half gives 0..1 for how far the element is on that side),
//                                "axisContribution": Positive (default) | Negative - the sign the binding adds to the action,
//                                "invert": false (default) - negates the element value } ] }
// Player 0 reads the keyboard, the mouse and the gamepad (when connected) through the enabled maps. An action's value is
// (largest positive contribution) - (largest negative contribution); it counts as a pressed button from 0.5 (absolute) on.
//
// Example (Steer: LeftArrow negative, RightArrow positive, gamepad left stick X as a full axis; UI_Submit on Return / A):
// {
//   "name": "RewiredInputManager",
//   "components": [ {
//     "type": "Rewired.InputManager",
//     "m_actions": [ { "id": 14, "name": "Steer" }, { "id": 5, "name": "UI_Submit" } ],
//     "m_maps": [
//       { "controllerType": "Keyboard", "categoryId": 2, "layoutId": 0, "enabled": true,
//         "bindings": [ { "actionId": 14, "element": "LeftArrow", "axisContribution": "Negative" },
//                       { "actionId": 14, "element": "RightArrow" } ] },
//       { "controllerType": "Keyboard", "categoryId": 0, "layoutId": 0, "enabled": true,
//         "bindings": [ { "actionId": 5, "element": "Return" } ] },
//       { "controllerType": "Joystick", "categoryId": 2, "layoutId": 8, "enabled": true,
//         "bindings": [ { "actionId": 14, "element": "LeftStickX" } ] },
//       { "controllerType": "Joystick", "categoryId": 0, "layoutId": 0, "enabled": true,
//         "bindings": [ { "actionId": 5, "element": "ButtonA" } ] }
//     ] } ]
// }
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>Which part of an axis element a binding uses.</summary>
    public enum AxisRange
    {
        Full,
        Positive,
        Negative
    }

    /// <summary>The sign a binding adds to its action.</summary>
    public enum Pole
    {
        Positive,
        Negative
    }

    /// <summary>An action of the map.</summary>
    [Serializable]
    public class InputActionData
    {
        public int id;
        public string name;
    }

    /// <summary>A controller map of the asset.</summary>
    [Serializable]
    public class ControllerMapData
    {
        public ControllerType controllerType;
        public int categoryId;
        public int layoutId;
        public bool enabled = true;
        public List<ActionElementMapData> bindings = new List<ActionElementMapData>();
    }

    /// <summary>One element of a controller bound to an action.</summary>
    [Serializable]
    public class ActionElementMapData
    {
        public int actionId;
        public string element;
        public AxisRange axisRange = AxisRange.Full;
        public Pole axisContribution = Pole.Positive;
        public bool invert;
    }

    public sealed class InputManager : MonoBehaviour
    {
        [SerializeField] private List<InputActionData> m_actions = new List<InputActionData>();
        [SerializeField] private List<ControllerMapData> m_maps = new List<ControllerMapData>();

        internal IList<InputActionData> actions
        {
            get { return m_actions; }
        }

        internal IList<ControllerMapData> maps
        {
            get { return m_maps; }
        }

        private void Awake()
        {
            // Rewired keeps its manager across scene loads
            DontDestroyOnLoad(gameObject);
        }

        private void OnEnable()
        {
            ReInput.Initialize(this);
        }

        private void OnDisable()
        {
            ReInput.Shutdown(this);
        }
    }
}
