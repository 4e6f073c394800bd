namespace AC
{
    /// <summary>
    /// PlayCustom is 0, StopCustom 1 and BlendShape 2; PlayCustom is the default.
    /// </summary>
    public enum AnimMethod
    {
        /** Plays the Animation clip or Sprite Animation */
        PlayCustom,
        /** Stops the Legacy animation or 2DTk animation */
        StopCustom,
        /** Sets a 2D blendshape's shape value */
        BlendShape
    }
}
