namespace AC
{
    /// <summary>
    /// Enable is 0 and Disable 1; an unset field reads as Enable.
    /// </summary>
    public enum ChangeType
    {
		/** Enables the hotspot */
		Enable,
		/** Disables the hotspot */
		Disable
    }
}
