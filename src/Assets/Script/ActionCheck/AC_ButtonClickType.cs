namespace AC
{
    /// <summary>
    /// What a menu button does when clicked. Values are implicit from 0, so declaration order
    /// matters for stored data.
    /// </summary>
    public enum AC_ButtonClickType
    {
        /** The menu is turned off */
        TurnOffMenu,
        /** The menu is hidden, and another menu is called */
        Crossfade,
        /** An element in a specified slot is hidden within the current menu */
        OffsetElementSlot,
        /** An ActionList asset is run */
        RunActionList,
        /** A custom C# script function is run */
        CustomScript,
        /** A JournalEntry is shown */
        OffsetJournal,
        /** A system input command is simulated (AKA    Enter, Escape, etc  .) */
        SimulateInput
    }
}
