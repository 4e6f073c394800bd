/*
 * Drives controller and keyboard navigation of a list of research documents. Vertical input moves
 * a remembered data index through the scroller, and Submit clicks whichever button the EventSystem
 * has selected. InitializeInput recounts the matching items and rebuilds the list of active
 * selectables. Items are counted from the AC runtime inventory, filtered by the research document
 * type and the current "Episode" global variable. Adding an inventory item or closing the
 * "SubtitlesBG" menu both repeat the count, which puts the cursor on the newest entry. Event
 * handlers are attached only while the component is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AC;

public class DocResearchInput_Old : MonoBehaviour, IDocInput
{
    [SerializeField]
    private DocResearchScroller _docResearchScroller;

    [SerializeField]
    private UnityEngine.UI.Button _closePicButton;
    
    [SerializeField]
    private Selectable[] _currentSelectables;
    
    /// <summary>
    /// Highest valid data index, which is the matching item count minus one, or -1 when no items
    /// match.
    /// </summary>
    private int _maxIndex;
    /// <summary>
    /// Data index last sent to the scroller. VerticalUp and VerticalDown keep it between 0 and
    /// _maxIndex inclusive.
    /// </summary>
    private int _selectMemo;

    /// <summary>
    /// Last button submitted while the picture view was closed. It is re-selected after each Submit
    /// so the cursor stays on the list entry.
    /// </summary>
    private UnityEngine.UI.Button _returnButton;

    private List<Selectable> _enableSelectables = new List<Selectable>();

    void OnEnable()
    {
        EventManager.OnInventoryAdd += OnInventoryAdd;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
    }

    void OnDisable()
    {
        EventManager.OnInventoryAdd -= OnInventoryAdd;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }

    public void VerticalUp()
    {
        // Stops at index 0 so the scroller never receives a negative index.
        if (_selectMemo <= 0)
        {
           return; 
        }

        _selectMemo--;
        _docResearchScroller.JumpToDataIndex(_selectMemo,null);
    }

    public void VerticalDown()
    {
        // The upper bound is inclusive. With 3 matching items _maxIndex is 2, so the index moves
        // 0, 1, 2 and then stops.
        if (_selectMemo == _maxIndex)
        {
            return;
        }
        
        _selectMemo++;
        _docResearchScroller.JumpToDataIndex(_selectMemo,null);
    }

    public void HorizontalRight()
    {
    }

    public void HorizontalLeft()
    {
    }

    public void Submit()
    {
        // Submit does nothing unless the selected UI object carries a Button.
        var enableButton = GetEnableButton();
        if (enableButton == null)
        {
            return;
        }

        // 画像表示中は、最初の画面に戻る時用に記憶しておく。
        if (!_closePicButton.gameObject.activeInHierarchy)
        {
            _returnButton = enableButton;
        }
        
        // The check below runs after the click, so it sees whatever the click did to the close
        // button's visibility.
        enableButton.onClick?.Invoke();
        
        // 画像表示中は画像を閉じているので、カーソル再指定
        if (_closePicButton.gameObject.activeInHierarchy)
        {
            _closePicButton.Select();
            return;
        }
        // 一覧表示中は最後に選んだ選択肢にカーソル再指定
        _returnButton.Select();
    }

    public void Cancel()
    {
        // 今の所Cancelはなし
    }

    public void Write()
    {
    }

    public void InitializeInput()
    {
        _selectMemo = 0;
        _maxIndex = 0;
        // Both values start at the newest item. With five matching items both become 4, so the
        // list opens at its end.
        _selectMemo = GetNumberItems();
        _maxIndex = GetNumberItems();
        SetEnableSelectables();
        
        // スタートの選択肢を選択。ストーリー中一番最新の調査が選択される仕様
        if (_enableSelectables.Count > 0)
        {
            // Selects the first active selectable in inspector order, independent of _selectMemo.
            _enableSelectables[0].Select(); 
        }
    }
    
    /// <summary>
    /// Waits half a second, then recounts the items, refreshes the selectables and jumps the
    /// scroller to the newest index.
    /// </summary>
    private async void OnInventoryAdd(InvItem invItem, int amount)
    {
        //　処理順の影響か、Activateになるのが遅いので少し待つ
        await UniTask.Delay(System.TimeSpan.FromSeconds(0.5));
        // Unity's overloaded equality makes a destroyed component equal null, so this stops the
        // handler from running on a component destroyed during the delay.
        if (this == null)
        {
            return;
        }
        _maxIndex = GetNumberItems();
        SetEnableSelectables();
        _selectMemo = _maxIndex;
        _docResearchScroller.JumpToDataIndex(_selectMemo,null);
    }

    // 選択肢表示中にサブタイトル出すと選択がおかしくなるので
    // 選択肢にあったサブタイトルメニューが閉じた時に
    // 直前に追加された最新情報になるように処理
    private void OnMenuTurnOff(Menu _menu, bool isInstant)
    {
        // Only closing the menu titled "SubtitlesBG" resets the cursor. Other menus closing leave
        // it alone.
        if (_menu.title == "SubtitlesBG")
        {
            InitializeInput();
        }
    }

    /// <summary>
    /// Rebuilds _enableSelectables from _currentSelectables, keeping only objects active in the
    /// hierarchy and keeping inspector order.
    /// </summary>
    private void SetEnableSelectables()
    {
        if (_currentSelectables != null)
        {
            _enableSelectables.Clear();
        }
        foreach (var item in _currentSelectables)
        {
            if (item.gameObject.activeInHierarchy)
            {
                _enableSelectables.Add(item);   
            }
        }
    }

    private UnityEngine.UI.Button GetEnableButton()
    {
        var currentSelectedObject = EventSystem.current.currentSelectedGameObject;
        if (currentSelectedObject == null)
        {
            return null;
        }
            
        UnityEngine.UI.Button currentSelectButton;
        if (currentSelectedObject.TryGetComponent(out currentSelectButton))
        {
            return currentSelectButton;
        }

        return null;
    }

    private int GetNumberItems()
    {
        // Keeps items whose document type equals the research type and whose property 5 equals the
        // Episode variable. The ordering does not change the returned count.
        var researchId = SelrotecCommonFunc.GetDocType("調査");
        var episodeID = GlobalVariables.GetVariable("Episode", false).IntegerValue;
        var items = KickStarter.runtimeInventory.localItems
            .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
            .Where(x => x.GetProperty(5).IntegerValue == episodeID)
            .OrderBy(x => 
                x.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue)
            .ToList();
        // Returns the last valid index, or -1 when no item matches.
        return items.Count -1;
    }
    
    // チェックポイント復帰時に変更前の選択先を選択します
    public void SetSelectNum(int value)
    {
        // Only the memo changes here. The scroller is not moved, so the next vertical input steps
        // from this value.
        _selectMemo = value;
    }
}
