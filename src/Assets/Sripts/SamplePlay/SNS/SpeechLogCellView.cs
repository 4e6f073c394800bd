/*
 * Shows one speech-log entry and measures its height. SetView picks either the Arabic
 * right-to-left text pair or the ruby text pair by current language, fills in the name and
 * message, and points the layout rects at the visible pair. SetLayout then stacks the name,
 * message and divider line from the top and returns the total height, which SetView stores in the
 * model when asked so the scroller can size the cell.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using EnhancedUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RTLTMPro;
using AC;

public class SpeechLogCellView : EnhancedScrollerCellView
{
    [Header("References")]
    [SerializeField] private RubyTextMeshProUGUI nameText;
    [SerializeField] private RubyTextMeshProUGUI message;
    [SerializeField] private RTLTextMeshPro nameTextAR;
    [SerializeField] private RTLTextMeshPro messageAR;
    [SerializeField] private RectTransform _cellRectTransform;
    [SerializeField] private RectTransform _nameRectTransform;
    [SerializeField] private RectTransform _messageRectTransform;
    [SerializeField] private RectTransform _lineRectTransform;
    [SerializeField] private LayoutElement _layoutElement;
    [Header("Layout Data")]
    [SerializeField] private float paddingTop = 17f;
    [SerializeField] private float paddingBottom = 21f;
    [SerializeField] private float spacing = 12f;

    /// <summary>
    /// Whichever text pair SetView made active; SetLayout reads the message's preferred height from
    /// it.
    /// </summary>
    private TMP_Text nameTextGroup;
    private TMP_Text messageTextGroup;

    private void OnDisable()
    {
        // Clears both pairs when the cell is disabled so that it holds no old log text.
        nameText.UnditedText = "";
        message.UnditedText = "";
        nameTextAR.text = "";
        messageAR.text = "";
    }

    public void SetView(SpeechLogModel speechLogModel, bool calcurateSize)
    {
        if(Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            nameText.gameObject.SetActive(false);
            message.gameObject.SetActive(false);
            nameTextAR.gameObject.SetActive(true);
            messageAR.gameObject.SetActive(true);
            nameTextAR.text = speechLogModel.name;
            messageAR.text = speechLogModel.message;
            // The serialized rects are replaced on every call with the active pair's rects, so
            // SetLayout moves the text that is actually visible.
            _nameRectTransform = nameTextAR.rectTransform;
            _messageRectTransform = messageAR.rectTransform;

            nameTextGroup = nameTextAR;
            messageTextGroup = messageAR;
        }
        else
        {
            nameText.gameObject.SetActive(true);
            message.gameObject.SetActive(true);
            nameTextAR.gameObject.SetActive(false);
            messageAR.gameObject.SetActive(false);
            nameText.UnditedText = speechLogModel.name;
            message.GetComponent<LocalizeFontChanger>().StartProc();
            message.UnditedText = speechLogModel.message;
            _nameRectTransform = nameText.rectTransform;
            _messageRectTransform = message.rectTransform;
            nameTextGroup = nameText;
            messageTextGroup = message;
        }
        // Layout is done on every call, but the model's size is written only in the scroller's
        // measuring pass.
        var calcureteSize = SetLayout();
        if(calcurateSize)
        {
            speechLogModel.size = calcureteSize;
        }
    }

    private float SetLayout()
    {
        // Positions are negative offsets from the top. For example, with the default paddings,
        // name height 30, message height 100 and line height 2, the name sits at -17, the message
        // at -59 and the line at -171, for a total of 194.
        float viewSize = 0f;

        viewSize += paddingTop;
        _nameRectTransform.anchoredPosition = new Vector2(_nameRectTransform.anchoredPosition.x, -viewSize);

        float nameSize = _nameRectTransform.sizeDelta.y;
        viewSize += nameSize;

        viewSize += spacing;
        
        _messageRectTransform.anchoredPosition = new Vector2(_messageRectTransform.anchoredPosition.x, -viewSize);

        float preferredHeight = messageTextGroup.preferredHeight;
        // The message box is resized to fit its text, so long messages make taller cells.
        _messageRectTransform.sizeDelta = new Vector2(_messageRectTransform.sizeDelta.x, preferredHeight);
        
        //一旦高さが変わると先送りされていない場合は、先送りされる状態になるのでもう一度高さを計算する
        preferredHeight = messageTextGroup.preferredHeight;
        _messageRectTransform.sizeDelta = new Vector2(_messageRectTransform.sizeDelta.x, preferredHeight);

        viewSize += preferredHeight;

        viewSize += spacing;

        _lineRectTransform.anchoredPosition = new Vector2(_lineRectTransform.anchoredPosition.x, -viewSize);
        viewSize += _lineRectTransform.sizeDelta.y;

        viewSize += paddingBottom;

        return viewSize;
    }
}
