/*
 * Logs a fixed message whenever OnSignalReceived is called; it does nothing else.
 */
using UnityEngine;
using AC;

public class SignalHandler : MonoBehaviour {
    /// <summary>
    /// シグナルを受信したときに実行されるメソッド。
    /// </summary>
    public void OnSignalReceived() {

        Debug.Log("Signal received and method executed!");
        
    }
}
