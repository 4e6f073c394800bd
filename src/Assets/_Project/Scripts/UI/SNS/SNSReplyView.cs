/*
 * Renders one reply entry of a social feed from an inventory item. SetView reads the item's
 * properties, strips <word1> markers from the body while recording their character ranges, fills
 * in the body text, the optional repost header and the optional photo, and then SetLayout stacks
 * these vertically and sizes the root RectTransform to fit. The recorded ranges drive the
 * character animations: ApplyShakeEffect loops a shake on each marked character, StopEffect undoes
 * it, and GlassSubmit lifts and recolors the characters and then writes the color in as rich-text
 * tags. Because the animations read the ranges left by the last SetView call, SetView has to run
 * before them.
 */
using AC;
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using EnhancedScrollerDemos.NestedLinkedScrollers;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class SNSReplyView : MonoBehaviour
{
    [Header("References")] [SerializeField]
    private TMP_Text bodyText;  

    [SerializeField] private  TMP_Text bodyText_AR;  

    [SerializeField]
    private Image userIcon;
    [SerializeField]
    private  Image userIconFrame;
    [SerializeField]
    private Image bodyBg;
    [SerializeField]
    private Image photo;
    [SerializeField]
    private Image photoFrame;
    [SerializeField]
    private Image pickIcon;
    [SerializeField]
    private Sprite pickIconOn;
    [SerializeField]
    private Sprite pickIconOff;
    [SerializeField]
    private Image glassIcon;
    [SerializeField] 
    private Button bodyButton;
    public Button BodyButton => bodyButton;
    
    [SerializeField]    
    private Sprite iconFrame_normal, iconFrame_selected;
    [SerializeField]
    private Sprite bodyBg_normal, bodyBg_selected;

    [SerializeField]
    private GameObject rtPanel;
    [SerializeField]
    private TMP_Text rtName;    
    [SerializeField]
    private TMP_Text rtNameAR;      

    /// <summary>
    /// Line ID of a translated format string; SetView passes the speaker name to it as argument
    /// {0}.
    /// </summary>
    [SerializeField]
    private int rtNameFormatSpeechId;
    
    /// <summary>
    /// Vertical layout values in UI units, all of them read by SetLayout when it stacks the text
    /// and the photo.
    /// </summary>
    [Header("Layout Data")]
    [SerializeField]
    private float paddingTop = 17;
    
    [SerializeField]
    private float paddingTop_AR = 17;    
    
    [SerializeField]
    private float paddingBottom = 21;
    [SerializeField]
    private float additionalPaddingBottom_ForPhoto = 10;
    [SerializeField]
    private float spacing = 12;
    /// <summary>
    /// Lower limit on the body text height, so a short or one-line post still gets at least this
    /// much room.
    /// </summary>
    [SerializeField]
    private float minHeight_bodyText = 98.44f;
    

    // Temp
    private bool initialized = false;
    private RectTransform bodyRectTr;
    public RectTransform BodyRectTr => bodyRectTr;
    private RectTransform textRectTr;
    private RectTransform photoRectTr;
    
    private ScrollRectEx scrollRectEx;
    /// <summary>
    /// Inclusive (start, end) character indices of each marked word in the tag-free body string, in
    /// the order they appear; ParseTaggedWordsPositions refills the list on every SetView call.
    /// </summary>
    private List<(int, int)> wordPositions = new();
    private int currentShakeIndex = -1;
    /// <summary>
    /// Looping per-character tweens created by ApplyShakeEffect; StopEffect rewinds and kills them.
    /// </summary>
    private List<Tween> shakeTween = new();

    /// <summary>
    /// Lazy setup run once from SetView; SetLayout picks the text RectTransform again each time, so
    /// a language change after this point is still followed.
    /// </summary>
    void Initialize()
    {
        bodyRectTr = GetComponent<RectTransform>();
        textRectTr = (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR).GetComponent<RectTransform>();
        photoRectTr = photo.GetComponent<RectTransform>();

        initialized = true;
    }

    /// <summary>
    /// Starts an endless shake on every character of every marked word, with one joined
    /// scale-and-offset sequence per character. Nothing shakes when wordPositions is empty.
    /// </summary>
    public void ApplyShakeEffect()
    {
        Debug.Log("ApplyShakeffect");
        shakeTween.Clear();
        foreach (var pos in wordPositions)
        {
            int start = pos.Item1;
            int end = pos.Item2;

            DOTweenTMPAnimator animator = new DOTweenTMPAnimator((AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR));
            Vector3 shakeScale = new Vector3(.3f, .3f, 0f);
            float duration = 1.0f;
    

            // The loop includes end because the stored ranges are inclusive.
            for (int i = start; i <= end; i++)
            {
                Sequence shakeSequence = DOTween.Sequence();
                shakeSequence.Join(animator.DOShakeCharScale(i, duration, shakeScale, 10, 90, true).SetRelative());
                shakeSequence.Join(animator.DOShakeCharOffset(i, duration, new Vector3(2f, 2f, 0f), 10, 90).SetRelative(true));                                            
                shakeSequence.SetLoops(-1); // Apply this animation repeatedly
                // Linking the sequence to this GameObject makes DOTween kill it when the object is
                // destroyed, since the loop would otherwise never end.
                shakeSequence.SetLink(this.gameObject);
            
                shakeTween.Add(shakeSequence);
            }
        }
    }

    public void StopEffect()
    {
        foreach (Tween tween in shakeTween)
        {
            // Rewinding first returns each character to its unshaken scale and offset before the
            // tween is discarded.
            tween.Rewind();
            tween.Kill();
        }
        shakeTween.Clear();
    }

    /// <summary>
    /// Plays a reveal on the marked words: each character rises 30 units, scales back to 1 and
    /// fades to the target color. When the whole sequence completes, the color is made permanent
    /// with rich-text tags.
    /// </summary>
    public void GlassSubmit()
    {

        Debug.Log("GlassSubmit");
        DOTweenTMPAnimator animator = new DOTweenTMPAnimator((AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR));

        // 색상 설정
        Color targetColor;
        if (!ColorUtility.TryParseHtmlString("#ffc926", out targetColor))
        {
            targetColor = Color.yellow; // 색상 파싱에 실패하면 기본값으로 노란색 사용
        }
        
        Sequence sequence = DOTween.Sequence();
        TweenCallback insertTags = null;

        foreach (var pos in wordPositions)
        {
            int start = pos.Item1;
            int end = pos.Item2;
            // The stagger restarts for each word, so every word begins at the same moment and only
            // its letters follow one another.
            int delayOrder = 0;
            
            for (int i = start; i <= end; i++)
            {
                Sequence shakeDone = DOTween.Sequence();
                shakeDone.Append(animator.DOOffsetChar(i, new Vector3(0f, 30f,0f), 0.4f).SetEase(Ease.OutFlash, 2f).SetRelative());
                shakeDone.Join(animator.DOColorChar(i, targetColor, 1.2f));
                shakeDone.Join(animator.DOScaleChar(i, 1.0f, 0.4f).SetEase(Ease.OutBack));
                // With a 0.07 s step, the fourth letter of a word (delayOrder 3) starts 0.21 s
                // after the first.
                shakeDone.SetDelay(0.07f * delayOrder);
                delayOrder ++;
                sequence.Join(shakeDone);
            }
            TweenCallback insertBefore = insertTags; // 뒤의 단어부터 넣어 앞 단어의 위치가 밀리지 않게
            // Each OnComplete call replaces the previous handler, so the new lambda captures the
            // old one and calls it afterward. The last registered handler, which belongs to the
            // last word, therefore runs first. For ranges (2,3) and (5,6), tags go around 5–6
            // first, and indices 2–3 are still untouched when their turn comes.
            sequence.OnComplete(insertTags = () =>
            {
                InsertColorTags((AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR), start, end, targetColor);
                insertBefore?.Invoke();
            });
        }
    }    
    
    /// <summary>
    /// Wraps text[start..end] (both inclusive) in a &lt;color=#RRGGBB&gt; tag. It does nothing if
    /// the range runs past the string or a negative start is given.
    /// </summary>
    void InsertColorTags(TMP_Text targetText, int start, int end, Color color)
    {
        string colorHex = ColorUtility.ToHtmlStringRGB(color);
        string text = targetText.text;

        if (start < 0 || end >= text.Length)
        {
            Debug.LogWarning("Invalid start or end position for InsertColorTags.");
            return;
        }

        // 대상 텍스트(이 단어까지)에 태그가 이미 없는지 확인
        string segmentToModify = text.Substring(0, end + 1);
        // This works because GlassSubmit tags the words from last to first: once a later word is
        // tagged, its '<' lies beyond an earlier word's end, so the earlier word still passes this
        // check.
        if (segmentToModify.Contains("<"))
        {
            Debug.Log("The specified text range already contains color tags. Skipping insertion.");
            return;
        }

        string before = text.Substring(0, start);
        // For example, the text "abcde" with range (2,3) and color #FFC926 becomes
        // "ab<color=#FFC926>cd</color>e".
        string segment = "<color=#" + colorHex + ">" + text.Substring(start, end - start + 1) + "</color>";
        string after = text.Substring(end + 1);
        targetText.text = before + segment + after;
    }
    
    /// <summary>
    /// Returns the index of the first character in TMP's laid-out characterInfo whose quad contains
    /// the point, or -1 if none does. visibleOnly skips characters such as spaces.
    /// </summary>
    private int FindIntersectingCharacter(TMP_Text text, Vector3 position, bool visibleOnly)
    {
        for (int i = 0; i < text.textInfo.characterCount; i++)
        {
            TMP_CharacterInfo charInfo = text.textInfo.characterInfo[i];
            if (visibleOnly && !charInfo.isVisible) continue;

            // Check if the position is within the quad defined by the character's corners
            if (PointIntersectRectangle(position, charInfo.bottomLeft, charInfo.topLeft, charInfo.topRight, charInfo.bottomRight))
            {
                return i; // Return the first character index found
            }
        }
        return -1; // Return -1 if no character intersects
    }
    /// <summary>
    /// Projects m onto the edges ab and bc. The point lies inside when each projection falls
    /// between 0 and that edge's squared length, which holds for a rectangle or a parallelogram.
    /// </summary>
    private bool PointIntersectRectangle(Vector3 m, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        Vector3 ab = b - a;
        Vector3 am = m - a;
        Vector3 bc = c - b;
        Vector3 bm = m - b;

        float abDotAM = Vector3.Dot(ab, am);
        float bcDotBM = Vector3.Dot(bc, bm);

        return (0 <= abDotAM && abDotAM <= Vector3.Dot(ab, ab) &&
                0 <= bcDotBM && bcDotBM <= Vector3.Dot(bc, bc));
    }    

    /// <summary>
    /// Fills the view from the item's properties. Property 0 is the body text, 21 turns the pick
    /// icon on when it equals 1, 27 turns on the repost header, "who" is the speaker and 15 is the
    /// photo object.
    /// </summary>
    public void SetView(InvItem postItem, Sprite userIcon, bool alreadyRead, bool glassAleadyRead, ScrollRectEx scrollRect)
    {
        scrollRectEx = scrollRect;
        if (!initialized)
            this.Initialize();

        var bodyProp = postItem.GetProperty(0);
        string bodyTextStr = KickStarter.runtimeLanguages.GetTranslation(bodyProp.TextValue, bodyProp.textValLineID, AC.Options.GetLanguage(), AC_TextType.InventoryItemProperty);
        // Markers are removed before CustomTagReplace runs, so the recorded ranges refer to the
        // string as it is at this point.
        bodyTextStr =
            ParseTaggedWordsPositions(bodyTextStr, glassAleadyRead);
        bodyTextStr = SelrotecCommonFunc.CustomTagReplace(bodyTextStr);
        
        Sprite photoImg = null;

        bool picIsChecked = postItem.GetProperty(21).IntegerValue == 1;

        // 리트윗인 경우
        rtPanel.SetActive(false);
        if (postItem.GetProperty(27).BooleanValue)
        {
            rtPanel.SetActive(true);

            var speakerProp = postItem.GetProperty("who");
            string speakerStr = speakerProp.TextValue;
            speakerStr = KickStarter.runtimeLanguages.GetTranslation(speakerStr, speakerProp.textValLineID, AC.Options.GetLanguage(), AC_TextType.InventoryItemProperty);     
            
            string nameFormatStr =
                KickStarter.runtimeLanguages.GetTranslation(this.rtNameFormatSpeechId);
            
            if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                rtName.gameObject.SetActive(false);
                rtNameAR.gameObject.SetActive(true);
                // The repost header uses the same Arabic/non-Arabic toggle as the body: only the
                // label for the current language stays active.
                rtNameAR.text = String.Format(nameFormatStr, speakerStr);
            }
            else
            {
                rtName.gameObject.SetActive(true);
                rtNameAR.gameObject.SetActive(false);                
                rtName.text = String.Format(nameFormatStr, speakerStr);
            }

        }

        // 포토인 경우
        if (postItem.GetProperty(15).GameObjectValue!=null && postItem.GetProperty(15).GameObjectValue.GetComponent<Image>())
        {
            // A photo is shown only when property 15 holds a GameObject with an Image component,
            // and that Image's sprite is used directly.
            photoImg = postItem.GetProperty(15).GameObjectValue.GetComponent<Image>().sprite;
        }
       
        var textExist = !String.IsNullOrEmpty(bodyTextStr);
        var photoExist = photoImg != null;
        
        bodyText.GetComponent<LocalizeFontChanger>().StartProc();
        
        // The non-Arabic body is assigned through RubyTextMeshProUGUI.UnditedText, so bodyText has
        // to be that component for the cast to work.
        if(AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic)
            (bodyText as RubyTextMeshProUGUI).UnditedText = bodyTextStr;
        else
            this.bodyText_AR.text = bodyTextStr;
        
        this.userIcon.sprite = userIcon;

        if (photoExist)
        {
            photo.enabled = true;
            photoFrame.enabled = true;
            photo.sprite =photoImg;
        }
        else
        {
            photo.enabled = false;
            photoFrame.enabled = false;
        }

        SetPickIcon(picIsChecked, alreadyRead);
        SetGlassIcon(glassAleadyRead);
        
        // Layout comes last because the text's preferred height depends on the string that was
        // just assigned.
        SetLayout(textExist, photoExist);
    }

    /// <summary>
    /// Stacks from the top: padding, then text with spacing, then photo with spacing and extra
    /// padding; it then removes one trailing spacing and adds the bottom padding. With text whose
    /// preferred height is 60 (raised to 98.44) and a 200-high photo: 17+98.44+12+200+12+10−12+21 =
    /// 358.44. With neither element: 17−12+21 = 26.
    /// </summary>
    void SetLayout(bool textExist, bool photoExist)
    {
        float currentHeight = 0;

        if (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic)
            currentHeight += paddingTop;
        else
            currentHeight += paddingTop_AR;

        if (textExist)
        {
            textRectTr = (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR).GetComponent<RectTransform>();
            
            textRectTr.anchoredPosition = new Vector2(textRectTr.anchoredPosition.x, -currentHeight);
            
            // GetPreferredValues measures the text at its current width, so the height grows with
            // the number of wrapped lines.
            var preferedHeight = (AC.Options.GetLanguage() != (int)LocalizeLanguage.Arabic ? bodyText : bodyText_AR).GetPreferredValues().y;
            if (preferedHeight < minHeight_bodyText)
                preferedHeight = minHeight_bodyText;                        
            
            textRectTr.sizeDelta = new Vector2(textRectTr.sizeDelta.x, preferedHeight);

            currentHeight += preferedHeight;
            currentHeight += spacing;
        }

        if (photoExist)
        {
            photoRectTr = photo.GetComponent<RectTransform>();
            
            float photoHeight = photoRectTr.sizeDelta.y;
            
            photoRectTr.anchoredPosition = new Vector2(photoRectTr.anchoredPosition.x, -currentHeight);
            // The photo keeps its prefab height and is only moved down below the text.
            photoRectTr.sizeDelta = new Vector2(photoRectTr.sizeDelta.x, photoHeight);            

            currentHeight += photoHeight;
            currentHeight += spacing;
            
            currentHeight += additionalPaddingBottom_ForPhoto;
        }
        // The last element added a spacing with nothing after it, so that spacing is taken back
        // before the bottom padding is added.
        currentHeight -= spacing;
        currentHeight += paddingBottom;
        
        bodyRectTr = GetComponent<RectTransform>();
        bodyRectTr.sizeDelta = new Vector2(bodyRectTr.sizeDelta.x, currentHeight);
    }
    
    /// <summary>
    /// Collects the inclusive ranges of the &lt;word1&gt;…&lt;/word1&gt; spans as they will sit in
    /// the string once the tags are gone, then removes the tags. When glassAleadyRead is true,
    /// nothing is recorded and the string is returned as it came in.
    /// </summary>
    private string ParseTaggedWordsPositions(string textStr, bool glassAleadyRead = false)
    {     
        wordPositions.Clear();
    
        string rawText = textStr;
        string startTag = "<word1>";
        string endTag = "</word1>";
        int offset = 0;
    
        if (!glassAleadyRead)
        {
            while ((offset = rawText.IndexOf(startTag, offset)) != -1)
            {
                int endTagStart = rawText.IndexOf(endTag, offset);
                if (endTagStart == -1)
                    break;
            
                // Each earlier word has already lost 15 tag characters (7+8), so that much is
                // subtracted per recorded word. For "ab<word1>cd</word1>e", the start tag is at 2
                // and the end tag at 11, giving (2, 11−7−1) = (2,3), which is "cd" in "abcde".
                wordPositions.Add((offset - wordPositions.Count * (startTag.Length + endTag.Length), endTagStart-startTag.Length-1 - wordPositions.Count * (startTag.Length + endTag.Length)));

                // Searching resumes after the closing tag. An opening tag without a matching close
                // ends the scan, but the tags are still removed below.
                offset = endTagStart + endTag.Length;
            }
        
            rawText = rawText.Replace(startTag, "").Replace(endTag, "");
        }
        
        return rawText;
    }

    /// <summary>
    /// Swaps the frame and background sprites. SetNativeSize then resizes the frame to the new
    /// sprite's pixel size, since the two frame sprites may differ in size.
    /// </summary>
    public void ChangeSelectedState(bool selected)
    {
        if (selected)
        {
            userIconFrame.sprite = iconFrame_selected;
            bodyBg.sprite = bodyBg_selected;
            userIconFrame.SetNativeSize();
        }
        else
        {
            userIconFrame.sprite = iconFrame_normal;
            bodyBg.sprite = bodyBg_normal;
            userIconFrame.SetNativeSize();            
        }
    }

    /// <summary>
    /// canClick decides whether the pick icon is shown at all, and alreadyRead picks its off sprite
    /// over its on sprite.
    /// </summary>
    public void SetPickIcon(bool canClick, bool alreadyRead)
    {
        pickIcon.enabled = canClick;
        if (alreadyRead)
            pickIcon.sprite = pickIconOff;
        else
            pickIcon.sprite = pickIconOn;
    }
    
    public void SetGlassIcon(bool glassAlreadyRead)
    {
        glassIcon.enabled = glassAlreadyRead;
    }
}
