namespace AC
{
	/** The orientaion of player-specific cameras in split-screen mode */
	public enum CameraSplitOrientation
	{
		/** Horizontally */
		Horizontal,
		/** Vertically */
		Vertical,
		/** Full-screen, with cameras overlapping the same space */
		Overlay
	}
}
