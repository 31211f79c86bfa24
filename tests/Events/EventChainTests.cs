/*
 * Follows two event chains. A route change from the main menu leaves RouteManager on route index 1
 * with the camera looking at Route2's clone. A language change reaches a TextLocalized label
 * served by a hand-made LocalizationManager.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Downhill.Tests.Events
{
    public class EventChainTests
    {
        [Fact]
        public void RouteChangeReachesTheMainMenuWhichScrollsTheCameraToThePreview()
        {
            string output = TestEngine.Play("wait 1", "key Return", "wait 2", "click NextRouteButton", "wait 2", "screen");

            Assert.Equal(1, RouteManager.currentRoute);
            Assert.Contains("looking at Route2(Clone)", output);
        }

        [Fact]
        public void LanguageChangeReachesTheLocalizedTexts()
        {
            TestEngine.Boot();
            Manager.Create<LocalizationManager>(new GameObject("Managers"));
            TextLocalized label = new GameObject("Label").AddComponent<TextLocalized>();
            // One frame lets the new manager and label run their start-up before SetID is called.
            EngineLoop.Frame();
            label.SetID("back");
            Assert.Equal("Back", label.text);

            LocalizationManager.ChangeLanguage(LocalizationManager.Language.de);

            Assert.Equal("Zurück", label.text);
            // An unknown key comes back upper-cased with a leading '#'.
            Assert.Equal("#NO_SUCH_KEY", LocalizationManager.GetLocalizedString("no_such_key"));
        }
    }
}
