using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class CutinManager : MonoBehaviour
{
    public Image image;
    // Start is called before the first frame update
    void Start()
    {
        var animatior = image.GetComponent<Animator>();

        // stateMachineBehaviour が Inject されている前提です
        ObservableStateMachineTrigger trigger = animatior.GetBehaviour<ObservableStateMachineTrigger>();

        // OnStateExitAsObservable と OnStateUpdateAsObservable の他に
        // OnStateEnter / OnStateEnterAsObservable / OnStateExit / OnStateExitAsObservable / OnStateIKAsObservable / OnStateMachineEnterAsObservable / OnStateMachineExitAsObservable / OnStateMoveAsObservable / OnStateUpdateAsObservable が使用可能
        if (trigger != null)
        {
            trigger.OnStateExitAsObservable()
                .Where(x => x.StateInfo.IsName("cutin")) // ここを変えるだけ！
                .Subscribe(x =>
                                    {
                                        GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
                                        {
                                            Destroy(gameObject);
                                        }).SetTarget(this);
                                    })
                .AddTo(this);
        }
        animatior.SetTrigger("Start");

    }
}
