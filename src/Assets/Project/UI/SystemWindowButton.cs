/*
 * One choice button in a system dialog window. SetButton shows it, stores the dialogue option and
 * fills the localized label. SubscribeButton wires click, select and deselect. Selecting shows the
 * frames and enlarges the panel; deselecting hides them. Submitting collapses the button and, when
 * its tween completes, clears global boolean 39 and runs the stored option's Interact. SetButton
 * must have run before a click, because OnSubmit uses dialogueOption.
 */
using AC;
using DG.Tweening;
using RTLTMPro;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class SystemWindowButton : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private TextMeshProUGUI _label;
    [SerializeField] private RTLTextMeshPro _labelAR;

    [SerializeField] private RectTransform _buttonPanel;
    
    [SerializeField] private RectTransform _frameUp;
    [SerializeField] private RectTransform _frameDowm;
    
    [SerializeField] private CanvasGroup _canvasGroupUp;
    [SerializeField] private CanvasGroup _canvasGroupDown;
    
    //セットするのセリフのID
    private DialogueOption dialogueOption;

    public Button button => _button;

    /// <summary>
    /// Each call adds another set of subscriptions on top of any existing ones. ThrottleFirst
    /// accepts one click and then ignores further clicks for 1000 ms.
    /// </summary>
    public void SubscribeButton(int i)
    {
        _button.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromMilliseconds(1000))
            .Subscribe(_ =>
            {
                OnSubmit();
            }).AddTo(this);
        _button.OnSelectAsObservable().Subscribe(_ =>
        {
            OnSelect();
        }).AddTo(this);
        _button.OnDeselectAsObservable().Subscribe(_ =>
        {
            OnDeSelect();
        }).AddTo(this);
    }

    public void SetButton(ButtonDialog dialog)
    {
        gameObject.SetActive(true);
        dialogueOption = dialog.dialogueOption;
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            _label.gameObject.SetActive(false);
            _labelAR.gameObject.SetActive(true);
            // The text is translated by label and line ID for the current language, then passed
            // through CustomTagReplace before display.
            _labelAR.text = SelrotecCommonFunc.CustomTagReplace(KickStarter.runtimeLanguages.GetTranslation(dialog.label, dialog.lineID, Options.GetLanguage()));
        }
        else
        {
            _label.gameObject.SetActive(true);
            _labelAR.gameObject.SetActive(false);
            _label.text = SelrotecCommonFunc.CustomTagReplace( KickStarter.runtimeLanguages.GetTranslation(dialog.label, dialog.lineID, Options.GetLanguage()) );
        }
    }
    
    public void HideButton()
    {
        gameObject.SetActive(false);
    }

    public void OnSubmit()
    {
        // Frames collapse to zero and the panel shrinks to 0.8 over 0.1 s; the option runs only
        // after the panel tween completes.
        _frameUp.DOScale(new Vector3(0f, 0f, 1f), 0.1f);
        _frameDowm.DOScale(new Vector3(0f, 0f, 1f), 0.1f);
        _buttonPanel.DOScale(new Vector3(0.8f, 0.8f, 1f), 0.1f).OnComplete(() =>
        {
           _canvasGroupUp.alpha = 0;
           _canvasGroupDown.alpha = 0;
           // Panel scale is restored here because the tween left it at 0.8.
           _buttonPanel.localScale = new Vector3(1f, 1f, 1f);
           GlobalVariables.SetBooleanValue(39,false);
            dialogueOption.Interact();
        });
    }
    public void OnSelect()
    {
        // Alpha goes to 1 instantly so the frames are visible while they grow back from zero
        // scale.
        _canvasGroupUp.alpha = 1f;
        _canvasGroupDown.alpha = 1f;
        _frameUp.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
        _frameDowm.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
        _buttonPanel.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.1f );
    }

    public void OnDeSelect()
    {
        _frameUp.DOScale(new Vector3(0f, 0f, 1f), 0.1f);
        _frameDowm.DOScale(new Vector3(0f, 0f, 1f), 0.1f);
        // Frame alpha is cleared only after the panel settles, so the shrinking frames stay
        // visible during the tween.
        _buttonPanel.DOScale(new Vector3(1f, 1f, 1f), 0.1f).OnComplete(() =>
        {
            _canvasGroupUp.alpha = 0;
            _canvasGroupDown.alpha = 0;
        });
    }
}
