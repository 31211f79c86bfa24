/*
 * Checks the static part tables: the five part types in order, and each list's default at index 0.
 * It also checks that the maximum configuration is faster than the minimum. Finally, a
 * VehicleParameter must normalise its speed into 0 to 1, so that fitting WH_RACING wheels raises
 * it.
 */
using Pelnevia.Downhill.Data;
using Pelnevia.Downhill.SaveGame.Parameter;
using Xunit;

namespace Downhill.Tests.Data
{
    public class DatabaseTests
    {
        [Fact]
        public void PartTablesGiveOneDefaultPerTypeAndTheLimitsThatNormalizeABike()
        {
            Assert.Equal(new[] { "Frame", "Wheels", "Brakes", "Gear", "Suspension" }, Database.PartTypes);
            for (int type = 0; type < Database.PartTypeCount; type++)
            {
                PartList parts = Database.PartLists(type);
                // Looking up the default's name must give index 0, so the default is the first
                // entry in every list.
                Assert.Equal(0, parts.GetIndex(parts.GetDefault.name));
            }
            Assert.True(Database.MaxiumConfiguration.speed > Database.MinimumConfiguration.speed);

            VehicleParameter standard = new VehicleParameter(0);
            VehicleParameter racer = new VehicleParameter(0);
            // Slot 1 is Wheels, the second entry of PartTypes.
            racer.SetPart(1, "WH_RACING");
            Assert.True(standard.ConfigurationValid);
            Assert.InRange(standard.NormalizedLocomotionParam.speed, 0f, 1f);
            Assert.True(racer.NormalizedLocomotionParam.speed > standard.NormalizedLocomotionParam.speed);
            Assert.Equal("FR_OLDSCHOOL", standard.GetPart(0));
        }
    }
}
