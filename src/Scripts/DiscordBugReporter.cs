/*
 * Sends logged errors and exceptions to a Discord webhook. Start subscribes HandleLog to Unity's
 * log event, and OnDestroy unsubscribes it. Each matching entry starts a coroutine that POSTs a
 * JSON message with a content field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;

public class DiscordBugReporter : MonoBehaviour
{
    // DiscordのウェブフックURL
    public string webhookUrl = "YOUR_DISCORD_WEBHOOK_URL";

    // Start is called before the first frame update
    void Start()
    {
        // HandleLog()関数をコールバック関数として登録する
        Application.logMessageReceived += HandleLog;
    }

    // コンソールに出力されたログをこの関数で受け取る
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // ログのタイプを判別し、エラー（例外）だったらDiscordに送信する
        if ((type == LogType.Exception || type == LogType.Error) && !(logString ?? "").StartsWith("Error sending message to Discord"))
        {
            string message = "Exception: " + logString + "\nStackTrace: " + stackTrace;
            // Every error starts its own coroutine, so several requests can be in flight at once.
            StartCoroutine(SendMessageToDiscord(message));
        }
    }

    IEnumerator SendMessageToDiscord(string message)
    {
        UnityWebRequest www = new UnityWebRequest(webhookUrl, "POST");
        byte[] jsonData = Encoding.UTF8.GetBytes("{\"content\":\"" + EscapeJson(message) + "\"}");

        www.uploadHandler = new UploadHandlerRaw(jsonData);
        www.downloadHandler = new DownloadHandlerBuffer();
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            // This prefix matches the filter in HandleLog, so a failed send is not reported again
            // and cannot loop.
            Debug.LogError("Error sending message to Discord: " + www.error);
        }
        // Runs after the result check, on both success and failure.
        www.Dispose();
    }

    string EscapeJson(string value)
    {
        // Backslashes are escaped first; doing it later would double the backslashes added for
        // quotes and control characters. Other control characters pass through unchanged.
        return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
    }

    private void OnDestroy()
    {
        // デリゲート関数の登録を解除する
        Application.logMessageReceived -= HandleLog;
    }
}
