namespace AC
{
	/// <summary>
	/// How an animated camera plays; PlayWhenActive is 0, the default.
	/// </summary>
	public enum AnimatedCameraType
	{
		/** The animation starts playing once the cut to the camera occurs */
		PlayWhenActive,
		/** The animation's translation and rotation keys are moved based on a target's movement. */
		SyncWithTargetMovement
	}
}
