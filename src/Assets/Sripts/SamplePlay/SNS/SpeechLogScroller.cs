/*
 * Backs the speech-log menu. When the AC "SpeechLog" menu opens, it rebuilds the models from AC's
 * speech log, hooks scroller events, becomes the scroller's delegate, measures the cells and jumps
 * to the newest entry. Heights are measured in a first ReloadData pass while the scroller is
 * stretched tall, and a second pass lays the cells out with the stored sizes. Menu events are only
 * handled while the component is enabled, and each rebuild publishes the entry count.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AC;

public class SpeechLogModel
{
    public string name;
    public string message;
    /// <summary>
    /// Cell height, written by SpeechLogCellView.SetView during the measuring pass and returned by
    /// GetCellViewSize.
    /// </summary>
    public float size;
    public bool cellSizeCalcurated = false;
}

public class SpeechLogScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField] private EnhancedScroller enhancedScroller;
    [SerializeField] private SpeechLogCellView cellPrefab;
    /// <summary>
    /// True only during the first ReloadData in ResizeScroller, so that only that pass overwrites
    /// model sizes.
    /// </summary>
    private bool calcurateCellSize = true;
    private List<SpeechLogModel> models = new List<SpeechLogModel>();
    public List<SpeechLogModel> Models => models;
    /// <summary>
    /// A plain Subject keeps no value, so subscribers only see counts from rebuilds that happen
    /// after they subscribe.
    /// </summary>
    private Subject<int> modelCountSubject = new Subject<int>();
    public System.IObservable<int> ModelCountSubject => modelCountSubject;

    private void OnEnable()
    {
        Debug.Log("SpeechLogScroller OnEnable");
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
    }

    private void OnDisable()
    {
        Debug.Log("SpeechLogScroller OnDisable");
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }

    private void OnMenuTurnOn(Menu _menu, bool isInstant)
    {
        Debug.Log("OnMenuTurnOn " + _menu.title);
        if (_menu.title == "SpeechLog")
        {
            // Content is rebuilt before the scroller asks the delegate for data, and sizes are
            // measured before the jump to the last entry.
            SetContent();
            enhancedScroller.cellViewVisibilityChanged += ScrollerCellViewVisibilityChanged;
            enhancedScroller.cellViewInstantiated += OnCellViewInstantiated;
            enhancedScroller.Delegate = this;
            ResizeScroller();
            enhancedScroller.JumpToDataIndex(models.Count-1, 0f, 0f, true, EnhancedScroller.TweenType.easeInQuad, 0.01f);
        }
    }

    private void OnMenuTurnOff(Menu _menu, bool isInstant)
    {
        Debug.Log("OnMenuTurnOff " + _menu.title);
        if (_menu.title == "SpeechLog")
        {
            enhancedScroller.cellViewVisibilityChanged -= ScrollerCellViewVisibilityChanged;
            enhancedScroller.cellViewInstantiated -= OnCellViewInstantiated;
            ACSoundSupporter.s_Instance.InteractActionList("InGame_Log_Back");
        }
    }

    private void ScrollerCellViewVisibilityChanged(EnhancedScrollerCellView view)
    {
        if (view.active)
        {
            SpeechLogCellView cell = (SpeechLogCellView)view;
        }
    }

    /// <summary>
    /// セルViewに表示する会話ログをモデルに詰める
    /// </summary>
    private void SetContent()
    {
        models.Clear();
        List<SpeechLog> logList = KickStarter.runtimeVariables.GetSpeechLog();
        foreach(SpeechLog log in logList)
        {
            // The rich-text version is used when present, with the full text as the fallback.
            var logText = (log.textWithRichTextTags != null) ? log.textWithRichTextTags : log.fullText;
            string logName = log.speakerName;
            // The "Player" speaker is shown under the player's name in the current language.
            if (log.speakerName == "Player")
            {
                logName = KickStarter.player.GetName(Options.GetLanguage());
            }
            string message = SelrotecCommonFunc.CustomTagReplace(logText);
            var speechLogModel = new SpeechLogModel() { name = logName, message = message };
            models.Add(speechLogModel);
        }
        modelCountSubject.OnNext(models.Count);
    }

    public void ScrollPosition(float value)
    {
        enhancedScroller.ScrollPosition = enhancedScroller.ScrollPosition + value;
    }

    public void ResizeScroller()
    {
        var rectTransform = enhancedScroller.GetComponent<RectTransform>();
        var defaultSize = rectTransform.sizeDelta;
        // The tall height is meant to place every cell inside the visible area during the first
        // reload, so each one is created and measured. The original size is then restored and the
        // list reloaded with the measured heights.
        rectTransform.sizeDelta = new Vector2(defaultSize.x, float.MaxValue);
        calcurateCellSize = true;
        enhancedScroller.ReloadData();
        rectTransform.sizeDelta = defaultSize;
        calcurateCellSize = false;
        enhancedScroller.ReloadData();
    }

    private void OnCellViewInstantiated(EnhancedScroller scroller, EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView)
    {
    }

    #region delegate

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SpeechLogCellView cellView = scroller.GetCellView(cellPrefab) as SpeechLogCellView;
        // Passes the measuring flag so the cell writes its height into the model only during the
        // first pass.
        cellView.SetView(models[dataIndex], calcurateCellSize);

        return cellView;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Sizes stay 0 until the measuring pass has filled them in.
        return models[dataIndex].size;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }

    // ログから質問を押した場合のみ
    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete = null)
    {
        // The 0.5 offsets center the entry in the viewport, using a 0.1 s linear tween;
        // jumpComplete runs when the jump ends.
        enhancedScroller.JumpToDataIndex(dataIndex, 0.5f, 0.5f, true, EnhancedScroller.TweenType.linear, 0.1f, jumpComplete);
    }

    #endregion
}
