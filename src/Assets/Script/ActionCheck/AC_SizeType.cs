namespace AC
{
	/// <summary>
	/// How an element is sized; Automatic is 0, the default.
	/// </summary>
	public enum AC_SizeType
	{
		/** The element is automatically scaled to match it's background texture's size */
		Automatic,
		/** The element is scaled as defined in the MenuManager */
		Manual,
		/** The element's size is a fixed distance in pixels */
		AbsolutePixels
	}
}
