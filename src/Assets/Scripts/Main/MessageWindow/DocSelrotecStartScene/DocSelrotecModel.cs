/// <summary>
/// Holds one entry's inventory ID, title, body, picture index, order and selection flag.
/// </summary>
public class DocSelrotecModel
{
    public int invId; //情報管理用のインベントリID
    public string title;
    public string body;
    public int pictIndex;
    public int order;
    public bool selected;
}
