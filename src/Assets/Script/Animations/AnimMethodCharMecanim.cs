namespace AC
{
	/// <summary>
	/// ChangeParameterValue is 0, SetStandard 1 and PlayCustom 2.
	/// </summary>
	public enum AnimMethodCharMecanim
	{
		/** Sets a value to an Animator   ' s Parameter on your GameObject. */
		ChangeParameterValue,
		/** Sets the character's Standard animation set */
		SetStandard,
		/** Plays a custom animation on your NPC's Mecanim Animator component. */
		PlayCustom
	}
}
