using System.Globalization;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.Input.Devices;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Framework.Helper;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.SaveGame
{
    public class SaveGameTests
    {
        [Fact]
        public void SettingsDriverVehiclesAndTracksComeBackAsSavedWhenTheGameStartsAgain()
        {
            TestEngine.Boot();
            // No save call follows for the settings; the assertions after the reboot expect these
            // writes to Current to be kept anyway.
            SaveManager.Settings.Current.language = (int)LocalizationManager.Language.de;
            SaveManager.Settings.Current.input_adaptiveGamepad = GamepadConfigurations.Relative;
            SaveManager.Settings.Current.position = new Vector3(1.5f, -2f, 0.25f);
            SaveManager.Driver.Save(0, new DriverParameter(true) { name = "Rider One", skinColor = new Color(0.5f, 0.25f, 0.125f, 1f) });
            VehicleParameter racer = new VehicleParameter(0);
            racer.SetPart(0, "FR_RACE");
            VehicleParameter spare = new VehicleParameter(1);
            spare.SetPart(1, "WH_SPIKES");
            // Both saves are for player 0; the loads below expect racer at vehicle slot 0 and
            // spare at slot 1, matching the numbers each was constructed with, and nothing at slot
            // 2.
            SaveManager.Vehicles.Save(0, racer);
            SaveManager.Vehicles.Save(0, spare);
            SaveManager.Sections.GetTrackParameter("Section1").unlocked = true;
            SaveManager.Sections.SaveAll();

            // The reboot clears SaveManager's cached instance but keeps DOWNHILL_DATA_PATH, so
            // every value below is read back from storage.
            TestEngine.Boot(keepData: true);

            SettingsParameter settings = SaveManager.Settings.Current;
            Assert.Equal((int)LocalizationManager.Language.de, settings.language);
            Assert.Equal(GamepadConfigurations.Relative, settings.input_adaptiveGamepad);
            Assert.Equal(new Vector3(1.5f, -2f, 0.25f), settings.position);
            DriverParameter driver = SaveManager.Driver.Load(0);
            Assert.Equal("Rider One", driver.name);
            Assert.Equal(new Color(0.5f, 0.25f, 0.125f, 1f), driver.skinColor);
            // Only player 0's driver was saved, so slot 1 must load null rather than a default
            // driver.
            Assert.Null(SaveManager.Driver.Load(1));
            VehicleParameter loadedRacer = SaveManager.Vehicles.Load(0, 0);
            // Part 1 was never set on racer, yet it must load as WH_STREET.
            Assert.Equal(new[] { "FR_RACE", "WH_STREET" }, new[] { loadedRacer.GetPart(0), loadedRacer.GetPart(1) });
            // Beyond the part names, the locomotion values derived from the parts must match after
            // loading.
            Assert.Equal(racer.NormalizedLocomotionParam.speed, loadedRacer.NormalizedLocomotionParam.speed);
            Assert.Equal("WH_SPIKES", SaveManager.Vehicles.Load(0, 1).GetPart(1));
            Assert.Null(SaveManager.Vehicles.Load(0, 2));
            Assert.True(SaveManager.Sections.GetTrackParameter("Section1").unlocked);
            Assert.False(SaveManager.Sections.GetTrackParameter("Section2").unlocked);
        }

        [Fact]
        public void ColoursAndVectorsComeBackAsSavedWhereTheDecimalSeparatorIsAComma()
        {
            // The culture is restored in finally so that a failed assertion does not leave de-DE
            // for later tests, which run one at a time under the assembly's collection setting.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Under de-DE, 1.5 is formatted as "1,5"; the round trip must still return exactly
                // the same floats.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Boot comes after the culture change so that saving and loading both happen under
                // de-DE.
                TestEngine.Boot();
                SaveManager.Settings.Current.position = new Vector3(1.5f, -2f, 0.25f);
                SaveManager.Driver.Save(0, new DriverParameter(true) { skinColor = new Color(0.5f, 0.25f, 0.125f, 1f) });

                TestEngine.Boot(keepData: true);

                Assert.Equal(new Vector3(1.5f, -2f, 0.25f), SaveManager.Settings.Current.position);
                Assert.Equal(new Color(0.5f, 0.25f, 0.125f, 1f), SaveManager.Driver.Load(0).skinColor);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EachPlayerKeepsItsOwnVehiclesWhenAnotherPlayerSavesOrLoadsFirst()
        {
            TestEngine.Boot();
            // Both parameters are built with index 0, one per player, so they differ only by the
            // player they are saved for.
            VehicleParameter first = new VehicleParameter(0);
            first.SetPart(0, "FR_RACE");
            VehicleParameter second = new VehicleParameter(0);
            second.SetPart(1, "WH_SPIKES");
            SaveManager.Vehicles.Save(0, first);
            SaveManager.Vehicles.Save(1, second);

            TestEngine.Boot(keepData: true);
            Assert.Equal("FR_RACE", SaveManager.Vehicles.Load(0, 0).GetPart(0));
            // Player 0's data has just been loaded; this save for player 1 must leave player 0's
            // vehicle untouched and add slot 1 beside player 1's slot 0.
            SaveManager.Vehicles.Save(1, new VehicleParameter(1));

            TestEngine.Boot(keepData: true);
            Assert.Equal("FR_RACE", SaveManager.Vehicles.Load(0, 0).GetPart(0));
            // The null-conditional turns a missing slot into a failed equality instead of a
            // NullReferenceException.
            Assert.Equal("WH_SPIKES", SaveManager.Vehicles.Load(1, 0)?.GetPart(1));
            Assert.NotNull(SaveManager.Vehicles.Load(1, 1));
        }

        [Fact]
        public void SettingsFromBeforeVersion05AreUpgradedOnLoadAndThenStampedWithTheCurrentVersion()
        {
            TestEngine.Boot();
            // This is written raw after boot, so the first read of Current parses this old
            // tab-separated string with version 0.4.
            EncryptedPlayerPrefs.SetString(SettingsSaver.c_settingsKey, "inMode=2\tlang=1\tmainVn=0\tsubVn=4\t");

            SettingsParameter settings = SaveManager.Settings.Current;
            Assert.True(SaveManager.IsVersionUpgrade(out int main, out int sub));
            Assert.Equal((0, 4), (main, sub));
            Assert.Equal(InputMethod_Touch.UIControlMode.DragTouchCentered, settings.inputUI_Mode);
            Assert.Equal(InputManager.InputType.TouchOrMouse, settings.input_Mode);
            // lang=1 comes through the upgrade unchanged.
            Assert.Equal(1, settings.language);

            // After the reboot the settings come from storage again: the upgraded mode must
            // persist, and the stored version now equals the running one, so no upgrade is
            // reported.
            TestEngine.Boot(keepData: true);

            Assert.Equal(InputMethod_Touch.UIControlMode.DragTouchCentered, SaveManager.Settings.Current.inputUI_Mode);
            Assert.False(SaveManager.IsVersionUpgrade(out main, out sub));
            Assert.Equal((Pelnevia.Framework.Version.MajorRelease, Pelnevia.Framework.Version.PatchLevel), (main, sub));
        }
    }
}
