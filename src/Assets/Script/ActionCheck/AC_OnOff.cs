namespace AC
{
	/** Sets whether a flag or function is active or inactive */
	public enum AC_OnOff
	{
		/** Turns an option on */
		On,
		/** Turns an option off */
		Off
	}
}
