/*
 * Each text type takes one bit, from 1 to 8192, so Speech|Hotspot combines to 3.
 */
namespace AC
{
	public enum AC_TextTypeFlags
	{
		Speech = 1 << 0,
		Hotspot = 1 << 1,
		DialogueOption = 1 << 2,
		InventoryItem = 1 << 3,
		CursorIcon = 1 << 4,
		MenuElement = 1 << 5,
		HotspotPrefix = 1 << 6,
		JournalEntry = 1 << 7,
		InventoryItemProperty = 1 << 8,
		Variable = 1 << 9,
		Character = 1 << 10,
		Document = 1 << 11,
		Custom = 1 << 12,
		Objective = 1 << 13,
	}
}
