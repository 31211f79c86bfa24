/*
 * Which best-time record applies: none, personal, daily or all-time.
 */
namespace Pelnevia.Downhill.Scoring {
    public enum BesttimeCategory {
        None,
        Personal,
        Daily,
        AllTime
    }
}
