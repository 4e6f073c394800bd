/// <summary>
/// View contract: fill from a DocResearchModel, toggle its new icon, mark selected.
/// </summary>
public interface ResearchCellView
{
    void SetView(DocResearchModel model, bool calcurateSize);
    void SetNewIconVisible(bool visible);
    void ViewSelected();
}
