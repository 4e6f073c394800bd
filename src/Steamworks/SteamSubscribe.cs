/*
 * On Start, checks in order that the game was launched through Steam, that Steam initialized and
 * that the user is subscribed to the app. It quits through a deferred Invoke on the first failure,
 * and each failure returns so later checks never run.
 */
using UnityEngine;
using Steamworks;

public class SteamSubscribe : MonoBehaviour
{
    private AppId_t appId = new AppId_t(0); // Steam App ID placeholder

    void Start()
	{
        // Returns true when Steam needs to relaunch the game itself, in which case this process
        // must exit.
        if (SteamAPI.RestartAppIfNecessary(appId))
        {
            Debug.LogError("Steamから起動されてないので再起動");

            ShowErrorAndExit("Steamから起動されてないので再起動");
            return;
        }
        else
        {
            Debug.Log("Steamから起動されています");
        }
        if (!SteamManager.Initialized)
        {
            Debug.LogError("Steamが起動していないか、Steamの初期化に失敗しました。アプリケーションを終了します。");
            ShowErrorAndExit("Steamが起動していません。アプリケーションを終了します。");
            return;
        }

        // ユーザーがアプリケーションにサブスクライブしているか確認
        if (!SteamApps.BIsSubscribedApp(appId))
        {
            Debug.LogError("ユーザーはこのアプリケーションにサブスクライブしていません。アプリケーションを終了します。");
            ShowErrorAndExit("サブスクライブされていません。アプリケーションを終了します。");
            return;
        }

        Debug.Log("ユーザーはこのアプリにサブスクライブしています。");
    }

    private void ShowErrorAndExit(string message)
    {
        // エラーメッセージをログに出力
        Debug.Log(message);

        // Invokeでアプリケーションを終了させる
        Invoke("ExitApplication", 0.0f); // 0.0秒後アプリケーション終了
    }

    private void ExitApplication()
    {
        // アプリケーション終了
        Application.Quit();
    }

}
