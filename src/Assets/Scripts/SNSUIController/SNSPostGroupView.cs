/*
 * Scroller cell that shows one SNSPostGroupModel through one of two child views: the post view or
 * the reply view, chosen by model.isReply. SetView activates exactly one of them, binds the
 * model's data to it, and can record its height in model.cellSize for the scroller to use. The
 * selection, icon, shake and stop methods send their call to whichever child is active, so they
 * reflect the last SetView. GlassSubmit writes a global variable, marks the model and updates the
 * active child view.
 */
using EnhancedScrollerDemos.NestedLinkedScrollers;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class SNSPostGroupView : EnhancedScrollerCellView
{
    /// <summary>
    /// Id of the global boolean variable that GlassSubmit writes.
    /// </summary>
    private const int GlassAlreadyReadVariableId = 33;

    [Header("References")] 
    [SerializeField] SNSPostView postView;
    [SerializeField] SNSReplyView replyView;
    [SerializeField] SNSUserIcons userIcons;

    /// <summary>
    /// Set the first time SetView is called, so the RectTransform is looked up only once.
    /// </summary>
    private bool initialized = false;
    private RectTransform bodyRectTr;

    public Button PostButton => postView.BodyButton;
    public Button ReplyButton => replyView.BodyButton;

    private void Initialize()
    {
        bodyRectTr = GetComponent<RectTransform>();

        initialized = true;
    }

    /// <summary>
    /// Chooses the child view from model.isReply rather than from which view is active, so it stops
    /// the effect on the view this model would use.
    /// </summary>
    public void ResetView(SNSPostGroupModel model)
    {
        if (!model.isReply)
        {
            postView.StopEffect();
            return;
        }

        replyView.StopEffect();
    }

    public void SetView(SNSPostGroupModel model, bool calcurateSize, ScrollRectEx scrollRect)
    {
        if (!initialized)
        {
            Initialize();
        }

        // The icon is looked up by altLabel once and cached on the model, so later binds of the
        // same model reuse it.
        if (model.userIcon == null)
        {
            model.userIcon = userIcons.GetIcon(model.postDataItem.altLabel);
        }

        if (model.isReply)
        {
            postView.gameObject.SetActive(false);
            replyView.gameObject.SetActive(true);
            replyView.SetView(model.postDataItem, model.userIcon, model.alreadyRead, model.glassAleadyRead, scrollRect);
            replyView.ChangeSelectedState(model.selected);
            // A model marked isFocus starts shaking every time it is bound.
            if (model.isFocus)
            {
                replyView.ApplyShakeEffect();
            }
        }
        else
        {
            postView.gameObject.SetActive(true);
            replyView.gameObject.SetActive(false);
            postView.SetView(model.postDataItem, model.userIcon, model.burningCount, model.alreadyRead, model.glassAleadyRead, scrollRect);
            postView.ChangeSelectedState(model.selected);
            if (model.isFocus)
            {
                postView.ApplyShakeEffect();
            }
        }

        // The height is read from the active child view's body after it is bound; a reply body 180
        // units tall sets cellSize to 180.
        if (calcurateSize)
        {
            SetCellSize(model);
        }
    }

    /// <summary>
    /// Before the first SetView, the view used here depends on which child view was active in the
    /// prefab.
    /// </summary>
    public void ChangeSelectedState(bool selected)
    {
        if (postView.gameObject.activeSelf)
        {
            postView.ChangeSelectedState(selected);
        }
        else
        {
            replyView.ChangeSelectedState(selected);
        }
    }

    public void SetPickIcon(bool canClick, bool alreadyRead)
    {
        if (postView.gameObject.activeSelf)
        {
            postView.SetPickIcon(canClick, alreadyRead);
        }
        else
        {
            replyView.SetPickIcon(canClick, alreadyRead);
        }
    }

    public void SetGlassIcon(bool glassAlreadyRead)
    {
        if (postView.gameObject.activeSelf)
        {
            postView.SetGlassIcon(glassAlreadyRead);
        }
        else
        {
            replyView.SetGlassIcon(glassAlreadyRead);
        }
    }

    /// <summary>
    /// Only posts show a burning counter, so this call does nothing while the reply view is active.
    /// </summary>
    public void SetBurningCounterDisplay(int count)
    {
        if (postView.gameObject.activeSelf)
        {
            postView.UpdateBurningCounter(count);
        }
    }

    private void SetCellSize(SNSPostGroupModel model)
    {
        if (model.isReply)
        {
            model.cellSize = replyView.BodyRectTr.sizeDelta.y;
        }
        else
        {
            model.cellSize = postView.BodyRectTr.sizeDelta.y;
        }
    }

    public void GlassSubmit(SNSPostGroupModel model)
    {
        Debug.Log("SNSPostGroupView GlassSubmit");
        AC.GlobalVariables.SetBooleanValue(GlassAlreadyReadVariableId, model.glassAleadyRead, true);
        // Marking the model means later SetView calls pass glassAleadyRead as true to the child
        // view.
        model.glassAleadyRead = true;
        if (model.isReply)
        {
            replyView.GlassSubmit();
        }
        else
        {
            postView.GlassSubmit();
        }
    }

    /// <summary>
    /// Like the methods above, this targets whichever child view the last SetView activated.
    /// </summary>
    public void ShakeSentence()
    {
        if (postView.gameObject.activeSelf)
        {
            postView.ApplyShakeEffect();
        }
        else
        {
            replyView.ApplyShakeEffect();
        }
    }

    public void StopShakeSentence()
    {
        if (postView.gameObject.activeSelf)
        {
            postView.StopEffect();
        }
        else
        {
            replyView.StopEffect();
        }
    }
}
