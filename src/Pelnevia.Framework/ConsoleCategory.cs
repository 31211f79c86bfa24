namespace Pelnevia.Framework
{
    /// <summary>
    /// The part of the game a <see cref="Console"/> message comes from; printed as a prefix of the message.
    /// The upper-case names are older spellings of the same categories and have the same values.
    /// </summary>
    public enum ConsoleCategory
    {
        Default = 0,
        Analytics,
        Camera,
        DATABASE,
        Exception,
        GameData,
        Gameplay,
        Graphics,
        Input,
        /// <summary>
        /// SaveGame numbers on from this alias, so it still follows Input with no gap.
        /// </summary>
        INPUT = Input,
        SaveGame,
        SaveLoadSystem,
        StateMachine,
        /// <summary>
        /// UI follows StateMachine in the same way.
        /// </summary>
        STATE_MACHINE = StateMachine,
        UI
    }
}
