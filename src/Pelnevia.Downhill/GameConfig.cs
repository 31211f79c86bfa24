/*
 * A selector asset that points at the active GameConfigSettings. Instance loads the GameConfig
 * asset from Resources on first use, unless a loaded instance has already set itself in Awake.
 * ActiveConfig returns the settings asset assigned in the inspector, which is null if none is
 * assigned.
 */
using UnityEngine;
using Pelnevia.Downhill.Config;

namespace Pelnevia.Downhill
{
    /// <summary>
    /// Selects the active game configuration.
    /// Is setup as a Resource <see cref="ResourceCollection.Misc"/>.
    /// </summary>
    [CreateAssetMenu(fileName = "newGameConfiguration", menuName = "Pelnevia Industries/Game Configuration Selector", order = 72)]
    public class GameConfig : ScriptableObject
    {
        static GameConfig s_instance;

        [SerializeField]
        GameConfigSettings m_activeConfig = null;

        //-------------------------------------------
        // Properties
        //-------------------------------------------

        static GameConfig Instance {
            get {
                if (s_instance == null) {
                    // If no asset exists at this path, the result stays null and the load is
                    // retried on each access. ActiveConfig then throws NullReferenceException.
                    s_instance = Resources.Load<GameConfig>(ResourceCollection.Misc.GameConfiguration);
                }
                return s_instance;
            }
        }

        public static GameConfigSettings ActiveConfig { get { return Instance.m_activeConfig; } }


        //-------------------------------------------
        // Behavior
        //-------------------------------------------
        void Awake() {
            // The most recently awakened instance replaces any cached one.
            s_instance = this;
        }
    }
}
