/*
 * Runs the conversation screen that sits behind the subtitle text: two portrait slots per side, a
 * speech bubble per side, full-size photo panels, a bust-up image and an inventory panel.
 * SetCanvas parks the portraits 800 units off-screen and stores their resting x in l_pos_x and
 * r_pos_x, and Start's delayed tween slides them back. SetSpeech and StartSpeech brighten the
 * speaking side's portrait and bubble and dim the other side, with last_pos remembering which
 * bubble is up so repeat lines from one side skip the entrance animation. Swap alternates each
 * side between its main and swap Image, tracked by _l_is_swap and _r_is_swap. Adventure Creator's
 * EventManager feeds speech tokens and start/stop events through handlers added in OnEnable and
 * removed in OnDisable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using Cysharp.Threading.Tasks;
using AC;


/// <summary>
/// セリフの下に敷く背景用のスクリプト
/// AdventureCreatorのCanvasから呼び出される
/// </summary>
public class SubtitlesBG : MonoBehaviour
{
    //basic
    [SerializeField] Image sp_char_left;  //char左
    [SerializeField] Image sp_char_right; //char右
    /// <summary>
    /// Second portrait Image for the left side; when _l_is_swap is true this one, not sp_char_left,
    /// shows the current left character, and the right pair works the same way with _r_is_swap.
    /// </summary>
    [SerializeField] Image sp_char_left_swap;  //char左
    [SerializeField] Image sp_char_right_swap; //char右
    /// <summary>
    /// Speech bubbles; their fukiname and fukiname_AR texts receive the speaker's name, and their
    /// CanvasGroup alpha and anchored position are tweened to show or hide them.
    /// </summary>
    [SerializeField] Fukidashi sp_left;  //吹き出し左
    [SerializeField] Fukidashi sp_right; //吹き出し右
    [SerializeField] GameObject sp_photo; //表示「全体」用
    [SerializeField] Image sp_photo_image; //表示「全体」の差し替え用
    [SerializeField] GameObject sp_photo_vertical; //表示「全体」縦画像(廻屋データバックアップ)
    [SerializeField] Image sp_photo_image_vertical; //表示「全体」の差し替え用
    [SerializeField] Image sp_Bustup; //表示「バストアップ」用
    /// <summary>
    /// Inventory panel and its four item slots, filled and slid into view by InventorySwap.
    /// </summary>
    [SerializeField] RectTransform panelInventory;
    [SerializeField] RectTransform item1;
    [SerializeField] RectTransform item2;
    [SerializeField] RectTransform item3;
    [SerializeField] RectTransform item4;
    /// <summary>
    /// Image objects for the left-side cast that Add uses, indexed in step with left_char_list, so
    /// it needs at least as many entries as distinct characters ever added on the left.
    /// </summary>
    [SerializeField] List<GameObject> left_chars = new List<GameObject>();
    /// <summary>
    /// Set by SetCanvas; they decide whether the main portrait Images start enabled.
    /// </summary>
    public bool _l_visible;
    public bool _r_visible;
    /// <summary>
    /// Characters currently on each side; SetSpeech, StartSpeech, SetAnimation, IsLeft and IsRight
    /// all compare speakers against these by reference.
    /// </summary>
    public Char _l_char;
    public Char _r_char;
    /// <summary>
    /// Characters added on the left in first-added order; entries are only appended, never removed,
    /// and each one's position here is its index into left_chars.
    /// </summary>
    private List<Char> left_char_list = new List<Char>();
    private RectTransform myRectTfm;
    private Camera mCamera;

    private Vector3 offset = new Vector3(4, 120, 0); //吹き出しの位置オフセット
    /// <summary>
    /// "l" or "r" after a line on that side, or "" after Swap; any value other than the new
    /// speaker's side makes SetSpeech run the full bubble change-over.
    /// </summary>
    private string last_pos = "";
    /// <summary>
    /// Chooses whether bubbles slide sideways (true) or down (false) when hidden and shown, in
    /// SetCanvas, SetSpeech and EndSpeech.
    /// </summary>
    bool isVoiceHorizontal = true;
    /// <summary>
    /// Resting x of the active portrait on each side; SetCanvas records it before parking the
    /// portrait off-screen and Start slides back to it, while Swap reuses it as the target for the
    /// incoming portrait.
    /// </summary>
    private float l_pos_x;
    private float r_pos_x;
    /// <summary>
    /// False means the main Image shows that side's character, true means the swap Image does; Swap
    /// flips it each call.
    /// </summary>
    private bool _l_is_swap;
    private bool _r_is_swap;
    /// <summary>
    /// Resting anchored position of the left bubble, captured in SetCanvas before it is moved
    /// off-screen; SetSpeech returns both the left and the right bubble to these same coordinates.
    /// </summary>
    float sp_start_y;
    float sp_start_x;
    /// <summary>
    /// Tint for portraits that are not speaking: 30% of each colour channel with full alpha, so
    /// they darken without turning transparent.
    /// </summary>
    private Color setGray = new Color(0.3f, 0.3f, 0.3f, 1);

    /// <summary>
    /// Keeps the one-time setup in OnEnable (token keys and button subscriptions) from repeating on
    /// later enables.
    /// </summary>
    bool isInit = false;

    //スキップ機能
    public Button btnSkip;
    [SerializeField] Image skipIcon;
    [SerializeField] Image skipText;
    /// <summary>
    /// Each array needs at least two sprites, since the skip handler reads index 0 and index 1.
    /// </summary>
    [SerializeField] Sprite[] iconImages; //0：通常、1：押された
    [SerializeField] Sprite[] textImages; //0：通常、1：押された
    //ログ
    [SerializeField] Button logButton;
    [SerializeField] CanvasGroup logCanvasGroup;
    /// <summary>
    /// Action list run when the log button passes its checks.
    /// </summary>
    [SerializeField] ActionListAsset _logActionList;
    //メニュー名定義
    private string SpeechLogMenuName => "SpeechLog";

    /// <summary>
    /// True from OnStartSpeech_Alt to OnStopSpeech_Alt; the log button ignores clicks outside that
    /// window.
    /// </summary>
    private bool isOnSpeech;

    [SerializeField]public GameObject meguriya_good;

    /// <summary>
    /// "Next" cursors for each side, shown by SetSpeech only when Adventure Creator lets mouse
    /// clicks skip speech.
    /// </summary>
    [SerializeField] GameObject nextCursorR;
    [SerializeField] GameObject nextCursorR_AR;
    [SerializeField] GameObject nextCursorL;
    [SerializeField] GameObject nextCursorL_AR;

    /// <summary>
    /// Name-plate backgrounds that SetNameBg picks from by the speaker's name.
    /// </summary>
    [SerializeField] Sprite name_bg_azami;
    [SerializeField] Sprite name_bg_jusmin;
    [SerializeField] Sprite name_bg_meguriya;
    [SerializeField] Sprite name_bg_other;
    [SerializeField] Image name_bg_left;
    [SerializeField] Image name_bg_right;
    [SerializeField] Image name_ar_bg_left;
    [SerializeField] Image name_ar_bg_right;

    void Start()
    {
        // Cached here; SetCanvas and the tweens below rely on layout being rebuilt on this
        // RectTransform.
        myRectTfm = GetComponent<RectTransform>();
        mCamera = KickStarter.mainCamera.Camera;

        //フェードイン
        CanvasGroup cv = GetComponent<CanvasGroup>();
        // Starts fully transparent so the canvas can fade in once layout and positions are ready.
        cv.alpha = 0;

        // Rebuilds layout immediately so child sizes are correct this frame rather than after the
        // next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(myRectTfm);


        // The slide reads l_pos_x and r_pos_x when this delay ends, so SetCanvas must have stored
        // them within 0.1 seconds of Start for the portraits to land on their recorded places.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(myRectTfm);

            var sc = DOTween.Sequence();
            // Fades the whole canvas in over half a second; layout is rebuilt once more when the
            // fade finishes.
            sc.Join(GetComponent<CanvasGroup>().DOFade(1f, 0.5f));
            sc.Play().OnComplete(() =>
               {
                   LayoutRebuilder.ForceRebuildLayoutImmediate(myRectTfm);
               });

            var seq = DOTween.Sequence();
            // Slides both main portraits from their parked x (800 units out) back to the resting x
            // over 0.3 seconds.
            seq.Join(sp_char_left.rectTransform.DOAnchorPosX(l_pos_x, 0.3f).SetEase(Ease.OutSine));
            seq.Join(sp_char_right.rectTransform.DOAnchorPosX(r_pos_x, 0.3f).SetEase(Ease.OutSine));
            seq.Play().OnComplete(() =>
               {
                   // Once in place, both portraits dim to setGray in 0.1 seconds; SetSpeech or
                   // StartSpeech later brightens whichever side speaks.
                   DOTween.Sequence().Join(sp_char_left.material.DOColor(setGray, 0.1f)).Join(sp_char_right.material.DOColor(setGray, 0.1f)).Play();
               });
        });
    }

    void OnEnable()
    {
        // These five subscriptions are added on every enable and removed in OnDisable, so
        // enable/disable cycles never leave duplicate handlers.
        EventManager.OnSpeechToken += OnSpeechToken;
        EventManager.OnRequestSpeechTokenReplacement += OnRequestSpeechTokenReplacement;
        EventManager.OnRestartGame += OnRestartGame;
        EventManager.OnStartSpeech_Alt += OnStartSpeech;
        EventManager.OnStopSpeech_Alt += OnStopSpeech;

        // Everything after this runs only on the first enable, so re-enabling does not stack
        // button subscriptions.
        if (isInit) return;
        isInit = true;

        // Registers "face" as the only speech token key, so only tokens with that key reach
        // OnSpeechToken, whose value then becomes an animator trigger.
        KickStarter.dialog.SpeechEventTokenKeys = new string[] { "face" };

        // After a click is handled, further clicks in the next 1000 ms are dropped, so a quick
        // double click cannot toggle skip on and straight back off.
        btnSkip.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromMilliseconds(1000))
            .Subscribe(_ =>
            {
                // Toggles skip first, then reads the new state to choose sprites: index 1 while
                // skipping, index 0 otherwise.
                KickStarter.dialog.SwitchSkip();
                if (KickStarter.dialog.isSkip)
                {
                    skipIcon.sprite = iconImages[1];
                    skipText.sprite = textImages[1];
                    // The log button is dimmed while skipping, matching the log filter below,
                    // which ignores clicks during skip.
                    logCanvasGroup.alpha = 0.3f;
                }
                else
                {
                    skipIcon.sprite = iconImages[0];
                    skipText.sprite = textImages[0];
                    logCanvasGroup.alpha = 1f;
                }
            }).AddTo(this);

        // The log opens only when all three filters pass: the log menu is off, a speech line is
        // playing, and skip is not active.
        logButton.OnClickAsObservable().Where(_ => PlayerMenus.GetMenuWithName(SpeechLogMenuName).IsOff())
            .Where(_ => isOnSpeech)
            .Where(_ => !KickStarter.dialog.isSkip)
            .Subscribe(_ =>
            {
                _logActionList.Interact();
            });
    }

    private void OnDisable()
    {
        EventManager.OnSpeechToken -= OnSpeechToken;
        EventManager.OnRequestSpeechTokenReplacement -= OnRequestSpeechTokenReplacement;
        EventManager.OnRestartGame -= OnRestartGame;
        EventManager.OnStartSpeech_Alt -= OnStartSpeech;
        EventManager.OnStopSpeech_Alt -= OnStopSpeech;
    }

    private void OnRestartGame()
    {
        // Both equality tests run, and each needs an exact match, so a flag combination other than
        // exactly DontSave or exactly NotEditable is left as it is before the object is destroyed.
        if (gameObject.hideFlags == HideFlags.DontSave | gameObject.hideFlags == HideFlags.NotEditable)
        {
            gameObject.hideFlags = HideFlags.None;
        }
        // A game restart removes this canvas; a fresh one has to be created for the next
        // conversation.
        Destroy(gameObject);
    }

    /// <summary>
    /// Only "face" tokens are registered, so the key is not checked and the value goes straight to
    /// SetAnimation as a trigger name.
    /// </summary>
    void OnSpeechToken(Char speakingCharacter, int lineID, string tokenKey, string tokenValue)
    {
        //アニメ切り替え
        SetAnimation(speakingCharacter, tokenValue);
    }

    //差し替えできるトークンがあれば返す
    private string OnRequestSpeechTokenReplacement(Speech speech, string tokenKey, string tokenValue)
    {
        // Every token gets string.Empty back; neither key nor value is inspected.
        return string.Empty;
    }

    void OnStartSpeech(Speech speech)
    {
        // Opens the window in which the log button responds.
        isOnSpeech = true;
    }
    void OnStopSpeech(Speech speech)
    {
        // Closes the log button's window until the next line starts.
        isOnSpeech = false;
    }

    //立ち絵のアニメーションを入れ替える
    public void SetAnimation(Char speakingCharacter, string token)
    {
        //顔のアニメーションを入れ替える
        //左
        if (_l_char == speakingCharacter)
        {
            // Fires the trigger on whichever of the left pair is active, as _l_is_swap shows.
            if (_l_is_swap)
            {
                sp_char_left_swap.GetComponent<Animator>().SetTrigger(token);
            }
            else
            {
                sp_char_left.GetComponent<Animator>().SetTrigger(token);
            }
        }
        //右
        else
        {
            // Any speaker other than _l_char ends up here, including one on neither side, and
            // triggers the active right portrait.
            if (_r_is_swap)
            {
                sp_char_right_swap.GetComponent<Animator>().SetTrigger(token);
            }
            else
            {
                sp_char_right.GetComponent<Animator>().SetTrigger(token);
            }
        }
    }

    //左右の差し替え
    public void Swap(ActionSpeechSwap.ChooseLeftRight chooseLeftRight, Char runtimeSpeaker, string anime = "")
    {
        // Each side has two Images. The inactive one gets the new character and slides to the
        // active one's x, while the active one slides to where the inactive one was, and the flag
        // flips. Example: with _l_is_swap false, sp_char_left at -500 and sp_char_left_swap at
        // -900, the else branch sets l_pos_x to -500 and l_move_pos to -900; the swap Image moves
        // to -500, the main one to -900, and _l_is_swap becomes true.
        if (chooseLeftRight == ActionSpeechSwap.ChooseLeftRight.Left)
        {
            //左の差し替え
            if (_l_is_swap)
            {
                //立ち絵画像
                _l_char = runtimeSpeaker;
                // With a CharDialogAnimationItem the slot gets an animated portrait; without one,
                // it falls back to the character's static portrait sprite.
                CharDialogAnimationItem _dialog = _l_char.GetComponent<CharDialogAnimationItem>();
                if (_dialog)
                {
                    sp_char_left.sprite = null;
                    sp_char_left.GetComponent<Animator>().runtimeAnimatorController = null;
                    sp_char_left.sprite = _dialog.CurrentCharPortraitGraphic;
                    sp_char_left.GetComponent<Animator>().runtimeAnimatorController = _dialog.CurrentCharPortraitAnimator;
                    
                    if (_l_char.GetComponent<PlayerSense>() != null)
                    {
                        var player = _l_char.GetComponent<PlayerSense>();
                        // glass_on and glass_off are always set as a complementary 1/0 pair from
                        // PlayerSense.nowSense.
                        sp_char_left.GetComponent<Animator>().SetFloat("glass_on", player.nowSense ? 1f : 0f);
                        sp_char_left.GetComponent<Animator>().SetFloat("glass_off", !player.nowSense ? 1f : 0f);
                    }
                    
                    // The zippo pair is 1/0 when the character has a CharSense component and 0/1
                    // when it does not.
                    if (_l_char.GetComponent<CharSense>() != null)
                    {
                        sp_char_left.GetComponent<Animator>().SetFloat("zippo_on", 1f);
                        sp_char_left.GetComponent<Animator>().SetFloat("zippo_off", 0f);
                    }
                    else
                    {
                        sp_char_left.GetComponent<Animator>().SetFloat("zippo_on", 0f);
                        sp_char_left.GetComponent<Animator>().SetFloat("zippo_off", 1f);
                    }
                    // A trigger fires only if anime has text after trimming; the default "" and
                    // whitespace-only values skip it.
                    if (1 <= anime.Trim().Length) sp_char_left.GetComponent<Animator>().SetTrigger(anime);
                }
                else
                {
                    sp_char_left.sprite = _l_char.GetPortraitSprite();
                }
                // The currently visible swap Image's x becomes the target for the incoming main
                // Image, and the main Image's own x becomes where the outgoing one goes.
                l_pos_x = sp_char_left_swap.rectTransform.anchoredPosition.x;
                var l_move_pos = sp_char_left.rectTransform.anchoredPosition.x;
                (_l_is_swap ? sp_char_left_swap.material : sp_char_left.material).color = setGray;
                // Both left Images are grayed so the incoming character arrives dimmed until
                // SetSpeech or StartSpeech brightens it.
                sp_char_left.material.color = setGray;
                sp_char_left_swap.material.color = setGray;
                // Re-enabled because SetCanvas may have disabled it when the left side started
                // hidden.
                sp_char_left.enabled = true;

                //移動
                var seq = DOTween.Sequence();
                // Both bubbles fade out because the speaker layout is changing; the sequence has
                // no Play call and starts through DOTween's default autoplay.
                seq.Join(sp_left.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_right.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_char_left_swap.rectTransform.DOAnchorPosX(l_move_pos, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_char_left.rectTransform.DOAnchorPosX(l_pos_x, 0.3f).SetEase(Ease.OutSine));
                // Names and name plates change only after the tweens end, while the bubbles are
                // invisible.
                seq.OnComplete(() =>
                {
                    //挿入箇所に名前を入れる
                    sp_left.fukiname.text = _l_char.GetName(Options.GetLanguage());
                    sp_left.fukiname_AR.text = _l_char.GetName(Options.GetLanguage());
                    SetNameBg(_l_char, name_bg_left, name_ar_bg_left);
                });

                // From now on the main Image is the active left portrait.
                _l_is_swap = false;
            }
            else
            {
                //立ち絵画像
                _l_char = runtimeSpeaker;
                CharDialogAnimationItem _dialog = _l_char.GetComponent<CharDialogAnimationItem>();
                if (_dialog)
                {
                    sp_char_left_swap.sprite = null;
                    sp_char_left_swap.GetComponent<Animator>().runtimeAnimatorController = null;
                    sp_char_left_swap.sprite = _dialog.CurrentCharPortraitGraphic;
                    sp_char_left_swap.GetComponent<Animator>().runtimeAnimatorController = _dialog.CurrentCharPortraitAnimator;
                    if (_l_char.GetComponent<PlayerSense>() != null)
                    {
                        var player = _l_char.GetComponent<PlayerSense>();
                        sp_char_left_swap.GetComponent<Animator>().SetFloat("glass_on", player.nowSense ? 1f : 0f);
                        sp_char_left_swap.GetComponent<Animator>().SetFloat("glass_off", !player.nowSense ? 1f : 0f);
                    }
                    if (_l_char.GetComponent<CharSense>() != null)
                    {
                        sp_char_left_swap.GetComponent<Animator>().SetFloat("zippo_on", 1f);
                        sp_char_left_swap.GetComponent<Animator>().SetFloat("zippo_off", 0f);
                    }
                    else
                    {
                        sp_char_left_swap.GetComponent<Animator>().SetFloat("zippo_on", 0f);
                        sp_char_left_swap.GetComponent<Animator>().SetFloat("zippo_off", 1f);
                    }
                    if (1 <= anime.Trim().Length) sp_char_left_swap.GetComponent<Animator>().SetTrigger(anime);
                }
                else
                {
                    sp_char_left_swap.sprite = _l_char.GetPortraitSprite();
                }
                l_pos_x = sp_char_left.rectTransform.anchoredPosition.x;
                var l_move_pos = sp_char_left_swap.rectTransform.anchoredPosition.x;
                (_l_is_swap ? sp_char_left_swap.material : sp_char_left.material).color = setGray;
                sp_char_left.material.color = setGray;
                sp_char_left_swap.material.color = setGray;
                sp_char_left_swap.enabled = true;

                //移動
                var seq = DOTween.Sequence();
                seq.Join(sp_left.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_right.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_char_left.rectTransform.DOAnchorPosX(l_move_pos, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_char_left_swap.rectTransform.DOAnchorPosX(l_pos_x, 0.3f).SetEase(Ease.OutSine));
                seq.OnComplete(() =>
                {
                    //挿入箇所に名前を入れる
                    sp_left.fukiname.text = _l_char.GetName(Options.GetLanguage());
                    sp_left.fukiname_AR.text = _l_char.GetName(Options.GetLanguage());
                    SetNameBg(_l_char, name_bg_left, name_ar_bg_left);
                });
                _l_is_swap = true;
            }
            // Swap has hidden both bubbles, so last_pos is cleared to make the next SetSpeech run
            // the full entrance even for the same side.
            last_pos = "";
        }
        else
        {
            //右の差し替え
            if (_r_is_swap)
            {
                //立ち絵画像
                _r_char = runtimeSpeaker;
                CharDialogAnimationItem _dialog = _r_char.GetComponent<CharDialogAnimationItem>();
                if (_dialog)
                {

                    sp_char_right.sprite = null;
                    sp_char_right.GetComponent<Animator>().runtimeAnimatorController = null;
                    sp_char_right.sprite = _dialog.CurrentCharPortraitGraphic;
                    sp_char_right.GetComponent<Animator>().runtimeAnimatorController = _dialog.CurrentCharPortraitAnimator;
                    
                    if (_r_char.GetComponent<PlayerSense>() != null)
                    {
                        var player = _r_char.GetComponent<PlayerSense>();
                        sp_char_right.GetComponent<Animator>().SetFloat("glass_on", player.nowSense ? 1f : 0f);
                        sp_char_right.GetComponent<Animator>().SetFloat("glass_off", !player.nowSense ? 1f : 0f);
                    }
                    
                    if (_r_char.GetComponent<CharSense>() != null)
                    {
                        sp_char_right.GetComponent<Animator>().SetFloat("zippo_on", 1f);
                        sp_char_right.GetComponent<Animator>().SetFloat("zippo_off", 0f);
                    }
                    else
                    {
                        sp_char_right.GetComponent<Animator>().SetFloat("zippo_on", 0f);
                        sp_char_right.GetComponent<Animator>().SetFloat("zippo_off", 1f);
                    }
                    if (1 <= anime.Trim().Length) sp_char_right.GetComponent<Animator>().SetTrigger(anime);
                }
                else
                {
                    sp_char_right.sprite = _r_char.GetPortraitSprite();
                }
                // Same exchange as on the left: the active swap Image's x becomes the incoming
                // main Image's target.
                r_pos_x = sp_char_right_swap.rectTransform.anchoredPosition.x;
                var r_move_pos = sp_char_right.rectTransform.anchoredPosition.x;
                (_l_is_swap ? sp_char_left_swap.material : sp_char_left.material).color = setGray;
                // Both right Images start dimmed for the incoming character.
                sp_char_right.material.color = setGray; 
                sp_char_right_swap.material.color = setGray;
                sp_char_right.enabled = true;

                //移動
                var seq = DOTween.Sequence();
                // On the right, the bubble fades take 0.2 seconds instead of 0.3, while the
                // portrait slides still take 0.3.
                seq.Join(sp_left.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutSine));
                seq.Join(sp_right.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutSine));
                seq.Join(sp_char_right_swap.rectTransform.DOAnchorPosX(r_move_pos, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_char_right.rectTransform.DOAnchorPosX(r_pos_x, 0.3f).SetEase(Ease.OutSine));
                seq.OnComplete(() =>
                {
                    //挿入箇所に名前を入れる
                    sp_right.fukiname.text = _r_char.GetName(Options.GetLanguage());
                    sp_right.fukiname_AR.text = _r_char.GetName(Options.GetLanguage());
                    SetNameBg(_r_char, name_bg_right, name_ar_bg_right);
                });
                // The main right Image is now the active one.
                _r_is_swap = false;
            }
            else
            {
                //立ち絵画像
                _r_char = runtimeSpeaker;
                CharDialogAnimationItem _dialog = _r_char.GetComponent<CharDialogAnimationItem>();
                if (_dialog)
                {

                    sp_char_right_swap.sprite = null;
                    sp_char_right_swap.GetComponent<Animator>().runtimeAnimatorController = null;
                    sp_char_right_swap.sprite = _dialog.CurrentCharPortraitGraphic;
                    sp_char_right_swap.GetComponent<Animator>().runtimeAnimatorController = _dialog.CurrentCharPortraitAnimator;
                    if (_r_char.GetComponent<PlayerSense>() != null)
                    {
                        var player = _r_char.GetComponent<PlayerSense>();
                        sp_char_right_swap.GetComponent<Animator>().SetFloat("glass_on", player.nowSense ? 1f : 0f);
                        sp_char_right_swap.GetComponent<Animator>().SetFloat("glass_off", !player.nowSense ? 1f : 0f);
                    }
                    if (_r_char.GetComponent<CharSense>() != null)
                    {
                        sp_char_right_swap.GetComponent<Animator>().SetFloat("zippo_on", 1f);
                        sp_char_right_swap.GetComponent<Animator>().SetFloat("zippo_off", 0f);
                    }
                    else
                    {
                        sp_char_right_swap.GetComponent<Animator>().SetFloat("zippo_on", 0f);
                        sp_char_right_swap.GetComponent<Animator>().SetFloat("zippo_off", 1f);
                    }
                    if (1 <= anime.Trim().Length) sp_char_right_swap.GetComponent<Animator>().SetTrigger(anime);
                }
                else
                {
                    sp_char_right_swap.sprite = _r_char.GetPortraitSprite();
                }
                r_pos_x = sp_char_right.rectTransform.anchoredPosition.x;
                var r_move_pos = sp_char_right_swap.rectTransform.anchoredPosition.x;
                (_l_is_swap ? sp_char_left_swap.material : sp_char_left.material).color = setGray;
                sp_char_right.material.color = setGray;
                sp_char_right_swap.material.color = setGray;
                sp_char_right_swap.enabled = true;

                //移動
                var seq = DOTween.Sequence();
                seq.Join(sp_left.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutSine));
                seq.Join(sp_right.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutSine));
                seq.Join(sp_char_right.rectTransform.DOAnchorPosX(r_move_pos, 0.3f).SetEase(Ease.OutSine));
                seq.Join(sp_char_right_swap.rectTransform.DOAnchorPosX(r_pos_x, 0.3f).SetEase(Ease.OutSine));
                seq.OnComplete(() =>
                {
                    //挿入箇所に名前を入れる
                    sp_right.fukiname.text = _r_char.GetName(Options.GetLanguage());
                    sp_right.fukiname_AR.text = _r_char.GetName(Options.GetLanguage());
                    SetNameBg(_r_char, name_bg_right, name_ar_bg_right);
                });
                _r_is_swap = true;
            }
            // Clears last_pos so the next line on either side brings its bubble back in fully.
            last_pos = "";
        }
    }

    //キャラをシーン上に登場させる
    public void Add(ActionSpeechSwap.ChooseLeftRight chooseLeftRight, Char runtimeSpeaker, string anime="")
    {
        // Only the Left choice is handled; any other value returns without changing anything. A
        // new character is appended to left_char_list, a known one keeps its slot, and the list
        // count decides where the slot slides.
        if (chooseLeftRight == ActionSpeechSwap.ChooseLeftRight.Left)
        {
            var isExist = false;
            // A character already in the list is flagged as existing, which changes the target x
            // and the extra moves when the count is 4 or more.
            if (left_char_list.Any(x => x == runtimeSpeaker) == true)
            {
                isExist = true;
            }
            else
            {
                left_char_list.Add(runtimeSpeaker);
            }

            // The character's list position picks its Image in left_chars.
            var index = left_char_list.IndexOf(runtimeSpeaker);
            var speaker_left_object = left_chars[index];
            var speaker_left_image = speaker_left_object.GetComponent<Image>();

            //画像セット
            var speakerDialogAnimationItem = runtimeSpeaker.GetComponent<CharDialogAnimationItem>();
            // No fallback to GetPortraitSprite here, unlike Swap and SetCanvas, so the speaker
            // must carry a CharDialogAnimationItem.
            speaker_left_image.sprite = speakerDialogAnimationItem.CurrentCharPortraitGraphic;
            speaker_left_object.GetComponent<Animator>().runtimeAnimatorController = speakerDialogAnimationItem.CurrentCharPortraitAnimator;
            //Animation
            if (0 < anime.Trim().Length) speaker_left_object.GetComponent<Animator>().SetTrigger(anime);

            //Sequence
            var tweenX = 0f; //XをTween
            // Target x by count: 1 gives -100, 2 gives 0, 3 gives left_chars[1].x + 300, and 4 or
            // more gives the largest x among all left_chars, plus 300 for a new character.
            // Example: with left_chars[1] at 0, the third character goes to 300; then a new fourth
            // goes to 600 if 300 is the largest x.
            Sequence seq;
            if (left_char_list.Count == 1)
            {
                tweenX = -100; //疑似
            }
            else if (left_char_list.Count == 2)
            {
                tweenX = 0;
            }
            else if (left_char_list.Count >= 4)
            {
                if (isExist)
                {
                    tweenX = left_chars.Max(x => x.GetComponent<RectTransform>().anchoredPosition.x);
                }
                else
                {
                    tweenX = left_chars.Max(x => x.GetComponent<RectTransform>().anchoredPosition.x) + 300f;
                }
            }
            else
            {
                // With three characters, index 1 is the middle one, and the newcomer lands 300 to
                // its right.
                var center = left_char_list.Count - 2;
                tweenX = left_chars[center].GetComponent<Image>().rectTransform.anchoredPosition.x + 300f;
            }

            // Every other listed character is grayed and the speaker is lit white, so only the
            // newest or re-added speaker stands out.
            foreach (var item in left_char_list)
            {
                if (item != runtimeSpeaker) 
                {
                    var _index = left_char_list.IndexOf(item);
                    var left_button = left_chars[_index].GetComponent<Image>();
                    Debug.Log(left_button.gameObject.name);
                    left_button.material.color = setGray;
                }
            }
            speaker_left_image.material.color = Color.white;

            // Making this character the left speaker lets SetSpeech, StartSpeech and SetAnimation
            // treat it as the left side.
            _l_char = runtimeSpeaker;
            seq = DOTween.Sequence();
            // The slot's CanvasGroup fades in while it slides to tweenX, so each left_chars entry
            // needs a CanvasGroup and an Animator.
            seq.Join(speaker_left_object.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetEase(Ease.OutSine));
            seq.Join(speaker_left_object.GetComponent<RectTransform>().DOAnchorPosX(tweenX, 0.3f).SetEase(Ease.OutSine));


            // Extra moves by count: 1 shifts sp_char_left 300 further left; 2 sends the first slot
            // to -400; 3 pushes the active right portrait 200 right; a new fourth pushes it
            // another 150; a returning speaker at count 4 is brought to the front and the others
            // slide 400 left. Counts above 4 get no extra move.
            if (left_char_list.Count == 1)
            {
                seq.Join(sp_char_left.GetComponent<RectTransform>().DOAnchorPosX(-300f, 0.3f).SetRelative(true).SetEase(Ease.OutSine));
            }
            else if (left_char_list.Count == 2)
            {
                seq.Join(left_chars[0].GetComponent<RectTransform>().DOAnchorPosX(-400f, 0.3f).SetEase(Ease.OutSine));
            }
            else if (left_char_list.Count == 3)
            {
                if (_r_is_swap)
                {
                    seq.Join(sp_char_right_swap.GetComponent<RectTransform>().DOAnchorPosX(200f, 0.3f).SetRelative(true).SetEase(Ease.OutSine));
                }
                else
                {
                    seq.Join(sp_char_right.GetComponent<RectTransform>().DOAnchorPosX(200f, 0.3f).SetRelative(true).SetEase(Ease.OutSine));
                }
            }
            else if (left_char_list.Count == 4 && !isExist)
            {
                if (_r_is_swap)
                {
                    seq.Join(sp_char_right_swap.GetComponent<RectTransform>().DOAnchorPosX(150f, 0.3f).SetRelative(true).SetEase(Ease.OutSine));
                }
                else
                {
                    seq.Join(sp_char_right.GetComponent<RectTransform>().DOAnchorPosX(150f, 0.3f).SetRelative(true).SetEase(Ease.OutSine));
                }
            }
            else if (left_char_list.Count == 4 && isExist == true)
            {
                // Moving it last among its siblings draws it above the other left slots.
                speaker_left_object.transform.SetAsLastSibling();
                foreach (var item in left_char_list)
                {
                    if (item != runtimeSpeaker) 
                    {
                        var _index = left_char_list.IndexOf(item);
                        var left_button = left_chars[_index].GetComponent<Image>();
                        // This move is relative, so every repeat of this case shifts the others
                        // another 400 to the left.
                        seq.Join(left_button.GetComponent<RectTransform>().DOAnchorPosX(-400f, 0.3f).SetRelative(true).SetEase(Ease.OutSine));
                    }
                }
            }

            // The bubble's name and name plate are set once the entrance finishes.
            seq.OnComplete(() =>
            {
                //挿入箇所に名前を入れる
                sp_left.fukiname.text = runtimeSpeaker.GetName(Options.GetLanguage());
                sp_left.fukiname_AR.text = runtimeSpeaker.GetName(Options.GetLanguage());
                SetNameBg(runtimeSpeaker, name_bg_left, name_ar_bg_left);
            });
        }
    }

    //back
    public void Move(ActionSpeechSwap.ChooseLeftRight chooseLeftRight, float move_x, float duration)
    {
    }

    //全体表示
    public async void ImageSwapOnLoad(string path)
    {
        // The sprite is awaited before any tween, so the photo drops in only after the image has
        // loaded.
        sp_photo_image.sprite = await Singleton<AddressableImageManager>.s_Instance.LoadImage(path);
        var duration = 0.3f;
        var move = 300f;
        // Drops the photo panel to y -20 with a slight overshoot and pushes every portrait 300
        // outward; the true argument snaps the panel to whole-number positions.
        sp_photo.GetComponent<RectTransform>().DOAnchorPosY(-20, duration, true).SetEase(Ease.OutBack);
        sp_char_left.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_left_swap.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right_swap.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
    }
    /// <summary>
    /// Reverses the 300-unit push made by ImageSwapOnLoad, VerticalImageSwapOnLoad and ImageSwapOn;
    /// of the photo panels it raises only sp_photo, to y 1000.
    /// </summary>
    public void ImageClose()
    {
        var duration = 0.3f;
        var move = -300f;
        sp_photo.GetComponent<RectTransform>().DOAnchorPosY(1000, duration, true).SetEase(Ease.InBack);
        // move is -300, so -1 * move sends the left portraits +300 back and the right ones -300
        // back.
        sp_char_left.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.InSine);
        sp_char_left_swap.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.InSine);
        sp_char_right.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.InSine);
        sp_char_right_swap.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.InSine);
    }
    /// <summary>
    /// Replaces the sprite of a photo already on screen, with no movement.
    /// </summary>
    public async void ImageChange(string path)
    {
        sp_photo_image.sprite = await Singleton<AddressableImageManager>.s_Instance.LoadImage(path);
    }

    //全体表示・縦
    public async void VerticalImageSwapOnLoad(string path)
    {
        // Same sequence as ImageSwapOnLoad, using the vertical photo panel and its Image.
        sp_photo_image_vertical.sprite = await Singleton<AddressableImageManager>.s_Instance.LoadImage(path);

        var duration = 0.3f;
        var move = 300f;
        sp_photo_vertical.GetComponent<RectTransform>().DOAnchorPosY(-20, duration, true).SetEase(Ease.OutBack);
        sp_char_left.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_left_swap.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right_swap.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
    }

    public async void BustupSwap(Char speaker)
    {
        // The bust-up needs a CharDialogAnimationItem on the speaker; there is no fallback here.
        CharDialogAnimationItem _dialog = speaker.GetComponent<CharDialogAnimationItem>();
        sp_Bustup.sprite = _dialog.CurrentCharPortraitGraphic;
        sp_Bustup.GetComponent<Animator>().runtimeAnimatorController = _dialog.CurrentCharPortraitAnimator;
        var duration = 0.3f;
        var move = 200;

        // The bust-up slides to x 0 while the portraits make room by 200 units per side, less than
        // the 300 the photo methods use.
        sp_Bustup.GetComponent<RectTransform>().DOAnchorPosX(0f, duration, true).SetEase(Ease.OutSine);
        sp_char_left.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_left_swap.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right_swap.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Each argument is an inventory item ID; 0 or less means the slot is empty and gets
    /// deactivated. Slots are only ever deactivated here, never activated, so a slot hidden by an
    /// earlier call stays hidden.
    /// </summary>
    public void InventorySwap( int inv1 = 0, int inv2 = 0, int inv3 = 0, int inv4 = 0)
    {

        var display_flag1 = false;
        var display_flag2 = false;
        var display_flag3 = false;
        var display_flag4 = false;

        if (0 < inv1)
        {
            display_flag1 = true;

            // Reads the item's "details" property and translates it through Adventure Creator's
            // runtime languages for the current language.
            var properties = KickStarter.inventoryManager.GetItem(inv1).GetProperty("details");
            var details = KickStarter.runtimeLanguages.GetTranslation(properties.TextValue, properties.textValLineID, Options.GetLanguage());
            // Arabic text goes to the right-to-left text component; every other language goes to
            // the ruby text component's UnditedText.
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                item1.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = details;
            }
            else
            {
                item1.GetComponentInChildren<TMPro.RubyTextMeshProUGUI>().UnditedText = details;
            }
        }
        if (0 < inv2)
        {
            display_flag2 = true;

            var properties = KickStarter.inventoryManager.GetItem(inv2).GetProperty("details");
            var details = KickStarter.runtimeLanguages.GetTranslation(properties.TextValue, properties.textValLineID, Options.GetLanguage());
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                item2.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = details;
            }
            else
            {
                item2.GetComponentInChildren<TMPro.RubyTextMeshProUGUI>().UnditedText = details;
            }
        }
        if (0 < inv3)
        {
            display_flag3 = true;

            var properties = KickStarter.inventoryManager.GetItem(inv3).GetProperty("details");
            var details = KickStarter.runtimeLanguages.GetTranslation(properties.TextValue, properties.textValLineID, Options.GetLanguage());
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                item3.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = details;
            }
            else
            {
                item3.GetComponentInChildren<TMPro.RubyTextMeshProUGUI>().UnditedText = details;
            }
        }
        if (0 < inv4)
        {
            display_flag4 = true;

            var properties = KickStarter.inventoryManager.GetItem(inv4).GetProperty("details");
            var details = KickStarter.runtimeLanguages.GetTranslation(properties.TextValue, properties.textValLineID, Options.GetLanguage());
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                item4.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = details;
            }
            else
            {
                item4.GetComponentInChildren<TMPro.RubyTextMeshProUGUI>().UnditedText = details;
            }
        }

        var duration = 0.3f;
        var move = 200f;

        if (!display_flag1)
        {
            item1.gameObject.SetActive(false);
        }

        if (!display_flag2)
        {
            item2.gameObject.SetActive(false);
        }

        if (!display_flag3)
        {
            item3.gameObject.SetActive(false);
        }

        if (!display_flag4)
        {
            item4.gameObject.SetActive(false);
        }

        // The inventory panel slides to x 0 and the portraits move 200 outward, matching
        // BustupSwap.
        panelInventory.DOAnchorPosX(0f, duration, true).SetEase(Ease.OutSine);
        sp_char_left.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_left_swap.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right_swap.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
    }

    ///全体表示・コピー
    public void ImageSwapOn(int invID)
    {
        // If property 15 holds a GameObject with an Image, its sprite is copied into the photo;
        // otherwise the photo keeps whatever sprite it last had.
        var item = KickStarter.inventoryManager.GetItem(invID);

        if (item.GetProperty(15).GameObjectValue != null && item.GetProperty(15).GameObjectValue.GetComponent<Image>())
        {
            sp_photo_image.sprite = item.GetProperty(15).GameObjectValue.GetComponent<Image>().sprite;
        }

        var duration = 0.3f;
        var move = 300f;
        // Same entrance as ImageSwapOnLoad, so ImageClose undoes it.
        sp_photo.GetComponent<RectTransform>().DOAnchorPosY(-20, duration, true).SetEase(Ease.OutBack);
        sp_char_left.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_left_swap.rectTransform.DOAnchorPosX(-1 * move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
        sp_char_right_swap.rectTransform.DOAnchorPosX(move, duration).SetRelative(true).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Slides each side's active portrait 800 units outward from its current x, moves both bubbles
    /// off by their own size, fades the canvas, and runs callback once everything finishes.
    /// Example: a left portrait at -500 ends at -1300.
    /// </summary>
    public void EndSpeech(System.Action callback)
    {
        var seq = DOTween.Sequence();
        seq.Join((_l_is_swap ? sp_char_left_swap : sp_char_left).rectTransform.DOAnchorPosX((_l_is_swap ? sp_char_left_swap : sp_char_left).rectTransform.anchoredPosition.x - 800f, 0.3f).SetEase(Ease.OutSine));
        seq.Join((_r_is_swap ? sp_char_right_swap : sp_char_right).rectTransform.DOAnchorPosX((_r_is_swap ? sp_char_right_swap : sp_char_right).rectTransform.anchoredPosition.x + 800f, 0.3f).SetEase(Ease.OutSine));
        // Horizontal mode moves bubbles left or right by their width; vertical mode moves both
        // down by their height.
        if (isVoiceHorizontal )
        {
            seq.Join(sp_left.GetComponent<RectTransform>().DOAnchorPosX(-1 * sp_left.GetComponent<RectTransform>().sizeDelta.x, 0.3f).SetEase(Ease.InSine));
            seq.Join(sp_right.GetComponent<RectTransform>().DOAnchorPosX(sp_right.GetComponent<RectTransform>().sizeDelta.x, 0.3f).SetEase(Ease.InSine));
        }
        else
        {
            seq.Join(sp_left.GetComponent<RectTransform>().DOAnchorPosY(-1 * sp_left.GetComponent<RectTransform>().sizeDelta.y, 0.3f).SetEase(Ease.InSine));
            seq.Join(sp_right.GetComponent<RectTransform>().DOAnchorPosY(-1 * sp_right.GetComponent<RectTransform>().sizeDelta.y, 0.3f).SetEase(Ease.InSine));
        }
        // All joined tweens take 0.3 seconds, so callback runs after about 0.3 seconds.
        seq.Join(GetComponent<CanvasGroup>().DOFade(0, 0.3f)).Play().OnComplete(() =>
        {
            callback();
        });
    }
    //座標を初期状態に戻す
    public void SetCanvas(bool L_isVisible, bool R_isVisible, Char L_char, Char R_char, string L_anime="", string R_anime="")
    {
        //左
        _l_visible = L_isVisible;
        _r_visible = R_isVisible;

        var l_panel = sp_left.gameObject.GetComponent<RectTransform>();
        var r_panel = sp_right.gameObject.GetComponent<RectTransform>();

        // Captured before the left bubble is moved below, so SetSpeech returns bubbles to where
        // the layout put them.
        sp_start_y = l_panel.anchoredPosition.y;
        sp_start_x = l_panel.anchoredPosition.x;

        _l_char = L_char;
        // Both bubbles start invisible and stay hidden until SetSpeech or StartSpeech fades one
        // in.
        sp_left.canvasGroup.alpha = 0;
        if (isVoiceHorizontal)
        {
            // Parks the bubble by its own width. Example: a bubble 600 wide moves to x -600 and
            // keeps its y.
            l_panel.anchoredPosition = new Vector2(-1 * l_panel.sizeDelta.x, l_panel.anchoredPosition.y);
        }
        else
        {
            l_panel.anchoredPosition = new Vector2(l_panel.anchoredPosition.x, -1 * l_panel.sizeDelta.y);
        }
        // With a null character the left Image keeps its previous sprite and the name text is not
        // touched.
        if (_l_char != null)
        {
            CharDialogAnimationItem _dialog = _l_char.GetComponent<CharDialogAnimationItem>();
            if (_dialog)
            {
                sp_char_left.sprite = _dialog.CurrentCharPortraitGraphic;
                sp_char_left.GetComponent<Animator>().runtimeAnimatorController = _dialog.CurrentCharPortraitAnimator;
                if (_l_char.GetComponent<PlayerSense>() != null)
                {
                    var player = _l_char.GetComponent<PlayerSense>();
                    sp_char_left.GetComponent<Animator>().SetFloat("glass_on", player.nowSense ? 1f : 0f);
                    sp_char_left.GetComponent<Animator>().SetFloat("glass_off", !player.nowSense ? 1f : 0f);
                }
                if (_l_char.GetComponent<CharSense>() != null)
                {
                    sp_char_left.GetComponent<Animator>().SetFloat("zippo_on", 1f);
                    sp_char_left.GetComponent<Animator>().SetFloat("zippo_off", 0f);
                }
                else
                {
                    sp_char_left.GetComponent<Animator>().SetFloat("zippo_on", 0f);
                    sp_char_left.GetComponent<Animator>().SetFloat("zippo_off", 1f);
                }
                if (1 <= L_anime.Trim().Length) sp_char_left.GetComponent<Animator>().SetTrigger(L_anime);
            }
            else
            {
                sp_char_left.sprite = _l_char.GetPortraitSprite();
            }

            sp_left.fukiname.text = _l_char.GetName(Options.GetLanguage());
            sp_left.fukiname_AR.text = _l_char.GetName(Options.GetLanguage());
            sp_char_left.material.color = setGray;
            SetNameBg(_l_char, name_bg_left, name_ar_bg_left);
        }
        // Stores the resting x before parking the portrait. Example: at -400 it stores -400 and
        // moves to -1200, and Start later slides it back to -400.
        l_pos_x = sp_char_left.rectTransform.anchoredPosition.x;
        sp_char_left.rectTransform.anchoredPosition = new Vector2(sp_char_left.rectTransform.anchoredPosition.x - 800f, sp_char_left.rectTransform.anchoredPosition.y);
        // A hidden side keeps its portrait Image disabled until Swap enables one.
        sp_char_left.enabled = _l_visible;

        //右
        _r_char = R_char;
        sp_right.canvasGroup.alpha = 0;
        if (isVoiceHorizontal)
        {
            // The right bubble parks to the right by its own width, mirroring the left.
            r_panel.anchoredPosition = new Vector2(r_panel.sizeDelta.x, r_panel.anchoredPosition.y);
        }
        else
        {
            r_panel.anchoredPosition = new Vector2(r_panel.anchoredPosition.x, -1 * r_panel.sizeDelta.y);
        }
        if (_r_char != null)
        {
            CharDialogAnimationItem _dialog = _r_char.GetComponent<CharDialogAnimationItem>();
            if (_dialog)
            {
                sp_char_right.sprite = _dialog.CurrentCharPortraitGraphic;
                sp_char_right.GetComponent<Animator>().runtimeAnimatorController = _dialog.CurrentCharPortraitAnimator;
                if (_r_char.GetComponent<PlayerSense>() != null)
                {
                    var player = _r_char.GetComponent<PlayerSense>();
                    sp_char_right.GetComponent<Animator>().SetFloat("glass_on", player.nowSense ? 1f : 0f);
                    sp_char_right.GetComponent<Animator>().SetFloat("glass_off", !player.nowSense ? 1f : 0f);
                }
                if (_r_char.GetComponent<CharSense>() != null)
                {
                    sp_char_right.GetComponent<Animator>().SetFloat("zippo_on", 1f);
                    sp_char_right.GetComponent<Animator>().SetFloat("zippo_off", 0f);
                }
                else
                {
                    sp_char_right.GetComponent<Animator>().SetFloat("zippo_on", 0f);
                    sp_char_right.GetComponent<Animator>().SetFloat("zippo_off", 1f);
                }
                if (1 <= R_anime.Trim().Length) sp_char_right.GetComponent<Animator>().SetTrigger(R_anime);
            }
            else
            {
                sp_char_right.sprite = _r_char.GetPortraitSprite();
            }
            sp_right.fukiname.text = _r_char.GetName(Options.GetLanguage());
            sp_right.fukiname_AR.text = _r_char.GetName(Options.GetLanguage());
            sp_char_right.material.color = setGray;
            SetNameBg(_r_char, name_bg_right, name_ar_bg_right);
        }
        r_pos_x = sp_char_right.rectTransform.anchoredPosition.x;
        // Parked 800 to the right; r_pos_x, stored just above, is where Start returns it.
        sp_char_right.rectTransform.anchoredPosition = new Vector2(sp_char_right.rectTransform.anchoredPosition.x + 800f, sp_char_right.rectTransform.anchoredPosition.y);
        sp_char_right.enabled = _r_visible;
    }

    //吹き出しに表示するキャラ名から背景色を指定する
    private void SetNameBg(Char speaker, Image name_bg, Image name_bg_ar)
    {
        // Matches on the name for language index 0, so the same plate is chosen whatever language
        // is active. Each of the three names in the switch has its own sprite and any other name
        // gets name_bg_other, applied to both the normal and the Arabic plate.
        var nick = speaker.GetName(0);
        switch (nick)
        {
            case "あざみ":
                name_bg.sprite = name_bg_azami;
                name_bg_ar.sprite = name_bg_azami;
                break;

            case "ジャスミン":
                name_bg.sprite = name_bg_jusmin;
                name_bg_ar.sprite = name_bg_jusmin;
                break;

            case "廻屋":
                name_bg.sprite = name_bg_meguriya;
                name_bg_ar.sprite = name_bg_meguriya;
                break;

            default:
                name_bg.sprite = name_bg_other;
                name_bg_ar.sprite = name_bg_other;
                break;
        }
    }

    //AudioSourceがスタートした時に呼び出される
    public void StartSpeech(Char speechChar)
    {
        // Unlike SetSpeech, this switches instantly: the other bubble is deactivated at once, this
        // one fades in from 0 in place, and the other portrait is not grayed. A speaker on neither
        // side changes nothing.
        if (speechChar == _l_char)
        {
            sp_right.gameObject.SetActive(false);
            sp_left.gameObject.SetActive(true);
            sp_left.GetComponent<CanvasGroup>().alpha = 0;
            //吹き出し
            sp_left.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutSine);
            if (_l_is_swap)
            {
                //立ち絵
                sp_char_left_swap.material.DOColor(Color.white, 0.3f).SetEase(Ease.OutSine);
            }
            else
            {
                //立ち絵
                sp_char_left.material.DOColor(Color.white, 0.3f).SetEase(Ease.OutSine);
            }
            // Recording the side lets the next SetSpeech for this side skip the full change-over.
            last_pos = "l";
        }
        else if (speechChar == _r_char)
        {
            sp_left.gameObject.SetActive(false);
            sp_right.gameObject.SetActive(true);
            sp_right.GetComponent<CanvasGroup>().alpha = 0;
            //吹き出し
            sp_right.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutSine);
            if (_r_is_swap)
            {
                //立ち絵
                sp_char_right_swap.material.DOColor(Color.white, 0.3f).SetEase(Ease.OutSine);
            }
            else
            {
                //立ち絵
                sp_char_right.material.DOColor(Color.white, 0.3f).SetEase(Ease.OutSine);
            }
            last_pos = "r";
        }
    }

    //AudioSourceがプレイの前に呼び出される
    public void SetSpeech(Char speechChar)
    {
        // When the side changes (last_pos differs), the other portrait dims, the other bubble
        // fades and slides off and is deactivated when done, and this bubble is activated, slid
        // back to sp_start_x or sp_start_y, and its portrait lit once it arrives. On the same side
        // only the bubble's alpha is topped up.
        if (speechChar == _l_char)
        {
            //左会話
            if (last_pos != "l")
            {
                (_r_is_swap ? sp_char_right_swap : sp_char_right).material.DOColor(setGray, 0.3f);
                var seq = DOTween.Sequence();
                seq.Join(sp_right.GetComponent<CanvasGroup>().DOFade(0, 0.3f));
                if (isVoiceHorizontal)
                {
                    seq.Join(sp_right.GetComponent<RectTransform>().DOAnchorPosX(sp_right.GetComponent<RectTransform>().sizeDelta.x, 0.3f).SetEase(Ease.InSine));
                }
                else
                {
                    seq.Join(sp_right.GetComponent<RectTransform>().DOAnchorPosY(-1 * sp_right.GetComponent<RectTransform>().sizeDelta.y, 0.3f).SetEase(Ease.InSine));
                }
                seq.Play().OnComplete(() =>
                {
                    // Deactivated only after the fade, so the outgoing bubble stays visible while
                    // it leaves.
                    sp_right.gameObject.SetActive(false);
                });

                sp_left.gameObject.SetActive(true);
                // Reset to 0 so the fade starts from transparent even if the bubble was partly
                // visible.
                sp_left.GetComponent<CanvasGroup>().alpha = 0;
                //吹き出し
                var l_seq = DOTween.Sequence();
                l_seq.Join(sp_left.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutSine));

                if (isVoiceHorizontal)
                {
                    l_seq.Join(sp_left.GetComponent<RectTransform>().DOAnchorPosX(sp_start_x, 0.3f).SetEase(Ease.OutSine));
                }
                else
                {
                    l_seq.Join(sp_left.GetComponent<RectTransform>().DOAnchorPosY(sp_start_y, 0.3f).SetEase(Ease.OutSine));
                }
                
                l_seq.Play().OnComplete(() =>
                {
                    //立ち絵
                    (_l_is_swap ? sp_char_left_swap : sp_char_left).material.DOColor(Color.white, 0.3f).SetEase(Ease.OutSine);
                });
            }
            else
            {
                //一旦保険
                if (sp_left.GetComponent<CanvasGroup>().alpha < 1f)
                {
                    // Covers a bubble left part-faded, for example by HideFukidashi, by fading it
                    // back to full in 0.1 seconds.
                    sp_left.GetComponent<CanvasGroup>().DOFade(1, 0.1f);
                }
            }

            // The "next" cursors follow Adventure Creator's click-to-skip setting on every line.
            nextCursorL.SetActive(KickStarter.speechManager.canSkipWithMouseClicks);
            nextCursorL_AR.SetActive(KickStarter.speechManager.canSkipWithMouseClicks);

            // Names are rewritten on every line so they follow the current language.
            sp_left.fukiname.text = _l_char.GetName(Options.GetLanguage());
            sp_left.fukiname_AR.text = _l_char.GetName(Options.GetLanguage());

            last_pos = "l";
        }
        else if (speechChar == _r_char)
        {
            //右会話
            if (last_pos != "r")
            {
                (_l_is_swap ? sp_char_left_swap : sp_char_left).material.DOColor(setGray, 0.3f);
                // Mirrors the left branch: the left bubble leaves the same way EndSpeech moves it.
                var seq = DOTween.Sequence();
                seq.Join(sp_left.GetComponent<CanvasGroup>().DOFade(0, 0.3f));
                if (isVoiceHorizontal)
                {
                    seq.Join(sp_left.GetComponent<RectTransform>().DOAnchorPosX(-1 * sp_left.GetComponent<RectTransform>().sizeDelta.x, 0.3f).SetEase(Ease.InSine));
                }
                else
                {
                    seq.Join(sp_left.GetComponent<RectTransform>().DOAnchorPosY(-1 * sp_left.GetComponent<RectTransform>().sizeDelta.y, 0.3f).SetEase(Ease.InSine));
                }
                seq.Play().OnComplete(() =>
                {
                    sp_left.gameObject.SetActive(false);
                });

                sp_right.gameObject.SetActive(true);
                sp_right.GetComponent<CanvasGroup>().alpha = 0;
                //吹き出し
                var r_seq = DOTween.Sequence();
                r_seq.Join(sp_right.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetEase(Ease.OutSine));
                if (isVoiceHorizontal)
                {
                    // The right bubble also returns to the left bubble's recorded coordinates,
                    // since SetCanvas captures only one resting position.
                    r_seq.Join(sp_right.GetComponent<RectTransform>().DOAnchorPosX(sp_start_x, 0.3f).SetEase(Ease.OutSine));
                }
                else
                {
                    r_seq.Join(sp_right.GetComponent<RectTransform>().DOAnchorPosY(sp_start_y, 0.3f).SetEase(Ease.OutSine));
                }

                r_seq.Play().OnComplete(() =>
                {
                    //立ち絵
                    (_r_is_swap ? sp_char_right_swap : sp_char_right).material.DOColor(Color.white, 0.3f).SetEase(Ease.OutSine);
                });
            }
            else
            {
                //一旦保険
                if (sp_right.GetComponent<CanvasGroup>().alpha < 1f)
                {
                    // Same top-up as on the left, for a right bubble left below full alpha.
                    sp_right.GetComponent<CanvasGroup>().DOFade(1, 0.1f);
                }
            }
            //スキップ
            nextCursorR.SetActive(KickStarter.speechManager.canSkipWithMouseClicks);
            nextCursorR_AR.SetActive(KickStarter.speechManager.canSkipWithMouseClicks);

            //挿入箇所に名前を入れる
            sp_right.fukiname.text = _r_char.GetName(Options.GetLanguage());
            sp_right.fukiname_AR.text = _r_char.GetName(Options.GetLanguage());

            // The next right-side line will skip the change-over.
            last_pos = "r";
        }
    }

    public bool IsLeft(Char speechChar)
    {
        // Reference comparison; with no left character set, passing null returns true.
        return _l_char == speechChar;
    }

    public bool IsRight(Char speechChar)
    {
        // Same comparison for the right side.
        return _r_char == speechChar;
    }

    /// <summary>
    /// 吹き出しを消す
    /// </summary>
    public void HideFukidashi()
    {
        // last_pos "l" fades the left bubble; "r" or "" fades the right one. The bubbles stay
        // active, so SetSpeech's alpha check can bring them back.
        if (last_pos == "l")
        {
            sp_left.GetComponent<CanvasGroup>().DOFade(0, 0.1f);
        }
        else
        {
            sp_right.GetComponent<CanvasGroup>().DOFade(0, 0.1f);
        }
    }
}
