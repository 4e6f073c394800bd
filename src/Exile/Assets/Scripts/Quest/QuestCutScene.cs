/*
 * Runs the SNS close cutscene if assigned, and when isSNS is true emits one notification and
 * completes the stream, so later calls produce no further OnNext.
 */
using System;
using UnityEngine;
using UniRx;
using AC;

/** "_Cutscenes" に置く。SNSを閉じるカットシーンを実行し、閉じたことを通知する */
public class QuestCutScene : MonoBehaviour
{
    [SerializeField] private Cutscene snsCloseCutscene;
    private readonly Subject<Unit> onSNSClose = new Subject<Unit>();

    public IObservable<Unit> OnSNSCloseAsObservable => onSNSClose;

    public void CloseInteract(bool isSNS)
    {
        if (snsCloseCutscene != null)
        {
            snsCloseCutscene.Interact();
        }
        if (isSNS)
        {
            onSNSClose.OnNext(Unit.Default);
            onSNSClose.OnCompleted(); // SNSは一度だけ閉じる: 終了パネルからの呼び出しで終了タイムラインを足し直さない
        }
    }
}
