/*
 * Builds objects at runtime through TestEngine "add" commands whose JSON fills serialized fields,
 * the way they would be set in the inspector. It then drives keys, a held touch and pause events
 * to check the audio tools, the dust particles and the NormalVisualizer. Any error or exception
 * logged along the way fails the first test. The second test rides onto section one, adds a
 * TrackingTest to the CollisionRigidbody object, and reads the Run hits that follow.
 */
using System.Collections.Generic;
using System.Linq;
using Pelnevia.Framework.EventSystem;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Components
{
    /// <summary>The sound, particle, gizmo and tracking tools a designer puts on an object and fills in the inspector.</summary>
    public class InspectorToolsTests
    {
        [Fact]
        public void TheAudioToolsPlayOnTheirKeysAndTheMouseAndTheDustPausesWithTheGame()
        {
            List<string> errors = new List<string>();
            Application.LogCallback collect = (message, stack, type) =>
            {
                // Only errors and exceptions are collected; warnings and plain log messages don't
                // fail the test.
                if (type == LogType.Exception || type == LogType.Error)
                {
                    errors.Add(message);
                }
            };
            Application.logMessageReceived += collect;
            try
            {
                // The DustGroundParticles command refers to "#Dust", the Dust object created by
                // the command before it, so the two Dust commands must stay in this order.
                TestEngine.Play("wait 2", "add Mixer Pelnevia.Framework.Audio.LoopAudioSource",
                    "add Mixer TriggerAudio {\"m_triggeredGroup\": \"@Audio/Bike/BikerHit\", \"m_loopSources\": [{\"type\": \"UnityEngine.AudioClip\", \"name\": \"Rain\", \"length\": 4}, {\"type\": \"UnityEngine.AudioClip\", \"name\": \"Crowd\", \"length\": 4}]}",
                    "add Blend AudioBlendTest {\"m_clipGroupA\": \"@Audio/Bike/Wind\", \"m_clipGroupB\": \"@Audio/Track/Cheer\"}",
                    "add Dust UnityEngine.ParticleSystem", "add Dust Pelnevia.Downhill.Effects.DustGroundParticles {\"m_particleSystem\": \"#Dust\"}",
                    "add Normals UnityEngine.MeshFilter {\"m_sharedMesh\": {\"type\": \"UnityEngine.Mesh\", \"m_vertices\": [[0, 0, 0]], \"m_normals\": [[0, 1, 0]]}}",
                    "add Normals NormalVisualizer", "wait 0.1", "key A", "key L", "key L");

                // BikerHit's clips are half a second long
                Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && !s.loop && s.clip.length == 0.5f);
                AudioSource loop = GameObject.Find("Mixer").GetComponent<AudioSource>();
                Assert.True(loop.isPlaying && loop.loop);
                // After two presses of L, the mixer's loop source plays Crowd, the second of the
                // two clips listed for it.
                Assert.Equal("Crowd", loop.clip.name);

                // a click held at the right edge, a quarter up
                UnityEngine.StandIn.Devices.Touchscreen.Begin(0, new Vector2(1900f, 270f));
                // The touch is held for a full second before the playing blend sources are read.
                UnityEngine.StandIn.EngineLoop.Run(1f);
                AudioSource[] blended = GameObject.Find("Blend").GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).ToArray();
                // the click switched to the cheer, whose loudest clip (2.5 s) the right edge picks, at a quarter height's volume
                Assert.Equal(2.5f, blended.Single(s => s.volume > 0f).clip.length);
                // The volume is checked as a sum over all playing blend sources, so how it is
                // split between them doesn't matter.
                Assert.Equal(0.25f, blended.Sum(s => s.volume), 2);
                UnityEngine.StandIn.Devices.Touchscreen.End(0);

                ParticleSystem dust = GameObject.Find("Dust").GetComponent<ParticleSystem>();
                // Pause and resume are sent as EventManager events, and no frame runs between each
                // trigger and its check.
                EventManager.TriggerEvent(EventCollection.GamePause);
                Assert.False(dust.isPlaying);
                EventManager.TriggerEvent(EventCollection.GameResume);
                Assert.True(dust.isPlaying);
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= collect;
            }
        }

        [Fact]
        public void TheTrackingTestReportsItsStartAndTheBikeBouncingOffTheRock()
        {
            TestEngine.Play("wait 1", "key Return", "wait 2", "click RouteButton", "wait 2", "key RightArrow", "key Return", "wait 3",
                "key UpArrow 2", "add CollisionRigidbody TrackingTest {\"googleAnalytics\": \"#GoogleAnalyticsV4\"}", "key RightArrow 2.5", "key UpArrow 3");

            // ToString renders each hit as its type followed by four slash-separated fields, which
            // the two expected strings below match.
            List<string> runHits = GoogleAnalyticsV4.instance.hits.Where(h => h.category == "Run").Select(h => h.ToString()).ToList();
            Assert.Equal("event Run/start/Game started/0", runHits[0]);
            // The collision hit's last field must be a positive whole number with no leading zero.
            Assert.Matches("^event Run/collision/Bounce Baby!/[1-9][0-9]*$", runHits[1]);
        }
    }
}
