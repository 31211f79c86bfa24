/*
 * Loads route one's first section additively and samples its terrain through a GroundInfo bound to
 * the track's terrain material and grounds. Grip and drag come out as a blend of each ground's
 * values, weighted by the splat weights. The sound group is that of the ground with the largest
 * weight. The second test takes the grass ground away to show that the sound falls back to the
 * strongest ground that is present.
 */
using Pelnevia.Downhill.Tracks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Downhill.Tests.Components
{
    public class GroundSamplingTests
    {
        [Fact]
        public void TheSplatMapBlendsTheGroundsAndTheStrongestGivesTheSound()
        {
            TestEngine.Boot();
            SceneManager.LoadSceneAsync("Route1_Section1", LoadSceneMode.Additive);
            EngineLoop.Run(0.1f);
            Track track = Object.FindObjectOfType<Track>();
            GroundAudioGroup dirt = Resources.Load<GroundAudioGroup>("Audio/Grounds/Dirt");
            GroundAudioGroup grass = Resources.Load<GroundAudioGroup>("Audio/Grounds/Grass");
            GroundInfo ground = new GroundInfo();
            // Before SetNewTrack is called, the GroundInfo reports zero grip.
            Assert.Equal(0f, ground.Grip);

            ground.SetNewTrack(track.terrainMaterial, track.grounds);
            ground.SetSamplePosition(new Vector2(0.5f, 0.5f));
            // At the centre the sample is dirt alone, whose grip and drag are 0.8 and 0.2.
            Assert.Equal(0.8f, ground.Grip);
            Assert.Equal(0.2f, ground.Drag);
            Assert.Same(dirt, ground.GroundAudioGroup);

            ground.SetSamplePosition(new Vector2(0.55f, 0.5f));
            // At u 0.55 the weights are a quarter dirt and three quarters grass: grip is 0.25 ×
            // 0.8 + 0.75 × 0.6 = 0.65 and drag is 0.25 × 0.2 + 0.75 × 0.35 = 0.3125, and grass,
            // the larger weight, gives the sound.
            Assert.Equal(0.25f * 0.8f + 0.75f * 0.6f, ground.Grip, 4);
            Assert.Equal(0.25f * 0.2f + 0.75f * 0.35f, ground.Drag, 4);
            Assert.Same(grass, ground.GroundAudioGroup);

            // a move of less than 0.004 (in UV) is not sampled again, even into the next texel
            ground.SetSamplePosition(new Vector2(0.5f, 0.5f));
            // The move to 0.5249 is far enough to be sampled and still reads dirt. The move to
            // 0.5251 is only 0.0002 further, which is under the threshold, so the dirt value stays
            // even though the next texel starts between the two points, and the following frame
            // doesn't change it.
            ground.SetSamplePosition(new Vector2(0.5249f, 0.5f));
            ground.SetSamplePosition(new Vector2(0.5251f, 0.5f));
            EngineLoop.Frame();
            Assert.Equal(0.8f, ground.Grip);
            // 0.6 is far enough away to be sampled again, and its grip of 0.6 is grass alone.
            ground.SetSamplePosition(new Vector2(0.6f, 0.5f));
            Assert.Equal(0.6f, ground.Grip);
        }

        [Fact]
        public void WhereTheStrongestChannelHasNoGroundTheStrongestGroundThereGivesTheSound()
        {
            TestEngine.Boot();
            SceneManager.LoadSceneAsync("Route1_Section1", LoadSceneMode.Additive);
            EngineLoop.Run(0.1f);
            Track track = Object.FindObjectOfType<Track>();
            GroundAudioGroup dirt = Resources.Load<GroundAudioGroup>("Audio/Grounds/Dirt");

            // the grass channel (three quarters here) without its ground: a track with fewer grounds, or an empty slot
            foreach (Ground[] grounds in new[] { new[] { track.grounds[0] }, new[] { track.grounds[0], null } })
            {
                GroundInfo ground = new GroundInfo();
                // Both arrays leave the grass channel without a ground, so only dirt's quarter
                // counts: grip is 0.25 × 0.8 = 0.2, and dirt gives the sound even though its
                // weight is the smaller one.
                ground.SetNewTrack(track.terrainMaterial, grounds);
                ground.SetSamplePosition(new Vector2(0.55f, 0.5f));
                Assert.Equal(0.25f * 0.8f, ground.Grip, 4);
                Assert.Same(dirt, ground.GroundAudioGroup);
            }
        }
    }
}
