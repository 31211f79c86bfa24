/*
 * Wraps a player ID, its driver parameters and its list of vehicle parameters, and forwards show,
 * hide and build calls to an IPlayerInstance. CreateOrUpdateInstance hands the instance the driver
 * data, the selected vehicle's parameters and the Active flag, which PlayerManager sets before
 * calling it. Save writes the driver data and only the selected vehicle's parameters, both keyed
 * by the player ID.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Framework;
using UnityEngine;

namespace Pelnevia.Downhill.Players
{
    public class Player : IPlayer
    {
         public Player(int playerID, DriverParameter driverParameter, List<VehicleParameter> vehicleParameters, IPlayerInstance instance)
         {
             m_playerID = playerID;
             driverParams = driverParameter;
             vehicleParams = vehicleParameters;
             this.instance = instance;
             // Starts inactive; PlayerManager.SetPlayersActive decides which players take part in
             // a run.
             Active = false;
         }

         public void CreateOrUpdateInstance(bool includeRagdoll)
         {
             instance.CreateOrUpdateInstance(includeRagdoll, driverParams, activeVehicleParams, Active);
             Framework.Console.LogWarning("'Player.Active' property does not describe required 'isLocalPlayer' state once online multiplayer is implemented!", default(ConsoleCategory));
         }

        public int ID
        {
            get { return m_playerID; }
        }

        public DriverParameter driverParams { get; private set; }
        public List<VehicleParameter> vehicleParams { get; private set; }
        public VehicleParameter activeVehicleParams
        {
            // Indexes the vehicle list with m_activeVehicle, so an empty list throws here and in
            // CreateOrUpdateInstance and Save.
            get { return vehicleParams[m_activeVehicle]; }
        }

        public IPlayerInstance instance { get; set; }

        public bool Active { get; set; }

        public void Initialize()
        {
            // Asks InputManager for this ID's input; the returned value is not stored.
            InputManager.GetInput(m_playerID);
        }

        public void Show()
        {
            instance.Show();
        }

        public void Hide()
        {
            instance.Hide();
        }

        public void Save()
        {
            SaveGame.SaveManager.Driver.Save(m_playerID, driverParams);
            SaveGame.SaveManager.Vehicles.Save(m_playerID, activeVehicleParams);
        }

        private int m_playerID;
        private int m_activeVehicle;
    }
}
