/*
 * Watches controller and keyboard input every frame to restart the game, to toggle a debug panel
 * and to fast-forward time, and loads its settings from a JSON file. Start subscribes every stream
 * with AddTo(this), so each one ends when this component is destroyed. Start then reads the config
 * and overwrites the Inspector values. The debug filters read isDebug on each frame, and the timer
 * poll first fires a second later, so the loaded values are the ones that take effect. ResetGame
 * does nothing while the change or title scene is loaded. Otherwise it clears the timer, action
 * lists, subtitle and speech menus and music, then restarts into changeSceneName.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired;
using AC;
using UniRx;
using UnityEngine.SceneManagement;

public class GameReset : MonoBehaviour {

    /// <summary>
    /// Scene that ResetGame restarts into; while it is loaded, reset requests are ignored.
    /// </summary>
    [SerializeField]
    private string changeSceneName;

    /// <summary>
    /// While this scene is loaded, reset requests are ignored.
    /// </summary>
    [SerializeField]
    private string titleSceneName;


    /// <summary>
    /// Passed to TimerManager.Initialize, and replaced by the config value before that call
    /// happens.
    /// </summary>
    public float timeLimit = 1200f;
    // デバック機能を使いたい時はインスペクターでチェック入れる
    public bool isDebug;
    public bool isControllerSwitch;


    private bool isButtonPressed = false;
    /// <summary>
    /// Guards Initialize so it runs at most once, even if another interval tick arrives before the
    /// disposal takes effect.
    /// </summary>
    private bool timerInstanceExists = false;
    /// <summary>
    /// Kept in a field so the interval callback can dispose its own subscription once the timer is
    /// set up.
    /// </summary>
    private IDisposable timerCheckDisposable;

    /// <summary>
    /// Time.timeScale used while the debug fast-forward input is held; replaced by the config value
    /// in Start.
    /// </summary>
    private float speedTimescale = 10f;

    // Start is called before the first frame update
    void Start() {
        
        //リセットボタンの組み合わせが押されたらリセットする
        Observable.EveryUpdate()
            .Where(_ => ACInputRewired.instance.GetButton("ResetGame1") &&
                        ACInputRewired.instance.GetButton("ResetGame2") &&
                        ACInputRewired.instance.GetButton("ResetGame4"))
            .Where(_ => ACInputRewired.instance.GetButtonDown("ResetGameSubmit") ||
                        ACInputRewired.instance.GetButtonDown("Setting"))
            .ThrottleFirst(TimeSpan.FromSeconds( 2 ) )
            .Subscribe(_ => {
                // Fires when ResetGame1, ResetGame2 and ResetGame4 are all held and
                // ResetGameSubmit or Setting goes down in the same frame. ThrottleFirst then
                // ignores further matches for two seconds.
                Debug.Log("reset");
                ResetGame();
            })
            .AddTo( this );
        // リセットボタンが長押しされたらリセットする
        Observable.EveryUpdate()
            .Where(_ => ACInputRewired.instance.GetButtonLongPress("ResetGameLongPress"))
            .Subscribe(_ => {
                // Has no throttle, so it calls ResetGame on every frame in which the long press
                // reports true.
                ResetGame();
            })
            .AddTo( this );


        // Inspectorから操作できるデバッグ機能
        Observable.EveryUpdate()
            .Where(_ => isDebug)
            .Where(_ => Input.GetKeyDown(KeyCode.L) )
            .ThrottleFirst(TimeSpan.FromMilliseconds(500))
            .Subscribe(_ => {
                // L key while isDebug is set, throttled to once per 500 ms. It toggles the first
                // CanvasGroup found on this object or its children, together with cursor
                // visibility.
                Debug.Log("Inspectorデバッグ");
                var canvasGroup = transform.GetComponentInChildren<CanvasGroup>();
                Debug.Log("canvasGroup: " + canvasGroup);

                if (canvasGroup != null)
                {
                    // Only an alpha of exactly 0 counts as hidden; any other value, such as 0.5,
                    // leads to hiding.
                    if (canvasGroup.alpha == 0)
                    {
                        canvasGroup.alpha = 1;
                        canvasGroup.interactable = true;
                        canvasGroup.blocksRaycasts = true;
                        UnityEngine.Cursor.visible = true;
                    }
                    else
                    {
                        canvasGroup.alpha = 0;
                        canvasGroup.interactable = false;
                        canvasGroup.blocksRaycasts = false;
                        UnityEngine.Cursor.visible = false;
                    }
                }
            })
            .AddTo( this );




        // デバック機能 Viewボタンが押されている間timescaleをspeedTimescale倍にしておく
        Observable.EveryUpdate()
            .Where(_ => isDebug)
            .Where(_ =>!ACInputRewired.instance.GetButton("ResetGame1") &&
                    !ACInputRewired.instance.GetButton("ResetGame2") &&
                    !ACInputRewired.instance.GetButton("ResetGame4"))
            .Select(_ =>
            {
                // Fast-forward is true while button 6 on any joystick or the 1 key is held. It is
                // skipped while any reset button is held, so the reset combo doesn't also speed up
                // time. DistinctUntilChanged passes only changes, so timeScale is set once on
                // press and restored to 1 once on release.
                foreach (var joystick in ReInput.controllers.Joysticks)
                {
                    if (joystick.GetButton(6))
                    {
                        return true;
                    }
                }

                if (UnityEngine.Input.GetKey(KeyCode.Alpha1))
                {
                    return true;
                }

                return false;
            })
            .DistinctUntilChanged()
            .Subscribe(isPressed =>
            {
                if (isPressed)
                {
                    Debug.Log("Viewボタンが押されています！");
                    Time.timeScale = speedTimescale;
                    KickStarter.dialog.SkipChange(true);
                }
                else
                {
                    Time.timeScale = 1;
                    KickStarter.dialog.SkipChange(false);
                }
            })
            .AddTo(this);


        // Polls once a second until the TimerManager singleton exists, then initializes it with
        // timeLimit and stops polling.
        timerCheckDisposable = Observable
            .Interval(TimeSpan.FromSeconds(1))
            .Subscribe(_ =>
            {
                if (Singleton<TimerManager>.s_InstanceExists && !timerInstanceExists)
                {
                    timerInstanceExists = true;
                    Singleton<TimerManager>.s_Instance.Initialize(timeLimit);
                    timerCheckDisposable
                        .Dispose();
                }
            })
            .AddTo(this);
        
        
        // configファイルの設定を読み込む
        // 設定ファイルのパス
        string configFilePath = System.IO.Path.Combine(Application.dataPath, "../config.json");

        // Config クラスのインスタンスを作成
        TimerConfig config;

        // ファイルが存在するか確認
        if (System.IO.File.Exists(configFilePath))
        {
            // 設定ファイルからデータを読み込む
            config = JsonUtility.FromJson<TimerConfig>(System.IO.File.ReadAllText(configFilePath));
        }
        else
        {
            // 設定ファイルが存在しない場合はデフォルトの設定を作成
            config = new TimerConfig();

            // JSON に変換
            string jsonSettings = JsonUtility.ToJson(config, true);

            // 設定ファイルに書き込む
            System.IO.File.WriteAllText(configFilePath, jsonSettings);

            // The file sits one folder above Application.dataPath. When it is missing, TimerConfig
            // defaults are written there as indented JSON and used directly.
            Debug.Log("Default config file created at: " + configFilePath);
        }

        // 外部から読み込めるように変数で定義
        timeLimit = config.timerSettings.timeLimit;
        // Integer flag: only 1 enables debug; 0 or any other value disables it.
        isDebug = config.timerSettings.isDebug == 1;
        speedTimescale = config.timerSettings.speedTimescale;
        
        // Stored for other code; nothing in this class reads it.
        isControllerSwitch = config.timerSettings.isControllerSwitch == 1;
    }
    
    
    
    // リセットする処理
    private void ResetGame() {
        
        // 次のシーンへ移動した後や、強制リセットを直後してると不都合なので弾く
        if (SceneManager.GetSceneByName(changeSceneName).isLoaded) {
            Debug.Log("最初のシーンを表示しているのでリセット処理はスキップします");
            return;
        }
        // タイトルを表示しているのでリセット処理はスキップする
        if (SceneManager.GetSceneByName(titleSceneName).isLoaded){
            Debug.Log("タイトルシーンを表示しているのでリセット処理はスキップします");
            return;
        }
        
        // タイマーをリセットする
        if (Singleton<TimerManager>.s_InstanceExists) {
            // The reset is done in this order: timer reset, all action lists killed, subtitle and
            // speech bubble menus removed, music stopped, and finally RestartGame into
            // changeSceneName.
            Singleton<TimerManager>.s_Instance.ResetTimer();
        }
        
        KickStarter.actionListManager.KillAllLists();

        // 字幕モードだったら消す
        Menu subtitles = PlayerMenus.GetMenuWithName("Subtitles");
        // Each menu is looked up and handled on its own, so a missing one does not stop the other
        // from being turned off and its canvas destroyed.
        Menu subtitlesBg = PlayerMenus.GetMenuWithName("SubtitlesBG");
        if (subtitles != null) {
            subtitles.ForceOff(false);
            if (subtitles.RuntimeCanvas != null) {
                Destroy(subtitles.RuntimeCanvas.gameObject);
            }
        }
        if (subtitlesBg != null) {
            subtitlesBg.ForceOff(false);
            if (subtitlesBg.RuntimeCanvas != null) {
                Destroy(subtitlesBg.RuntimeCanvas.gameObject);
            }
        }
        
        Menu speechMenu = Singleton<IntractIconManager>.s_Instance.getSpeechMenu();
        // 生成されているスピーチバブルメニューを破棄
        if (speechMenu != null) {
            Destroy(speechMenu.RuntimeCanvas.gameObject);
            // Clears the stored reference after its canvas is destroyed, so later calls don't get
            // a menu whose canvas is gone.
            Singleton<IntractIconManager>.s_Instance.setSpeechMenu(null);
        }

        // BGMを停止する
        KickStarter.stateHandler.GetMusicEngine().StopAll(0f, true);
        
        // シーンをリセットする
        KickStarter.RestartGame(true, changeSceneName, true) ;

    }

}


public static class IEnumerableExtensions {
    /// <summary>
    /// Pages are zero-based: pageNumber 2 with countPerPage 5 skips 10 items and yields items 10 to
    /// 14, or fewer at the end.
    /// </summary>
    public static IEnumerable<T> Paging<T>(this IEnumerable<T> self, int pageNumber, int countPerPage) {
        return self.Skip(countPerPage * pageNumber).Take(countPerPage);
    }
}
