/*
 * Flashes the attached text: its color tweens from black over one second while the object twice
 * pulses larger and dips downward.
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

public class InGameInfoFlash : MonoBehaviour
{
    
    public void InfoFlash() 
    {
        var textMesh = GetComponent<TMPro.TextMeshProUGUI>();
        textMesh.color = new Color(0.65058824f, 0.79607844f, 0.74509807f);
        textMesh.color = new Color(0, 0, 0);
        textMesh.DOColor(new Color(0.8439782f, 0.7978492f, 0.2764151f), 1).SetEase(Ease.Flash);
        // Resets local Y and Z to zero so each call starts its relative dip from the same point.
        transform.localPosition = new Vector3(transform.localPosition.x, 0);
        // Four yoyo loops of 0.15 s grow and shrink the object twice, 0.6 s in all.
        transform.DOScale(1.2f, 0.15f).SetRelative().SetLoops(4, LoopType.Yoyo).SetLink(gameObject).OnComplete(()=> {
            textMesh.color = new Color(0.2009378f, 0.2122482f, 0.2122482f);
        }); 
        transform.DOLocalMoveY(-5f, 0.15f).SetRelative().SetLoops(4, LoopType.Yoyo).SetLink(gameObject); 
    }

}
