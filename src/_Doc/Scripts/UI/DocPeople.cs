/*
 * Shows a list of people and a detail panel for the selected one, inside a tab that slides in and
 * out. Init links the index scroller back to this component. ShowTab refreshes the list,
 * preselects its first entry and plays the show animation. HideTab turns the tab off, either at
 * once or after the hide animation. Selecting a cell reaches the detail panel through ShowDetail.
 */
using DG.Tweening;
using UnityEngine;

public class DocPeople : MonoBehaviour
{
    [SerializeField]
    private DocPeopleDetail detail;
    
    [SerializeField]
    private DocPeopleIndexScroller indexScroller;

    [SerializeField]
    private CanvasGroup group, detailGroup;
    
    [SerializeField]
    private DocUITransitionAnimation transitionAnim;
    
    /// <summary>
    /// 遷移してきたときの初期化処理
    /// </summary>
    public void Init()
    {
        // The back reference is set before the scroller's Init, so that anything Init triggers can
        // already call back into this tab.
        indexScroller.DocPeople = this;
        indexScroller.Init();
    }

    /// <summary>
    /// タブが開いたとき
    /// </summary>
    public void ShowTab()
    {
        gameObject.SetActive(true);
        indexScroller.SetContent();
        
        // An empty list has no entry to preselect, so the detail panel is made invisible with
        // alpha 0 instead of being filled.
        if (indexScroller.Models.Count > 0)
        {
            DocPeopleModel peopleModel = indexScroller.Models[0];
            ShowDetail(peopleModel.name, peopleModel.job, peopleModel.age, peopleModel.memo, peopleModel.picture);
            detailGroup.alpha = 1f;
        }
        else
        {
            detailGroup.alpha = 0f;
        }

        group.alpha = 1f;
        
        // The tab is activated and made opaque before the slide-in starts, so the animation is
        // visible from its first frame.
        transitionAnim.PlayShowAnim(null);
    }

    /// <summary>
    /// タブが閉じたとき
    /// </summary>
    /// <param name="isInstant">即時反映させるかどうか</param>
    public void HideTab(bool isInstant)
    {
        // An instant hide leaves group.alpha as it is. The next ShowTab sets it back to 1 anyway.
        if (isInstant == true)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // The object is deactivated only when the hide animation ends. If the animation is not
            // started because a hide is already playing, this callback is dropped.
            transitionAnim.PlayHideAnim(() =>
                                        {
                                            gameObject.SetActive(false);
                                            group.alpha = 0f;
                                        });
        }
    }

    /// <summary>
    /// 名前、職業、年齢、情報テキスト、写真を変更する
    /// </summary>
    /// <param name="name">名前</param>
    /// <param name="job">職業</param>
    /// <param name="age">年齢</param>
    /// <param name="memo">情報テキスト</param>
    /// <param name="picture">写真</param>
    public void ShowDetail(string name, string job, string age, string memo, Texture picture)
    {
        detail.ShowDetail(name, job, age, memo, picture);
    }
}
