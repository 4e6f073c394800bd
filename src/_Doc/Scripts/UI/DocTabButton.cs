/*
 * Shows the on/off look of one document tab button, with a pressed overlay, text colour and an
 * icon pulse. OnEnable first picks the Arabic or the default text object according to the current
 * language. ChangeViewState then fades that object between the on and off colours, either
 * instantly or as a short tween.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class DocTabButton : MonoBehaviour
{
    [SerializeField]
    private Color textColor_on, textColor_off;
    
    [SerializeField]
    private Button bodyButton = null;
    public Button BodyButton => bodyButton;
    [SerializeField]
    private Image pressedImage = null;
    [SerializeField]
    private Image iconImage = null;
    [SerializeField]
    private TMP_Text buttonText = null;
    [SerializeField]
    private TMP_Text buttonTextAR = null;
    [SerializeField]
    private DocTabType tabType = DocTabType.Research;
    public DocTabType TabType => tabType;
    
    /// <summary>
    /// This is the last state applied, so that repeated calls with the same state can be ignored.
    /// </summary>
    private bool isOn = false;
    
    /// <summary>
    /// This is the text object chosen in OnEnable. ChangeViewState needs it, so it must not run
    /// before the button has been enabled once.
    /// </summary>
    TMP_Text buttonTextGroup;
    
    void OnEnable()
    {
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            buttonText.gameObject.SetActive(false);
            buttonTextAR.gameObject.SetActive(true);
            buttonTextGroup = buttonTextAR;
        }
        else
        {
            buttonText.gameObject.SetActive(true);
            buttonTextAR.gameObject.SetActive(false);
            buttonTextGroup = buttonText;
        }
    }

    public void ChangeViewState(bool isOn, bool instant=false)
    {
        // Returning early keeps redundant calls, such as restoring an already active tab, from
        // restarting the tweens.
        if (isOn==this.isOn)
        {
            return;
        }

        //タブが開いて色が変わる動作だけかちゃかちゃする。
        this.isOn = isOn;
        if (instant==true)
        {
            if (isOn==true)
            {
                // A zero-duration fade applies the alpha at once. SetUpdate(true) makes it run on
                // unscaled time.
                pressedImage.DOFade(1.0f, 0f).SetUpdate(true);
                buttonTextGroup.color = textColor_on;
            }
            else
            {
                pressedImage.DOFade(0.0f, 0f).SetUpdate(true);
                buttonTextGroup.color = textColor_off;
            }
        }
        else
        {
            if (isOn==true)
            {
                // The fade and the colour change run together for 0.2 s while the icon grows to
                // 1.2. The icon then shrinks back to 1 over another 0.2 s, so the whole change
                // takes 0.4 s.
                Sequence sequence = DOTween.Sequence();
                
                //シーケンス
                sequence.Append(pressedImage.DOFade(1f, 0.2f));
                sequence.Join(buttonTextGroup.DOColor(textColor_on, 0.2f));
                sequence.Join(iconImage.transform.DOScale(1.2f, 0.2f));
                sequence.Append(iconImage.transform.DOScale(1f, 0.2f));
                // With unscaled time, the tab still animates while Time.timeScale is 0.
                sequence.SetUpdate(true);
            }
            else
            {
                // Turning off has no icon pulse. Only the overlay and the text fade, over 0.2 s.
                Sequence sequence = DOTween.Sequence();
                
                //シーケンス
                sequence.Append(pressedImage.DOFade(0f, 0.2f));
                sequence.Join(buttonTextGroup.DOColor(textColor_off, 0.2f));
                sequence.SetUpdate(true);
            }
        }
    }
}
