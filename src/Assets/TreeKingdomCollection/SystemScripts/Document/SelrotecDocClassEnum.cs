/// <summary>
/// ドキュメント(インベントリアイテム)のプロパティID
/// </summary>
public enum SelrotecDocClassEnum
{
    /// <summary>
    /// The IDs are explicit and not in declared order, since Index (13) comes after 37.
    /// </summary>
    DocType = 3,
    Label = 36,
    MissionCompleteEvent = 37,
    Index = 13,
}
