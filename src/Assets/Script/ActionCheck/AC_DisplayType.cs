namespace AC
{
	/// <summary>
	/// Values run 0 to 2 in declaration order; IconOnly is the default.
	/// </summary>
	public enum AC_DisplayType
	{
		/** Only show icons */
		IconOnly,
		/** Only show text */
		TextOnly,
		/** Show icons and text */
		IconAndText
	}
}
