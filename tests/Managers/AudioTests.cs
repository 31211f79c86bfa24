/*
 * Checks the sound-effect mixer: its snapshot is the off one in the main menu, the on one while
 * riding a section and off again after the finish.
 */
using System.IO;
using Pelnevia.Downhill;
using Pelnevia.Framework.Audio;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Managers
{
    public class AudioTests
    {
        [Fact]
        public void SoundEffectsAreOnWhileRidingAndOffInTheMenu()
        {
            MixerGroups mixer = Resources.Load<MixerGroups>(ResourceCollection.Misc.AudioMixer);

            TestEngine.Play("wait 1", "key Return", "wait 2");
            Assert.Same(mixer.SFX_Off, mixer.SFX.currentSnapshot);

            // Then continues the same game, so each step starts where the last one ended.
            Then("click RouteButton", "wait 2", "click SectionPoint(Clone)", "wait 5");
            Assert.Same(mixer.SFX_On, mixer.SFX.currentSnapshot);

            Then("key UpArrow 40", "wait 1", "click TapPanel", "wait 2");
            Assert.Same(mixer.SFX_Off, mixer.SFX.currentSnapshot);
        }

        /// <summary>Goes on with more of the host's commands in the running game.</summary>
        private static void Then(params string[] commands)
        {
            TestEngine.Continue(commands);
        }
    }
}
