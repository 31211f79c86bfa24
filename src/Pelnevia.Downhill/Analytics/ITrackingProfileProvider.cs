/*
 * Serializable tracking profile modes with explicit values, and an interface reporting the current
 * profile together with its mode.
 */
namespace Pelnevia.Downhill.Analytics {
    [System.Serializable]
    public enum TrackingProfileMode {
        Normal = 0,
        Menu = 1,
        Gameplay = 2,
        PlayerPaths = 3,
        High = 10,
        HighWithPlayerPaths = 11
    }

    public interface ITrackingProfileProvider {
        TrackingProfile Profile { get; }

        TrackingProfileMode ProfileMode { get; }
    }
}
