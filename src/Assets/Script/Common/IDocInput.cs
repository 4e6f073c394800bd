/// <summary>
/// Input callbacks for documents: four directions, submit, cancel, write, and setup.
/// </summary>
public interface IDocInput
{
    void VerticalUp();
    void VerticalDown();
    void HorizontalRight();
    void HorizontalLeft();
    void Submit();
    void Cancel();
    void Write();
    void InitializeInput();
}
