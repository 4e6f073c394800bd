namespace AC
{

	/// <summary>
	/// What a camera fade does on pause; Cancel is 0, the default.
	/// </summary>
	public enum CameraFadePauseBehaviour
	{
		/** Cancel the fade effect */
		Cancel,
		/** Hold the fade effect, and continue/cancel it when the game is unpaused */
		Hold,
		/** Hide the fade effect, and continue it when the game is unpaused*/
		Hide,
		/** Let the fade effect continue normally */
		Continue
	}

}
