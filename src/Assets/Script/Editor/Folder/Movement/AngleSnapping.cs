namespace AC
{

	/// <summary>
	/// None is 0, so an unset field applies no snapping.
	/// </summary>
	public enum AngleSnapping
	{
		/** No snapping */
		None,
		/** Snapping at 90-degree intervals	 */
		NinetyDegrees,
		/** Snapping at 45-degree intervals	 */
		FortyFiveDegrees
	}

}
