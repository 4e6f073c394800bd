namespace AC
{

	/// <summary>
	/// When an interaction is cancelled; CursorLeavesMenuOrHotspot is 0, the default.
	/// </summary>
	public enum CancelInteractions
	{
		/** The interaction is cancelled when the cursor hovers off either the menu or a hotspot */
		CursorLeavesMenuOrHotspot,
		/** The interaction is cancelled when the cursor hovers off the menu */
		CursorLeavesMenu,
		/** The interaction is cancelled when the cursor is clicked off the menu */
		ClickOffMenu,
		/** The interaction is cancelled when a script requests it */
		ViaScriptOnly
	}

}
