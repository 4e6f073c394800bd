namespace AC
{
    /// <summary>
    /// AlignToCamera is 0 and AlignToPlane 1; AlignToCamera is the default.
    /// </summary>
    public enum AlignDragMovement
    {
		/** Moves on a plane aligned to the camera */
		AlignToCamera,
		/** Moves on a manually-defined plane */
		AlignToPlane
    }
}
