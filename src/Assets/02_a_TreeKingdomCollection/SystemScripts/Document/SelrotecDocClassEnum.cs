/// <summary>
/// ドキュメント(インベントリアイテム)のプロパティID
/// </summary>
public enum SelrotecDocClassEnum
{
    DocType = 3,
    Label = 5,
    MissionCompleteEvent = 6,
    Index = 13,
}
