/*
 * Runs one document tab. Init hands the index scroller a back reference. ShowTab resets the input
 * selection, rebuilds the index list, shows the first entry's detail, marks its inventory item as
 * read, and then fades the tab in. HideTab either deactivates the tab at once or deactivates it
 * after the hide animation. While enabled, the component follows input-source changes to show or
 * hide the keyboard guide.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using AC;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DocSelrotec : MonoBehaviour
{
    [SerializeField] DocSelrotecDetail detail;
    [SerializeField] DocSelrotecIndexScroller indexScroller;
    [SerializeField] CanvasGroup group;
    [SerializeField] CanvasGroup detailGroup;
    [SerializeField] DocUITransitionAnimation transitionAnim = default;
    [SerializeField] private CanvasGroup KeyboardGuide = default;

    [SerializeField] private List<Sprite> _Pictures = default;

    public void Init()
    {
        // The scroller's click handlers call back into ShowDetail, so this reference must be set
        // before any cell is clicked.
        indexScroller.DocSelrotec = this;
        indexScroller.Init();
    }

	private void OnEnable()
	{
		//入力切替を検知
		InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
	}

	private void OnDisable()
	{
		//入力切替検知を外す
		InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
	}

	public void ShowDetail(string title, string body, int index)
    {
        // pictIndex is used directly as a list index, so every model's index must lie within
        // _Pictures.
        Sprite pict = _Pictures[index];
		detail.ShowDetail(title, body, pict);
    }

    public void ShowTab(bool playAnim = true)
    {

        // Resetting to 0 matches SetContent, which marks models[0] as selected.
        GetComponent<DocSelrotecInput>().SetSelectNum(0);
        gameObject.SetActive(true);
        indexScroller.SetContent();
        SetGuide();

        if (indexScroller.Models.Count > 0)
		{
            detailGroup.alpha = 1;
            var firstModel = indexScroller.Models[0];
            ShowDetail(firstModel.title, firstModel.body, firstModel.pictIndex);
            
            InvInstance invInstance = KickStarter.runtimeInventory.GetInstance(firstModel.invId);
            if (invInstance != null)
            {
                Debug.Log($"ShowDetail: {firstModel.title}, 既読={invInstance.AlreadyRead}");
                invInstance.AlreadyRead = true;
            }
            
        }
        else
		{
            // With no entries, the tab still fades in but the detail panel stays invisible.
            detailGroup.alpha = 0;
        }

        group.alpha = 1;

        if (playAnim)
        {
            transitionAnim.PlayShowAnim(null);
        }
    }

    public void HideTab(bool isInstant)
    {
        if (isInstant)
        {
            gameObject.SetActive(false);
            return;
        }

        // Alpha is reset only after the animation completes; the instant path leaves group.alpha
        // unchanged.
        transitionAnim.PlayHideAnim(() =>
        {
            gameObject.SetActive(false);
            group.alpha = 0;
        });
    }

    private void SetGuide()
    {
        if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.Keybord)
        {
            KeyboardGuide.alpha = 1f;
        } 
        else
        {
            KeyboardGuide.alpha = 0;
        }
    }

    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {
        // The guide appears only on a switch into keyboard from another source; every other
        // change, including keyboard to keyboard, hides it.
        if(inputType == InputSourceType.Keybord && previousInputType != InputSourceType.Keybord)
        {
            KeyboardGuide.alpha = 1f;
        }
        else
        {
            KeyboardGuide.alpha = 0;
        }
    }

}
