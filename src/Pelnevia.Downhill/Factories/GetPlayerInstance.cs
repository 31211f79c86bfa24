/*
 * Factory delegate building a player GameObject from driver and vehicle parameters.
 */
using UnityEngine;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.Factories
{
    public delegate GameObject GetPlayerInstance(DriverParameter driver, VehicleParameter vehicle);
}
