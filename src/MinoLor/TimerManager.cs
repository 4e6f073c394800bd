/*
 * Runs a countdown timer that outlives scene loads and, when it expires, fires the AC Interaction
 * on the same GameObject. Start subscribes to the per-frame update stream, reads the time limit
 * from the GameReset component on the RewiredInputManager clone, and hides the title load button.
 * StartTimer refills the remaining time from timeLimit and shows the timer, while ResetTimer stops
 * and hides it without firing the interaction. After each scene change the load button is hidden
 * again on the title scene. RestartGame closes and destroys the subtitle and speech windows and
 * stops all music.
 */
using UnityEngine;
using TMPro;
using UniRx;
using UnityEngine.SceneManagement;
using System.Linq;
using Rewired;
using AC;

public class TimerManager : PersistentSingleton<TimerManager>
{
    //表示するテキストオブジェクト
    public TMP_Text timerText;
    public CanvasGroup timerCanvasGroup;
    /// <summary>
    /// The limit is in seconds (900 = 15 minutes). Start and Initialize can overwrite it, and a new
    /// value only applies at the next StartTimer.
    /// </summary>
    public float timeLimit = 900f; //15*60
    private float timeRemaining;
    float speedTimescale = 5.0f;
    private bool timerRunning; //タイマーがスタートしたのか判断するフラグ
    bool isDebug = false;
    public TitleInput titleInput;
    private Rewired.Player player;

    // Start is called before the first frame update
    void Start()
    {
        // update timer on frame  ・・・
        Observable.EveryUpdate()
            .Where(_ => timerRunning)
            .Subscribe(_ =>
        {
            if (timeRemaining > 0)
            {
                // Unscaled time keeps the countdown running at real speed while Time.timeScale is
                // paused or changed.
                timeRemaining -= Time.unscaledDeltaTime;
                //タイム表示の関数を呼び出す
                DisplayTime(timeRemaining);
            }
            else
            {
                // Clearing timerRunning makes the Where filter drop later frames, so Interact runs
                // only once per StartTimer.
                timeRemaining = 0;
                timerRunning = false;
                timerCanvasGroup.alpha = 0.0f;
                //AC GetComponentで そのオブジェクトに設定されたイベントを実施させることが可能
                GetComponent<AC.Interaction>().Interact();
            }
        }).AddTo(this);

        // The timer stays invisible until StartTimer sets alpha to 1.
        timerCanvasGroup.alpha = 0.0f;

        // シーンの遷移完了後のイベントを登録
        EventManager.OnAfterChangeScene += OnAfterChangeScene;

        // タイトルのロードボタンとロードラインを非表示にする
        try
        {
            GameObject actObject = UtilGameObject.Find<GameObject>("Button_load", false);
            if (actObject != null)
            {
                actObject.SetActive(false);
            }
            GameObject line_load = UtilGameObject.Find<GameObject>("line_load", false);
            if (line_load != null)
            {
                line_load.SetActive(false);
            }
        }
        catch (System.Exception e)
        {
        }

        // 現在のタイムリミットを保持するため、シーンで作られるInputManagerからタイムリミットを取得し初期化処理を行う
        try
        {
            // If the clone or GameReset is missing, the exception is swallowed and timeLimit keeps
            // its inspector value.
            var rewiredMb = UtilGameObject.Find<GameObject>("RewiredInputManager(Clone)", false, null, true);
            GameReset gameReset = rewiredMb.GetComponent<GameReset>();
            timeLimit = gameReset.timeLimit;
        }
        catch (System.Exception e)
        {
        }
    }


    void OnDestroy()
    {
        // シーンの遷移完了後のイベントを解除
        EventManager.OnAfterChangeScene -= OnAfterChangeScene;
    }

    /**
     * シーン遷移開始前に実行される処理
     */
    void OnBeforeChangeScene(string nextSceneName)
    {
    }

    /**
     * シーン遷移完了後に実行される処理
     */
    void OnAfterChangeScene(AC.LoadingGame loadingGame)
    {
        // The load controls only exist on the title scene, so other scenes are skipped.
        if (SceneManager.GetActiveScene().name == "0_Title")
        {
            // タイトルのロードボタンとロードラインを非表示にする
            try
            {
                GameObject actObject = UtilGameObject.Find<GameObject>("Button_load", false);
                if (actObject != null)
                {
                    actObject.SetActive(false);
                }
                GameObject line_load = UtilGameObject.Find<GameObject>("line_load", false);
                if (line_load != null)
                {
                    line_load.SetActive(false);
                }
            }
            catch (System.Exception e)
            {
            }
        }
    }

    public void Initialize(float _timelimit)
    {
        timeLimit = _timelimit;
    }

    //タイマースタート
    public void StartTimer()
    {
        //タイマーの値をタイムリミットにセットする
        timeRemaining = timeLimit;
        //タイマー実行開始のフラグを立たせる
        timerRunning = true;
        timerCanvasGroup.alpha = 1.0f;
    }

    /// <summary>
    /// Unlike expiry, a reset does not trigger the interaction.
    /// </summary>
    public void ResetTimer()
    {
        timeRemaining = 0;
        timerRunning = false;
        timerCanvasGroup.alpha = 0.0f;
    }

    //タイマー処理
    void DisplayTime(float timeToDisplay)
    {
        //タイマーの値を+1する
        //フォーマットを使用して、分：秒のテキストに変える(11:12 15:00)
        timeToDisplay += 1;
        // The +1 makes the display round up. For example, 59.3 becomes 60.3 and shows 01:00, while
        // 0.5 becomes 1.5 and shows 00:01. Zero is never shown while the timer counts.
        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);
        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }
    

    public void RestartGame()
    {
        // 被害者のセリフウィンドウを取得
        Menu menu = PlayerMenus.GetMenuWithName("Subtitles");
        // Victimセリフウィンドウが開かれてるとき
        if (menu != null)
        {
            // Victimセリフウィンドウを強制的に閉じる
            menu.ForceOff();
            // runtimeCanvasがnullでない場合 破棄する
            if (menu.RuntimeCanvas != null)
            {
                // Destroying the runtime canvas removes the window's instance from the scene
                // instead of only hiding it.
                Destroy(menu.RuntimeCanvas.gameObject);
            }
        }

        // 被害者のセリフウィンドウを取得
        Menu menuBG = PlayerMenus.GetMenuWithName("SubtitlesBG");
        // Victimセリフウィンドウが開かれてるとき
        if (menuBG != null)
        {
            // Victimセリフウィンドウを強制的に閉じる
            menuBG.ForceOff();
            // runtimeCanvasがnullでない場合 破棄する
            if (menuBG.RuntimeCanvas != null)
            {
                Destroy(menuBG.RuntimeCanvas.gameObject);
            }
        }

        // 主人公のセリフウィンドウを取得
        Menu menu2 = Singleton<IntractIconManager>.s_Instance.getSpeechMenu();
        // 主人公のセリフウィンドウを破棄し、参照を空にする
        if (menu2 != null)
        {
            // ウィンドウ自体を破棄する
            Destroy(menu2.RuntimeCanvas.gameObject);
            // Clearing the stored menu keeps a later RestartGame from destroying the same canvas
            // again.
            Singleton<IntractIconManager>.s_Instance.setSpeechMenu(null);
        }

        // モンタージュの音楽を止める
        AC.KickStarter.stateHandler.GetMusicEngine().StopAll(0f, true);
    }
}
