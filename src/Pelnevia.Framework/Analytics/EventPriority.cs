namespace Pelnevia.Framework.Analytics
{
    /// <summary>
    /// How much an analytics event matters, from not at all to always worth sending.
    /// A higher value is a higher priority.
    /// </summary>
    public enum EventPriority
    {
        Off = 0,
        Lowest = 1,
        Frivolous = 2,
        Minimal = 3,
        VeryLow = 4,
        Low = 5,
        Medium = 6,
        High = 7,
        Highest = 8
    }
}
