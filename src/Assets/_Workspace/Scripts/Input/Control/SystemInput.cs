/*
 * Disables every Rewired map on Start; once isInput becomes true, Update switches to the Default
 * map a single time.
 */
using UnityEngine;

/** 起動時(ロゴ)の入力。セーブデータの確認が終わり isInput が true になるまで入力を受け付けない */
public class SystemInput : BaseInput
{
    [System.NonSerialized]
    public bool isInput;
    private bool isAccepting;

    private void Start()
    {
        ACInputRewired.instance.DisableAllMap();
    }

    private void Update()
    {
        if (isInput && !isAccepting)
        {
            isAccepting = true;
            ACInputRewired.instance.ChangeMap("Default");
            Debug.Log("SystemInput accepts input");
        }
    }
}
