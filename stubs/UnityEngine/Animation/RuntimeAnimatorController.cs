// Stand-in for Unity's UnityEngine.RuntimeAnimatorController, the animator controller asset (the real engine cannot be had here).
//
// The asset is one JSON file (the Resources path + ".json"). One layer, no motions: a state only has a
// length in seconds. All names (states and sub-state machines) must be unique in the whole controller.
//
//   {
//     "type": "UnityEngine.RuntimeAnimatorController",
//     "parameters": [                                   // kind: Float, Int, Bool or Trigger
//       { "name": "NormalStartup", "kind": "Trigger" },
//       { "name": "SingleRouteMode", "kind": "Bool", "defaultBool": false },
//       { "name": "EnterMenu", "kind": "Trigger" },
//       { "name": "EnterPlay", "kind": "Trigger" }
//     ],
//     "stateMachine": {                                 // the root ("Base Layer" when "name" is left out)
//       "defaultState": "Boot",                         // a state or a sub-state machine; the first state if left out
//       "states": [
//         { "name": "Boot",
//           "transitions": [ { "to": "Menu", "conditions": [ { "parameter": "NormalStartup", "mode": "If" } ] } ] },
//         { "name": "PlayMode", "behaviours": [ { "type": "Pelnevia.Downhill.GameStates.State_PlayMode" } ],
//           "transitions": [ { "to": "MainMenu", "duration": 0.25, "conditions": [ { "parameter": "EnterMenu", "mode": "If" } ] } ] }
//       ],
//       "stateMachines": [
//         { "name": "Menu",
//           "defaultState": "SplashScreen",
//           "behaviours": [ { "type": "Pelnevia.Downhill.GameStates.StateMachine_Menu" } ],
//           "entryTransitions": [ { "to": "SingleRouteMode", "conditions": [ { "parameter": "SingleRouteMode", "mode": "If" } ] } ],
//           "states": [
//             { "name": "SplashScreen", "behaviours": [ { "type": "Pelnevia.Downhill.GameStates.State_Menu_SplashScreen" } ],
//               "transitions": [ { "to": "MainMenu", "duration": 0.25, "conditions": [ { "parameter": "EnterMenu", "mode": "If" } ] } ] },
//             { "name": "MainMenu", "behaviours": [ { "type": "Pelnevia.Downhill.GameStates.State_Menu_MainMenu" } ],
//               "transitions": [ { "to": "Exit", "duration": 0.25, "conditions": [ { "parameter": "EnterPlay", "mode": "If" } ] } ] }
//           ],
//           "exitTransitions": [ { "to": "PlayMode" } ]
//         }
//       ]
//     },
//     "anyStateTransitions": [ ]
//   }
//
// Parameters: "name", "kind" (Float, Int, Bool, Trigger), and "defaultFloat" / "defaultInt" / "defaultBool" (else 0 / false).
// ("kind", not "type": the asset loader reads a "type" key as the class of the object.)
// States: "name", "length" (seconds, default 1; only used by exit times), "behaviours", "transitions".
//
// Transitions ("to" names a state, a sub-state machine, or "Exit" = the exit of the machine the source is in):
// - "conditions": all must hold. "mode": If / IfNot (bool or trigger set / not set), Greater / Less / Equals / NotEqual
//   (number against "threshold"). The triggers a taken transition tests with If are consumed (reset).
// - "hasExitTime" with "exitTime": also wait until (seconds in the state / state "length", default length 1) >= exitTime.
//   A state transition with neither conditions nor exit time is ignored, as in Unity.
// - "duration" in seconds: while it runs, Animator.GetAnimatorTransitionInfo(0).nameHash is
//   Animator.StringToHash("From -> To") (short names of the source state and the final target state) and no other
//   transition is taken. With duration 0 there is no transition info (nameHash 0), so give a duration > 0 to the
//   transitions whose name the game compares.
// - Order each update: "anyStateTransitions" (these need conditions and never go to the current state; their name is
//   "AnyState -> To"), then the current state's "transitions", first match wins.
// - A transition to a sub-state machine enters it through its entry: its "entryTransitions" (first match; no
//   conditions = always) else its "defaultState"; this calls OnStateMachineEnter on the machine's behaviours.
//   A transition to a state inside a machine does not (as in Unity): enter a machine by its name to get the call.
// - A transition to "Exit" calls OnStateMachineExit on the machine's behaviours, then takes the first matching of the
//   machine's "exitTransitions" (no conditions = always), else goes to the parent machine's entry.
// - On a change: OnStateExit (old state), OnStateMachineExit (machines left, innermost first), OnStateMachineEnter
//   (machines entered, outermost first), OnStateEnter (new state), all at the start of the transition;
//   OnStateUpdate each later update. A machine's behaviours also get the state callbacks of every state inside it.
// - Start: the Animator's first update after the controller is assigned enters the root's entry (OnStateMachineEnter
//   for the sub-state machines entered on the way, then OnStateEnter); parameters set right after assigning the
//   controller are already seen there. Animator.Play("State") jumps to a state at the next update, with no transition.
// - "behaviours" are StateMachineBehaviour assets ({ "type": full type name, then their fields }); each Animator
//   works on its own copies of them (see Animator.GetBehaviours).
using System;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class RuntimeAnimatorController : Object
    {
        public Parameter[] parameters;
        public StateMachine stateMachine;
        public Transition[] anyStateTransitions;

        public enum ConditionMode
        {
            If = 1,
            IfNot = 2,
            Greater = 3,
            Less = 4,
            Equals = 6,
            NotEqual = 7
        }

        [Serializable]
        public class Parameter
        {
            public string name;
            public AnimatorControllerParameterType kind;
            public float defaultFloat;
            public int defaultInt;
            public bool defaultBool;
        }

        [Serializable]
        public class Condition
        {
            public string parameter;
            public ConditionMode mode;
            public float threshold;
        }

        [Serializable]
        public class Transition
        {
            public string to;
            public Condition[] conditions;
            public bool hasExitTime;
            public float exitTime;
            public float duration;
        }

        [Serializable]
        public class State
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
            public Transition[] transitions;
        }

        [Serializable]
        public class StateMachine
        {
            public string name;
            public string defaultState;
            public StateMachineBehaviour[] behaviours;
            public State[] states;
            public StateMachine[] stateMachines;
            public Transition[] entryTransitions;
            public Transition[] exitTransitions;
        }
    }
}
