namespace AC
{
    /// <summary>
    /// Whether an ActionList pauses gameplay; PauseGameplay is 0, the default.
    /// </summary>
    public enum ActionListType
    {
        /** Stops the game */
        PauseGameplay,
        /** Keeps the game going as normal */
        RunInBackground
    }
}
