namespace AC
{
	/// <summary>
	/// Values 1 and 2 match AnimPlayMode, so casts keep their meaning; an unset field holds 0,
	/// which names no member.
	/// </summary>
	public enum AnimPlayModeBase
	{
		/** Plays the animation once, and stays on the last frame (Non-blend legacy clips and Sprites only) */
		PlayOnceAndClamp = 1,
		/** Keeps looping the animation */
		Loop = 2,
	}
}
