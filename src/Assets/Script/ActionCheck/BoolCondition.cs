namespace AC
{
	/// <summary>
	/// How a boolean is compared; EqualTo is 0, the default.
	/// </summary>
	public enum BoolCondition
	{
		/** The boolean's value much match an associated value */
		EqualTo,
		/** The boolean's value cannot match an associated value */
		NotEqualTo
	}
}
