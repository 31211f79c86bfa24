/*
 * Keeps serialized vehicle parameters for one player at a time, in a dictionary keyed by slot plus
 * 100 times the player ID. The dictionary is persisted as a single string under a per-player key.
 * Save and Load first make sure the dictionary holds the given player's data, reloading from
 * storage when the player changes. Save replaces or adds one entry and then rewrites the whole
 * string, so storage always matches memory after each save.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.SaveGame
{
    public class VehicleSaver : BaseSave
    {
        const string c_vehicleKey = "usr_vehicles";
        private bool m_initialized = false;
        private int m_restoredPlayerID = -1;

        /// <summary>
        /// Maximum number of cars per playerID
        /// </summary>
        private const int VehiclesPerPlayerCount = 100;

        // key: serialized vehicle parameters are stored here. Index is (slot + 100 * playerID)
        private Dictionary<int, string> m_vehicles = new Dictionary<int, string>();

        /// <summary>
        /// For example, player 3 gives c_vehicleKey followed by "_3".
        /// </summary>
        string GetVehicleKey(int playerID)
        {
            return c_vehicleKey + "_" + playerID;
        }
        
        int GetVehicleDictionarySlot(int slot, int playerID)
        {
            // For example, slot 7 of player 2 gives 207. Slots must stay below
            // VehiclesPerPlayerCount, because slot 100 of player 0 and slot 0 of player 1 both map
            // to 100.
            return slot + VehiclesPerPlayerCount * playerID;
        }

        void Initialize(int playerID)
        {
            // Reloads when nothing is loaded yet or a different player was loaded last, so the
            // dictionary holds one player's vehicles at a time. No data is lost on a switch,
            // because every Save has already written through.
            if (!m_initialized || m_restoredPlayerID != playerID)
            {
                RestoreVehicles(playerID);
                m_initialized = true;
                m_restoredPlayerID = playerID;
            }
        }

        public void Save(int playerID, VehicleParameter parameter)
        {
            Initialize(playerID);

            string vehicleString = Params2String(parameter);

            int index = GetVehicleDictionarySlot(parameter.vehicleSlot, playerID);

            if (m_vehicles.ContainsKey(index))
            {
                m_vehicles[index] = vehicleString;
            }
            else
            {
                m_vehicles.Add(index, vehicleString);
            }

            StoreVehicles(playerID);
        }

        public VehicleParameter Load(int playerID, int slot)
        {
            Initialize(playerID);

            int index = GetVehicleDictionarySlot(slot, playerID);

            if (m_vehicles.ContainsKey(index))
            {
                return CreateVehicleParameter(index);
            }

            // Returns null when this player has nothing stored in the slot.
            return null;
        }

        void StoreVehicles(int playerID)
        {
            string carString = string.Empty;

            var enumerator = m_vehicles.GetEnumerator();
            while(enumerator.MoveNext())
            {
                // Each entry is written as key:value; where the key is the dictionary index
                // including the player offset, not the bare slot.
                carString += enumerator.Current.Key + ":" + enumerator.Current.Value + ";";
            }

            SaveData(GetVehicleKey(playerID), carString);
        }

        void RestoreVehicles(int playerID)
        {
            string carString = LoadData(GetVehicleKey(playerID)); 
            // Empty pieces are dropped, so an empty stored string restores no vehicles.
            string[] cars = carString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            m_vehicles.Clear();

            for (int i = 0; i < cars.Length; i++)
            {
                // The limit of 2 keeps any further colons inside the serialized value. A piece
                // without a colon or with a non-numeric key throws, and so does a repeated key on
                // Add.
                var ser = cars[i].Split(new[] { ':' }, 2);

                int key = Int32.Parse(ser[0]);
                m_vehicles.Add(key, ser[1]);
            }
        }

        VehicleParameter CreateVehicleParameter(int index)
        {
            return CreateParameter<VehicleParameter>(m_vehicles[index]);
        }
    }
}
