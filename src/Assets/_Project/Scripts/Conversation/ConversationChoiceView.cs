/*
 * One recycled row of the conversation list. It shows a translated label in either the Arabic or
 * the default text component, styles itself as new or seen, and animates a highlight cursor and
 * button scale on selection. Each row owns a copy of the button material so its additive colour
 * can flash on press. OnEnable restores the colours and scale that the press effect changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;
using Cysharp.Threading.Tasks;
using UniRx;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ConversationChoiceView : EnhancedScrollerCellView
{
    [SerializeField] private Button choiceButton;
    [SerializeField] private CanvasGroup selectedCursor;
    [SerializeField] private RectTransform buttonImagesParent;
    [SerializeField] private Image buttonImage;
    [SerializeField] private TMP_Text labelText;
    [SerializeField] private TMP_Text labelTextAR;
    private TMP_Text labelTextGroup;
    [SerializeField] private CanvasGroup newCanvas;

    private Sequence cursorSequence;
    private Tween selectedButtonImageTween;

    /// <summary>
    /// Full cursor size. The shown cursor overshoots to 1.03x and settles here, the hidden one is
    /// 0.75x (594 x 121.5), and the press effect grows it to 1.15x.
    /// </summary>
    private Vector2 cursorDefaultSize = new Vector2(792f, 162f);

    private Color labelTextDefaultColor;
    private Color buttonImageDefaultColor;
    private Vector3 buttonImageDefaultScale;

    public Button ChoiceButton
    {
        get { return choiceButton; }
    }

    private void Awake()
    {
        HideSelectedCursor(true);
        SetSelected(false);

        // Per-row material copy, so setting _AddColor on one row leaves other images that use the
        // original material unchanged.
        buttonImage.material = new Material(buttonImage.material);

        // Only the text component for the current language stays active. labelTextGroup is the one
        // all later calls write to.
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            labelText.gameObject.SetActive(false);
            labelTextAR.gameObject.SetActive(true);
            labelTextGroup = labelTextAR;
        }
        else
        {
            labelText.gameObject.SetActive(true);
            labelTextAR.gameObject.SetActive(false);
            labelTextGroup = labelText;
        }

        // Captured after the language choice, so SetInitialDisplay restores the active label's own
        // colour when the row is re-enabled.
        labelTextDefaultColor = labelTextGroup.color;
        buttonImageDefaultColor = buttonImage.color;
        buttonImageDefaultScale = buttonImage.transform.localScale;
    }

    private void OnEnable()
    {
        SetInitialDisplay();
    }

    private void SetInitialDisplay()
    {
        buttonImage.material.SetColor("_AddColor",new Color(0f,0f,0f,0f));
        labelTextGroup.color = labelTextDefaultColor;
        buttonImage.transform.localScale = buttonImageDefaultScale;

        buttonImage.color = buttonImageDefaultColor;
    }

    #region Set Helpers
    public void SetLabel(string label)
    {
        // Custom tags are replaced first. A ruby text component receives the text through
        // UnditedText, and any other component through text.
        label = SelrotecCommonFunc.CustomTagReplace(label);

        if (labelTextGroup is RubyTextMeshProUGUI)
        {
            (labelTextGroup as RubyTextMeshProUGUI).UnditedText = label;
        }
        else
        {
            labelTextGroup.text = label;
        }
    }

    /// <summary>
    /// newOff turns the distinction off, making every row white with no badge. Otherwise a new
    /// option is white with its badge, and a seen one is grey without it.
    /// </summary>
    public void SetNews(bool news, bool newOff)
    {
        if (newOff)
        {
            labelTextGroup.color = Color.white;
            buttonImage.color = Color.white;
            newCanvas.alpha = 0;
        }
        else
        {
            if (news)
            {
                labelTextGroup.color = Color.white;
                buttonImage.color = Color.white;
                newCanvas.alpha = 1;
            }
            else
            {
                labelTextGroup.color = Color.grey;
                buttonImage.color = Color.grey;
                newCanvas.alpha = 0;
            }
        }
    }

    #endregion

    /// <summary>
    /// Joined tweens start together. Two scale tweens (0.95 over 0.1 s, 1.1 over 0.3 s) run on the
    /// image, the cursor resizes and fades, and label and image fade out. After 0.1 s the additive
    /// colour rises to 0.7 grey over 0.35 s, and a final 0.1 s interval pads the end. The sequence
    /// is returned so the caller can chain its completion.
    /// </summary>
    public Sequence OnInteractEffectTween()
    {
        var mat = buttonImage.material;
        var rt = selectedCursor.GetComponent<RectTransform>();

        Sequence _sequence = DOTween.Sequence();
        _sequence
            .Append(buttonImage.transform.DOScale(0.95f, 0.1f))
            .Join(rt.DOSizeDelta(cursorDefaultSize * 0.95f, 0.1f))
            .Join(DOTween.To(() => mat.GetColor("_AddColor"), x => mat.SetColor("_AddColor", x), new Color(0.7f, 0.7f, 0.7f, 0f), 0.35f).SetDelay(0.1f))
            .Join(labelTextGroup.DOFade(0, 0.1f))
            .Join(buttonImage.transform.DOScale(1.1f,0.3f))
            .Join(rt.DOSizeDelta(cursorDefaultSize * 1.15f, 0.3f))
            .Join(selectedCursor.DOFade(0, 0.2f))
            .Join(buttonImage.DOFade(0, 0.1f).SetDelay(0.1f))
            .AppendInterval(0.1f);

        return _sequence;
    }

    /// <summary>
    /// The previous scale tween is killed first so two tweens never drive buttonImagesParent at
    /// once. A selected row scales to 1.0 and takes the EventSystem selection; an unselected row
    /// shrinks to 0.75.
    /// </summary>
    public void SetSelected(bool selected)
    {
        if (selected)
        {
            ShowSelectedCursor(false);
            if(selectedButtonImageTween != null) { selectedButtonImageTween.Kill(false); }
            selectedButtonImageTween = buttonImagesParent.DOScale(1.0f, 0.15f);

            EventSystem.current.SetSelectedGameObject(choiceButton.gameObject);
        }
        else
        {
            HideSelectedCursor(false);
            if (selectedButtonImageTween != null) { selectedButtonImageTween.Kill(false); }
            selectedButtonImageTween = buttonImagesParent.DOScale(0.75f, 0.1f);

            // Cleared only if this row holds the selection, so deselecting one row leaves
            // another's focus alone.
            if (EventSystem.current.currentSelectedGameObject == choiceButton.gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }

    /// <summary>
    /// Instant mode sets the final size and full alpha directly. Otherwise the cursor grows to
    /// 1.03x while fading in, then settles at the default size; the hide path shares
    /// cursorSequence, which is killed first.
    /// </summary>
    private void ShowSelectedCursor(bool instant)
    {
        var selected_cursor_rect = selectedCursor.GetComponent<RectTransform>();
        var sizeData = cursorDefaultSize;
        if (instant)
        {
            selected_cursor_rect.sizeDelta = sizeData;
            selectedCursor.alpha = 1;
        }
        else
        {
            if (cursorSequence != null) { cursorSequence.Kill(false); }
            cursorSequence = DOTween.Sequence();
            cursorSequence
                .Append(selected_cursor_rect.DOSizeDelta(sizeData * 1.03f, 0.5f).SetEase(Ease.OutQuint))
                .Join(selectedCursor.DOFade(1, 0.6f).SetEase(Ease.InQuint))
                .Append(selected_cursor_rect.DOSizeDelta(sizeData, 0.1f).SetEase(Ease.OutQuint));

            cursorSequence.SetUpdate(true);
        }
    }

    /// <summary>
    /// The hidden state is 0.75x size at zero alpha, set directly in instant mode or tweened over
    /// 0.2 s.
    /// </summary>
    private void HideSelectedCursor(bool instant)
    {
        var selected_cursor_rect = selectedCursor.GetComponent<RectTransform>();
        var sizeData = cursorDefaultSize * 0.75f;

        if (instant)
        {
            selected_cursor_rect.sizeDelta = sizeData;
            selectedCursor.alpha = 0;
        }
        else
        {
            if (cursorSequence != null) { cursorSequence.Kill(false); }
            cursorSequence = DOTween.Sequence();
            cursorSequence
                .Append(selected_cursor_rect.DOSizeDelta(sizeData, 0.2f).SetEase(Ease.OutQuint))
                .Join(selectedCursor.DOFade(0, 0.2f));

            cursorSequence.SetUpdate(true);
        }
    }
}
