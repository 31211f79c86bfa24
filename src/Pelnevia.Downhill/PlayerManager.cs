/*
 * Holds one player object per configured slot and exposes static calls that act on the active
 * players. Initialize creates the players once, from GameConfig's maxPlayer, with IDs 0 to
 * maxPlayer-1. InitializePlayMode marks the given IDs active, builds or updates their instances
 * including the ragdoll, and shows them. EndPlayMode hides them, updates their instances without
 * the ragdoll, then clears every Active flag. The public static helpers skip inactive players, so
 * ShowPlayers, PrepareToRun or SetToTransform reach only players activated by the last
 * InitializePlayMode. AddPlayer keeps the list and an ID-to-index dictionary in step.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Downhill.Debugging;

namespace Pelnevia.Downhill
{
    /// <summary>
    /// Keeps track of all players in scene
    /// </summary>
    public class PlayerManager : Manager<PlayerManager>
    {
        [System.Obsolete("Returns always player 1 - implement better system here!")]
        public static IPlayer player
        {
            // Slot 0 holds the player Initialize created for ID 0, so this throws when maxPlayer
            // is 0 and the list is empty.
            get { return Instance.m_player[0]; }
        }

        public static Transform[] activePlayerTransforms
        {
            // Built fresh on every read, so callers get a new array holding only the active
            // players' playerTransform values, in list order.
            get { return Instance.AllPlayerTransforms(false); }
        }

        public static IPlayer GetPlayerByID(int playerID)
        {
            // TryGetValue sets index to 0 on a miss, so the null return is what covers unknown
            // IDs, such as an ID of maxPlayer or more.
            int index = -1;
            if(Instance.m_playerID2Index.TryGetValue(playerID, out index))
            {
                return Instance.m_player[index];
            }
            return null;
        }

        public static void InitializePlayMode(List<int> activePlayers)
        {
            // Activation must come first because DoForAllPlayers skips inactive players; with
            // activePlayers {0, 2}, only players 0 and 2 get instances created and shown.
            Instance.SetPlayersActive(activePlayers);

            Instance.DoForAllPlayers((IPlayer p) =>
            {
                // True asks the instance to include the ragdoll; Player.CreateOrUpdateInstance
                // also passes along the Active flag set just above.
                p.CreateOrUpdateInstance(true);
            }, false);

            ShowPlayers();
        }

        public static void EndPlayMode()
        {
            // Hiding runs before deactivation, while the active players are still reachable
            // through DoForAllPlayers.
            HidePlayers();

            Instance.DoForAllPlayers((IPlayer p) =>
            {
                p.CreateOrUpdateInstance(false);
            }, false);
            // An empty list clears every Active flag, so later static calls reach no player until
            // the next InitializePlayMode.
            Instance.SetPlayersActive(new List<int>());
        }

        public static void ShowPlayers()
        {
            Instance.DoForAllPlayers((IPlayer p) =>
            {
                p.Show();
            }, false);
        }

        public static void HidePlayers()
        {
            Instance.DoForAllPlayers((IPlayer p) =>
            {
                p.Hide();
            }, false);
        }

        public static void SetToTransformRelative(Vector3 offset)
        {
            Instance.DoForAllPlayers((IPlayer p) =>
            {
                (p.instance.vehicleController as IVehicleMovement).OffsetPosition(offset);
                // The ragdoll transform is shifted separately by the same offset so it stays
                // aligned with the moved vehicle.
                p.instance.ragDollTransform.position += offset;
            }, false);
        }

        public static void SetToTransform(Transform target)
        {
            Instance.DoForAllPlayers((IPlayer p) =>
            {
                // Every active player is placed at the same position and rotation; nothing spaces
                // players apart.
                p.instance.playerTransform.position = target.position;
                p.instance.playerTransform.rotation = target.rotation;
            }, false);
        }

        public static void PrepareToRun()
        {
            Instance.DoForAllPlayers((IPlayer p) =>
            {
                (p.instance.vehicleController as IVehicleInstance).PrepareToRun();
            }, false);
        }

        public static void ContinuedRun()
        {
            Instance.DoForAllPlayers((IPlayer p) =>
            {
                (p.instance.vehicleController as IVehicleInstance).ContinuedRun();
            }, false);
        }

        protected override void Initialize()
        {
            m_player = new List<IPlayer>();
            m_playerID2Index = new Dictionary<int, int>();

            // IDs run from 0 to maxPlayer-1, so each ID equals its list index.
            for(var i=0; i < GameConfig.ActiveConfig.maxPlayer; i++)
            {
                AddPlayer(i);
            }
        }

        private void AddPlayer(int playerID)
        {
            IPlayer player = Factory.CreatePlayer(playerID);

            m_player.Add(player);
            // Records the index just appended; Dictionary.Add throws on a repeated ID.
            m_playerID2Index.Add(playerID, m_player.Count - 1);

            player.Initialize();
        }

        private void SetPlayersActive(List<int> activePlayers)
        {
            int playerCount = m_player.Count;
            for(int i = 0; i < playerCount; ++i)
            {
                // Every player's flag is rewritten, so IDs missing from the list turn inactive;
                // listed IDs that match no player are ignored.
                m_player[i].Active = activePlayers.Contains(m_player[i].ID);
            }
        }

        private void DoForAllPlayers(System.Action<IPlayer> action, bool includeInactive)
        {
            int playerCount = m_player.Count;
            for (int i = 0; i < playerCount; ++i)
            {
                if (includeInactive || m_player[i].Active)
                {
                    action(m_player[i]);
                }
            }
        }

        private Transform[] AllPlayerTransforms(bool includeInactive)
        {
            List<Transform> inst = new List<Transform>();
            int playerCount = Instance.m_player.Count;
            for (int i = 0; i < playerCount; ++i)
            {
                if(includeInactive || m_player[i].Active)
                    inst.Add(m_player[i].instance.playerTransform);
            }
            return inst.ToArray();
        }

        private List<IPlayer> m_player;
        private Dictionary<int, int> m_playerID2Index;
    }
}
