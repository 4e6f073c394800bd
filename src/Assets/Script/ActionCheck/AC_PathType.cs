namespace AC
{
	/// <summary>
	/// How a path's points are followed. Loop is 0 and the default; ReverseOnly is 4.
	/// </summary>
	public enum AC_PathType
	{
		/** When reaching the endpoint, return to the first point */
		Loop,
		/** When reaching the endpoint, go back to the first point and again the sequence */
		PingPong,
		/** Travels in one direction only, but does not move when we reach the last point */
		ForwardOnly,
		/** Points are visited in a random sequnce */
		IsRandom,
		/** The path is followed in reverse */
		ReverseOnly
	}
}
