namespace AC
{
    /// <summary>
    /// Where an ActionList is found; InScene is 0, the default.
    /// </summary>
    public enum ActionListSource
    {
        /** The ActionList file is in the current Scene (Default) */
        InScene,
        /** The ActionList file is an asset in the AC's Resources */
        AssetFile
    }
}
