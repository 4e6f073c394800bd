/*
 * Moves a pad or keyboard cursor over SNS timeline posts, keeping the index in the model's
 * selectNum and leaving scrolling, selection and submits to the timeline scroller. MouseSelect
 * only records an index; PostSubmit, JumpToData, GetRect and GlassSubmit all act on the current
 * selectNum.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// タイムラインのカーソル(パッド・キーボード用)。選択中の投稿は snsTimelineModel.selectNum
/// </summary>
public class SNSTimelineInputAdapter : MonoBehaviour
{
    [SerializeField] SNSTimelineView timelineView;

    /// <summary>
    /// 投稿の台詞を再生したか
    /// </summary>
    public bool _isTalk;

    private SNSTimelineScroller Scroller => timelineView.TimelineScroller;

    private int SelectNum
    {
        get { return timelineView.snsTimelineModel.selectNum; }
        set { timelineView.snsTimelineModel.selectNum = value; }
    }

    public void SelectUp()
    {
        Select(SelectNum - 1);
    }

    public void SelectDown()
    {
        Select(SelectNum + 1);
    }

    private void Select(int dataIndex)
    {
        //未選択なら今の位置の投稿を選ぶ
        if (!Scroller.IsSelectingPost())
        {
            // With no post selected the step is dropped and the current index, at least 0, is
            // chosen; e.g. selectNum 4 and SelectDown selects post 4, not 5.
            dataIndex = Mathf.Max(SelectNum, 0);
        }
        if (dataIndex < 0 || dataIndex >= Scroller.GetNumberOfIndex())
        {
            return;
        }
        // PostSelecting runs only once the jump has finished, as its callback.
        Scroller.JumpToDataIndex(dataIndex, () => Scroller.PostSelecting(dataIndex));
    }

    public void PostSubmit()
    {
        //台詞でない投稿はクリックと同じく何もしない
        if (!GetCanJumpToSelectingData() || !timelineView.snsTimelineModel.postModels[SelectNum].isTalk)
        {
            return;
        }
        Scroller.PostSubmit(SelectNum, () => _isTalk = true);
    }

    public void MouseSelect(int dataIndex)
    {
        SelectNum = dataIndex;
    }

    public bool GetCanJumpToSelectingData()
    {
        return Scroller.IsSelectingPost() && SelectNum < Scroller.GetNumberOfIndex();
    }

    public UniTask JumpToData()
    {
        var source = new UniTaskCompletionSource();
        // The task completes only when the scroller invokes the jump callback.
        Scroller.JumpToDataIndex(SelectNum, () => source.TrySetResult());
        return source.Task;
    }

    public Rect GetRect()
    {
        return Scroller.GetRectFromRectTransform(SelectNum);
    }

    public void GlassSubmit(bool isInteraction)
    {
        Scroller.GlassSubmit(SelectNum, isInteraction, _ => { });
    }
}
