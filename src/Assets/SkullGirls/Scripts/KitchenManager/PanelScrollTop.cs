/*
 * Slides a UI panel upward with a linear DOTween move and fades in its CanvasGroup. Start caches
 * two heights: the panel's own, and the scroll area's, taken from the canvas or from the screen.
 * ScrollStart uses those heights unless IsEndTarget is set, in which case it aims at end_target
 * and reads _canvas directly. AssistMenu opens the menu named Msgbox.
 */
using System.Runtime.CompilerServices;
using AC;
using DG.Tweening;
using Rewired.UI.ControlMapper;
using RTLTMPro;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class PanelScrollTop : MonoBehaviour
{
    float height = 0;
    public GameObject end_target;
    public bool IsEndTarget;

    public GameObject _canvas;
    private float scroll_height;
    public float descTime = 1.0f;
    void Start()
    {
        // Without a canvas, the scroll area falls back to the screen height in pixels.
        scroll_height = (_canvas != null) ? _canvas.GetComponent<RectTransform>().sizeDelta.y : Screen.height;

        height = GetComponent<RectTransform>().sizeDelta.y;
        // A sizeDelta of zero happens when vertically stretched anchors match the parent, so the
        // scroll-area height stands in.
        if(height == 0)
        {
            height = scroll_height;
        }
        Debug.Log(gameObject.name + " : " + height);
    }
    public void ScrollStart()
    {
        if(IsEndTarget)
        {
            Debug.Log($"screen = " + Screen.height);
            Debug.Log($"canvas = " + _canvas.GetComponent<CanvasScaler>().dynamicPixelsPerUnit.ToString());
            Debug.Log($"canvas2 = " + _canvas.GetComponent<CanvasScaler>().matchWidthOrHeight.ToString());
            Debug.Log($"canvas3 = " + _canvas.GetComponent<CanvasScaler>().referencePixelsPerUnit.ToString());
            Debug.Log($"canvas4 = " + _canvas.GetComponent<CanvasScaler>().defaultSpriteDPI.ToString());
            Debug.Log($"canvas5 = " + _canvas.transform.localScale.y + "");
            Debug.Log($"anchor pos y " + end_target.GetComponent<RectTransform>().anchoredPosition.y);
            // The target y is the negated, scaled anchored y of end_target plus half the canvas
            // height. Example: end_target y -1200, scale 1 and canvas 1080 give 1200 + 540 = 1740.
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, end_target.GetComponent<RectTransform>().anchoredPosition.y * -1 * transform.localScale.y + _canvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f), descTime).SetEase(Ease.Linear);
        }
        else
        { 
            // Example: a 2000 panel with a 1080 scroll area moves to y 3080.
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, height + scroll_height), descTime).SetEase(Ease.Linear);
        }
    }

    public void StartAlpha()
    {
        GetComponent<CanvasGroup>().DOFade(1, descTime);
        // Input is enabled at once, not when the fade ends.
        GetComponent<CanvasGroup>().interactable = true;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void AssistMenu()
    {
        // Does nothing while the main camera is fading or still partly faded.
        if (KickStarter.mainCamera.isFading() || KickStarter.mainCamera.GetFadeAlpha() > 0f)
        {
            return;
        }

        Debug.Log("AssistMenu");

        PlayerMenus.GetMenuWithName("Msgbox").TurnOn(false);
    }

}
