namespace AC
{
	/// <summary>
	/// Member n pairs with flag 1 &lt;&lt; n in AC_TextTypeFlags, e.g. Document is 11; Container
	/// (14) has no flag.
	/// </summary>
	public enum AC_TextType
	{
		Speech,
		/** Hotspot names, as displayed in the hotspot label  .*/
		Hotspot,
		DialogueOption,
		/** Used for the text that appears above items when selected in the inventory box  .*/
		InventoryItem,
		/** Used for the text that appears at the cursor  .*/
		CursorIcon,
		/** Used for menu elements, such as Buttons, Labels and Texts  .*/
		MenuElement,
		HotspotPrefix,
		JournalEntry,
		InventoryItemProperty,
		Variable,
		Character,
		Document,
		Custom,
		Objective,
		Container
	}
}
