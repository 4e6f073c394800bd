namespace AC
{
	/// <summary>
	/// Which purpose a save list gathers files for; Save is 0.
	/// </summary>
	public enum AC_SaveListType
	{
		/** Gathers existing save files when Saving */
		Save,
		/** Gathers existing save files when Loading */
		Load,
		/** Gathers save files for another AC project when Importing to transfer varible values */
		Import
	}
}
