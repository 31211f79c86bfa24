/*
 * Checks that a player built by the factory for slot 0, once its instance exists, drives a bike
 * with player ID 0 and frame FR_OLDSCHOOL, keeps its collision body outside its own hierarchy and
 * starts with the ragdoll inactive.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.Vehicle.Controller;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Players
{
    public class FactoryTests
    {
        [Fact]
        public void CreatedPlayerSpawnsAnInitializedBikeWithAHiddenRagdoll()
        {
            TestEngine.Boot();
            IPlayer player = Factory.CreatePlayer(0);
            player.CreateOrUpdateInstance(true);

            IVehicleInstance bike = (IVehicleInstance)player.instance.vehicleController;
            Assert.Equal(0, bike.PlayerID);
            Assert.Equal("FR_OLDSCHOOL", player.activeVehicleParams.GetPart(0));
            // The collision body must exist in the scene but not as a child of the player
            // transform, so only the global name search finds it.
            Assert.Null(player.instance.playerTransform.Find("CollisionRigidbody"));
            Assert.NotNull(GameObject.Find("CollisionRigidbody"));
            Assert.False(player.instance.ragDollTransform.gameObject.activeSelf);
        }
    }
}
