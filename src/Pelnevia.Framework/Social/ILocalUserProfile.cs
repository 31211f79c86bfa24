namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// The profile of the user playing on this device.
    /// </summary>
    public interface ILocalUserProfile : IUserProfile
    {
    }
}
