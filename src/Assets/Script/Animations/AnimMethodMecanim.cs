namespace AC
{
	/// <summary>
	/// PlayCustom is 1 here but 2 in AnimMethodCharMecanim, so values are not interchangeable.
	/// </summary>
	public enum AnimMethodMecanim
	{
		/** Sets a value to an Animator parameter on your GameObject. */
		ChangeParameterValue,
		/** Plays a custom animation on the Animator component of your GameObject. */
		PlayCustom,
		/** Sets a 2D blendshape's shape value */
		BlendShape
	}
}
