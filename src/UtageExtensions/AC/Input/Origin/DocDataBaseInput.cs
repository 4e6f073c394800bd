/*
 * Turns vertical input into moves through a database index list. Up and down shift _selectNum
 * within 0.._maxIndex and ask the scroller to jump there, pressing that cell's button on arrival.
 * InitializeInput must run after the scroller is filled to set the upper bound, and cancel clicks
 * the close button.
 */
using AC;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DocDataBaseInput : MonoBehaviour, IDocInput
{
    [SerializeField]
    private Button _CloseButton;

    [SerializeField]
    private DocDataBaseIndexScroller _docDataBaseIndexScroller;

    private int _maxIndex = 0;

    private int _selectNum = 0;

    public void VerticalUp()
    {
        if (_selectNum == 0) return;
        _selectNum--;
        _docDataBaseIndexScroller.JumpToDataIndex(_selectNum, OnSubmit);
    }
    public void VerticalDown()
    {
        if (_selectNum >= _maxIndex) return;
        _selectNum++;
        _docDataBaseIndexScroller.JumpToDataIndex(_selectNum, OnSubmit);
    }
    public void HorizontalRight()
    {
    }
    public void HorizontalLeft()
    {
    }
    public void Submit()
    {
    }
    public void Cancel()
    {
        _CloseButton.onClick.Invoke();
    }
    public void Write()
    {
    }
    public void InitializeInput()
    {
        _maxIndex = 0;
        // With 5 entries _maxIndex becomes 4; with none it becomes -1, so VerticalDown never
        // moves.
        _maxIndex = _docDataBaseIndexScroller.GetNumberOfIndex() - 1;
    }
    private void OnSubmit()
    {
        _docDataBaseIndexScroller.GetCellViewButton(_selectNum).onClick.Invoke();
    }
    public void SetSelectNum(int selectNum)
    {
         _selectNum = selectNum;
    }

    public int GetSelectNum()
    {
        return _selectNum;
    }
}
