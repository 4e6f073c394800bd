/// <summary>
/// Data for one picture cell: size, picture key, body text and order.
/// </summary>
public class DocPictureModel
{
    public float cellSize;
    public string pictureKey;
    public string body;
    public int order;
}
