/*
 * Rides the first section of the first route by host commands and checks crashes and what restarts
 * them, the pause menu and its clock, and how the play camera picks and frames its targets.
 * Commands are written as one string with '|' between them, and each run's output is split into
 * screen dumps. Play starts a fresh game from the splash while Continue goes on in the running
 * one, so a test that crashes several times, as the crash-reason test does, begins each ride with
 * Play. Player, bike and camera are looked up anew after every step.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.Vehicle;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Play
{
    /// <summary>
    /// Crashes and restarts, the pause menu and the play camera on the first route's first section, which has a trunk
    /// across the left of the track at z 40, a lose-control zone on the left from z 62 and a camera trigger across the
    /// track at z 15.
    /// </summary>
    public class CrashPauseAndCameraTests
    {
        /// <summary>From the main menu to the start of the first route's first section.</summary>
        private const string RideSectionOne = "wait 1|key Return|wait 2|click RouteButton|wait 3|key RightArrow|key Return|wait 4";

        /// <summary>Steers left, then boosts into the trunk.</summary>
        private const string BoostIntoTheTrunk = "key W+A 2|key W+LeftShift 3";

        /// <summary>
        /// Index 0 of the result is the output before the first screen dump, so the first "screen"
        /// command's dump is at index 1.
        /// </summary>
        private static string[] Play(string commands)
        {
            return TestEngine.Play(commands.Split('|')).Split("camera ");
        }

        private static string[] Continue(string commands)
        {
            return TestEngine.Continue(commands.Split('|')).Split("camera ");
        }

        /// <summary>
        /// Looked up on each use, so it reads the player of the game running at that moment.
        /// </summary>
        private static BikeLocomotion Bike
        {
            get { return PlayerManager.player.instance.playerTransform.GetComponent<BikeLocomotion>(); }
        }

        /// <summary>The section clock the play screen shows (it follows the menu button).</summary>
        private static float Clock(string screen)
        {
            // The menu button is followed by the quoted time, as in [MenuButton] then "3.52" on
            // the next line, which gives 3.52; InvariantCulture keeps '.' as the decimal point
            // whatever the machine's locale.
            Match m = Regex.Match(screen, Regex.Escape("[MenuButton]") + "\\s*\"([0-9.]+)\"");
            Assert.True(m.Success, "no clock in:\n" + screen);
            return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>The scale of the play screen's live time panel (0: popped out, 1: shown).</summary>
        private static float LiveTimePanelScale()
        {
            return GameObject.Find("LiveTimePanel").transform.localScale.x;
        }

        private static float DistanceToStart()
        {
            // Straight-line distance from the rider to the track's start point; restarts are
            // expected to land within 0.2 of it.
            return (PlayerManager.player.instance.playerTransform.position - PlayManager.track.StartTransform.position).magnitude;
        }

        [Fact]
        public void RidingIntoTheTrunkCrashesAndTheTapPanelRestartsAtTheStartWithTheClockAtZero()
        {
            List<string> log = new List<string>();
            // Collects every message logged while the test runs, since the crash reason is only
            // seen in the log here.
            Application.LogCallback collect = (message, stack, type) => log.Add(message);
            Application.logMessageReceived += collect;
            try
            {
                Play(RideSectionOne);
                // Taken before the ride reaches the camera trigger at z 15, so it is the view from
                // the start.
                Vector3 startCamera = CameraManager.playCamera.camera.transform.position;
                string crashed = Continue(BoostIntoTheTrunk + "|wait 1|screen")[1];

                Assert.Contains(log, m => m.Contains("Crash because ObstacleHit."));
                // The tap panel's label follows it on the next line of the dump.
                Assert.Contains("[TapPanel]\n  \"A to restart\"", crashed);
                Assert.True(PlayerManager.player.instance.ragDollTransform.gameObject.activeSelf);
                // The blood effect must have emitted at least one particle by then.
                Assert.True(PlayerManager.player.instance.ragDollTransform.Find("Blood").GetComponent<ParticleSystem>().emittedCount > 0);

                string restarted = Continue("click TapPanel|wait 3|screen")[1];
                Assert.Equal(0f, Clock(restarted));
                // Clock and position are both back at the start after the tap and three seconds'
                // wait.
                Assert.InRange(DistanceToStart(), 0f, 0.2f);
                Assert.False(Bike.IsCrashed);
                Assert.False(PlayerManager.player.instance.ragDollTransform.gameObject.activeSelf);
                // the camera trigger's view is undone: the camera is back where it was at the first start
                Assert.InRange((CameraManager.playCamera.camera.transform.position - startCamera).magnitude, 0f, 0.1f);
            }
            finally
            {
                // The handler is removed so it does not stay on the static log event.
                Application.logMessageReceived -= collect;
            }
        }

        [Fact]
        public void AfterACrashTheGamepadsARestartsTheSection()
        {
            Play(RideSectionOne + "|" + BoostIntoTheTrunk + "|wait 1");
            Assert.True(Bike.IsCrashed);
            // Press and release of A, then three seconds for the restart, after which the clock
            // still reads zero.
            Assert.Equal(0f, Clock(Continue("pad ButtonA 1|pad ButtonA 0|wait 3|screen")[1]));
            Assert.InRange(DistanceToStart(), 0f, 0.2f);
            Assert.False(Bike.IsCrashed);
        }

        [Fact]
        public void QuittingToTheMenuAfterACrashPutsTheRiderBackOnTheBike()
        {
            Play(RideSectionOne + "|" + BoostIntoTheTrunk + "|wait 1|key Escape|wait 1|click QuitToMenuButton|wait 4");
            // The rider must be on the bike again once the menu is reached.
            Assert.False(Bike.IsCrashed);
        }

        [Fact]
        public void AfterACrashPauseAndResumeShowTheTapPanelAgainAndItsClickRestarts()
        {
            Play(RideSectionOne + "|" + BoostIntoTheTrunk + "|wait 1|key Escape|wait 1");
            string resumed = Continue("click ResumeButton|wait 3|screen")[1];
            Assert.Contains("[TapPanel]\n  \"A to restart\"", resumed);
            int restarts = 0;
            // Added after the resume, so only restarts from the following tap are counted.
            Pelnevia.Framework.EventSystem.EventManager.AddListener(Pelnevia.Downhill.Events.Input.RestartLevel, () => restarts++);
            Assert.Equal(0f, Clock(Continue("click TapPanel|wait 3|screen")[1]));
            Assert.False(Bike.IsCrashed);
            // one click, one restart
            Assert.Equal(1, restarts);
        }

        [Fact]
        public void ThePauseKeyStopsTheClockAndTheRiderUntilResumeAndQuitToMenuLeadsToTheRouteOverview()
        {
            Play(RideSectionOne + "|key W 2");
            // Scale 1 means the live time panel is shown while riding.
            Assert.Equal(1f, LiveTimePanelScale(), 2);
            string paused = Continue("key P|wait 1|screen")[1];
            // Clock and position are taken while paused; the riding keys pressed next must change
            // neither.
            float clock = GameTime.timerTime;
            Vector3 position = PlayerManager.player.instance.playerTransform.position;

            // The whole pause menu in order, with Resume selected.
            Assert.Contains("\"Paused\"\n  > [ResumeButton]\n  \"Resume\"\n  [RetryButton]\n  \"Retry\"\n  [QuitToMenuButton]\n  \"Quit to menu\"\n  [QuitGameButton]", paused);
            Assert.DoesNotContain("[MenuButton]", paused);
            Continue("key W 3");
            Assert.Equal(clock, GameTime.timerTime);
            Assert.Equal(position, PlayerManager.player.instance.playerTransform.position);

            string resumed = Continue("key P|wait 2.5|key W 1|screen")[1];
            Assert.DoesNotContain("\"Paused\"", resumed);
            // From the resume, 2.5 seconds of waiting and 1 second of riding add about 3.5
            // seconds, so the clock went on only after the pause.
            Assert.InRange(Clock(resumed) - clock, 3.4f, 3.7f);
            Assert.Equal(1f, LiveTimePanelScale(), 2);
            // The rider was held where paused and moves more than 5 units on after the resume.
            Assert.True(PlayerManager.player.instance.playerTransform.position.z > position.z + 5f);

            // Quitting from play leads to the route overview, not the main menu: the first route
            // is in view with its section points and there is no play screen.
            string overview = Continue("key Escape|wait 1|click QuitToMenuButton|wait 4|screen")[1];
            Assert.Contains("looking at Route1(Clone)", overview);
            Assert.Contains("[SectionPoint(Clone)]", overview);
            Assert.DoesNotContain("[MenuButton]", overview);
        }

        [Fact]
        public void ThePlayCameraFollowsTheRiderAndTheTriggerTakesItFartherAndHigher()
        {
            // One second of riding is not enough to reach the trigger at z 15; two more take the
            // rider past it.
            string before = Play(RideSectionOne + "|key W 1|screen")[1];
            Transform bike = PlayerManager.player.instance.playerTransform;
            Transform camera = CameraManager.playCamera.camera.transform;
            DynamicCamera dynamicCamera = camera.GetComponent<DynamicCamera>();
            float distanceBefore = dynamicCamera.CurrentDistance;
            float heightBefore = camera.position.y - bike.position.y;

            string after = Continue("key W 2|screen")[1];

            Assert.Contains("looking at Bike(Clone)", before);
            Assert.Contains("looking at Bike(Clone)", after);
            Assert.True(bike.position.z > 15f);
            // The follow distance grows from between 6 and 10 to between 10 and 18, and the camera
            // rises over 3 units more above the rider.
            Assert.InRange(distanceBefore, 6f, 10f);
            Assert.InRange(dynamicCamera.CurrentDistance, 10f, 18f);
            Assert.True(camera.position.y - bike.position.y > heightBefore + 3f);
        }

        [Fact]
        public void AnObstacleHitLeavingTheGroundAndTheLoseControlZoneEachCrashForTheirReason()
        {
            // Each Play starts a fresh game, so the three rides do not share a crash.
            Play(RideSectionOne + "|" + BoostIntoTheTrunk);
            Assert.Equal(CrashReason.ObstacleHit, Bike.LastCrashReason);

            // off the track's right edge: no ground below; the ragdoll flies on with the bike's speed
            Play(RideSectionOne + "|key W+D 3|key W 3");
            Assert.Equal(CrashReason.OutOfBounds, Bike.LastCrashReason);
            Vector3 velocity = PlayerManager.player.instance.ragDollTransform.Find("Rider/Pelvis").GetComponent<Rigidbody>().velocity;
            Assert.True(new Vector2(velocity.x, velocity.z).magnitude > 5f);

            // the zone takes the control (the crash half a second later counts as the zone's)
            Play(RideSectionOne + "|key W 6|key W+A 2|key W 2");
            Assert.Equal(CrashReason.ExternalTrigger, Bike.LastCrashReason);
        }

        [Fact]
        public void TheResetKeyOpensThePauseMenuASecondLaterWhoseRetryRestartsWithTheClockStoppedUntilTheRiderSetsOff()
        {
            GameConfig.ActiveConfig.showQuitGameInMenu = false;
            try
            {
                Play(RideSectionOne + "|key W 3");
                // Half a second after the reset key the pause menu is not yet shown; after another
                // second it is.
                Assert.DoesNotContain("\"Paused\"", Continue("key Backspace|wait 0.5|screen")[1]);
                string paused = Continue("wait 1|screen")[1];
                Assert.Contains("[QuitToMenuButton]", paused);
                // With showQuitGameInMenu off the menu has no quit-game button; the flag is set
                // back in finally.
                Assert.DoesNotContain("[QuitGameButton]", paused);

                string restarted = Continue("click RetryButton|wait 3|screen")[1];
                Assert.Equal(0f, Clock(restarted));
                Assert.InRange(DistanceToStart(), 0f, 0.2f);

                Continue("key W 1");
                // After one second of riding the clock reads between 0.5 and 1.1, so it did not
                // run during the three-second wait after the retry.
                Assert.InRange(GameTime.timerTime, 0.5f, 1.1f);
            }
            finally
            {
                GameConfig.ActiveConfig.showQuitGameInMenu = true;
            }
        }

        [Fact]
        public void TheLocalRiderIsTheCamerasMainTargetAndANearbyMediumTargetTakesItsView()
        {
            Play(RideSectionOne);
            Transform bike = PlayerManager.player.instance.playerTransform;
            BikeLocomotion locomotion = bike.GetComponent<BikeLocomotion>();
            // The local rider's own target has high priority.
            Assert.Equal(CameraTargetPriority.High, bike.GetComponent<PlayerCameraTarget>().cameraTargetPriority);
            PlayerCameraTarget remote = new GameObject("RemoteRider").AddComponent<PlayerCameraTarget>();
            // Initialized with false as its last argument, a rider target takes medium priority
            // instead.
            remote.Initialize(locomotion, locomotion, false);
            Assert.Equal(CameraTargetPriority.Medium, remote.cameraTargetPriority);
            Object.Destroy(remote.gameObject);

            // a point of interest uphill beside the start, locking the view on within 30 m of the rider
            Marker marker = new GameObject("Marker").AddComponent<Marker>();
            marker.gameObject.AddComponent<MeshRenderer>();
            // About 9.2 units from the rider (the square root of 64 + 4 + 16), well within the
            // marker's 30.
            marker.transform.position = bike.position + new Vector3(-8f, 2f, -4f);
            CameraManager.playCamera.AddTarget(marker);
            string onMarker = Continue("wait 0.5|screen")[1];
            // Removing the marker hands the view back to the rider within half a second.
            CameraManager.playCamera.RemoveTarget(marker);
            string onRider = Continue("wait 0.5|screen")[1];

            Assert.Contains("looking at Marker", onMarker);
            Assert.Contains("looking at Bike(Clone)", onRider);
        }

        [Fact]
        public void TheCameraDrawsBackToKeepASecondMainTargetInViewAndStaysWhereItIsWhenTheLastLeaves()
        {
            Play(RideSectionOne);
            Transform bike = PlayerManager.player.instance.playerTransform;
            Camera camera = CameraManager.playCamera.camera;
            Marker marker = new GameObject("Marker").AddComponent<Marker>();
            marker.priority = CameraTargetPriority.High;
            // 16 units to the left of the rider along x, at the same height.
            marker.transform.position = bike.position + new Vector3(-16f, 0f, 0f);
            CameraManager.playCamera.AddTarget(marker);
            Continue("wait 1");

            // both keep within the middle 60 % of the view
            Assert.InRange(camera.WorldToViewportPoint(marker.transform.position).x, 0.19f, 0.81f);
            Assert.InRange(camera.WorldToViewportPoint(bike.position).x, 0.19f, 0.81f);

            Vector3 position = camera.transform.position;
            CameraManager.playCamera.RemoveTarget(marker);
            // The rider's own target is removed too, so none is left.
            CameraManager.playCamera.RemoveTarget(bike.GetComponent<PlayerCameraTarget>());
            Continue("wait 0.5");
            // With no target left the camera does not move at all over half a second.
            Assert.Equal(position, camera.transform.position);
        }

        /// <summary>A camera target where it stands, as a track's point of interest is (medium priority unless set).</summary>
        private class Marker : MonoBehaviour, ICameraTarget
        {
            /// <summary>
            /// Medium by default, as a point of interest; set to High to make the marker a second
            /// main target.
            /// </summary>
            public CameraTargetPriority priority = CameraTargetPriority.Medium;
            public Vector3 position { get { return transform.position; } }
            public Vector3 lookAt { get { return transform.position; } }
            /// <summary>
            /// Standing still: no forward direction and zero speed.
            /// </summary>
            public Vector3 forward { get { return Vector3.zero; } }
            public Vector3 dofPosition { get { return transform.position; } }
            public float velocity { get { return 0f; } }
            public CameraTargetPriority cameraTargetPriority { get { return priority; } }
            public float cameraLockOnDistance { get { return 30f; } }
            /// <summary>
            /// Lock-on at 30 and ignore at 40; both markers above are placed well inside these.
            /// </summary>
            public float cameraIgnoreDistance { get { return 40f; } }
        }
    }
}
