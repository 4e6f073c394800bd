/*
 * Drives one answer button in a conversation choice list. Init caches components and gives the
 * image its own material, and SetButton fills the visible label with the translated option text
 * and picks a look for the current input source. OnSelect and OnDeselect animate between the
 * selected and deselected sprite, color, size and text scale. OnClick plays a press effect and,
 * once it finishes, records the choice and calls Interact on the dialogue option. All tweens share
 * one sequence field, and each new animation first kills the running one so two never drive the
 * same properties; Init must run before SetButton, which uses bodyImage and its material.
 */
using AC;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ConversationQuestionButton : MonoBehaviour
{

    [SerializeField] private ConversationManager_Modify manager;


    [SerializeField] private ConversationQuestionCursor cursor;

    [SerializeField] private RectTransform textRectTr;
    [SerializeField] private TMP_Text label;
    [SerializeField] private TMP_Text labelAR;
    [SerializeField] private float selectedTextScale = 1.2f;
    [SerializeField] private float deselectedTextScale = 1f;

    [SerializeField] private Sprite deselectedSprite;
    [SerializeField] private Sprite selectedSprite;
    [SerializeField] private Color deselectedColor;
    [SerializeField] private Color selectedColor;

    private RectTransform rectTr;
    private Image bodyImage;
    private Button bodyButton;
    public Button BodyButton
    {
        get
        {
            return bodyButton;
        }
    }

    private Sequence buttonAnimationSequence;

    private DialogueOption dialogueOption;

    private ButtonDialog buttonDialog;

    private TMP_Text labelGroup; // label or labelAR

    public void Init()
    {
        rectTr = GetComponent<RectTransform>();
        bodyImage = GetComponent<Image>();
        bodyButton = GetComponent<Button>();

        // Copying the material lets this button tween "_AddColor" without tinting other images
        // that share the original; OnDestroy destroys this copy.
        bodyImage.material = new Material(bodyImage.material);

        TextInit();
    }

    /// <summary>
    /// Shows the Arabic label when the language index equals Arabic and the default label
    /// otherwise, and points textRectTr at the visible one so scale tweens reach the text actually
    /// shown.
    /// </summary>
    private void TextInit()
    {

        if (Options.GetLanguage().Equals((int)LocalizeLanguage.Arabic))
        {
            label.gameObject.SetActive(false);
            labelAR.gameObject.SetActive(true);

            labelGroup = labelAR;
            textRectTr = labelAR.rectTransform;

        }
        else {

            label.gameObject.SetActive(true);
            labelAR.gameObject.SetActive(false);

            labelGroup = label;
            textRectTr = label.rectTransform;

        }
  

    }

    public void SetButton(ButtonDialog dialog)
    {
        gameObject.SetActive(true);

        // Rerun on every SetButton so a language change since Init switches the label.
        TextInit();

        // Buttons are reused, so this undoes the end state left by OnInteractEffectTween: enlarged
        // scale, grey add color and faded text.
        bodyImage.transform.localScale = Vector3.one;
        bodyImage.material.SetColor("_AddColor", new Color(0f, 0f, 0f));
        labelGroup.alpha = 1f;

        dialogueOption = dialog.dialogueOption;
        buttonDialog = dialog;

        // The ruby text component receives its text through UnditedText instead of text.
        if (labelGroup is RubyTextMeshProUGUI)
        {
            RubyTextMeshProUGUI rubyTMP = labelGroup as RubyTextMeshProUGUI;
            rubyTMP.UnditedText = SelrotecCommonFunc.CustomTagReplace(KickStarter.runtimeLanguages.GetTranslation(dialog.label, dialog.lineID, Options.GetLanguage()));

        }
        else {
            labelGroup.text = SelrotecCommonFunc.CustomTagReplace(KickStarter.runtimeLanguages.GetTranslation(dialog.label, dialog.lineID, Options.GetLanguage()));

        }

        // With mouse or tap every button gets the selected look at once; with other input they
        // start deselected and OnSelect highlights the focused one.
        if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
        {
            SetButtonDisplayForMouseOrTap();
        }
        else {
            OnDeselect();
        }
    }

    public void HideButton()
    {
        gameObject.SetActive(false);
    }

    public void OnSelect()
    {

        // Focus changes are ignored under mouse or tap because SetButtonDisplayForMouseOrTap has
        // already shown the selected look.
        if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
        {
            return;
        }

        StopRunningTween();

        cursor.ShowCursor(transform.position);


        bodyImage.sprite = selectedSprite;

        // The target size is the sprite's rect, so the button resizes to match each sprite.
        Vector2 size = new Vector2(selectedSprite.rect.width, selectedSprite.rect.height);

        buttonAnimationSequence = DOTween.Sequence();
        // SetUpdate(true) runs the tweens on unscaled time, so they still play while the game's
        // timeScale is 0.
        buttonAnimationSequence.Append(bodyImage.DOColor(selectedColor, 0.15f).SetUpdate(true));
        buttonAnimationSequence.Join(rectTr.DOSizeDelta(size, 0.15f).SetUpdate(true));
        buttonAnimationSequence.Join(textRectTr.DOScale(selectedTextScale, 0.15f).SetUpdate(true));
        buttonAnimationSequence.SetUpdate(true);

    }

    public void OnDeselect()
    {

        if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
        {
            return;
        }

        StopRunningTween();


        bodyImage.sprite = deselectedSprite;

        Vector2 size = new Vector2(deselectedSprite.rect.width, deselectedSprite.rect.height);


        buttonAnimationSequence = DOTween.Sequence();
        buttonAnimationSequence.Append(bodyImage.DOColor(deselectedColor, 0.15f).SetUpdate(true));
        buttonAnimationSequence.Join(rectTr.DOSizeDelta(size, 0.15f).SetUpdate(true));
        buttonAnimationSequence.Join(textRectTr.DOScale(deselectedTextScale, 0.15f).SetUpdate(true));
        buttonAnimationSequence.SetUpdate(true);
    }


    public void OnClick()
    {

        // When the InGameDocButtonFlag global is true, clicks are ignored while the doc button is
        // inactive or disabled.
        if (GlobalVariables.GetVariable("InGameDocButtonFlag").BooleanValue)
        {

            if (!manager.docButton.isActiveAndEnabled) {
                return;
            }

        }

        // The doc button is hidden for the press effect and the handling of the chosen option.
        manager.docButton.gameObject.SetActive(false);

        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationItemSelect");


        OnInteractEffectTween().OnComplete(() =>
        {


            // Global boolean 33 receives the value hasBeenChosen had before this click: false the
            // first time this option is picked, true on later picks.
            GlobalVariables.SetBooleanValue(33, buttonDialog.hasBeenChosen, true);

            if (!buttonDialog.hasBeenChosen)
            {
                buttonDialog.hasBeenChosen = true;
            }

            dialogueOption.Interact();
        });
    }

    /// <summary>
    /// Shrinks the body to 0.95 and fades the text over 0.1s. From 0.1s it fades the body over 0.1s
    /// and moves the add color toward grey over 0.35s, ending at 0.45s. The appended 0.1s interval
    /// then brings completion to 0.55s. The sequence is returned so OnClick can attach its
    /// OnComplete.
    /// </summary>
    public Sequence OnInteractEffectTween()
    {
        StopRunningTween();

        Material mat = bodyImage.material;
        cursor.HideCursor();

        buttonAnimationSequence = DOTween.Sequence();
        buttonAnimationSequence.Append(bodyImage.transform.DOScale(0.95f, 0.1f).SetUpdate(true));
        buttonAnimationSequence.Join(DOTween.To(() => mat.GetColor("_AddColor"), x =>
     mat.SetColor("_AddColor", x), new Color(0.7f, 0.7f, 0.7f, 0f), 0.35f).SetDelay(0.1f).SetUpdate(true));
        buttonAnimationSequence.Join(labelGroup.DOFade(0f, 0.1f).SetUpdate(true));
        buttonAnimationSequence.Join(bodyImage.transform.DOScale(1.1f, 0.3f).SetUpdate(true));
        buttonAnimationSequence.Join(bodyImage.DOFade(0f, 0.1f).SetDelay(0.1f).SetUpdate(true));
        buttonAnimationSequence.AppendInterval(0.1f);
        buttonAnimationSequence.SetUpdate(true);
        return buttonAnimationSequence;

    }

    /// <summary>
    /// Gives the same target look as OnSelect, but hides the cursor because no single button has
    /// focus under mouse or tap.
    /// </summary>
    public void SetButtonDisplayForMouseOrTap()
    {
        StopRunningTween();

        cursor.HideCursor();


        bodyImage.sprite = selectedSprite;

        Vector2 size = new Vector2(selectedSprite.rect.width, selectedSprite.rect.height);

        buttonAnimationSequence = DOTween.Sequence();
        buttonAnimationSequence.Append(bodyImage.DOColor(selectedColor, 0.15f));
        buttonAnimationSequence.Join(rectTr.DOSizeDelta(size, 0.15f));
        buttonAnimationSequence.Join(textRectTr.DOScale(selectedTextScale, 0.15f));
        buttonAnimationSequence.SetUpdate(true);
    }

    /// <summary>
    /// Kill stops the sequence where it stands without jumping to its end values; clearing the
    /// field keeps a later call from killing it again.
    /// </summary>
    private void StopRunningTween()
    {
        if (buttonAnimationSequence != null)
        {
            buttonAnimationSequence.Kill();
            buttonAnimationSequence = null;
        }
    }

    /// <summary>
    /// The null check skips the destroy when Init never ran, since then no material copy was made.
    /// </summary>
    private void OnDestroy()
    {
        if (bodyImage != null)
        {
            Destroy(bodyImage.material);
        }
    }
}
