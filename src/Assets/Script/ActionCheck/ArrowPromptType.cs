namespace AC
{
	/// <summary>
	/// Which input an arrow prompt accepts. KeyOnly is 0, so it is the default.
	/// </summary>
	public enum ArrowPromptType
	{
		/** The only keys accepted are the ones assigned to the Horizontal and Vertical arrows in the Input Manager. Likewise, the + and - keys could be assigned to the RotateLeft and RotateRight buttons. */
		KeyOnly,
		/** The only inputs accepted are clicks on the arrow icons (normally set via the Menu Inspector's List Icons field). */
		ClickOnly,
		/** Either clicks or keypresses are accepted. */
		KeyAndClick
    }
}
