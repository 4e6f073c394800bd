namespace AC
{
	/// <summary>
	/// ChangeNavMesh is 0, the default; ChangeNumberOfHoles is 1.
	/// </summary>
	public enum ChangeNavMeshMethod
	{
		/** Changes the currently-active NavMesh Surface by com   ponent */
		ChangeNavMesh,
		/** Changes the number of holes in the currently-active NavMesh Surface by com   ponent */
		ChangeNumberOfHoles
	}
}
