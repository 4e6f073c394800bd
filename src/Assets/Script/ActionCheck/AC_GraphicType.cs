namespace AC
{
	/// <summary>
	/// Normal is 0, so an unset field of this type reads as Normal.
	/// </summary>
	public enum AC_GraphicType
	{
		/** Uses regular Textures, sprites or animations */
		Normal,
		/** Uses the Portrait Graphic defined in a Character's Inspector */
		DialoguePortrait,
		/** Uses the Graphic defined in a Document */
		DocumentTexture,
		/** Uses the Image defined in an Objective */
		ObjectiveTexture
	}
}
