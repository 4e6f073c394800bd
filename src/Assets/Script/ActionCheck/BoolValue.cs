namespace AC
{
	/** A true or false state */
	public enum BoolValue
	{
		/** True */
		True = 1,
		/** False */
		False = 0
	}
}
