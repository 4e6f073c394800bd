namespace AC
{
	/// <summary>
	/// Standard animation slot; Idle is 0 and the default, Talk is 3.
	/// </summary>
	public enum AnimStandard
	{
		/** The character is standing idle */
		Idle,
		/** The character is walking forwards */
		Walk,
		/** The character is running forwards */
		Run,
		/** The character is talking */
		Talk
	}
}
