/*
 * Shows one entry of an in-game info list for an inventory item and runs that item's interaction
 * when the entry is clicked. View fills the text and sorts the item into one of three kinds: a
 * human entry found through the first DocResearchItems lookup, a kasetu entry found through the
 * second, or a plain note described by the InGameInfoManager on the fusen object. It then either
 * plays the done animation and destroys the cell, or shows the cell. View also slides the cell to
 * x = 0 and hooks up AC events and button streams. The kind flags, invIDs, targetID and
 * interaction that View sets are read later by OnClick and OnInventoryAdd.
 * inGameManage.isFusenProc keeps a second click from starting while one is still running, and
 * OnDestroy cancels pending work and removes the handlers.
 */
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using RTLTMPro;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class InGameInfoCell : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;
    /// <summary>
    /// Used for every language except Arabic. textAR is used for Arabic, and only one of the two is
    /// active at a time.
    /// </summary>
    [SerializeField] private TMPro.RubyTextMeshProUGUI text;
    [SerializeField] private RTLTextMeshPro textAR;
    [SerializeField] private Button button;
    [SerializeField] private CanvasGroup exclamationCanvasGroup;
    [SerializeField] private RectTransform exclamationRect;
    [SerializeField] public GameObject infoSuiri;
    /// <summary>
    /// Indexed by kind in SetIcon: 0 plain, 1 human, 2 kasetu.
    /// </summary>
    [SerializeField] private GameObject[] icons;
    /// <summary>
    /// bands[0] is the normal background sprite and bands[1] the highlighted one, swapped by
    /// select, deselect and NewExclamation.
    /// </summary>
    [SerializeField] private Sprite[] bands;
    public AC.InvItem item;
    private GameObject fusen;
    /// <summary>
    /// True from View until completion. OnInventoryAdd returns early while it is false, so
    /// completion is handled only once.
    /// </summary>
    private bool isView = false;
    private bool isMove = false;
    private DocResearchItems _logic;
    private DocResearchItems _logicMemo;
    /// <summary>
    /// Cancels the 2-second revert in NewExclamation when the cell is selected.
    /// </summary>
    private CancellationTokenSource _cts;
    /// <summary>
    /// Emits 0 each time NewExclamation plays.
    /// </summary>
    Subject<uint> _exSubject = new Subject<uint>();
    public System.IObservable<uint> ExSublect => _exSubject;

    AC.Interaction interaction;
    private bool isHuman;
    private bool isKasetu;
    private bool isNew = false;
    /// <summary>
    /// Set while any action list runs. The click filter drops clicks during that time.
    /// </summary>
    private bool isInteract = false;
    public AnimationCurve moveCurve;
    public float duration = 1.0f;
    private float elapsedTime;
    Vector3 targetPosition;
    /// <summary>
    /// Emits 0 when a click passes all of OnClick's checks.
    /// </summary>
    Subject<uint> _clickSubject = new Subject<uint>();
    public System.IObservable<uint> ClickSublect => _clickSubject;
    public InGameManage inGameManage;
    /// <summary>
    /// FusenDone registers its sequence kill on this token, and OnInventoryAdd's wait listens to
    /// it. DestroyBefore cancels it.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Each call registers the AC event handlers and button subscriptions again. subItems is the
    /// list the done-checks below compare against, and null counts as holding nothing.
    /// </summary>
    public void View(string _txt , AC.InvItem _item , System.Collections.Generic.List<AC.InvItem> subItems = null)
    {
        isView = true;
        item = _item;
        // The language picks which text component receives the string. The other component is
        // hidden.
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            text.gameObject.SetActive(false);
            textAR.gameObject.SetActive(true);
            textAR.text = _txt;
        }
        else
        {
            text.gameObject.SetActive(true);
            textAR.gameObject.SetActive(false);
            text.UnditedText = _txt;
        }

        //ScrollView移動用
        elapsedTime = 0f;


        // Only x changes. The slide below moves the cell from where it is now to x = 0 on the same
        // row.
        targetPosition = new Vector3(
            0,
            rectTransform.localPosition.y,
            rectTransform.localPosition.z);
        isMove = true;

        //生成したItemが人物相関図のアイテムか判定
        try
        {
            // Any exception from the lookup is swallowed, so _logic keeps its earlier value (null
            // on the first call) and the human branch is skipped.
            _logic = UtilGameObject.Find<DocResearchItems>("_SetGeometry/人物相関図/_Logic");
        }
        catch (System.Exception)
        {
        }

        if (_logic != null)
        {
            bool isContain = false;
            // The first memoFlag whose invIDs contain this item decides the human case. Every path
            // through it ends with a break.
            foreach (var memoFlag in _logic.memoFlags)
            {
                if (memoFlag.invIDs.Contains(item.id))
                {
                    isHuman = true;
                    targetID = memoFlag.getID;
                    interaction = memoFlag.interaction;
                    // If subItems already holds the memoFlag's getID, the entry counts as done. It
                    // then goes straight to FusenDone and is never activated.
                    if (subItems != null)
                    {
                        foreach (var subItem in subItems)
                        {
                            Debug.Log("subItem.id:" + subItem.id + " targetID:" + targetID);
                            if (subItem.id == targetID)
                            {
                                Debug.Log("isContain item.id:" + item.id + " targetID:" + targetID);
                                isContain = true;
                                break;
                            }
                        }

                    }

                    if (isContain)
                    {
                        FusenDone();
                        break;
                    }

                    // Human entries that are not done are activated and always marked new through
                    // OnExclamation. invIDs stays empty for them.
                    gameObject.SetActive(true);

                    bool flag = true;
                    foreach (int invID in memoFlag.invIDs)
                    {
                        if (AC.KickStarter.runtimeInventory.GetCount(invID) == 0)
                        {
                            flag = false;
                            break;
                        }
                    }

                    //新規
                    OnExclamation();
                    break;
                }
            }
        }

        //生成したItemが「仮説」の付箋アイテムか判定
        if (!isHuman)
        {
            // Reached only when the item is not a human entry. Both lookups swallow exceptions in
            // the same way as the first one.
            try
            {
                _logicMemo = UtilGameObject.Find<DocResearchItems>("_SetGeometry/仮説/_Logic");
            }
            catch (System.Exception)
            {
            }
            try
            {
                fusen = UtilGameObject.Find<GameObject>("_SetGeometry/付箋");
            }
            catch (System.Exception)
            {
            }

            if (_logicMemo != null)
            {
                foreach (var memoFlag in _logicMemo.memoFlags)
                {
                    // Kasetu entries are matched by fusenID, not by invIDs. The memoFlag's invIDs
                    // are stored for OnClick and OnInventoryAdd.
                    if (memoFlag.fusenID == item.id)
                    {
                        invIDs = memoFlag.invIDs;
                        targetID = memoFlag.getID;
                        interaction = memoFlag.interaction;
                        isKasetu = true;
                        bool isGetFlag = false;
                        // Already holding targetID means the entry is done, and no activation
                        // happens.
                        if (AC.KickStarter.runtimeInventory.GetCount(targetID) > 0)
                        {
                            isGetFlag = true;
                        }

                        if (isGetFlag)
                        {
                            FusenDone();
                            break;
                        }
                        gameObject.SetActive(true);

                        //新規
                        bool flag = true;
                        // flag stays true only if every id in invIDs appears in subItems. For
                        // example, invIDs {3,5} with subItems ids {3} gives false, so no
                        // exclamation. Empty invIDs skips the loop and gives true.
                        foreach (int subID in invIDs)
                        {

                            if (subItems != null)
                            {
                                if (subItems.Where(x => x.id == subID).Count() <= 0)
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            else
                            {
                                flag = false;
                            }
                        }

                        if (flag)
                        {
                            //新規
                            OnExclamation();

                        }

                        break;
                    }
                }
            }

            // Plain note: an InGameInfoItem whose invID is this item supplies the required subIDs.
            // If all of them are in subItems, the entry finishes at once. If no InGameInfoItem
            // matches, the cell's active state is left unchanged.
            if (!isKasetu && fusen != null)
            {
                InGameInfoItem info = fusen.GetComponent<InGameInfoManager>().inGameInfoItems
    .Where(x => x.invID == item.id)
    .FirstOrDefault();

                if (info != null)
                {
                    invIDs = info.subIDs;
                    bool flag = true;
                    foreach (int subID in invIDs)
                    {

                        if (subItems != null)
                        {
                            if (subItems.Where(x => x.id == subID).Count() <= 0)
                            {
                                flag = false;
                                break;
                            }
                        }
                        else
                        {
                            flag = false;
                        }
                    }

                    if (flag)
                    {
                        FusenDone();
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }
                }
            }
        }


        // Runs for every path, even after FusenDone has started removing the cell.
        SetIcon();

        //スクロールビュー移動
        this.UpdateAsObservable()
            .Where(_ => isMove)
            .Where(_ => gameObject.activeInHierarchy)
            .Subscribe(_ =>
            {
                // 経過時間を更新
                elapsedTime += Time.deltaTime;
                // イージングを使用して位置を計算
                float t = elapsedTime / duration;
                // Example with t = elapsedTime / duration: with duration 1, after 0.5 s t is 0.5.
                // Each frame lerps from the current position rather than the start, so the steps
                // compound. LerpUnclamped lets curve values above 1 overshoot the target.
                float easedValue = moveCurve.Evaluate(t);

                // RectTransformの位置を更新
                rectTransform.localPosition = Vector3.LerpUnclamped(rectTransform.localPosition, targetPosition, easedValue);

                // パネルが目的地に到達したか確認
                if (t >= 1.0f)
                {
                    // Stops the update filter, and the snap below removes any leftover overshoot.
                    isMove = false;
                    // 目的地に到達したので、最終位置を設定
                    rectTransform.localPosition = targetPosition;
                    Debug.Log("Target reached.");
                }
            }).AddTo(this);


        // OnDestroy removes these handlers. FusenDone also removes the inventory handler early.
        AC.EventManager.OnInventoryAdd += OnInventoryAdd;
        AC.EventManager.OnAfterChangeScene += OnAfterChangeScene;
        AC.EventManager.OnBeginActionList += OnBeginActionList;
        AC.EventManager.OnEndActionList += OnEndActionList;
        //クリックイベント登録
        button.OnClickAsObservable()
        .Where(_ => AC.PlayerMenus.GetMenuWithName("InGame").IsOn())
        .Where(_ => !isInteract)
        .Where(_ => !inGameManage.isFusenProc)
        .ThrottleFirst(System.TimeSpan.FromMilliseconds(1000))
        .Subscribe(_ =>
        {
            // Clicks get here only while the InGame menu is on, no action list is running and no
            // other cell is busy. ThrottleFirst drops clicks that arrive within 1000 ms of an
            // accepted one.
            if (item == null)
            {
                return;
            }
            // The lock and disabled interaction hold through the press animation. OnClick releases
            // the lock at its end on every return path.
            inGameManage.isFusenProc = true;
            AC.KickStarter.stateHandler.SetInteractionSystem(false);
            //クリック
            ACSoundSupporter.Instance.InteractActionList("FusenOnClick");
            // Presses to 0.9 scale and springs back to 1 over 0.1 s each, then calls OnClick.
            // SetLink ends the tweens if the button object is destroyed.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(rectTransform.DOScale(0.9f, 0.1f)).SetLink(button.gameObject);
            sequence.Append(rectTransform.DOScale(1f, 0.1f).SetEase(Ease.OutBack)).SetLink(button.gameObject)
            .Play()
            .OnComplete(OnClick);
        }).AddTo(button);


        //Select
        button.OnSelectAsObservable()
       .TakeUntilDestroy(this)
       .Subscribe(_ =>
       {
           OnSelect();
       }).AddTo(button);

        //Deselect
        button.OnDeselectAsObservable()
       .TakeUntilDestroy(this)
       .Subscribe(_ =>
       {
           DeSelect();
       }).AddTo(button);
    }

    /// <summary>
    /// isCanClick starts as invIDs.Count &gt; 0, and flag means every invID is held. With flag
    /// true, a targetID not yet held makes the entry clickable, and targetID -1 never does.
    /// Examples: a human entry with empty invIDs and targetID 9 not held is clickable. A plain note
    /// with targetID -1 is not.
    /// </summary>
    private async void OnClick()
    {

        bool isCanClick = invIDs.Count > 0;
        bool flag = true;
        foreach (int invID in invIDs)
        {
            if (AC.KickStarter.runtimeInventory.GetCount(invID) == 0)
            {
                flag = false;
                break;
            }
        }

        if (flag)
        {
            if (targetID >= 0)
            {
                if (AC.KickStarter.runtimeInventory.GetCount(targetID) == 0)
                {
                    isCanClick = true;
                }
            }
            else
            {
                isCanClick = false;
            }
            if (isCanClick)
            {
                // Runs only on a click that passed all checks, before the interaction starts.
                inGameManage.CloseTodoArrow();
                //脳キャラを表示
                _clickSubject.OnNext(0);
                Debug.Log("Brain Mode Start");
                // The kasetu path turns off interaction and movement, spawns the infoSuiri prefab
                // and waits 1.6 s before Interact. Other kinds turn interaction back on first.
                if (isKasetu)
                {
                    AC.KickStarter.stateHandler.SetInteractionSystem(false);
                    AC.KickStarter.stateHandler.SetMovementSystem(false);
                    Instantiate(infoSuiri);
                    await UniTask.Delay(System.TimeSpan.FromSeconds(1.6f));

                }
                else
                {
                    AC.KickStarter.stateHandler.SetInteractionSystem(true);
                }


                // interaction is the memoFlag's Interaction; OnAfterChangeScene refreshes it after
                // scene loads.
                interaction.Interact();
            }


        }
        else
        {
            Debug.Log("Not Get");
        }
        // The click handler turned interaction off, so it is turned back on here only when no
        // interaction was started.
        if (!flag || !isCanClick)
        {
            AC.KickStarter.stateHandler.SetInteractionSystem(true);
        }
        // Cleared last, after any 1.6 s wait, so other cells stay blocked until this click is
        // finished.
        inGameManage.isFusenProc = false;

    }

    /// <summary>
    /// Cancelling _cts stops a pending NewExclamation revert, which would otherwise put bands[0]
    /// back while the cell is selected. The sprite changes once the 0.1 s color tween ends.
    /// </summary>
    private void OnSelect()
    {
        _cts?.Cancel();

        UnityEngine.UI.Image image = this.gameObject.GetComponent<UnityEngine.UI.Image>();
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            textAR.DOColor(Color.black, 0.1f).OnComplete(() => image.sprite = bands[1]);
        }
        else
        {
            text.DOColor(Color.black, 0.1f).OnComplete(() => image.sprite = bands[1]);
        }

        rectTransform.DOSizeDelta(new Vector2(600, 55), 0.3f).SetEase(Ease.OutExpo).SetLink(this.gameObject);
    }
    /// <summary>
    /// Mirrors OnSelect: white text, normal band and the 555 width.
    /// </summary>
    private void DeSelect()
    {
        UnityEngine.UI.Image image = this.gameObject.GetComponent<UnityEngine.UI.Image>();

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            textAR.DOColor(Color.white, 0.1f).OnComplete(() => image.sprite = bands[0]);
        }
        else
        {
            text.DOColor(Color.white, 0.1f).OnComplete(() => image.sprite = bands[0]);
        }

        rectTransform.DOSizeDelta(new Vector2(555, 55), 0.3f).SetEase(Ease.OutExpo).SetLink(this.gameObject);
    }
    /// <summary>
    /// Ids that must all be held. Kasetu entries fill it from memoFlag.invIDs and plain notes from
    /// subIDs, while human entries leave it empty.
    /// </summary>
    System.Collections.Generic.List<int> invIDs = new System.Collections.Generic.List<int>();
    /// <summary>
    /// -1 means no target id, which OnClick treats as not clickable.
    /// </summary>
    int targetID = -1;
    /// <summary>
    /// Stops inventory updates and moves the cell to the last sibling. Its text turns red over 0.3
    /// s, and after a further 2 s delay it slides to x = -600 in 0.3 s and destroys itself. Needs a
    /// parent transform.
    /// </summary>
    private void FusenDone()
    {
        if (AC.EventManager.OnInventoryAdd != null)
        {
            AC.EventManager.OnInventoryAdd -= OnInventoryAdd;
        }

        int childCount = this.transform.parent.childCount;

        this.gameObject.transform.SetSiblingIndex(childCount - 1);

        isView = false;

        Sequence sequence = DOTween.Sequence();
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            sequence.Append(textAR.DOColor(Color.red, 0.3f).SetEase(Ease.OutBack));
        }
        else
        {
            sequence.Append(text.DOColor(Color.red, 0.3f).SetEase(Ease.OutBack));
        }
        sequence.Append(rectTransform.DOAnchorPosX(-600, 0.3f).SetDelay(2).SetEase(Ease.OutExpo).OnComplete(() => Destroy(this.gameObject)).SetLink(this.gameObject));

        // The token source is reused if OnInventoryAdd already created one. Cancelling it, as
        // DestroyBefore does, kills the sequence while it is still active.
        if (_cancellationTokenSource == null)
        {
            _cancellationTokenSource = new CancellationTokenSource();
        }
        // キャンセルが要求された時の処理を設定
        _cancellationTokenSource.Token.Register(() =>
        {
            if (sequence != null && sequence.IsActive())
            {
                sequence.Kill();
            }
        });
    }

    /// <summary>
    /// Only one icon is switched on. The others stay as the prefab set them.
    /// </summary>
    private void SetIcon()
    {
        if (isHuman)
        {
            icons[1].SetActive(true);
        }
        else if (isKasetu)
        {
            icons[2].SetActive(true);
        }
        else
        {
            icons[0].SetActive(true);
        }
    }

    /// <summary>
    /// Puts the exclamation back on screen at x 55 and enables the button. A pending new mark plays
    /// once because NewExclamation clears isNew.
    /// </summary>
    public void ShowInfo()
    {
        exclamationRect.anchoredPosition = new Vector2(55, 10);
        button.enabled = true;

        if (isNew)
        {
            NewExclamation();
        }

    }

    /// <summary>
    /// Null checks let this run while components are being torn down.
    /// </summary>
    public void HideInfo()
    {
        if (exclamationRect != null)
        {
            exclamationRect.anchoredPosition = new Vector2(555, 10);
        }
        if (button != null)
        {
            button.enabled = false;
        }
    }
    /// <summary>
    /// Runs on any inventory addition. Human and kasetu entries finish once targetID is held. Plain
    /// notes finish once all invIDs are held; for example, invIDs {3,5} finishes only when the
    /// second of those ids arrives. Empty invIDs finishes on the first addition of any item.
    /// </summary>
    private void OnInventoryAdd(AC.InvItem invItem, int amount)
    {
        Debug.Log("OnInventoryAdd InventoryID:" + invItem.id + " : " + invItem.label);

        // Unity's overloaded == is true for a destroyed component that the AC event still points
        // to.
        if (this == null || gameObject == null)
        {
            Debug.LogWarning("InGameInfoCell is null or destroyed");
            return;
        }


        if (!isView)
        {
            return;
        }

        //人物相関図か付箋アイテムは２つのアイテムのうち片方を持っているか
        bool isGetFlag = false;
        if (isHuman || isKasetu)
        {
            if (AC.KickStarter.runtimeInventory.GetCount(targetID) > 0)
            {
                isGetFlag = true;
            }

            // A kasetu entry whose exclamation is hidden gets marked new once all its invIDs are
            // held, even if it is not finished yet.
            if (isKasetu && exclamationCanvasGroup.alpha == 0)
            {
                //新規
                bool flag = true;
                foreach (var invID in invIDs)
                {
                    if (AC.KickStarter.runtimeInventory.GetCount(invID) == 0)
                    {
                        flag = false;
                        break;
                    }
                }

                if (flag)
                {
                    //新規
                    OnExclamation();

                }
            }
        }
        else
        {
            isGetFlag = true;
            foreach (int invID in invIDs)
            {
                if (AC.KickStarter.runtimeInventory.GetCount(invID) == 0)
                {
                    isGetFlag = false;
                    break;
                }
            }
        }




        // Hides the button and exclamation and sets isView false, so later events return early.
        if (isGetFlag)
        {
            if (button != null)
            {
                button.gameObject.SetActive(false);
            }

            if (exclamationCanvasGroup != null)
            {
                exclamationCanvasGroup.alpha = 0;
            }
            isView = false;
            // Replaces the field. FusenDone then registers its kill on this same source.
            _cancellationTokenSource = new CancellationTokenSource();

            // オブジェクトが有効になるまで待機
            this.UpdateAsObservable()
            .TakeUntilDestroy(this)
            .Where(_ => gameObject != null && gameObject.activeInHierarchy)
            .FirstOrDefault()
            .ToUniTask(false, _cancellationTokenSource.Token)
            .ToObservable()
            .Subscribe(
                _ =>
                {
                    // オブジェクトが有効ならば実行
                    if (this != null)
                    {
                        // Called on the first frame the object is active in the hierarchy.
                        // Cancelling the token ends the wait, and the error handler logs it.
                        FusenDone();
                    }
                },
                ex =>
                {
                    // 例外をハンドル (例えばキャンセル処理など)
                    Debug.LogWarning($"Error occurred: {ex}");
                }
            );



        }
    }

    /// <summary>
    /// Only sets up the mark. The animation plays on the next ShowInfo, through isNew.
    /// </summary>
    void OnExclamation()
    {
        button.gameObject.SetActive(true);
        exclamationCanvasGroup.alpha = 1;
        isNew = true;
    }
    /// <summary>
    /// Turns the text red and the band to bands[1], and blinks the exclamation. After 2 s it
    /// reverts to normal, unless OnSelect cancels the revert.
    /// </summary>
    async void NewExclamation()
    {
        Debug.Log("[adaPcheck]FusenclickSignの直前");
        ACSoundSupporter.Instance.InteractActionList("FusenClickSign");

        _exSubject.OnNext(0);

        isNew = false;
        UnityEngine.UI.Image image = this.gameObject.GetComponent<UnityEngine.UI.Image>();

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            textAR.color = Color.red;
        }
        else
        {
            text.color = Color.red;
        }

        image.sprite = bands[1];
        exclamationCanvasGroup.alpha = 0;

        // Four yoyo loops of 0.5 s run 0→1→0→1→0 over 2 s and end at 0. OnComplete therefore
        // forces alpha back to 1.
        exclamationCanvasGroup.DOFade(1.0f, 0.5f)
            .SetEase(Ease.OutExpo)
            .SetLoops(4, LoopType.Yoyo)
            .SetLink(this.gameObject)
            .OnComplete(() => exclamationCanvasGroup.alpha = 1);


        // A new source is created on each call, and OnSelect cancels whichever one is current.
        _cts = new CancellationTokenSource();

        CancellationToken token = _cts.Token;


        // SuppressCancellationThrow makes a cancel return normally, so the token is checked by
        // hand.
        await UniTask.Delay(System.TimeSpan.FromSeconds(2), false, PlayerLoopTiming.Update, token).SuppressCancellationThrow();
        if (token.IsCancellationRequested)
        {
            return;
        }

        image.sprite = bands[0];

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            textAR.color = Color.white;
        }
        else
        {
            text.color = Color.white;
        }
    }

    /// <summary>
    /// Re-reads interaction from the objects found after a scene change. invIDs, targetID and the
    /// kind flags stay as View set them, and the kasetu search stops at the first match.
    /// </summary>
    private void OnAfterChangeScene(AC.LoadingGame loadingGame)
    {
        if (this == null || gameObject == null)
        {
            Debug.LogWarning("InGameInfoCell is null or destroyed");
            return;
        }
        if (isHuman)
        {

            //生成したItemが人物相関図のアイテムか判定
            try
            {
                _logic = UtilGameObject.Find<DocResearchItems>("_SetGeometry/人物相関図/_Logic");
            }
            catch (System.Exception)
            {
            }

            if (_logic != null)
            {
                foreach (var memoFlag in _logic.memoFlags)
                {
                    if (memoFlag.invIDs.Contains(item.id))
                    {
                        interaction = memoFlag.interaction;
                        break;
                    }
                }
            }
        }
        //生成したItemが「仮説」の付箋アイテムか判定
        if (!isHuman)
        {
            try
            {
                _logicMemo = UtilGameObject.Find<DocResearchItems>("_SetGeometry/仮説/_Logic");
            }
            catch (System.Exception)
            {
            }
            try
            {
                fusen = UtilGameObject.Find<GameObject>("_SetGeometry/付箋");
            }
            catch (System.Exception)
            {
            }


            if (_logicMemo != null)
            {
                foreach (var memoFlag in _logicMemo.memoFlags)
                {
                    if (memoFlag.fusenID == item.id)
                    {
                        interaction = memoFlag.interaction;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Together with OnEndActionList, this lets the click filter ignore clicks while an action list
    /// runs.
    /// </summary>
    private void OnBeginActionList(AC.ActionList actionList, AC.ActionListAsset actionListAsset, int startingIndex, bool isSkipping)
    {
        //アクションリスト再生中
        isInteract = true;
    }
    private void OnEndActionList(AC.ActionList actionList, AC.ActionListAsset actionListAsset, bool isSkipping)
    {
        //アクションリスト終了
        isInteract = false;
    }

    /// <summary>
    /// Cancels and disposes the shared token source. A second call cancels an already-disposed
    /// source, and the catch swallows the resulting exception.
    /// </summary>
    public void DestroyBefore()
    {
        try
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
        }
        catch (System.Exception)
        {
        }
    }

    private void OnDestroy()
    {
        // Reads item, which View sets.
        Debug.Log("InGameInfoCell OnDestroy InventoryID:" + item.id + " : " + item.label);

        DestroyBefore();
        // The static AC events would otherwise keep calling into the destroyed cell.
        if (AC.EventManager.OnInventoryAdd != null)
        {
            AC.EventManager.OnInventoryAdd -= OnInventoryAdd;
        }
        AC.EventManager.OnAfterChangeScene -= OnAfterChangeScene;
        AC.EventManager.OnBeginActionList -= OnBeginActionList;
        AC.EventManager.OnEndActionList -= OnEndActionList;
    }
}
