/// <summary>
/// シーンの属性(AC の SceneSettings の attribute ID)
/// </summary>
public enum AttributeType
{
    /// <summary>
    /// Values must match the attribute IDs in the scene data; renumbering breaks existing scenes.
    /// </summary>
    HorizontalPosition = 0,
    HorizontalPosition_Left = 1,
    HorizontalPosition_Right = 2,
}
