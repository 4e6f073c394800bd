namespace AC
{
	/// <summary>
	/// Automatic is 0, so an unset field reads as Automatic.
	/// </summary>
	public enum AutoManual
	{
		/** Set automatically according to the gameObject's Z position */
		Automatic,
		/** Defined in the MoveableCharMotor's Inspector */
		Manual
	}
}
