namespace AC
{
	/** What the engine used to animate sprites */
	public enum AnimationEngine
	{
		/** Use Legacy animation clips */
		Legacy,
		/** Sprites 2D Toolkit animations  */
		Sprites2DToolkit,
		/** Unity's native animation system, where each animation frame is a single Sprite.  */
		SpritesUnity,
		/** Mecanim animations */
		Mecanim,
		/** Unity's native animation system, where each animation frame is comprised of multiple Sprites.  */
		SpritesUnityComplex,
		/// <summary>
		/// Custom is 5; appending new members after it keeps stored values unchanged.
		/// </summary>
		Custom
	}
}
