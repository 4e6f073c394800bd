namespace AC
{
	/// <summary>
	/// PlayOnce is 0, PlayOnceAndClamp 1 and Loop 2, matching AnimPlayModeBase's values.
	/// </summary>
	public enum AnimPlayMode
	{
		/** Plays the animation once */
		PlayOnce,
		/** Plays the animation once, and stays on the last frame (Non-blend legacy clips and Sprites only) */
		PlayOnceAndClamp,
		/** Keeps looping the animation */
		Loop
	}
}
