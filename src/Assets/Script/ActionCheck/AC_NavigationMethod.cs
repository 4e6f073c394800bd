namespace AC
{
	/// <summary>
	/// Navigation method for the scene. UnityNavigation is 0 and the default; Custom is 3.
	/// </summary>
	public enum AC_NavigationMethod
	{
		/** Uses the NavMesh associated with the current scene/active camera, via the Unity navigation system */
		UnityNavigation,
		/** Uses a mesh collider to navigate */
		meshCollider,
		/** Uses a 2D polygon collider to navigate in straight lines */
		PolygonCollider,
		/** The Player does not navigate at all, and the character's transform is translated directly */
		Custom
	}
}
