namespace AC 
{
	/// <summary>
	/// Which items an inventory box shows. Values follow declaration order, so CustomScript is 2
	/// and Objectives is 7.
	/// </summary>
	public enum AC_InventoryBoxType
	{
		/** Only items in the Player's possession will display */
		Default,
		/** Only displays the items in the current hotspot's Inventory Box */
		HotspotBased,
		CustomScript,
		/** Displays 1 specific slot, as defined by selectedSlotIndex */
		DisplaySelected,
		/** Displays the last selected item in Inventory */
		DisplayLastSelected,
		/** Displays the items in the currently-active Container */
		Container,
		CollectedDocuments,
		/** Displays the Objectives in the Player's inventory who are assigned to the specified   "Objective Handler   ". */
		Objectives
	}
}
