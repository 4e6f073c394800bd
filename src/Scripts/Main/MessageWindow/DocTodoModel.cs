/// <summary>
/// Holds one to-do item's checked state, label text and order value.
/// </summary>
public class DocTodoModel
{
    public bool isChecked;
    public string label;
    public int order;
}
