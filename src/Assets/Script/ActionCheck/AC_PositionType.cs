namespace AC
{
	/// <summary>
	/// Where a menu is placed on screen. Centred is 0 and the default; with eight members,
	/// AbovePlayer is 7 in stored data.
	/// </summary>
	public enum AC_PositionType
	{
		/** The menu is positioned at its default position */
		Centred,
		/** The menu is positioned relative to a UI element */
		Aligned,
		/** The menu is positioned at the specified coordinates */
		Manual,
		/** The menu appears at the cursor, but then follows it if it moves away */
		FollowCursor,
		/** The menu appears at the cursor, and does not move again while displayed */
		AppearAtCursorAndFreeze,
		/** The menu appears at the position of a hotspot */
		OnHotspot,
		/** The menu appears above the active NPC that is speaking */
		AboveSpeakingCharacter,
		/** The menu appears above the player, if one exists */
		AbovePlayer
	}
}
