/*
 * Builds and runs a word-search popup. When shown, it creates one toggle for each inventory item
 * whose property 22 is true, whose count is at least 1 and whose ObjectiveID matches the
 * controller's current quest, then lays them out in a stack. The player picks up to two words, and
 * OnToggleValueChange keeps them in selection order and writes them into the caller's search box
 * text. The search button starts a 1.3-second DOTween wait, then passes the selection to
 * controller.SearchProcess and shows a popup that depends on the result. The shared flag
 * duringSearch blocks the close and search inputs while the wait runs. HideWindow destroys the
 * toggles, kills any pending search and resets the box text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 検索ウィンドウ
/// </summary>
public class SNSSearchWindow : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private RectTransform bodyRectTr;
    [SerializeField] private RectTransform searchButtonRectTr;
    [SerializeField] private RectTransform searchWindowTextTr;
    [SerializeField] private RectTransform noWordTextRectTr;
    [SerializeField] private GameObject wordExistView;
    [SerializeField] private GameObject noWordView;
    [SerializeField] private SNSSearchWordToggle wordTogglePrefab;
    [SerializeField] private TMPro.TMP_Text searchButtonText;
    [SerializeField] private TMPro.TMP_Text searchButtonTextAR;
    [SerializeField] private Image searchLoadingImage;
    [SerializeField] private Button searchButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Sprite _nomalImage;
    [SerializeField] private Sprite _selectImage;
    [SerializeField] public TMPro.TMP_Text keyWordSearch;

    /// <summary>
    /// Picks the Arabic label when the language option is Arabic, which is the same label Start
    /// activates. The loading swap in OnSearchButtonClicked and CancelSearch hides and shows
    /// whichever label this returns.
    /// </summary>
    public TMPro.TMP_Text SearchButtonText => AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic ? searchButtonTextAR : searchButtonText;
    public Button SearchButton => searchButton;
    public bool DuringSearch => duringSearch;
    public IObservable<Unit> OnPositivePopupClose => onPositivePopupCloseSubject;
    public IObservable<Unit> OnNegativePopupClose => onNegativePopupCloseSubject;
    public IObservable<Unit> OnShowWindow => onShowWindowSubject;
    public IObservable<Unit> OnHideWindow => onHideWindowSubject;

    [Header("Layout Data")]
    [SerializeField] private float paddingTop = 17f;
    [SerializeField] private float spacing_toggles = 12f;
    [SerializeField] private float spacing_toggels_seachButton = 15f;
    [SerializeField] private float paddingBottom = 21f;

    /// <summary>
    /// The text passed to ShowWindow. It is overwritten with the selected words, or with
    /// keyWordSearch's text when nothing is selected.
    /// </summary>
    private TMPro.TMP_Text searchBoxText;
    /// <summary>
    /// Selection cap. When the count goes above it, OnToggleValueChange drops the earliest selected
    /// toggle.
    /// </summary>
    private int maxSelect = 2;
    /// <summary>
    /// Kept so that CancelSearch can kill the sequence if the window closes before its callback
    /// fires.
    /// </summary>
    private Sequence searchSequence;
    private bool duringSearch;
    /// <summary>
    /// Read by SetSearchWindow to re-select words after the toggles are rebuilt. When it is null,
    /// that step is skipped.
    /// </summary>
    private List<AC.InvItem> timelineSearchWordItems;
    private List<SNSSearchWordToggle> wordToggleInstances = new List<SNSSearchWordToggle>();
    /// <summary>
    /// Ordered by when each toggle was selected. Index 0 is the oldest selection and is the one
    /// evicted.
    /// </summary>
    private List<SNSSearchWordToggle> selectedToggles = new List<SNSSearchWordToggle>();
    private SNSUIController controller;
    private Subject<Unit> onPositivePopupCloseSubject = new();
    private Subject<Unit> onNegativePopupCloseSubject = new();
    private Subject<Unit> onShowWindowSubject = new();
    private Subject<Unit> onHideWindowSubject = new();
    /// <summary>
    /// False for the first 300 ms after ShowWindow. HideWindow returns early while it is false, so
    /// close requests in that span are dropped.
    /// </summary>
    private bool isCloseOK;

    /// <summary>
    /// Must be assigned before ShowWindow, because SetSearchWindow reads
    /// controller.Manager.GetQuestID and searches go through controller.SearchProcess and
    /// controller.PopUp.
    /// </summary>
    public SNSUIController Controller
    {
        set { controller = value; }
    }

    private void Start()
    {
        //閉じるボタンを押したら非表示にする
        closeButton.OnPointerDownAsObservable()
                   .Where(_ => !duringSearch)
                   .ThrottleFirst(System.TimeSpan.FromSeconds(0.10f))
                   .Subscribe(_ =>
                   {
                       // Close reacts on pointer-down, not click. Both button streams ignore input
                       // while duringSearch is true, and ThrottleFirst drops repeats within 0.1 s.
                       HideWindow();
                   })
                   .AddTo(closeButton);

        //検索するボタンで検索する
        searchButton.OnClickAsObservable()
                    .Where(_ => !duringSearch)
                    .ThrottleFirst(System.TimeSpan.FromSeconds(0.10f))
                    .Subscribe(_ =>
                    {
                        OnSearchButtonClicked();
                    })
                    .AddTo(searchButton);
        
        // 選択数に応じて検索ボタン変更
        selectedToggles.ObserveEveryValueChanged(x => x.Count)
            .Where(x => x == 0 || x == 1)
            .Subscribe(x => ChangeSearchButton(x))
            .AddTo(searchButton);
        // Only one of the two search button labels stays active, matching the choice made by the
        // SearchButtonText getter.
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            searchButtonText.gameObject.SetActive(false);
            searchButtonTextAR.gameObject.SetActive(true);
        }
        else
        {
            searchButtonText.gameObject.SetActive(true);
            searchButtonTextAR.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ウィンドウ表示
    /// </summary>
    /// <param name="searchBoxText">検索後は検索文字に書き換えらえる対象のテキスト</param>
    public async void ShowWindow(TMPro.TMP_Text searchBoxText)
    {
        // Calling this while the window is already active does nothing, so toggles are never
        // instantiated twice.
        if (!gameObject.activeInHierarchy)
        {
            SetSearchWindow();
            this.searchBoxText = searchBoxText;
            gameObject.SetActive(true);
            
            isCloseOK = false;
            // The show event fires only after the 300 ms delay, once isCloseOK allows closing.
            await UniTask.Delay(300, delayTiming: PlayerLoopTiming.Update);
            isCloseOK = true;
            
            onShowWindowSubject.OnNext(Unit.Default);
        }
    }

    /// <summary>
    /// ウィンドウ非表示
    /// </summary>
    public void HideWindow()
    {
        if (!isCloseOK)
        {
            return;
        }
        // ClearToggles empties both lists, and CancelSearch stops any pending search and restores
        // the button label. Passing null to SetSelectedWordText puts the keyword placeholder back
        // in the search box.
        ClearToggles();
        CancelSearch();
        SetSelectedWordText(null);
        gameObject.SetActive(false);
        onHideWindowSubject.OnNext(Unit.Default);
    }

    /// <summary>
    /// 検索ウィンドウレイアウトセット
    /// </summary>
    private void SetSearchWindow()
    {
        // Three filters apply in turn: property index 22 must be true, the item count must be at
        // least 1, and ObjectiveID must equal the current quest ID. For example, three matching
        // items produce three toggles in list order.
        List<AC.InvItem> searchWordItems = AC.KickStarter.runtimeInventory.localItems
                                                     .Where(x => x.GetProperty(22).BooleanValue)
                                                     .Where(x => x.count >= 1)
                                                     .Where(x => x.GetProperty("ObjectiveID").IntegerValue == controller.Manager.GetQuestID)
                                                     .ToList();
        if (searchWordItems.Count > 0)
        {
            wordExistView.SetActive(true);
            noWordView.SetActive(false);
            foreach (AC.InvItem searchWordItem in searchWordItems)
            {
                SNSSearchWordToggle wordToggle = Instantiate(wordTogglePrefab, bodyRectTr);
                wordToggle.SetToggle(searchWordItem);
                wordToggleInstances.Add(wordToggle);

                //各単語の値変化を購読
                wordToggle.BodyToggle.OnValueChangedAsObservable()
                          .Subscribe(x =>
                          {
                              OnToggleValueChange(wordToggle, x);
                          })
                          .AddTo(wordToggle.BodyToggle);
            }
            //レイアウトセット
            SetLayout_WordExist();

            // -------------------------------------------------------------------
            // タイムライン演出後の再表示時に単語を選択済みにしておく
            // -------------------------------------------------------------------
            if (timelineSearchWordItems != null)
            {
                // Setting isOn raises the toggle's value-changed event. That runs
                // OnToggleValueChange, so the selection list, icons, box text and the two-word cap
                // all apply as if the player had clicked.
                foreach (AC.InvItem item in timelineSearchWordItems)
                {
                    SetToggleStateFromItem(item, true);
                }
            }
        }
        else
        {
            //検索可能な単語がない
            wordExistView.SetActive(false);
            noWordView.SetActive(true);
            SetLayout_NoWord();
        }
    }

    /// <summary>
    /// 検索決定ボタンをおして、検索可能な単語がある場合のレイアウトセット
    /// </summary>
    private void SetLayout_WordExist()
    {
        // Example: paddingTop 17 plus a 30-high heading plus 10 gives 57. Two 60-high toggles are
        // placed at -57 and -129, leaving the total at 201. Removing the last spacing and adding
        // 15 gives 204, so the button sits at -204. Adding its 50 height and the bottom padding of
        // 21 gives a body height of 275.
        float totalHeight = 0f;
        totalHeight += paddingTop;
        if (wordToggleInstances.Count > 0)
        {
            //単語のトグルインスタンスがすでに生成されていたら
            //検索する単語↓テキストの縦幅も計算に入れ、壁の大きさを調整する
            totalHeight += searchWindowTextTr.sizeDelta.y + 10;
        }
        foreach (SNSSearchWordToggle wordToggle in wordToggleInstances)
        {
            wordToggle.BodyRectTr.anchoredPosition = new Vector2(wordToggle.BodyRectTr.anchoredPosition.x, -totalHeight);
            totalHeight += wordToggle.BodyRectTr.sizeDelta.y;
            totalHeight += spacing_toggles;
        }
        // Removes the spacing added after the last toggle. Callers run this only when at least one
        // toggle exists.
        totalHeight -= spacing_toggles;
        totalHeight += spacing_toggels_seachButton;
        searchButtonRectTr.anchoredPosition = new Vector2(searchButtonRectTr.anchoredPosition.x, -totalHeight);
        totalHeight += searchButtonRectTr.sizeDelta.y;
        totalHeight += paddingBottom;
        bodyRectTr.sizeDelta = new Vector2(bodyRectTr.sizeDelta.x, totalHeight);
    }

    /// <summary>
    /// 検索可能なキーワードが一つもない場合のレイアウトセット
    /// </summary>
    private void SetLayout_NoWord()
    {
        // Example: 17 top padding + 40 text height + 21 bottom padding gives a body height of 78.
        float totalHeight = 0f;
        totalHeight += paddingTop;
        totalHeight += noWordTextRectTr.sizeDelta.y;
        totalHeight += paddingBottom;
        bodyRectTr.sizeDelta = new Vector2(bodyRectTr.sizeDelta.x, totalHeight);
    }

    /// <summary>
    /// 外部からトグルのON/OFFを制御する
    /// </summary>
    /// <param name="item">セットしたい単語</param>
    /// <param name="isOn">ON/OFF</param>
    private void SetToggleStateFromItem(AC.InvItem item, bool isOn)
    {
        foreach (SNSSearchWordToggle wordToggle in wordToggleInstances)
        {
            // Matches on item id. Every toggle with that id is set, and an item with no toggle is
            // ignored.
            if (wordToggle.SearchWordItem.id == item.id)
            {
                wordToggle.BodyToggle.isOn = isOn;
            }
        }
    }

    /// <summary>
    /// 検索ボタンの見た目変更
    /// </summary>
    private void ChangeSearchButton(int toggleCount)
    {
        // Disabling the Button component blocks clicks while the object stays visible. The dimmed
        // look comes from the CanvasGroup alpha, so the button needs a CanvasGroup.
        if (toggleCount == 0)
        {
            // Buttonは下部のCanvasGroupの制御で統一するために、Buttonは無効に
            searchButton.enabled = false;
            searchButton.GetComponent<CanvasGroup>().alpha = 0.5f;
        }
        else
        {
            searchButton.enabled = true;
            searchButton.GetComponent<CanvasGroup>().alpha = 1f;
        }
    }

    /// <summary>
    /// 検索するボタンが押されたとき
    /// </summary>
    private void OnSearchButtonClicked()
    {
        // Repeats the Where filter from Start, so direct calls also cannot start a second search.
        if (duringSearch) return;

        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSSearchButtonOnClick");
        // Locks the toggles for the whole wait, so the selection read in the callback is the one
        // shown when the button was pressed.
        duringSearch = true;
        SearchButtonText.gameObject.SetActive(false);
        searchLoadingImage.gameObject.SetActive(true);
        foreach (SNSSearchWordToggle toggle in wordToggleInstances)
        {
            toggle.SetInteractable(false);
        }

        // With DOTween's default autoplay the sequence starts by itself, and the callback runs
        // once after 1.3 s.
        searchSequence = DOTween.Sequence();
        searchSequence
            // タイプライター演出
            .AppendInterval(1.3f)
            .AppendCallback(() =>
            {
                List<AC.InvItem> searchWordItems = selectedToggles.Select(x => x.SearchWordItem).ToList();
                
                // With no selection, SearchProcess is skipped and only the NoSelect popup is
                // shown.
                if (searchWordItems.Count == 0)
                {
                    //単語が選択されていなかった場合
                    controller.PopUp.ShowPopUp(SNSSearchResult.NoSelect, SNSPopUp.PopUpType.Negative, () =>
                    {
                        onNegativePopupCloseSubject.OnNext(Unit.Default);
                    });
                }
                else
                {
                    //単語一致確認
                    SNSSearchResult result = controller.SearchProcess(searchWordItems);
                    // Success hides the window, then shows the positive popup. Duplicated only
                    // hides the window. FailedResultOver and every other result show a negative
                    // popup. Each popup's close raises the matching subject.
                    if (result == SNSSearchResult.Success)
                    {
                        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSOK");
                        //検索結果表示OKを押したらウィンドウを閉じる
                        HideWindow();
                        //成功ウィンドウ表示
                        controller.PopUp.ShowPopUp(result, SNSPopUp.PopUpType.Positive, () =>
                        {
                            onPositivePopupCloseSubject.OnNext(Unit.Default);
                        });
                    }
                    else if (result == SNSSearchResult.Duplicated)
                    {
                        //検索する単語が既にほかで使用されていた場合、無言で検索ウィンドウを閉じる
                        HideWindow();
                    }
                    else if (result == SNSSearchResult.FailedResultOver)
                    {
                        //単語の組み合わせが正解したが、保存載地がいっぱい
                        //エラーウィンドウを表示
                        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSNG");
                        controller.PopUp.ShowPopUp(
                            result,
                            SNSPopUp.PopUpType.Negative,
                            () => { onNegativePopupCloseSubject.OnNext(Unit.Default); });
                    }
                    else
                    {
                        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSNG");
                        //失敗ウィンドウ表示
                        controller.PopUp.ShowPopUp(result, SNSPopUp.PopUpType.Negative, () =>
                        {
                            onNegativePopupCloseSubject.OnNext(Unit.Default);
                        });
                    }
                }

                // After Success or Duplicated, HideWindow has already cleared wordToggleInstances,
                // so the re-enable loop does nothing. The label and duringSearch are still
                // restored here.
                SearchButtonText.gameObject.SetActive(true);
                searchLoadingImage.gameObject.SetActive(false);
                foreach (SNSSearchWordToggle toggle in wordToggleInstances)
                {
                    toggle.SetInteractable(true);
                }
                duringSearch = false;
            });
    }

    /// <summary>
    /// 単語トグルの値が変化したら
    /// </summary>
    private void OnToggleValueChange(SNSSearchWordToggle toggle, bool isOn)
    {
        if (isOn)
        {
            // The Contains checks make a repeat event with an unchanged state a no-op, so the
            // click sound plays only on a real change.
            if (!selectedToggles.Contains(toggle))
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSPostOnClick");
                selectedToggles.Add(toggle);
            }            
        }
        else
        {
            if (selectedToggles.Contains(toggle))
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSPostOnClick");
                selectedToggles.Remove(toggle);
            }            
        }

        //現在の選択単語が最大数以上だったら
        if (selectedToggles.Count > maxSelect)
        {
            // Example: selecting A, then B, then C gives [A,B,C]. A is removed, leaving [B,C].
            // Setting A.isOn to false raises A's own event, but A is no longer listed, so that
            // nested call only refreshes A's icon and the text.
            SNSSearchWordToggle removeTarget = selectedToggles[0];
            selectedToggles.Remove(removeTarget);
            removeTarget.BodyToggle.isOn = false;
            removeTarget.ChangeIconDisplay();
        }
        toggle.ChangeIconDisplay();
        //選択単語のテキストを更新
        SetSelectedWordText(selectedToggles.Select(x => x.SearchWordItem).ToList());
    }

    /// <summary>
    /// 選択単語をテキストに反映
    /// 単語１  単語２のように表示する
    /// </summary>
    /// <param name="selectedWordItems">選択した単語の一覧</param>
    private void SetSelectedWordText(List<AC.InvItem> selectedWordItems)
    {
        // Returns when no box has been supplied yet, or when the Unity object has been destroyed.
        if (!searchBoxText) return;
        if (selectedWordItems == null || selectedWordItems.Count == 0)
        {
            searchBoxText.text = keyWordSearch.text;
            return;
        }
        // Each word is translated into the current language from its line ID, then followed by two
        // spaces. Two words W1 and W2 become "W1  W2  ", trailing spaces included.
        StringBuilder builder = new StringBuilder();
        foreach (AC.InvItem item in selectedWordItems)
        {
            AC.InvVar searchWordProperty = item.GetProperty("SearchWord");
            builder.Append(AC.KickStarter.runtimeLanguages.GetTranslation(
                searchWordProperty.TextValue,
                searchWordProperty.textValLineID,
                AC.Options.GetLanguage(),
                AC.AC_TextType.InventoryItemProperty
            ));
            builder.Append("  ");
        }
        searchBoxText.text = builder.ToString();
    }

    /// <summary>
    /// チェックを外す
    /// </summary>
    private void ClearToggles()
    {
        foreach (SNSSearchWordToggle toggle in wordToggleInstances)
        {
            // Destroy takes effect later in the frame. The lists are cleared right away, so later
            // code sees no toggles, and no value-changed events fire.
            Destroy(toggle.gameObject);
        }

        wordToggleInstances.Clear();
        selectedToggles.Clear();
    }

    /// <summary>
    /// タイプライター演出中にウィンドウを閉じた場合、検索アニメーションを中断する
    /// </summary>
    private void CancelSearch()
    {
        if (searchSequence != null)
        {
            // Kill does not complete the sequence, so its callback never runs: no SearchProcess
            // call and no popup.
            searchSequence.Kill();
            searchSequence = null;
        }
        SearchButtonText.gameObject.SetActive(true);
        searchLoadingImage.gameObject.SetActive(false);
        duringSearch = false;
    }

    /// <summary>
    /// 単体テスト
    /// 特定のトグルを取得する
    /// </summary>
    public Toggle GetWordToggle(int index)
    {
        // The index is not checked, so an out-of-range value throws ArgumentOutOfRangeException.
        return wordToggleInstances[index].BodyToggle;
    }

    /// <summary>
    /// 単体テスト
    /// トグルの数を取得する
    /// </summary>
    public int GetWordToggleCount()
    {
        return wordToggleInstances.Count;
    }

    /// <summary>
    /// Forwards to the toggle at index, which fades its highlight in.
    /// </summary>
    public void ChengeToggleImage(int index)
    {
        wordToggleInstances[index].ChengeselectedImage();
    }

    public void ChangeSelectedSearchImage()
    {
        // Swaps the sprite on the search button's Image. ChangeDeSelectedSearchImage swaps it back
        // to _nomalImage.
        searchButton.gameObject.GetComponent<Image>().sprite = _selectImage;
    }

    public void ChangeDeSelectedSearchImage()
    {
        searchButton.gameObject.GetComponent<Image>().sprite = _nomalImage;
    }
}
