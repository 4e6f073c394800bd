namespace AC
{
    /// <summary>
    /// When an Action's comment is logged; Never is 0, the default.
    /// </summary>
    public enum ActionCommentLogging
    {
        /** Never logged into the Console */
        Never,
        /** Only logged in the Console if the ActionListEditor is open */
        OnlyIfVisible,
        /** Always logged in the Console */
        Always
    }
}
