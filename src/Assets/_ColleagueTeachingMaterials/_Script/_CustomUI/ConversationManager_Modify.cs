/*
 * Runs the conversation menu. When the menu titled "Conversation" turns on, global variables pick
 * one of five panels: question, sentence, system window, number lock, or the normal scrolling
 * list. The active conversation's options are then loaded into that panel, and the canvas fades
 * in. Button handlers are subscribed once, on the first enable, and are gated by IsUILock, a
 * one-second throttle and the shared mode field; InTransition combines mode with the scroller's
 * own state to block repeated input. The sentence and number-lock puzzles check the player's input
 * and finish by firing the conversation's OK or NG dialogue option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AC;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Rewired;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using UnityEngine.Serialization;
using System.Text.RegularExpressions;

// 会話画面を制御するスクリプト
public class ConversationManager_Modify : MonoBehaviour
{
    /// <summary>
    /// The log button only opens the log when the menu with this name is currently off.
    /// </summary>
    private string SpeechLogMenuName => "SpeechLog";

    [SerializeField] private GameObject panel_Normal = null; // 通常の会話パネル
    [SerializeField] private GameObject panel_Question = null; // 質問選択パネル
    [SerializeField] private GameObject panel_Sentence = null; // 文章選択パネル
    [SerializeField] private GameObject panel_NumberLock = null; // ナンバーロック選択パネル
    [SerializeField] private GameObject panel_SystemWindow = null; // システム選択パネル

    [Header("Normal Conversation")]
    [SerializeField] private ConversationChoiceScroller scroller; //スクローラー.    任意に再設定したいならインスペクタから設定します
    [SerializeField] private RectTransform scrollerPanel; //スクローラーの移動パネル
    [SerializeField] public Button btnClose; // 会話終了ボタン
    [SerializeField] private Button backgroundCloseButton; //会話を閉じるボタン
    [SerializeField] private Button arrow_up; //スクローラー上移動
    [SerializeField] private Button arrow_down; //スクローラー下移動

    /// <summary>
    /// Rebuilt from the visible options each time SetChoiceButtons runs in normal or question mode.
    /// CheckAutoClose reads its count.
    /// </summary>
    private List<ButtonDialog> yetAskedOptions; //未決定の選択肢
    private List<ButtonDialog> alreadyAskedOptions; //決定済みの選択肢

    /// <summary>
    /// Set in OnMenuTurnOn from the global flags. Switched to InTransition when closing or when a
    /// question is submitted. Read by InTransition and by the public Is* properties.
    /// </summary>
    private ShowingMode mode;

    public enum ShowingMode
    {
        /// <summary> 通常会話. </summary>
        Normal,

        /// <summary> 質問選択. </summary>
        Question,

        /// <summary> 遷移中. </summary>
        InTransition,

        /// <summary> 文章選択. </summary>
        Sentence,
        
        /// <summary> ナンバーロック. </summary>
        NumberLock,

        /// <summary> システムウィンドウ. </summary>
        SystemWindow,
    }

    private bool isInit;
    private bool autoCloseOnEmpty; //未決定の選択肢の数が0になったら自動でそのConversationを閉じるか。一度閉じたら再度閉じないようfalseを入れる
    /// <summary>
    /// Written only in normal mode, after the choices are set up. CheckAutoClose compares against
    /// it to detect the same conversation being shown again.
    /// </summary>
    private Conversation lastConversation;

    [Header("Question Conversation")]
    [SerializeField] private RubyTextMeshProUGUI question_Text = null; // 質問文テキスト
    [SerializeField] private RTLTextMeshPro question_TextAR = null; // 質問文テキスト
    [SerializeField] private List<ConversationQuestionButton> questionBtns = new(); // 質問選択ボタン

    [Header("Sentence Conversation")]
    [SerializeField] private RubyTextMeshProUGUI sentence_Text = null; // 質問文テキスト
    [SerializeField] private RTLTextMeshPro sentence_TextAR = null; // 質問文テキスト
    [SerializeField] private List<ConversationSentenceLine> sentenceLines = new(); // 文章選択ボタン
    [SerializeField] private List<ConversationSentenceSelectButton> sentenceSelects = new(); // 文章選択肢ボタンリスト
    [SerializeField] private ConversationSentenceSelectPanel sentenceSelectPanel = null; // 文章選択パネル
    [SerializeField] private ConversationSentenceFocus _sentenceFocus = null; // 文章選択focusコントローラー
    [SerializeField] private Button sentenceSubmit = null; // 文章確定ボタン
    [SerializeField] private Button returnSentenceButton; // 文章選択戻すボタン
    /// <summary>
    /// Compared in SetChoiceButtons: once ngCount reaches this value, the input panel is told to
    /// switch its presentation by OnInputPanel(true).
    /// </summary>
    [SerializeField] private int ngCountMax = 3; //NgのMax
    /// <summary>
    /// While false, the next focused candidate button is selected without a sound. The first select
    /// sets it true, so later focus moves play the sound. It is cleared after a pick and by the
    /// doc, log and option buttons.
    /// </summary>
    private bool playSeOnSentenceButtonFocused = false;
    /// <summary>
    /// Filled by SetChoiceButtons. Sentence mode takes the options labelled OK and NG; number-lock
    /// mode takes options 0 and 1.
    /// </summary>
    private DialogueOption okDialogue;
    private DialogueOption ngDialogue;
    public bool IsQuestion => mode == ShowingMode.Question;
    public bool IsNumberLock => mode == ShowingMode.NumberLock;
    public bool IsSentence => mode == ShowingMode.Sentence;
    public List<ConversationQuestionButton> QuestionBtns => questionBtns;
    /// <summary>
    /// Reads _sentenceFocus only after the mode check, so it is evaluated only in sentence mode.
    /// </summary>
    public bool IsSentenceSelecting => mode == ShowingMode.Sentence && _sentenceFocus.IsSelecting;
    public bool IsSystemWindow => mode == ShowingMode.SystemWindow;

    /// <summary>
    /// Index of the sentence line whose blank was last clicked. The candidate handlers write the
    /// picked word into sentenceLines[currentLine].
    /// </summary>
    private int currentLine;
    /// <summary>
    /// Set true after a wrong submission. The next sentence-mode SetChoiceButtons then grades every
    /// line, shows hints, and clears it again.
    /// </summary>
    private bool sentenceCheckPreserved = false;
    /// <summary>
    /// One flag per sentence line, true meaning wrong. It is built by the grading pass and replayed
    /// on later openings so the hints stay visible. Set to null on a correct answer.
    /// </summary>
    private bool[] sentenceHintCache = null;
    /// <summary>
    /// Counts grading passes that found a wrong line. It resets to 0 on a correct answer or when
    /// three or more lines are empty.
    /// </summary>
    private int ngCount = 0;

    [Header("Number Lock")]
    [SerializeField] private List<ConversationNumberScroller> numberScroller = new();
    /// <summary>
    /// Taken from the label of option 0. Compared as a string with the digits built in
    /// CheckNumLock.
    /// </summary>
    private string numberLockAnswer;
    [SerializeField] private CanvasGroup lock1 = null;
    [SerializeField] private CanvasGroup lock2 = null;
    [SerializeField] private Button btnCloseNumlock = null;
    /// <summary>
    /// Becomes true once the number lock is solved. That blocks further checks and the number-lock
    /// close button. OnMenuTurnOn sets it back to false when a lock opens.
    /// </summary>
    public bool isClear = false;

    [Header("SystemWindow")]
    [SerializeField] private SystemWindowUI _systemWindowUI = null;
    
    [Header("HeaderButton")]
    [SerializeField] public Button docButton = null;
    [SerializeField] public Button logButton = null;
    [SerializeField] private ActionListAsset _logActionList = null;
    [SerializeField] public Button optionButton = null;
    [SerializeField] private RectTransform optionPanel = null;
    [SerializeField] private ActionListAsset optAction = null;

    [SerializeField] private GameObject goodPanel = null;
    [SerializeField] private GameObject goodAnimation = null;

    /// <summary>
    /// Set true on a correct sentence answer so that no button reacts during the success animation.
    /// Every enable sets it back to false.
    /// </summary>
    public bool IsUILock = false;
    
    /// <summary>
    /// Subscribes to menu events on every enable, hides the canvas, and resets the success panel.
    /// InitButtons runs only on the first enable because its Rx subscriptions outlive disabling;
    /// running it again would attach duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        GetComponent<CanvasGroup>().alpha = 0;
        //Anim初期化
        var anim = goodPanel.GetComponent<CanvasGroup>();
        anim.alpha = 0;
        anim.interactable = false;
        anim.blocksRaycasts = false;
        // -100 is the start point of the success jump animation, which moves it to 0.
        goodAnimation.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);

        IsUILock = false;

        //ボタンの初期化処理はAwakeで初期化されるコードがなかったのでOnEnableで行い、isInitで初期化済みかフラグで管理しています
        if (isInit)
        {
            return;
        }

        isInit = true;
        InitButtons();
    }

    /// <summary>
    /// Pairs with the subscription in OnEnable so a disabled object receives no menu events.
    /// </summary>
    private void OnDisable()
    {
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
    }

    /// <summary>
    /// Wires each candidate-word button: a click fills the current blank, and select and deselect
    /// drive its highlight.
    /// </summary>
    private void InitSentenceButtons()
    {
        foreach (var select in sentenceSelects)
        {
            // ThrottleFirst passes one click, then drops every click for the next second.
            select.BodyButton.OnClickAsObservable()
                  .Where(_ => !IsUILock)
                  .ThrottleFirst(TimeSpan.FromSeconds(1))
                  .Select(x => select.BodyButton)
                  .Subscribe(_ =>
                  {
                      Debug.Log("nanka + " + select._index.ToString() + " " + select._text + " " + currentLine.ToString());

                      //まだ完成させていない文章の内容を入力
                      var line = sentenceLines[currentLine];
                      // Arabic writes to the RTLTextMeshPro child. Other languages write
                      // UnditedText on the ruby text child.
                      if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
                      {
                          var txt = line.btn.GetComponentInChildren<RTLTextMeshPro>();
                          txt.text = select._text;
                      }
                      else
                      {
                          var txt = line.btn.GetComponentInChildren<RubyTextMeshProUGUI>();
                          txt.UnditedText = select._text;
                      }
                      
                      // idxSelect is compared with idxClear on submit. A negative value marks the
                      // blank as empty.
                      line.idxSelect = select._index;

                      Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainSelect");
                      
                      // この操作でページが変わる
                      select.BodyButton.Select();
                      select.OnClick();

                      playSeOnSentenceButtonFocused = false;
                  }).AddTo(select);

            
            // The first focus after playSeOnSentenceButtonFocused is cleared stays silent; every
            // later focus plays the sound.
            select.BodyButton.OnSelectAsObservable()
                  .Subscribe(_ =>
                  {
                      select.OnSelect(playSeOnSentenceButtonFocused);
                      playSeOnSentenceButtonFocused = true;
                  })
                  .AddTo(select);

            select.BodyButton.OnDeselectAsObservable()
                  .Subscribe(_ =>
                  {
                      select.DeSelect();
                  })
                  .AddTo(select);
        }
    }

    /// <summary>
    /// An async void handler for every menu turning on. It chooses the panel and mode, fills the
    /// choices and display, and for sentences waits two frames before fading in.
    /// </summary>
    private async void OnMenuTurnOn(Menu _menu, bool isInstant)
    {
        // Any menu other than one titled "Conversation" is ignored.
        if (!_menu.title.CompareTo("Conversation").Equals(0))
        {
            return;
        }

        // The canvas stays invisible until the fade at the end. If the method returns early, the
        // canvas stays hidden.
        GetComponent<CanvasGroup>().alpha = 0;
        
        // ナンバーロック
        int numLock = AC.GlobalVariables.GetVariable("ConversationNumlockFlag", false).IntegerValue;

        // 質問選択パネルを開くかどうか
        if (GlobalVariables.GetVariable("ConversationQuestionFlag", false).BooleanValue)
        {
            panel_Normal.SetActive(false);
            panel_Question.SetActive(true);
            panel_Sentence.SetActive(false);
            panel_NumberLock.SetActive(false);
            panel_SystemWindow.SetActive(false);
            
            // In question mode the doc button, log button and option panel all follow the same
            // InGameDocButtonFlag. Sentence mode applies it to doc and log only.
            docButton.gameObject.SetActive(GlobalVariables.GetVariable("InGameDocButtonFlag", false).BooleanValue);
            logButton.gameObject.SetActive(GlobalVariables.GetVariable("InGameDocButtonFlag", false).BooleanValue);
            optionPanel.gameObject.SetActive(GlobalVariables.GetVariable("InGameDocButtonFlag", false).BooleanValue);

            mode = ShowingMode.Question;
        }
        else if (GlobalVariables.GetVariable("ConversationSentenceFlag", false).BooleanValue)
        {
            panel_Normal.SetActive(false);
            panel_Question.SetActive(false);
            panel_Sentence.SetActive(true);
            panel_NumberLock.SetActive(false);
            panel_SystemWindow.SetActive(false);
            
            docButton.gameObject.SetActive(GlobalVariables.GetVariable("InGameDocButtonFlag", false).BooleanValue);
            logButton.gameObject.SetActive(GlobalVariables.GetVariable("InGameDocButtonFlag", false).BooleanValue);
            optionPanel.gameObject.SetActive(false);

            mode = ShowingMode.Sentence;
        }
        else if (GlobalVariables.GetVariable("ConversationSystemWindowFlag", false).BooleanValue)
        {
            panel_SystemWindow.SetActive(true);
            panel_Normal.SetActive(false);
            panel_Question.SetActive(false);
            panel_Sentence.SetActive(false);
            panel_NumberLock.SetActive(false);

            docButton.gameObject.SetActive(false);
            logButton.gameObject.SetActive(false);
            optionPanel.gameObject.SetActive(false);

            mode = ShowingMode.SystemWindow;
        }
        else if (numLock > 0)
        {
            panel_Normal.SetActive(false);
            panel_Question.SetActive(false);
            panel_Sentence.SetActive(false);
            panel_NumberLock.SetActive(true);
            panel_SystemWindow.SetActive(false);

            lock1.alpha = numLock == 1 ? 1 : 0;
            lock2.alpha = numLock == 1 ? 0 : 1;
            docButton.gameObject.SetActive(false);
            logButton.gameObject.SetActive(false);
            optionPanel.gameObject.SetActive(false);

            mode = ShowingMode.NumberLock;
            isClear = false;
        }
        else
        {
            panel_Normal.SetActive(true);
            panel_Question.SetActive(false);
            panel_Sentence.SetActive(false);
            panel_NumberLock.SetActive(false);
            panel_SystemWindow.SetActive(false);
            
            docButton.gameObject.SetActive(false);
            logButton.gameObject.SetActive(false);
            optionPanel.gameObject.SetActive(false);

            mode = ShowingMode.Normal;
            // Clears the scroller's transition flag set when the last conversation closed, so the
            // normal list accepts input again.
            scroller.IsManagerInTransition = false;
        }

        // Returns false only when normal-mode auto close has already ended the conversation. The
        // display setup and fade are then skipped.
        if (!SetChoiceButtons(KickStarter.playerInput.activeConversation))
        {
            //もう会話を終わるなら終了
            return;
        }

        SetDisplay();

        // Sentence lines hold variable-width text, so their horizontal layout is forced to rebuild
        // between two one-frame waits before the first line takes focus.
        if (mode == ShowingMode.Sentence)
        {
            //少し待機しないとUIの描写がうまくいかない
            await UniTask.DelayFrame(1, PlayerLoopTiming.PostLateUpdate);
            foreach (var t in sentenceLines)
            {
                //会話の場合はIsManagerInTransitionをfalseにするNoneステートをTransitionの終わりに持つことで待機するが、
                //単独会話では上記処理が行えないためTransitionおわりかつMenuがOnとなってから直接呼ぶ

                t.sentenceLayout.CalculateLayoutInputHorizontal();
                t.sentenceLayout.SetLayoutHorizontal();
                LayoutRebuilder.ForceRebuildLayoutImmediate(t.GetComponent<RectTransform>());
            }

            //少し待機しないとUIの描写がうまくいかない
            await UniTask.DelayFrame(1, PlayerLoopTiming.PostLateUpdate);

            //最初のパネルを強調して選択状態にさせる
            sentenceLines[0].btn.BodyButton.Select();
            sentenceLines[0].btn.OnSelect();
        }

        // Fades in over 0.2 seconds. In sentence mode without the virtual-sense flag no sound
        // plays here, because SetChoiceButtons already plays it on a normal opening.
        GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() =>
        {
            if (Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn)
            {
                if (_menu.title.CompareTo("Brain").Equals(0))
                {
                    Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuOpen");
                }
                else
                {
                    Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuOpenInGlass");
                }
            }
            else if (mode != ShowingMode.Sentence)
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuOpen");
            }
        }).WaitForCompletion();
    }
    
    /// <summary>
    /// Subscribes every button once. Handlers are tied to this object or to each button through
    /// AddTo, or ended by TakeUntilDestroy.
    /// </summary>
    private void InitButtons()
    {
        // 会話終了ボタンの設定 1000msの間は終了ボタンが動作しないようにしている
        btnClose.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            if (InTransition)
            {
                return;
            }

            if (Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn)
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuCloseInGlass");
            }
            else
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuClose");
            }

            // The mode and scroller flag are set before EndConversation so that later clicks and
            // navigation are ignored until OnMenuTurnOn resets them.
            mode = ShowingMode.InTransition;
            scroller.IsManagerInTransition = true;
            KickStarter.playerInput.EndConversation();
        }).AddTo(this);

        backgroundCloseButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            if (InTransition)
            {
                return;
            }

            if (Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn)
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuCloseInGlass");
            }
            else
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuClose");
            }
            mode = ShowingMode.InTransition;
            scroller.IsManagerInTransition = true;
            KickStarter.playerInput.EndConversation();
        }).AddTo(this);

        // Does nothing once the lock is cleared. Otherwise it writes 0 to global integer variable
        // 35, ends the conversation, and fires the NG dialogue if one is stored.
        btnCloseNumlock.OnClickAsObservable().Where(_ => !IsUILock).ThrottleFirst(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            if (InTransition) return;

            if (mode == ShowingMode.NumberLock && isClear)
            {
                return;
            }

            if (Singleton<IntractIconManager>.s_Instance.IsSenseVirtualOn)
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuCloseInGlass");
            }
            else
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuClose");
            }

            AC.GlobalVariables.SetIntegerValue(35, 0, true);
            mode = ShowingMode.InTransition;
            KickStarter.playerInput.EndConversation();
            if (ngDialogue != null)
            {
                ngDialogue.Interact();
            }
        }).AddTo(this);

        // The scroll arrows move the normal choice list one step, with a one-second throttle.
        arrow_up.OnClickAsObservable().Where(_ => !IsUILock).ThrottleFirst(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            scroller.JumpToUp();
        }).AddTo(this);

        arrow_down.OnClickAsObservable().Where(_ => !IsUILock).ThrottleFirst(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            scroller.JumpToDown();
        }).AddTo(this);

        //質問ボタン達の初期化
        foreach (var btn in questionBtns)
        {
            btn.Init();
            // Setting InTransition before btn.OnClick makes repeat clicks, and select or deselect
            // events, no-ops until the menu opens again.
            btn.BodyButton.OnClickAsObservable().Where(_ => !IsUILock).ThrottleFirst(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
            {
                if (InTransition)
                {
                    return;
                }

                mode = ShowingMode.InTransition;
                btn.OnClick();
            }).AddTo(btn);

            btn.BodyButton.OnSelectAsObservable().Subscribe(_ =>
            {
                if (InTransition)
                {
                    return;
                }

                btn.OnSelect();
            }).AddTo(btn);

            btn.BodyButton.OnDeselectAsObservable().Subscribe(_ =>
            {
                if (InTransition)
                {
                    return;
                }

                btn.OnDeselect();
            }).AddTo(btn);
        }

        //センテンスボタン達の初期化
        foreach (var line in sentenceLines)
        {
            var btn = line.btn;
            // Records which line was clicked before OnClick, so the next candidate pick fills this
            // line's blank.
            btn.BodyButton.OnClickAsObservable().Where(_ => !IsUILock).ThrottleFirst(TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                currentLine = btn.line;
                btn.OnClick();
            }).AddTo(btn);

            btn.BodyButton.OnSelectAsObservable()
               .Subscribe(_ =>
               {
                   btn.OnSelect();
               })
               .AddTo(btn);

            btn.BodyButton.OnDeselectAsObservable()
               .Subscribe(_ =>
               {
                   btn.OnDeselect();
               })
               .AddTo(btn);
        }

        // Leaves candidate selection and returns to moving between the sentence lines.
        returnSentenceButton.OnClickAsObservable()
                            .Where(_ => !IsUILock)
                            .TakeUntilDestroy(returnSentenceButton)
                            .ThrottleFirst(TimeSpan.FromSeconds(1))
                            .Subscribe(_ =>
                            {
                                //選択フォーカスを外して全体的な操作に戻る
                                _sentenceFocus.OnSentence();
                            });

        // Builds the full sentence and grades it. There are three outcomes: an empty blank shakes
        // the button, a correct answer plays the success path, and a wrong answer fires NG.
        sentenceSubmit.OnClickAsObservable()
                      .Where(_ => !IsUILock)
                      .TakeUntilDestroy(sentenceSubmit)
                      .ThrottleFirst(TimeSpan.FromSeconds(1))
                      .Subscribe(async _ =>
                      {
                          /*
                           状態は以下の３つ
                           ・不正解
                           ・正解
                           ・未入力
                           */
                          bool correct = true;
                          bool isInput = true;
                          string word = "";

                          //全文を取得しOKだったら正しい答えを取るんだよ
                          foreach (var l in sentenceLines)
                          {
                              //入力された文章
                              var line = l.GetComponent<ConversationSentenceLine>();

                              if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
                              {
                                  var result = line.btn.GetComponentInChildren<RTLTextMeshPro>();
                                    
                                  word += $"{line.txtAfterAR.text}";
                                  word += $"{result.text}";
                                  word += $"{line.txtBeforeAR.text}";
                              
                              }
                              else
                              {
                                  var result = line.btn.GetComponentInChildren<RubyTextMeshProUGUI>();
                                  
                                  word += $"{line.txtBefore.text}";
                                  word += $"{result.text}";
                                  word += $"{line.txtAfter.text}";
                              
                              }

                              if (line.idxSelect != line.idxClear)
                              {
                                  correct = false;
                              }

                              if (line.idxSelect < 0)
                              {
                                  isInput = false;
                              }
                          }



                          // not input
                          if (!isInput)
                          {
                              Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainNG");

                              // shake
                              sentenceSubmit.GetComponent<RectTransform>()
                                            .DOShakeAnchorPos(0.3f, new Vector2(30, 0), 30, 90)
                                            .OnComplete(() =>
                                            {
                                                sentenceSubmit.Select();
                                            });

                              return;
                          }

                          // 確定報酬に入力された文章を入れている
                          GlobalVariables.GetVariable("ConversationSentenceText", false).SetStringValue(word);

                          if (correct)
                          {
                              // clear!
                              IsUILock = true;
                              
                              ngCount = 0;
                              Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainSubmit");
                              sentenceCheckPreserved = false;
                              sentenceHintCache = null;
                              foreach (var line in sentenceLines)
                              {
                                  line.idxSelect = -1;

                                  if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
                                  {
                                      var txt = line.btn.GetComponentInChildren<RTLTextMeshPro>();
                                      txt.text = "";
                                  }
                                  else
                                  {
                                      var txt = line.btn.GetComponentInChildren<RubyTextMeshProUGUI>();
                                      txt.UnditedText = "";
                                  }
                              }

                              _sentenceFocus.Init();

                              //Anim
                              var anim = goodPanel.GetComponent<CanvasGroup>();
                              anim.interactable = true;
                              anim.blocksRaycasts = true;
                              anim.DOFade(1.0f, 0.3f);
                              // The panel fades in over 0.3 seconds while the graphic jumps from
                              // -100 to 0 with a height of 150 over 0.5 seconds.
                              goodAnimation.GetComponent<RectTransform>().DOJumpAnchorPos(new Vector2(0, 0), 150, 1, 0.5f, true).SetEase(Ease.OutSine);

                              // Waits 1.5 seconds so the animation plays before the OK dialogue
                              // runs.
                              await UniTask.Delay(TimeSpan.FromSeconds(1.5), false, PlayerLoopTiming.Update, new CancellationToken());

                              okDialogue.Interact();
                          }
                          else
                          {
                              // ng
                              Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainSubmitNG");
                              // Global boolean variable 33 receives the value held before this
                              // submission. The field is then set true so the next sentence
                              // opening runs the grading pass.
                              GlobalVariables.SetBooleanValue(33, sentenceCheckPreserved, true);
                              sentenceCheckPreserved = true;
                              ngDialogue.Interact();
                          }
                      });


        //system window
        _systemWindowUI.InitButtons();

        docButton.OnClickAsObservable()
                 .Where(_ => !IsUILock)
                 .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                 .Subscribe(_ =>
                 {
                     PlayerMenus.GetMenuWithName("Doc").TurnOn(true);
                     playSeOnSentenceButtonFocused = false;
                 })
                 .AddTo(this);

        // Reacts only while the button is visible and the speech log menu is off. Any active
        // candidate selection is left before the log action list runs.
        logButton.OnClickAsObservable()
                 .Where(x => !IsUILock)
                 .Where(_ => logButton.gameObject.activeInHierarchy)
                 .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                 .Where(_ => PlayerMenus.GetMenuWithName(SpeechLogMenuName).IsOff())
                 .Subscribe(_ =>
                  {
                      if (IsSentenceSelecting)
                      {
                          _sentenceFocus.OnSentence();
                      }

                      _logActionList.Interact();
                      playSeOnSentenceButtonFocused = false;
                  })
                 .AddTo(this);

        optionButton.OnClickAsObservable()
                    .Where(_ => !IsUILock)
                    .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                    .Subscribe(_ =>
                    {
                        optAction.Interact();
                        playSeOnSentenceButtonFocused = false;
                    })
                    .AddTo(this);

        InitSentenceButtons();
    }


    // 会話を設定
    private bool SetChoiceButtons(Conversation conversation)
    {
        if (mode == ShowingMode.Sentence)
        {
            //選択肢Textにのみ反映し、Okボタンなどはハードコーディング

            var choices = conversation.options.Where(x => x.CanShow()).ToList();

            var allOption = new List<string>();
            var currOption = new List<string>();

            //まずは質問文を生成
            for (int i = 0; i <= sentenceLines.Count - 1; i++)
            {
                if (choices.Count > i)
                {
                    //Presentationで整形済みのテキストを入れてるぞ
                    var content = KickStarter.runtimeLanguages.GetTranslation(choices[i].label, choices[i].lineID, Options.GetLanguage());

                    (string, string, string[], string) option = ParseInput(content);

                    allOption.AddRange(option.Item3.Select(x => x.ToString()));
                    currOption.Add(option.Item4);
                }
            }

            int idx = 0;

            foreach (var option in sentenceLines)
            {
                if (idx < choices.Count)
                {
                    option.gameObject.SetActive(true);

                    var content = KickStarter.runtimeLanguages.GetTranslation(choices[idx].label, choices[idx].lineID, Options.GetLanguage());

                    (string, string, string[], string) options = ParseInput(content);

                    int correctIndex = allOption.IndexOf(currOption[idx]);

                    //会話用の選択ボタンにセット & インデックスをセット
                    option.btn.SetButton(idx);

                    if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
                    {
                        option.txtBeforeAR.text = options.Item2;
                        option.txtAfterAR.text = options.Item1;
                    }
                    else
                    {
                        option.txtBefore.UnditedText = options.Item1;
                        option.txtAfter.UnditedText = options.Item2;
                    }

                    option.idxClear = correctIndex;

                    sentenceSelectPanel.Init(options.Item3, idx);

                    idx++;
                }
                else
                {
                    option.gameObject.SetActive(false);
                }
            }


            // Runs once after a wrong submission. Empty lines are counted; wrong lines get a hint
            // and BrainNG plays once for the first of them; correct lines have their hint cleared.
            // Each result goes into sentenceHintCache.
            if (sentenceCheckPreserved)
            {
                sentenceCheckPreserved = false;
                sentenceHintCache = new bool[sentenceLines.Count];
                int emptyCount = 0;
                int wrongCount = 0;
                for (int j = 0; j < sentenceLines.Count; j++)
                {
                    var line = sentenceLines[j];
                    if (line.idxSelect < 0)
                    {
                        emptyCount++;
                    }
                    else if (line.idxSelect != line.idxClear)
                    {
                        Debug.Log("不正解");
                        if (wrongCount == 0)
                        {
                            Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainNG");
                        }

                        wrongCount++;

                        line.GetComponent<ConversationSentenceLine>().btn.SetHintOn(false);
                        sentenceHintCache[j] = true;
                    }
                    else
                    {
                        Debug.Log("正解");
                        line.GetComponent<ConversationSentenceLine>().btn.SetHintOff();
                        sentenceHintCache[j] = false;
                    }
                }

                // Three or more empty lines reset ngCount. Any wrong line adds one. With
                // ngCountMax at 3, three wrong gradings in a row give ngCount 3 and
                // OnInputPanel(true).
                if (emptyCount >= 3)
                {
                    ngCount = 0;
                }
                if (wrongCount > 0)
                {
                    ngCount++;
                }
            }
            else
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuOpen");

                //入力したことによるカーソルキーによるフォーカスチェック演出をキャンセル
                //キャッシュを利用して正解・不正解を描写する
                if (sentenceHintCache != null)
                {
                    for(int i = 0; i < sentenceLines.Count; i++)
                    {
                        var line = sentenceLines[i];
                        if (sentenceHintCache[i])
                        {
                            line.GetComponent<ConversationSentenceLine>().btn.SetHintOn(true);
                        }
                        else
                        {
                            line.GetComponent<ConversationSentenceLine>().btn.SetHintOff();
                        }
                    }
                }
            }

            //入力パネルUIの演出を更新
            sentenceSelectPanel.OnInputPanel(ngCount >= ngCountMax);

            //OK と NGボタンの情報を取得
            var ok = conversation.options.Where(x => x.label.CompareTo("OK").Equals(0)).First();
            okDialogue = ok.dialogueOption;
            var ng = conversation.options.Where(x => x.label.CompareTo("NG").Equals(0)).First();
            ngDialogue = ng.dialogueOption;
        }
        else if (IsQuestion)
        {
            var choices = conversation.options.Where(x => x.CanShow()).ToList();

            //質問ボタンへのDialogueOptionの登録
            int idx = 0;
            foreach (var btn in questionBtns)
            {
                if (idx < choices.Count)
                {
                    btn.SetButton(choices[idx]);
                }
                else
                {
                    btn.HideButton();
                }

                yetAskedOptions = choices.Where(x => x.hasBeenChosen == false).ToList();
                alreadyAskedOptions = choices.Where(x => x.hasBeenChosen == true).ToList();

                idx++;
            }
        }
        else if (mode == ShowingMode.NumberLock)
        {
            foreach (var scr in numberScroller)
            {
                scr.Init(this);
                scr.Reset();
            }

            //正解
            numberLockAnswer = conversation.options[0].label;
            Debug.Log("Answer: " + numberLockAnswer);

            //OKとNG
            okDialogue = conversation.options[0].dialogueOption;
            ngDialogue = conversation.options[1].dialogueOption;
        }
        else if (mode == ShowingMode.SystemWindow)
        {
            // message
            var msg = GlobalVariables.GetVariable("SystemWindowMessage", false).TextValue;
            _systemWindowUI.RewriteMessage(msg);


            // For Arabic, the visible options are handed to the system window in reverse order.
            var choices =
                Options.GetLanguage() == (int)LocalizeLanguage.Arabic
                    ? conversation.options.Where(x => x.CanShow()).Reverse().ToList()
                    : conversation.options.Where(x => x.CanShow()).ToList();

            _systemWindowUI.SetSelections(choices);
        }
        //通常会話
        else
        {
            //選択肢の初期化
            scroller.ClearChoices();

            //選択可能な選択肢.表示フラグが閉じていないか
            var choices = conversation.options.Where(x => x.CanShow()).ToList();

            yetAskedOptions = choices.Where(x => x.hasBeenChosen == false).ToList();
            alreadyAskedOptions = choices.Where(x => x.hasBeenChosen == true).ToList();

            if (CheckAutoClose(conversation))
            {
                //自動で閉じたらこれ以下を実行しない
                return false;
            }

            //選択肢ボタンの選択処理
            scroller.SetUpChoices(yetAskedOptions, alreadyAskedOptions);

            lastConversation = conversation;
        }

        return true;
    }

    /// <summary>
    /// Splits a label of the form "before[a|b|c]after[answer]". The lazy groups stop at the first
    /// bracket pair. For example, "I [ran|sat] home[ran]" gives ("I ", " home", ["ran","sat"],
    /// "ran"). Because '.' does not match a newline, a label containing a line break does not
    /// match.
    /// </summary>
    private (string, string, string[], string) ParseInput(string input)
    {
        // 正規表現エンジンに解析させる
        var regex = new Regex(@"^(.*?)\[(.*?)\](.*?)\[(.*?)\]$");
        Match match = regex.Match(input);
        if (!match.Success)
        {
            // The bad label is logged before the exception so it can be found in the console.
            UnityEngine.Debug.Log("Invalid format: " + input);
            throw new ArgumentException("Invalid format");
        }

        string before = match.Groups[1].Value;
        string after = match.Groups[3].Value;
        string[] options = match.Groups[2].Value.Split('|');
        string correct = match.Groups[4].Value;

        return (before, after, options, correct);
    }

    /// <summary>
    /// Shows the question text for the sentence and question panels and sets the first focus. For
    /// sentence mode the focus is set later in OnMenuTurnOn.
    /// </summary>
    private void SetDisplay()
    {
        if (mode == ShowingMode.Sentence)
        {
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                sentence_Text.gameObject.SetActive(false);        
                sentence_TextAR.gameObject.SetActive(true);
                sentence_TextAR.text = SelrotecCommonFunc.CustomTagReplace(AC.GlobalVariables.GetVariable("ConversationQuestion", false).TextValue);
            }
            else
            {
                sentence_Text.gameObject.SetActive(true);        
                sentence_TextAR.gameObject.SetActive(false);
                sentence_Text.UnditedText = SelrotecCommonFunc.CustomTagReplace(AC.GlobalVariables.GetVariable("ConversationQuestion", false).TextValue);
            }
        }
        else if (!IsQuestion)
        {
            // The number lock needs no text or focus here.
            if (mode == ShowingMode.NumberLock)
            {
            }
            else if (mode == ShowingMode.SystemWindow)
            {
                _systemWindowUI.SelectFirstButton();
            }
            else
            { 
                // 選択可能に変更しておく
                mode = ShowingMode.Normal;
                scrollerPanel.transform.localPosition = Vector3.zero;
                if (scroller.CurrentSelectedChoice != null)
                {
                    scroller.CurrentSelectedChoice.SetSelected(true);
                    if (scroller.DataCount >= 2)
                    {
                        scroller.Arrow.Show();
                    }
                }
            }
        }
        else
        {
            //質問文
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                question_Text.gameObject.SetActive(false);
                question_TextAR.gameObject.SetActive(true);
                question_TextAR.text = SelrotecCommonFunc.CustomTagReplace(GlobalVariables.GetVariable("ConversationQuestion", false).TextValue);
            }
            else
            {
                question_Text.gameObject.SetActive(true);
                question_TextAR.gameObject.SetActive(false);
                question_Text.UnditedText = SelrotecCommonFunc.CustomTagReplace(GlobalVariables.GetVariable("ConversationQuestion", false).TextValue);
            }

            //選択肢にフォーカスを当てる
            questionBtns[0].BodyButton.Select();
        }
    }

    /// <summary>
    /// Decides whether the normal conversation should end by itself. That happens only if the
    /// previous pass left unasked options, none remain now, and the same conversation is being
    /// shown again. For example, with two options, counts of 2, then 1, keep the flag true; after
    /// the last choice the count is 0, so the conversation closes.
    /// </summary>
    private bool CheckAutoClose(Conversation conversation)
    {
        int count = yetAskedOptions.Count;

        //未決定の選択肢の数が0になったらそのConversationを閉じる
        //単数回選択肢の場合ボタンを押したあとに調べても記録が消える
        //そのため、会話が切り替わったときに呼ばれるこのタイミングで調べる
        if (autoCloseOnEmpty && count <= 0 && conversation == lastConversation)
        {
            UnityEngine.Debug.Log("ConversatiomManager: 未確認の選択肢の数が0になったので選択肢を自動で閉じます");
            mode = ShowingMode.InTransition;
            KickStarter.playerInput.EndConversation();
            autoCloseOnEmpty = false;
            return true;
        }

        // A conversation that opens with every option already asked leaves the flag false, so it
        // stays open.
        autoCloseOnEmpty = count > 0;
        return false;
    }

    // 下に移動する
    public void SelectDownChoice()
    {
        if (mode == ShowingMode.Normal && scroller)
        {
            scroller.JumpToDown();
        }
    }

    // 上に移動する
    public void SelectUpChoice()
    {
        if (mode == ShowingMode.Normal && scroller)
        {
            scroller.JumpToUp();
        }
    }

    // 選択する
    public void SubmitChoice()
    {
        if (mode == ShowingMode.Normal && scroller)
        {
            scroller.SubmitChoice();
        }
    }

    /// <summary>
    /// Joins each scroller's digit and compares the string with the stored answer. Only a match
    /// does anything: it marks the lock cleared, plays the success animation, waits 1.5 seconds and
    /// fires OK.
    /// </summary>
    public async void CheckNumLock()
    {
        if (isClear) return;

        string numbers = "";
        foreach (var scr in numberScroller)
        {
            // Wraps any index into 0–9. For example, -3 gives ((-3 % 10) + 10) % 10 = 7 and 12
            // gives 2.
            if(scr.nowIndex < 0)
            {
                numbers += (((scr.nowIndex % 10) + 10) % 10).ToString();
            }
            else if (scr.nowIndex >= 10)
            {
                numbers += (scr.nowIndex % 10).ToString();
            }
            else
            {
                numbers += scr.nowIndex.ToString();
            }
        }

        Debug.Log("Answer: " + numbers + " / " + numberLockAnswer);

        if (numbers.CompareTo(numberLockAnswer).Equals(0))
        {
            isClear = true;

            Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainSubmit");

            //Anim
            var anim = goodPanel.GetComponent<CanvasGroup>();
            anim.interactable = true;
            anim.blocksRaycasts = true;
            anim.DOFade(1.0f, 0.3f);
            goodAnimation.GetComponent<RectTransform>().DOJumpAnchorPos(new Vector2(0, 0), 150, 1, 0.5f, true).SetEase(Ease.OutSine);

            await UniTask.Delay(TimeSpan.FromSeconds(1.5), false, PlayerLoopTiming.Update, new CancellationToken());

            okDialogue.Interact();
        }
    }

    /// <summary>
    /// True while this manager is closing or submitting, or while the scroller reports its own
    /// transition. The close and question handlers check it first.
    /// </summary>
    public bool InTransition
    {
        get
        {
            return mode == ShowingMode.InTransition || scroller.InTransition;
        }
    }
}
