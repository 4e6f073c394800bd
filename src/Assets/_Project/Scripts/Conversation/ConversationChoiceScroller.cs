/*
 * Drives a vertical EnhancedScroller of dialogue options as its delegate, keeping one
 * ConversationChoiceModel per option in display order, with new options first and then old ones.
 * Snapping or an animated jump chooses a cell through SelectChoice, which updates the cell
 * highlight, the arrows and the dot indicator. Clicking the selected cell, or calling
 * SubmitChoice, plays the cell's press effect and then fires the option's dialogue. Every jump and
 * the submit path are guarded by the shared inTransition flag, and the start of any user scroll
 * clears the selection.
 */
using System;
using System.Collections.Generic;
using AC;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;
using DG.Tweening;
using UniRx.Triggers;
using Cysharp.Threading.Tasks;

/// <summary>
/// Per-row state: the option, whether it still counts as new (cleared once submitted), and a copy
/// of the global switch that turns the new/seen styling off.
/// </summary>
public class ConversationChoiceModel
{
    public ButtonDialog option;
    public bool News;
    public bool NewOff;
}
public class ConversationChoiceScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField] private EnhancedScroller enhancedScroller;
    [SerializeField] private ConversationChoiceView viewPrefab;
    [SerializeField] private ConversationArrows arrows;
    [SerializeField] private ConversationIndicator indicator;

    private ConversationChoiceView currentSelectedChoice;
    private List<ConversationChoiceModel> models = new List<ConversationChoiceModel>();

    private bool initialized;

    /// <summary>
    /// Set while a jump tween or a submit is running, and every jump and InteractChoiceButton
    /// return early while it is set. Jumps clear it in their completion callback; on the submit
    /// path only OnEnable clears it.
    /// </summary>
    private bool inTransition;

    public ConversationChoiceView CurrentSelectedChoice
    {
        get { return currentSelectedChoice; }
    }

    public ConversationArrows Arrow
    {
        get
        {
            return arrows;
        }
    }

    public int DataCount
    {
        get { return models.Count; }
    }

    public bool InTransition
    {
        get { return inTransition; }
    }

    /// <summary>
    /// Set from outside. While it is true, submitting is ignored, but jumps still work.
    /// </summary>
    public bool IsManagerInTransition
    {
        get; set;
    }

    void OnEnable()
    {
        inTransition = false;
    }

    private void Init()
    {
        enhancedScroller.Delegate = this;

        enhancedScroller.cellViewVisibilityChanged += OnViewVisibilityChanged;
        enhancedScroller.cellViewInstantiated += OnViewInstantiated;
        enhancedScroller.scrollerScrollingChanged += OnScrollerScrollingChanged;
        enhancedScroller.scrollerSnapped += OnScrollerSnapped;

        initialized = true;

        // On each mouse-button release with nothing selected and the scroller idle (no transition,
        // tween, drag or velocity), snap so the nearest cell gets selected through
        // OnScrollerSnapped. Each empty branch simply skips the snap for that state. AddTo(this)
        // ends the subscription together with this component.
        this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                if (Input.GetMouseButtonUp(0))
                {
                    if (inTransition) { }
                    else if (currentSelectedChoice != null) { }
                    else if (enhancedScroller.IsTweening) { }
                    else if (enhancedScroller.IsScrolling) { }
                    else
                    {
                        if (enhancedScroller.Velocity.magnitude <= 0)
                        {
                            enhancedScroller.Snap();
                        }
                    }
                }
            })
            .AddTo(this);
    }

    public void SetUpChoices(List<ButtonDialog> NewOptions, List<ButtonDialog> OldOptions)
    {
        if (!initialized)
        {
            Init();
        }

        // Models are appended to the existing list, so ClearChoices must run between conversations
        // or older entries stay in front. Every model gets the same NewOff value.
        bool NewOff = GlobalVariables.GetVariable("ConversationNewOff", false).BooleanValue;

        foreach (var option in NewOptions)
        {
            ConversationChoiceModel new_model = new ConversationChoiceModel();
            new_model.option = option;
            new_model.News = true;
            new_model.NewOff = NewOff;
            models.Add(new_model);
        }

        foreach (var option in OldOptions)
        {
            ConversationChoiceModel new_model = new ConversationChoiceModel();
            new_model.option = option;
            new_model.News = false;
            new_model.NewOff = NewOff;
            models.Add(new_model);
        }

        // Looping is on only with three or more models: two choices scroll as a plain list, three
        // wrap around. The data reloads from index 0 and snaps, and the arrows start hidden until
        // SelectChoice shows them.
        enhancedScroller.Loop = (models.Count > 2) ? true: false;
        enhancedScroller.ReloadData(0);
        enhancedScroller.Snap();

        arrows.Hide();
        UpdateIndicator();
    }

    /// <summary>
    /// Empties the list and clears the selection, which hides the arrows and the indicator.
    /// </summary>
    public void ClearChoices()
    {
        models.Clear();
        enhancedScroller.ReloadData(0);
        SelectChoice(null);
    }

    /// <summary>
    /// Ignored while the scroller moves, with one model or none, with nothing selected, or
    /// mid-transition.
    /// </summary>
    public void JumpToUp()
    {
        if (enhancedScroller.Velocity.magnitude > 0) { return; }
        if (models.Count <= 1) { return; }
        if (currentSelectedChoice == null) { return; }
        if (inTransition) { return; }

        inTransition = true;

        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationArrowOnClick");
        // Wraps upward: with 5 models, dataIndex 0 gives (0 - 1 + 5) % 5 = 4. Adding models.Count
        // keeps the operand of the modulo non-negative.
        int newSelectedDataIndex = (currentSelectedChoice.dataIndex - 1 + models.Count) % models.Count;

        SelectChoice(null);

        // One row's pitch, the fixed 120 cell size plus the scroller spacing. SetRelative moves
        // the container by this amount from where it currently is.
        float offsetDistance = GetCellViewSize(enhancedScroller, 0) + enhancedScroller.spacing;

        enhancedScroller.Container.DOAnchorPosY(-offsetDistance, enhancedScroller.snapTweenTime)
            .SetRelative()
            .SetEase(Ease.OutQuint)
            .SetUpdate(true)
            .OnComplete(async () =>
            {
                // Selects whichever cell now holds the target data index. In loop mode it then
                // waits for the end of the frame's last late update and snaps to the nearest cell.
                SelectChoice((ConversationChoiceView) enhancedScroller.GetCellViewAtDataIndex(newSelectedDataIndex));
                if (enhancedScroller.Loop)
                {
                    await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
                    enhancedScroller.Snap();
                }
                inTransition = false;
            });
    }

    /// <summary>
    /// Mirror of JumpToUp with the same guards. The container moves up by one row, and with 5
    /// models dataIndex 4 wraps to (4 + 1) % 5 = 0. The loop-mode snap runs directly in the
    /// completion callback.
    /// </summary>
    public void JumpToDown()
    {
        if (enhancedScroller.Velocity.magnitude > 0) { return; }
        if (models.Count <= 1) { return; }
        if (currentSelectedChoice == null) { return; }
        if (inTransition) { return; }

        inTransition = true;

        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationArrowOnClick");
        int newSelectedDataIndex = (currentSelectedChoice.dataIndex + 1) % models.Count;

        SelectChoice(null);

        float offsetDistance = GetCellViewSize(enhancedScroller, 0) + enhancedScroller.spacing;

        enhancedScroller.Container.DOAnchorPosY(offsetDistance, enhancedScroller.snapTweenTime)
            .SetRelative()
            .SetEase(Ease.OutQuint)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                SelectChoice((ConversationChoiceView) enhancedScroller.GetCellViewAtDataIndex(newSelectedDataIndex));
                if (enhancedScroller.Loop)
                {
                    enhancedScroller.Snap();
                }
                inTransition = false;
            });
    }

    /// <summary>
    /// Scrolls a clicked, unselected cell into the selected slot. The offset is the current cell's
    /// anchored y minus the target's, e.g. current -240 and target -360 move the container up by
    /// 120, which lands the target at -240. No snap follows.
    /// </summary>
    public void JumpToChoice(ConversationChoiceView targetChoice)
    {
        if (enhancedScroller.Velocity.magnitude > 0) { return; }
        if (models.Count <= 1) { return; }
        if (currentSelectedChoice == null) { return; }
        if (inTransition) { return; }

        inTransition = true;
        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationArrowOnClick");

        int newSelectedDataIndex = targetChoice.dataIndex;
        var offsetDistance = currentSelectedChoice.GetComponent<RectTransform>().anchoredPosition.y - targetChoice.GetComponent<RectTransform>().anchoredPosition.y;
        SelectChoice(null);

        enhancedScroller.Container.DOAnchorPosY(offsetDistance, enhancedScroller.snapTweenTime)
            .SetRelative()
            .SetEase(Ease.OutQuint)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                SelectChoice((ConversationChoiceView)enhancedScroller.GetCellViewAtDataIndex(newSelectedDataIndex));
                inTransition = false;
            });
    }

    /// <summary>
    /// Single selection switch used by snapping, jumps, scrolling and clearing, and the old cell is
    /// always unhighlighted first. Null leaves nothing selected and hides the arrows; a cell is
    /// highlighted and shows arrows only with at least two models. The indicator is refreshed every
    /// time.
    /// </summary>
    public void SelectChoice(ConversationChoiceView choice)
    {
        if (currentSelectedChoice != null)
        {
            currentSelectedChoice.SetSelected(false);
        }

        if (choice == null)
        {
            currentSelectedChoice = null;
            arrows.Hide();
        }
        else
        {
            currentSelectedChoice = choice;
            choice.SetSelected(true);
            if (models.Count >= 2)
            {
                arrows.Show();
            }
        }

        UpdateIndicator();
    }

    public void SubmitChoice()
    {
        if (currentSelectedChoice != null)
        {
            InteractChoiceButton(currentSelectedChoice);
        }
    }

    /// <summary>
    /// Ignored while the scroller moves, while IsManagerInTransition is set, or during a
    /// transition. Otherwise it locks inTransition and restyles the option as seen at once. It then
    /// plays a sound chosen by the virtual-sense flag and by whether a BrainUIManager sits on this
    /// object.
    /// </summary>
    private void InteractChoiceButton(ConversationChoiceView choiceView)
    {
        if (enhancedScroller.Velocity.magnitude > 0) { return; }
        if (IsManagerInTransition) { return; }
        if (inTransition) { return; }

        inTransition = true;

        models[choiceView.dataIndex].News = false;
        choiceView.SetNews(models[choiceView.dataIndex].News, models[choiceView.dataIndex].NewOff);

        if (Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn)
        {
            if (GetComponent<BrainUIManager>())
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainSentenceFrameSelect");
            }
            else
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationItemSelectInGlass");
            }
        }
        else
        {
            if (GetComponent<BrainUIManager>())
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainSentenceFrameSelect");
            }
            else
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationItemSelect");
            }
        }

        // The dialogue fires only after the press effect ends. Global variable 33 gets the
        // option's hasBeenChosen value before this choice changes it; that flag then turns true
        // unless afterChoosen is set.
        choiceView.OnInteractEffectTween().OnComplete(() =>
        {
            GlobalVariables.SetBooleanValue(33, models[choiceView.dataIndex].option.hasBeenChosen, true);
            models[choiceView.dataIndex].option.dialogueOption.Interact();
            if (!models[choiceView.dataIndex].option.afterChoosen)
            {
                models[choiceView.dataIndex].option.hasBeenChosen = true;
            }
        });
    }

    /// <summary>
    /// Shown only with more than two models. current_count is 1-based (dataIndex 2 gives 3), and it
    /// is -1 with no selection, so no dot lights up.
    /// </summary>
    private void UpdateIndicator()
    {
        if (indicator != null)
        {
            int total_count = models.Count;
            if (total_count > 2)
            {
                indicator.gameObject.SetActive(true);
                int current_count = CurrentSelectedChoice == null ? -1 : CurrentSelectedChoice.dataIndex + 1;
                if (total_count <= 0)
                {
                    indicator.SetIndcatorDisplay(1, 1,models, true);
                }
                else
                {
                    indicator.SetIndcatorDisplay(current_count, total_count, models, true);
                }
            }
            else
            {
                indicator.gameObject.SetActive(false);
            }
        }
    }

    #region IEnhancedScrollerDelegate Members
    /// <summary>
    /// Cells are recycled, so whenever one becomes active its label and new/seen styling are
    /// rebuilt from the model at its data index. The label comes from the runtime translations for
    /// the current language.
    /// </summary>
    private void OnViewVisibilityChanged(EnhancedScrollerCellView view)
    {
        if (view.active)
        {
            ConversationChoiceView choice = (ConversationChoiceView)view;
            string label = KickStarter.runtimeLanguages.GetTranslation(models[view.dataIndex].option.label, models[view.dataIndex].option.lineID, Options.GetLanguage(), AC_TextType.DialogueOption);
            choice.SetLabel(label);
            choice.SetNews(models[view.dataIndex].News, models[view.dataIndex].NewOff);
        }
    }

    /// <summary>
    /// Runs once per created cell. Only the first click in each 0.3 s counts. A click on the
    /// selected cell submits it, and a click on any other cell scrolls it into place.
    /// </summary>
    private void OnViewInstantiated(EnhancedScroller scroller, EnhancedScrollerCellView view)
    {
        ConversationChoiceView choiceView = (ConversationChoiceView)view;

        choiceView.ChoiceButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.3f)).Subscribe(_ =>
        {
            if(choiceView == currentSelectedChoice)
            {
                InteractChoiceButton(choiceView);
            }
            else
            {
                JumpToChoice(choiceView);
            }
        });
    }

    /// <summary>
    /// When a scroll starts, the click sound plays and the selection clears. OnScrollerSnapped
    /// selects again once the scroller snaps.
    /// </summary>
    private void OnScrollerScrollingChanged(EnhancedScroller scroller, bool scrolling)
    {
        if (scrolling)
        {
            Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationArrowOnClick");
            SelectChoice(null);
        }
    }

    private void OnScrollerSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView)
    {
        SelectChoice((ConversationChoiceView)cellView);
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        return scroller.GetCellView(viewPrefab);
    }

    /// <summary>
    /// Every row is 120 units tall, and the up and down jumps use this value for one row's travel.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 120f;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }
    #endregion
}
