/*
 * Turns directional, submit and cancel input into actions on a document screen that has an index
 * list, a detail scrollbar and a picture view. While enabled, it runs two per-frame UniRx streams
 * that read the SELROTECVertical axis through ACInputRewired and nudge the detail scrollbar. While
 * the picture close button is active in the hierarchy, the vertical and scroll methods do nothing,
 * and Submit or Cancel close the picture. VerticalUp and VerticalDown move _selectNum between 0
 * and _maxIndex, jump the index scroller there, then click that cell's button. InitializeInput
 * must run first so that _maxIndex reflects the scroller's model count.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using AC;

/// <summary>
/// 相馬たちの情報の入力担当スクリプト
/// </summary>
public class DocSelrotecInput : MonoBehaviour, IDocInput
{
    [SerializeField]
    private UnityEngine.UI.Button _CloseButton;
    
    [SerializeField]
    private DocSelrotecIndexScroller _docSelrotecIndexScroller;
    
    [SerializeField]
    private Scrollbar _docSelrotecDetailScoller;
    
    [SerializeField]
    private UnityEngine.UI.Button _openPicButton;
    
    [SerializeField]
    private UnityEngine.UI.Button _closePicButton;
    
    /// <summary>
    /// The last selectable index, set by InitializeInput to the scroller's model count minus one;
    /// VerticalDown stops here.
    /// </summary>
    private int _maxIndex;
    
    // 核報告で選択している間、 選択対象を選択する動作があるためにUI操作用
    private int _selectNum;

    /// <summary>
    /// Holds the two subscriptions made in OnEnable so that OnDisable can dispose them.
    /// </summary>
    private readonly List<IDisposable> _disposables = new List<IDisposable>();
    
    private void OnEnable()
    {
        // The positive direction of the axis raises the scrollbar value; while it is held,
        // ThrottleFirst lets at most one step through every 0.1 seconds.
        var upSubscribe = this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetButton("SELROTECVertical"))
            .ThrottleFirst(TimeSpan.FromSeconds(0.1f)) // 選択肢は直接選べるので、間をいくらか缶スル
            .Subscribe(_ => ScrollUp());
        
        // The negative direction lowers the value, with the same throttle.
        var downSubscribe = this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetNegativeButton("SELROTECVertical"))
            .ThrottleFirst(TimeSpan.FromSeconds(0.1f)) // 選択肢は直接選べるので、間をいくらか缶スル
            .Subscribe(_ => ScrollDown());

        _disposables.Add(upSubscribe);
        _disposables.Add(downSubscribe);
    }

    private void OnDisable()
    {
        // Disposing ends both streams, so the scrollbar does not move while the object is
        // disabled.
        _disposables.ForEach((x) => x.Dispose());
    }

    public void VerticalUp()
    {
        // 情報画像を表示中は、行動しません
        if (_closePicButton.gameObject.activeInHierarchy)
        {
            return;
        }
        
        // 一番上は処理が起きない
        if (_selectNum == 0)
        {
           return; 
        }

        // 上の選択肢へ移動、選択中の情報をScroller内に表示
        _selectNum--;
        _docSelrotecIndexScroller.JumpToDataIndex(_selectNum, OnSubmit); // 情報をScroller内に表示し終わったらOnSubmitを実行
    }

    /// <summary>
    /// 情報画像の上スクロールを模倣
    /// </summary>
    public void ScrollUp()
    {
        if (_closePicButton.gameObject.activeInHierarchy)
        {
            return;
        }
        // Unity's Scrollbar keeps its value between 0 and 1, so about ten 0.1 steps cross the
        // whole range.
        _docSelrotecDetailScoller.value += 0.1f;
    }

    /// <summary>
    /// 情報画像の下スクロールを模倣
    /// </summary>
    public void ScrollDown()
    {
        if (_closePicButton.gameObject.activeInHierarchy)
        {
            return;
        }
        _docSelrotecDetailScoller.value -= 0.1f;
    }

    public void VerticalDown()
    {
        // 情報画像を表示中は、行動しません
        if (_closePicButton.gameObject.activeInHierarchy)
        {
            return;
        }
        
        // 一番下は処理が起きない
        if (_selectNum == _maxIndex)
        {
            return;
        }
        
        // 一つ下の選択肢へ移動、選択中の情報をScroller内に表示
        _selectNum++;
        // For example, with five models _maxIndex is 4: from index 3 this moves to 4, and the next
        // press returns early.
        _docSelrotecIndexScroller.JumpToDataIndex(_selectNum, OnSubmit);
    }

    public void HorizontalRight()
    {
    }

    public void HorizontalLeft()
    {
    }

    // 情報画像の表示と非表示を行う
    public void Submit()
    {
        if (_closePicButton.gameObject.activeInHierarchy)
        {
            _closePicButton.onClick?.Invoke();  ///写真を閉じる
            return;
        }

        _openPicButton.onClick?.Invoke();  // TKCの名前をクリックしたいので間で　妥当性は不明
    }

    // 情報画像画面を閉じる
    public void Cancel()
    {
        // Cancel closes an open picture first, so only a second Cancel reaches the document close
        // button.
        if (_closePicButton.gameObject.activeInHierarchy)
        {
            _closePicButton.onClick?.Invoke();  ///写真を閉じる
            return;
        }

        _CloseButton.onClick?.Invoke();    //Docを閉じる
    }

    public void Write()
    {
    }

    public void InitializeInput()
    {
        _maxIndex = 0;
        // With zero models this gives -1.
        _maxIndex = _docSelrotecIndexScroller.GetNumberOfModels()-1;    // マジックナンバーになくないように、指定してくれた方が後々楽
    }

    /// <summary> 選択中の枠の初期選択肢にカーソルを合わせて開閉処理を行い、該当枠の情報画像を表示 </summary>
    private void OnSubmit()
    {
        // Invokes the onClick handler of the cell button at the current index; it runs as the
        // callback once the scroller has finished jumping.
        _docSelrotecIndexScroller.GetCellViewButton(_selectNum).onClick?.Invoke();
    }
    
    /// <summary> 核報告で行きつく先はDocSelrotecInput。
    ///          OKになったとき、書類一覧表示にカーソルで行く
    ///          回答済み書類を表示したいから。カーソルもしてくれるが、
    ///          同時に情報画像を表示させる仕様なのでここで選択することで
    ///          画像を表示しないようにします</summary>
    public void SetSelectNum(int selectNum)
    {
        // Sets the index without jumping or clicking, so the next VerticalUp or VerticalDown moves
        // from this position.
        _selectNum = selectNum;
    }
    
    /// <summary> DocSelrotecDropInputにわたし、Enterを押したときにカーソルしている数字で承認するか決めます  </summary>
    public int GetSelectNum()
    {
        return _selectNum;
    }
}
