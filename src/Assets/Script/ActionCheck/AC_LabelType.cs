namespace AC
{
	/// <summary>
	/// What a label displays. Ten members are numbered 0 to 9, so ActiveContainer is 9.
	/// </summary>
	public enum AC_LabelType
	{
		/** Normal text */
		Normal,
		/** Name of active hotspot */
		Hotspot,
		/** Line of speech from active dialgoue */
		DialogueLine,
		/** Name of dialogue speaker */
		DialogueSpeaker,
		/** Value from a GlobalVariable */
		GlobalVariable,
		ActiveSaveProfile,
		InventoryProperty,
		/** Title of the selected Document */
		DocumentTitle,
		/** Title of the selected Objective */
		SelectedObjective,
		ActiveContainer
	}
}
