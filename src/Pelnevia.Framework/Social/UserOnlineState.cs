namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// The online state a user shows to others.
    /// </summary>
    public enum UserOnlineState
    {
        Offline,
        Online
    }
}
