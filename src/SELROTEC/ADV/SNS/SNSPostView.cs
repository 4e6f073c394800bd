/*
 * Renders one post in a scrolling feed. SetView fills the user name, body text, optional photo,
 * burning counter and icons from postItem, then SetLayout stacks those parts from the top and
 * sizes the view's height to fit. The body text may mark words with <word1> tags;
 * ParseTaggedWordsPositions strips them and records each word's character range in wordPositions,
 * which ApplyShakeEffect and GlassSubmit later animate letter by letter. Wherever a text object is
 * needed, the Arabic variant is used while Arabic is the active language and the default one
 * otherwise. SetView has to run before the effects, because it caches the transforms and fills the
 * word ranges, and StopEffect ends the loops that ApplyShakeEffect starts.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SNSPostView : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TMP_Text userNameText;
    [SerializeField] private TMP_Text userNameText_AR;
    [SerializeField] private Image userIcon;
    [SerializeField] private Image userIconFrame;
    [SerializeField] private TMP_Text bodyText;
    [SerializeField] private TMP_Text bodyText_AR;
    [SerializeField] private Image bodyBg;
    [SerializeField] private Image photo;
    [SerializeField] private Image photoFrame;
    [SerializeField] private RectTransform burningCounter;
    [SerializeField] private TMP_Text burningCounterText;
    [SerializeField] private Image pickIcon;
    [SerializeField] private Sprite pickIconOn;
    [SerializeField] private Sprite pickIconOff;
    [SerializeField] private Image glassIcon;
    [SerializeField] private Button bodyButton;

    [SerializeField] private Sprite iconFrame_normal;
    [SerializeField] private Sprite iconFrame_selected;
    [SerializeField] private Sprite bodyBg_normal;
    [SerializeField] private Sprite bodyBg_selected;

    [Header("Layout Data")]
    [SerializeField] private float paddingTop = 17f;
    [SerializeField] private float paddingTop_AR = 21f;

    [SerializeField] private float paddingBottom = 21f;
    [SerializeField] private float spacing = 12f;

    private bool initialized = false;

    private int burningCount;

    private RectTransform bodyRectTr;
    private RectTransform textRectTr;
    private RectTransform photoRectTr;

    /// <summary>
    /// Inclusive start and end character indices of each tagged word, counted in the text after the
    /// tags are removed, in the order the words appear.
    /// </summary>
    private List<(int start, int end)> wordPositions = new List<(int start, int end)>();
    private int currentShakeIndex = -1;
    /// <summary>
    /// Every looping shake sequence currently running, kept so StopEffect can rewind and kill it.
    /// </summary>
    private List<Tween> shakeTween = new List<Tween>();

    EnhancedScrollerDemos.NestedLinkedScrollers.ScrollRectEx scrollRectEx;

    /// <summary>
    /// Stays null until the first SetView call, because Initialize is what caches it.
    /// </summary>
    public RectTransform BodyRectTr
    {
        get { return bodyRectTr; }
    }

    public Button BodyButton
    {
        get { return bodyButton; }
    }


    private void Initialize()
    {
        bodyRectTr = GetComponent<RectTransform>();
        // The text transform is chosen once, by the language active at the first SetView, and is
        // not re-picked if the language changes later.
        textRectTr = (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR).GetComponent<RectTransform>();
        photoRectTr = photo.GetComponent<RectTransform>();

        initialized = true;
    }

    public void ApplyShakeEffect()
    {
            // The list is cleared without stopping the sequences already in it, so any shakes
            // still running are no longer reachable from StopEffect.
            shakeTween.Clear();
            // Apply shake effects to individual characters
            foreach ((int start, int end) in wordPositions)
            {
                var animator = new DOTweenTMPAnimator(AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR);
                var strength = new Vector3(0.3f, 0.3f, 0);
                var duration = 1f;
                for (int j = start; j <= end; ++j)
                {
                    // Letter scale anim
                    var seq = DOTween.Sequence();
                    seq.Join(animator.DOShakeCharScale(j, duration, strength, 10, 90, true).SetRelative());
                    seq.Join(animator.DOShakeCharOffset(j, duration, new Vector3(2f, 2f, 0), 10, 90, true).SetRelative());
                    // A loop count of -1 repeats the shake forever, and SetLink ties the
                    // sequence's lifetime to this GameObject.
                    seq.SetLoops(-1);
                    seq.SetLink(gameObject);
                    shakeTween.Add(seq);
                }
            }
    }
    public void StopEffect()
    {
        foreach (var tween in shakeTween)
        {
            // Rewinding first puts each letter back to its starting scale and offset, so killing
            // the tween does not leave characters displaced.
            tween.Rewind();
            tween.Kill();
        }
        shakeTween.Clear();
    }


    public void GlassSubmit()
    {
        Debug.Log("GlassSubmit");
        var animator = new DOTweenTMPAnimator(AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR);

        Color targetColor;

        // Parse the HTML color string and assign to Color
        if (!ColorUtility.TryParseHtmlString("#ffc926", out targetColor))
        {
            targetColor = Color.yellow;
        }

        var seq = DOTween.Sequence();
        TweenCallback insertTags = null;
        // All letters are joined into one parent sequence, so they all start together except for
        // their own delays, and the sequence completes when the slowest letter finishes.
        foreach (var wordPos in wordPositions)
        {
            int start = wordPos.start, end = wordPos.end;

            var lettersSeq_ = 0;
            for (int j = start; j <= end; ++j)
            {
                // Letter scale anim
                var lettersSeq = DOTween.Sequence();
                lettersSeq.Append(animator.DOOffsetChar(j, new Vector3(0, 30, 0), .4f).SetEase(Ease.OutFlash, 2f).SetRelative());
                lettersSeq.Join(animator.DOColorChar(j, targetColor, 1.2f));
                lettersSeq.Join(animator.DOScaleChar(j, 1f, .4f).SetEase(Ease.OutBack));

                // The stagger restarts at zero for each word. For example, the third letter of any
                // word starts 0.14 seconds after the sequence begins.
                lettersSeq.SetDelay(0.07f * lettersSeq_);
                lettersSeq_++;
                seq.Join(lettersSeq);
            }


            TweenCallback insertBefore = insertTags; // later words first, so the earlier words' positions hold
            // DOTween keeps only one completion callback, so each call replaces the previous one.
            // The closure left registered belongs to the last word; it colours that word and then
            // calls the previous word's closure, and so on back to the first.
            seq.OnComplete(insertTags = () =>
            {
                InsertColorTags(AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR, start, end, targetColor);
                insertBefore?.Invoke();
            });
        }
    }

    /// <summary>
    /// Wraps the inclusive range start to end in a colour tag. With yellow-orange #ffc926 and
    /// "abcdef" at range 2..3, the result is "ab&lt;color=#FFC926&gt;cd&lt;/color&gt;ef".
    /// </summary>
    void InsertColorTags(TMP_Text targetText, int start, int end, Color color)
    {
        // Convert color to HTML format
        string colorHTML = ColorUtility.ToHtmlStringRGB(color);

        // Get the current text content
        string originalText = targetText.text;

        // Ensure valid indices
        if (start < 0 || end >= originalText.Length)
        {
            Debug.LogWarning("Invalid start or end position for InsertColorTags.");
            return;
        }

        // Check if the text up to this word already has tags
        string textSubstring = originalText.Substring(0, end + 1);
        // Any '<' from the beginning of the text through this word stops the insertion. Because
        // GlassSubmit inserts later words first, the tags added so far lie after this word and do
        // not block it.
        if (textSubstring.Contains("<"))
        {
            Debug.Log("The specified text range already contains color tags. Skipping insertion.");
            return;
        }

        // Insert color tags
        string beforeColor = originalText.Substring(0, start);
        string colorText = "<color=#" + colorHTML + ">" + originalText.Substring(start, end - start + 1) + "</color>";
        string afterColor = originalText.Substring(end + 1);

        // Update TMP_Text
        targetText.text = beforeColor + colorText + afterColor;
    }

    /// <summary>
    /// Returns the index of the first character whose quad contains the position, or -1 if none
    /// does. When visibleOnly is set, hidden characters such as spaces are skipped.
    /// </summary>
    int FindIntersectingCharacter(TMP_Text text, Vector3 position, bool visibleOnly)
    {
        for (int i = 0; i < text.textInfo.characterCount; i += 1)
        {
            TMP_CharacterInfo currentCharInfo = text.textInfo.characterInfo[i];

            if (visibleOnly && !currentCharInfo.isVisible)
                continue;

            if (PointIntersectRectangle(position, currentCharInfo.bottomLeft, currentCharInfo.topLeft, currentCharInfo.topRight, currentCharInfo.bottomRight))
            {
                return i;
            }
        }

        return -1; // No Intersecting Characters were Found.
    }


    /// <summary>
    /// Treats a, b and c as consecutive corners and projects the point onto edges ab and bc; d is
    /// not read. With a=(0,0), b=(0,10), c=(5,10) and m=(2,4), the two dot products are 40, within
    /// 0..100, and 10, within 0..25, so the point is inside.
    /// </summary>
    bool PointIntersectRectangle(Vector3 m, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        Vector3 ab = b - a;
        Vector3 am = m - a;
        Vector3 bc = c - b;
        Vector3 bm = m - b;

        float abamDot = Vector3.Dot(ab, am);
        float bcbmDot = Vector3.Dot(bc, bm);

        return 0 <= abamDot && abamDot <= Vector3.Dot(ab, ab) && 0 <= bcbmDot && bcbmDot <= Vector3.Dot(bc, bc);
    }


    public void SetView(AC.InvItem postItem, Sprite userIcon, int burningCount, bool alreadyRead, bool glassAleadyRead, EnhancedScrollerDemos.NestedLinkedScrollers.ScrollRectEx scrollRect)
    {
        scrollRectEx = scrollRect;
        if (!initialized)
        {
            Initialize();
        }

        // The name comes from the item's alternative label, translated into the current language.
        string userName = AC.KickStarter.runtimeLanguages.GetTranslation(postItem.altLabel, postItem.lineID, AC.Options.GetLanguage(), AC.AC_TextType.InventoryItem);

        // Get and parse body text
        var bodyTextId = postItem.GetProperty(0);
        string bodyContent = AC.KickStarter.runtimeLanguages.GetTranslation(bodyTextId.TextValue, bodyTextId.textValLineID, AC.Options.GetLanguage(), AC.AC_TextType.InventoryItemProperty);
        // The tags must be parsed before CustomTagReplace runs, because ParseTaggedWordsPositions
        // only looks for the <word1> pair. When glassAleadyRead is true, the text passes through
        // unchanged and wordPositions is left empty.
        bodyContent = ParseTaggedWordsPositions(bodyContent, glassAleadyRead);

        bodyContent = SelrotecCommonFunc.CustomTagReplace(bodyContent);


        // Get Photo sprite if it exists
        Sprite photoSprite = null;
        // A photo is shown only when property 15 holds an object that has an Image component; that
        // Image's sprite is used.
        if (postItem.GetProperty(15).GameObjectValue != null && postItem.GetProperty(15).GameObjectValue.GetComponent<Image>())
        {
            photoSprite = postItem.GetProperty(15).GameObjectValue.GetComponent<Image>().sprite;
        }

        // The post is pickable only when property 21 holds exactly 1.
        bool canPick = postItem.GetProperty(21).IntegerValue == 1;

        // Apply base layout
        bool textExist = !string.IsNullOrEmpty(bodyContent);
        bool photoExist = photoSprite != null;
        bool burningExist = burningCount > 0;

        bodyText.GetComponent<LocalizeFontChanger>().StartProc();

        // Texts
        if (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic)
            userNameText.SetText(userName);
        else
            userNameText_AR.text = userName;


        if (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic)
            ((RubyTextMeshProUGUI)bodyText).UnditedText = bodyContent;
        else
            bodyText_AR.text = bodyContent;

        // Images
        this.userIcon.sprite = userIcon;
        if (photoExist)
        {
            photo.enabled = true;
            photoFrame.enabled = true;
            photo.sprite = photoSprite;
        }
        else
        {
            photo.enabled = false;
            photoFrame.enabled = false;
        }

        // Counter
        this.burningCount = burningCount;
        burningCounterText.SetText(burningCount.ToString(), true);

        // Icon
        SetPickIcon(canPick, alreadyRead);

        SetGlassIcon(glassAleadyRead);

        // Layout runs last so that GetPreferredValues measures the body text that was just
        // assigned.
        SetLayout(textExist, photoExist, burningExist);
    }

    // Set view element positions and view's height
    private void SetLayout(bool textExist, bool photoExist, bool burningExist)
    {
        // Each part is placed at minus the current height and then adds its own height plus
        // spacing. For example, with non-Arabic padding 17, text 40 high, no photo and a counter
        // 30 high, the text is placed at -17 and the counter at -69. The total is 111, minus 12 is
        // 99, plus 21 is 120.
        float height = 0;
        if (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic)
            height += paddingTop;
        else
            height += paddingTop_AR;

        if (textExist)
        {
            // Set Rect
            textRectTr.anchoredPosition = new Vector2(textRectTr.anchoredPosition.x, -height);

            // Calculate height with data
            var textObj = AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR;
            Vector2 preferedValue = textObj.GetPreferredValues();

            float textHeight = preferedValue.y;
            textRectTr.sizeDelta = new Vector2(textRectTr.sizeDelta.x, textHeight);

            height += textHeight;
            height += spacing;
        }

        if (photoExist)
        {
            // The photo keeps the height set on its transform; only its vertical position moves.
            float photoHeight = photoRectTr.sizeDelta.y;
            photoRectTr.anchoredPosition = new Vector2(photoRectTr.anchoredPosition.x, -height);
            photoRectTr.sizeDelta = new Vector2(photoRectTr.sizeDelta.x, photoHeight);

            height += photoHeight;
            height += spacing;
        }

        if (burningExist)
        {
            burningCounter.anchoredPosition = new Vector2(burningCounter.anchoredPosition.x, -height);
            height += burningCounter.sizeDelta.y;
            height += spacing;
        }


        // Remove upper spacing
        height -= spacing;
        // Add bottom padding
        height += paddingBottom;

        bodyRectTr.sizeDelta = new Vector2(bodyRectTr.sizeDelta.x, height);
    }

    private string ParseTaggedWordsPositions(string textStr, bool glassAleadyRead = false)
    {
        wordPositions.Clear();

        string text = textStr;
        string startTag = "<word1>";
        string endTag = "</word1>";
        int tagIndex = 0;

        if (!glassAleadyRead)
        {
            // Logic to adjust and get positions for the tags
            while ((tagIndex = text.IndexOf(startTag, tagIndex)) != -1)
            {
                int endIndex = text.IndexOf(endTag, tagIndex);
                if (endIndex != -1)
                {
                    // Store tag positions, accounting for removed end tags
                    wordPositions.Add((tagIndex - wordPositions.Count * (startTag.Length + endTag.Length), endIndex - startTag.Length - 1 - wordPositions.Count * (startTag.Length + endTag.Length)));
                    tagIndex = endIndex + endTag.Length;
                }
                else
                {
                    // A start tag with no matching end tag ends the scan, but the Replace below
                    // still strips every tag that is left.
                    break;
                }
            }

            // Remove all tags for final text
            text = text.Replace(startTag, "").Replace(endTag, "");
        }

        return text;
    }

    public void ChangeSelectedState(bool selected)
    {
        if (selected)
        {
            userIconFrame.sprite = iconFrame_selected;
            bodyBg.sprite = bodyBg_selected;
            // Resizes the frame to the new sprite's pixel size, since the normal and selected
            // frames may differ.
            userIconFrame.SetNativeSize();
        }
        else
        {
            userIconFrame.sprite = iconFrame_normal;
            bodyBg.sprite = bodyBg_normal;
            userIconFrame.SetNativeSize();
        }
    }

    public void UpdateBurningCounter(int count)
    {
        // The displayed number animates from the stored count to the new one over 0.3 seconds. The
        // layout is not recomputed here.
        burningCounterText.DOCounter(burningCount, count, 0.3f);
        burningCount = count;
    }

    public void SetPickIcon(bool canClick, bool alreadyRead)
    {
        // Visibility depends only on canClick. The sprite is still set while hidden, so it is
        // ready if the icon is enabled later.
        pickIcon.enabled = canClick;

        if (alreadyRead)
        {
            pickIcon.sprite = pickIconOff;
            return;
        }

        pickIcon.sprite = pickIconOn;
        return;
    }

    public void SetGlassIcon(bool glassAlreadyRead)
    {
        glassIcon.enabled = glassAlreadyRead;
    }
}
