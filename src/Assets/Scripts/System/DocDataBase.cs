/*
 * Controls one document-database tab, made of an index list (indexScroller) and a detail pane.
 * Init hands the scroller a back-reference and initializes it. ShowTab refreshes the list, shows
 * its first entry, marks that entry's inventory instance as read, and can play a show animation.
 * HideTab deactivates the tab either immediately or after the hide animation.
 */
using UnityEngine;

public class DocDataBase : MonoBehaviour
{
    [SerializeField] private DocDataBaseDetail detail;
    [SerializeField] private DocDataBaseIndexScroller indexScroller;
    [SerializeField] private CanvasGroup group;
       
    [SerializeField] private CanvasGroup detailGroup;
    [SerializeField] private DocUITransitionAnimation transitionAnim;
    

    public void Init()
    {
        // Back-reference is set before Init so the scroller can call ShowDetail on selection.
        indexScroller.DocDataBase = this;
        indexScroller.Init();
    }

    public void ShowDetail(string title, string body)
    {
        detail.ShowDetail(title, body);
    }
    
    public void ShowTab(bool playAnim = true)
    {
        // Requires a DocDataBaseInput on the same object; selection resets to 0 to match the first
        // entry shown below.
        GetComponent<DocDataBaseInput>().SetSelectNum(0);
        gameObject.SetActive(true);
        // Content is refreshed before Models is read, so the count and first entry reflect current
        // data.
        indexScroller.SetContent();

        if (indexScroller.Models.Count > 0)
        {
            detailGroup.alpha = 1;
            var model = indexScroller.Models[0];
            ShowDetail(model.title, model.body);


            //既読フラグ
            var inst = AC.KickStarter.runtimeInventory.GetInstance(model.invId);
            // GetInstance returns null when the item isn't in the runtime inventory, and then no
            // read flag is set.
            if (inst != null)
            {
                Debug.Log($"Show Detail: {model.title}, 既読={inst.AlreadyRead}");
                inst.AlreadyRead = true;
            }
        }
        else
        {
            // With an empty list the detail pane is made transparent instead of showing stale
            // text.
            detailGroup.alpha = 0;
        }

        group.alpha = 1;
        
        if(playAnim)
            transitionAnim.PlayShowAnim();
    }

    public void HideTab(bool isInstant)
    {
        if (isInstant)
        {
            // The instant path leaves group alpha unchanged; ShowTab sets it back to 1 in either
            // case.
            gameObject.SetActive(false);
        }
        else
        {
            transitionAnim.PlayHideAnim(() =>
            {
                gameObject.SetActive(false);
                group.alpha = 0;
            });
        }
    }
}
