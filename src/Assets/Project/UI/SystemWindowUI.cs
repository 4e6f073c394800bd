/*
 * Drives a system message window holding a message text and a fixed array of choice buttons.
 * SetSelections maps dialog options onto buttons in order and hides the rest. InitButtons then
 * subscribes only the buttons that are active, so it belongs after SetSelections. With Arabic
 * selected, button 0 is both the default selection and the Escape action. For other languages,
 * button 1 is selected and the last active button is invoked.
 */
using System.Collections.Generic;
using System.Linq;
using RTLTMPro;
using TMPro;
using UnityEngine;

public class SystemWindowUI : MonoBehaviour
{
    [SerializeField] private RubyTextMeshProUGUI _textMessage;
    [SerializeField] private RTLTextMeshPro _textMessageAR;
    [SerializeField] private SystemWindowButton[] _buttons;

    /// <summary>
    /// ボタン選択してる時に森にいるのでSelectable使いたくないんでやってます
    /// </summary>
    public void SelectFirstButton()
    {
        // The non-Arabic branch indexes 1, so the array needs at least two buttons.
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            _buttons[0].button.Select();
        else
            _buttons[1].button.Select();
    }

    public void SetSelections(List<AC.ButtonDialog> buttonDialogs)
    {
        // Example: three buttons and two dialogs set buttons 0 and 1 and hide button 2.
        var i = 0;
        foreach (var button in _buttons)
        {
            if (i < buttonDialogs.Count)
            {
                button.SetButton(buttonDialogs[i]);
            }
            else
            {
                button.HideButton();
            }

            i++;
        }
    }

    public void InitButtons()
    {
        var i = 0;
        foreach (var button in _buttons)
        {
            // Hidden buttons are skipped here, so a button activated later by SetButton has no
            // click handling until subscribed.
            if (button.gameObject.activeSelf)
                button.SubscribeButton(i);
            i++;
        }
    }

    public void RewriteMessage(string text)
    {
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            _textMessage.gameObject.SetActive(false);
            _textMessageAR.gameObject.SetActive(true);
            _textMessageAR.text = text;
        }
        else
        {
            _textMessage.gameObject.SetActive(true);
            _textMessageAR.gameObject.SetActive(false);
            _textMessage.text = text;
        }
    }

    /// <summary>
    /// Escで連絡帳閉じれるようにしてるから必要だと思う
    /// </summary>
    public void InvokeLastButton()
    {
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            _buttons[0].button.onClick.Invoke();
            return;
        }
        // The loop stops before index 0. Example: buttons 0–2 with 2 hidden invokes button 1; if
        // only button 0 is active, nothing is invoked.
        for (var index = _buttons.Length - 1; index > 0; index--)
        {
            if (_buttons[index].gameObject.activeInHierarchy)
            {
                _buttons[index].button.onClick.Invoke();
                break;
            }
        }
    }
}
