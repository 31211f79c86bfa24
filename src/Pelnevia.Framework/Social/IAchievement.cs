namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// An achievement defined for the application on a social platform.
    /// </summary>
    public interface IAchievement
    {
    }
}
