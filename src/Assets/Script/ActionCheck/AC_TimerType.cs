namespace AC
{
	/// <summary>
	/// What a timer text shows. Conversation is 0, so it is the default value.
	/// </summary>
	public enum AC_TimerType
	{
		Conversation,
		/** The text shows the amount of time that has elapsed since a QuickTime event started, in seconds. */
		QuickTimeEventProgress,
		/** The text shows the amount of time remaining in a QuickTime event, in seconds. */
		QuickTimeEventRemaining,
		/** The text shows the progress of loading the next scene, as a percentage (0-100).  Only scenes loaded with SceneManager.LoadSceneAsyncContainer will work. */
		LoadingProgress
	}
}
