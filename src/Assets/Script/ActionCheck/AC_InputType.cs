namespace AC
{
	/// <summary>
	/// AlphaNumeric is the zero default; members are numbered by declaration order.
	/// </summary>
	public enum AC_InputType
	{
		/** All keys can be entered */
		AlphaNumeric,
		/** Only 0-9 are allowed */
		NumbericOnly,
		/** All keys can be entered, apart from Delete, Enter, Tab, Escape, LeftArrow, RightArrow, and Home */
		AllowSpecialCharacters
	}
}
