/*
 * Copies the RectTransform's height once at Start into the LayoutElement's minHeight, so layout
 * groups keep at least that height afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using DG.Tweening;
using Exoa.Extensions;

public class SetLayoutElement : MonoBehaviour
{
    [SerializeField] private LayoutElement _layoutElement = default;
    [SerializeField] private RectTransform _rectTransform = default;

    private void Start()
    {
        float height = _rectTransform.GetHeight();
        _layoutElement.minHeight = height;
    }
}
