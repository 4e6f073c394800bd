/*
 * Holds the registered title buttons and gives focus to at most one of them. Registration skips
 * duplicates, and SetFocus(null) blurs them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class TitleButtonGroupManager : MonoBehaviour
{
    public List<TitleButton> buttons = new List<TitleButton>();
    public void SetFocus(TitleButton focusedButton)
    {
        foreach (var button in buttons)
        {
            // Every button other than the chosen one is blurred, even ones already blurred.
            if (button == focusedButton)
            {
                button.OnFocus();
            }
            else
            {
                button.OnBlur();
            }
        }
    }

    public void RegisterButton(TitleButton button)
    {
        if (!buttons.Contains(button))
        {
            buttons.Add(button);
        }
    }
}
