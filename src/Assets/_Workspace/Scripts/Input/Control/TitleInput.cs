/*
 * EnableAllFocus resets input to only the Title map, makes each active child Selectable
 * interactable, and selects firstSelectableObject or, if unset, the first child Selectable found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/** タイトル画面の入力。オプション・レスキューを閉じたときにタイトルのボタンへフォーカスを戻す */
public class TitleInput : BaseInput
{
    [SerializeField] private Selectable firstSelectableObject;

    public void EnableAllFocus()
    {
        ACInputRewired.instance.DisableAllMap();
        ACInputRewired.instance.ChangeMap("Title");
        // GetComponentsInChildren without true skips inactive Selectables.
        foreach (Selectable selectable in GetComponentsInChildren<Selectable>())
        {
            selectable.interactable = true;
        }
        Selectable first = firstSelectableObject != null ? firstSelectableObject : GetComponentInChildren<Selectable>();
        if (first != null)
        {
            EventSystem.current.SetSelectedGameObject(first.gameObject);
        }
    }
}
