/*
 * Six analytics event priority groups; their declared order gives them the values 0 to 5.
 */
namespace Pelnevia.Downhill.Analytics
{
    public enum EventPriorityGroups
    {
        UIPriority,
        GameplayModePriority,
        CrashPriority,
        ResetPlayerPriority,
        FinishPriority,
        PlayerPathPriority
    }
}
