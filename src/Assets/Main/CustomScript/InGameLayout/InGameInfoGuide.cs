/*
 * From Awake, the object pulses forever, its scale growing by 1.2 and shrinking back every 0.3 s
 * until destroyed.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using DG.Tweening.Core;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using Febucci.UI;

public class InGameInfoGuide : MonoBehaviour
{

    void Awake() {
        transform.DOScale(1.2f, 0.3f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetLink(gameObject);
    }

}
