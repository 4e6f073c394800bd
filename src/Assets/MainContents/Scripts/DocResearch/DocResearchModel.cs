/// <summary>
/// Holds the data for one research list entry, read and written by the cell views.
/// </summary>
public class DocResearchModel
{
	public string title;
	public string body;
	public int order;
	public float cellSize;
	public bool isView;
	public int invID;
	public string tag;
	public bool cellSizeCalcurated;
	public bool alreadyRead;
}
