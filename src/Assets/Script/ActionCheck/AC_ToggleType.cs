namespace AC
{
	/// <summary>
	/// What a toggle controls; Subtitles is 0, the default.
	/// </summary>
	public enum AC_ToggleType
	{
		/** Whether or not to play speech subtitles */
		Subtitles,
		/** The state of an OptionsData custom property */
		CustomScript,
		/** The value of a boolean GlobalVariable */
		Variable
	}
}
