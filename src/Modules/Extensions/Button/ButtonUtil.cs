/*
 * Extension method that reports whether a button is both active in the hierarchy and enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ButtonUtil
{
    /// <summary>
    /// 有効なボタンかどうかを判定する
    /// </summary>
    public static bool IsVisible(this Button button)
    {
        if (!button.gameObject.activeInHierarchy || !button.enabled)
            return false;

        return true;
    }
}
