namespace AC
{
	/// <summary>
	/// Standard is 0, the default; Legacy is 1.
	/// </summary>
	public enum CSVFormat
	{
		/** Standard CSV format */
		Standard,
		/** The pre-1.70.15 Legacy format */
		Legacy
	}
}
