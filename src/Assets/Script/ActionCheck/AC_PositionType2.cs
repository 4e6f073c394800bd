namespace AC
{
	/// <summary>
	/// How a menu element is placed. Aligned is 0, the default.
	/// </summary>
	public enum AC_PositionType2
	{
		/** The element is positioned relative to a designated anchor point */
		Aligned,
		/** The element has coordinates that give an absolute position in pixels */
		AbsolutePixels,
		/** The element has coordinates that scale relative to the size of the menu */
		RelativeToMenuSize
	}
}
