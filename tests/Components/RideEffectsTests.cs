/*
 * Rides section one of route one with scripted keys or a pad trigger, and checks the effects the
 * ride drives. These include wind volume against speed, the collectible and event arch, the HUD
 * arrow toggled by T, the audio listener offset, post-processing, the turntable capture and a
 * camera modifier's tuned values. The other tests count freewheel click frames, and follow the
 * bike from dirt onto grass, past the rock's dust and into a crash. The helpers find sources by
 * child position, distance and name, so they depend on how the bike's sound objects are built.
 */
using System.Collections.Generic;
using System.Linq;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Cameras.Modifier;
using Pelnevia.Downhill.Tracks;
using Pelnevia.Downhill.Vehicle.Controller;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Downhill.Tests.Components
{
    public class RideEffectsTests
    {
        private const string RideSectionOne = "wait 1|key Return|wait 2|click RouteButton|wait 2|key RightArrow|key Return|wait 3";

        private static string Play(string commands)
        {
            return TestEngine.Play(commands.Split('|'));
        }

        /// <summary>The sources BikeSound made last (wind, then two for the roll and two for the slide, each a pair).</summary>
        private static AudioSource[] WindSources(Transform bike)
        {
            // childCount - 5 lands on the wind only while the four roll and slide children follow
            // it; a child added after them would make this read a different object.
            Transform sound = bike.Find("Sound");
            return sound.GetChild(sound.childCount - 5).GetComponents<AudioSource>();
        }

        /// <summary>The one-shot sounds (not the bike's own loops) playing within half a metre of a point.</summary>
        private static AudioSource[] SoundsPlayingNear(Vector3 position)
        {
            // Sources named BlendedAudioSource are left out, and the half-metre test uses the full
            // 3D distance.
            return Object.FindObjectsOfType<AudioSource>()
                .Where(s => s.isPlaying && s.name != "BlendedAudioSource" && (s.transform.position - position).magnitude < 0.5f).ToArray();
        }

        private static float SpeedRatio(Transform bike)
        {
            IVehicleMovement movement = bike.GetComponent<BikeLocomotion>();
            // The ratio divides the current 3D speed by the 2D maximum; the wind volume is
            // expected to sit within 0.05 of it.
            return movement.CurrentSpeedMagnitude3D / movement.MaxSpeedMagnitude2D;
        }

        [Fact]
        public void OnSectionOneTheWindFollowsTheSpeedAndTheTrackEventsAndToolsDoTheirWork()
        {
            List<string> messages = new List<string>();
            Application.LogCallback collect = (message, stack, type) => messages.Add(message);
            Application.logMessageReceived += collect;
            // The shortkey flag is global config, so it is reset in finally along with removing
            // the log callback.
            GameConfig.ActiveConfig.uiConfigShortkeysEnabled = true;
            try
            {
                Play(RideSectionOne);
                Transform bike = PlayerManager.player.instance.playerTransform;
                // Standing at the start, none of the wind sources play.
                Assert.All(WindSources(bike), s => Assert.False(s.isPlaying));

                TestEngine.Continue("key UpArrow 4");
                // T is pressed after four seconds of riding, and its log message shows it turned
                // the input arrow on.
                TestEngine.Continue("key T");
                float ratio = SpeedRatio(bike);
                Assert.InRange(ratio, 0.3f, 1f);
                // The wind sources' summed volume must match the speed ratio to within 0.05; for
                // example, a ratio of 0.6 allows 0.55 to 0.65.
                Assert.InRange(WindSources(bike).Sum(s => s.volume), ratio - 0.05f, ratio + 0.05f);
                Assert.Single(messages, m => m.Contains("Collected 'TrackCollectible'"));
                Assert.Contains("UI [T]: Input arrow enabled", messages);

                TestEngine.Continue("key UpArrow 4");
                GameObject arch = GameObject.Find("Route1_Section1/EventArch");
                // Passing the arch emits exactly 20 stars and plays a sound at the arch's Cheer
                // child.
                Assert.Equal(20, arch.transform.Find("Stars").GetComponent<ParticleSystem>().emittedCount);
                Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.transform.position == arch.transform.Find("Cheer").position);
                GameObject arrow = GameObject.Find("HudArrow");
                Assert.True(arrow.GetComponentInChildren<Renderer>().enabled);
                // The shown arrow sits exactly at the bike's position.
                Assert.Equal(bike.position, arrow.transform.position);
                // A second press of T hides the arrow again.
                TestEngine.Continue("key T");
                Assert.False(arrow.GetComponentInChildren<Renderer>().enabled);
                Camera camera = CameraManager.playCamera.camera;
                // The listener sits 5 units short of the camera's current distance along local z;
                // for example, a distance of 8 puts it at 3.
                Assert.Equal(camera.GetComponent<DynamicCamera>().CurrentDistance - 5f, camera.transform.Find("AudioListener").localPosition.z, 3);
                // Route one's post-processing volume is at full weight.
                Assert.Equal(1f, GameObject.Find("GlobalPostProcessingVolume/PostProcessingVolume_Route1")
                    .GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>().weight);

                TestEngine.Continue("add Capture/Turntable Pelnevia.Downhill.CaptureHelper.TurntableSetup");
                // After 2.1 s, the turntable setup has moved the play camera to the world origin.
                TestEngine.Continue("wait 2.1");
                Assert.Equal(Vector3.zero, camera.transform.position);

                // a camera modifier's vertical shift, tuned in the inspector, stays as tuned in play
                TestEngine.Continue("add CameraZone Pelnevia.Downhill.Tracks.TrackCameraModifier {\"m_parameters\": {\"verticalShiftMin\": -0.4, \"verticalShiftMax\": 0.6}}");
                // The Parameter read back holds -0.4 and 0.6, just as the JSON gave them.
                CameraModifierParameters tuned = GameObject.Find("CameraZone").GetComponent<TrackCameraModifier>().Parameter;
                Assert.Equal((-0.4f, 0.6f), (tuned.verticalShiftMin, tuned.verticalShiftMax));
            }
            finally
            {
                GameConfig.ActiveConfig.uiConfigShortkeysEnabled = false;
                Application.logMessageReceived -= collect;
            }
        }

        [Fact]
        public void SettingOffWithTheTriggerTheFreewheelClicksSlowly()
        {
            Play(RideSectionOne + "|pad RightTrigger 1");
            // the freewheel's clicks are the only clips of 0.05 s; while the pedalling is not yet full they click at
            // most once a second (each click lasts three frames)
            int clickingFrames = 0;
            for (int i = 0; i < 120; i++)
            {
                EngineLoop.Frame();
                if (Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.length == 0.05f))
                {
                    clickingFrames++;
                }
            }
            // Frames are counted, not clicks: at three frames per click, 8 frames allow at most
            // two full clicks and part of a third over the 120 frames, and at least one click must
            // be heard.
            Assert.InRange(clickingFrames, 1, 8);
        }

        [Fact]
        public void SteeringRightRollsOntoGrassWithItsColouredWheelDustIntoTheRocksDustAndOffTheTrackIntoACrash()
        {
            Play(RideSectionOne + "|key UpArrow 2");
            Transform bike = PlayerManager.player.instance.playerTransform;
            GroundInfo ground = bike.GetComponent<BikeLocomotion>().GroundInfo;
            // On the starting dirt, grip is 0.8 and dirt gives the sound, as in the ground
            // sampling test.
            Assert.Equal(0.8f, ground.Grip);
            Assert.Same(Resources.Load<GroundAudioGroup>("Audio/Grounds/Dirt"), ground.GroundAudioGroup);
            ParticleSystem wheelDust = bike.Find("GroundParticles(Clone)/Dust").GetComponent<ParticleSystem>();
            // The wheel dust has started emitting, with no more than 100 particles so far.
            Assert.InRange(wheelDust.emittedCount, 1, 100);
            // the dirt's grey, give or take the dust's colour variance (a tenth in saturation)
            Assert.InRange(wheelDust.startColor.r - wheelDust.startColor.b, -0.1f, 0.1f);

            TestEngine.Continue("key RightArrow 2.5");
            TestEngine.Continue("key UpArrow 3");
            // Steering right and riding on brings the bike onto grass; a grip of 0.6 to 0.66
            // allows for a little dirt still in the blend.
            Assert.InRange(ground.Grip, 0.6f, 0.66f);
            Assert.Same(Resources.Load<GroundAudioGroup>("Audio/Grounds/Grass"), ground.GroundAudioGroup);
            // A green-dominant start colour shows the wheel dust has taken the grass colour.
            Assert.True(wheelDust.startColor.g > wheelDust.startColor.r && wheelDust.startColor.g > wheelDust.startColor.b);
            ParticleSystem dust = GameObject.Find("Route1_Section1/Rock").GetComponentInChildren<ParticleSystem>();
            Assert.InRange(dust.emittedCount, 10, 20);
            // The rock dust's x force lies from 13.5 to 16.5, which is 15 give or take a tenth.
            Assert.Equal(13.5f, dust.forceOverLifetime.x.constantMin, 3);
            Assert.Equal(16.5f, dust.forceOverLifetime.x.constantMax, 3);

            // 1.3 s more carries the bike off the track and into the crash.
            TestEngine.Continue("key UpArrow 1.3");
            Transform ragdoll = PlayerManager.player.instance.ragDollTransform;
            Assert.True(bike.GetComponent<BikeLocomotion>().IsCrashed);
            Assert.True(ragdoll.gameObject.activeSelf);
            // Two one-shot sounds play within half a metre of the bike at the crash.
            Assert.Equal(2, SoundsPlayingNear(bike.position).Length);
            // the rider's parts hitting the ground bleed (GameConfig useBlood)
            Assert.InRange(ragdoll.Find("Blood").GetComponent<ParticleSystem>().emittedCount, 1, 200);
        }
    }
}
