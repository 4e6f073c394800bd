/*
 * Pulses two markers between normal scale and 1.07 over 0.8 s in an endless yoyo. The tweens are
 * created in Awake and paused at once. ShowFocus activates the markers and resumes the pulse, and
 * HideFocus pauses and hides them. Disabling pauses the tweens, and destroying kills them.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;   
using UniRx;

public class DocSelrotecFocus : MonoBehaviour
{
    [SerializeField] private Transform _upTransform = default;
    [SerializeField] private Transform _downTransform = default;

    private Sequence showSequence;

    private void Awake()
    {
        // A loop count of -1 repeats forever; Yoyo grows and then shrinks on alternate loops.
        _upTransform.DOScale(new Vector3(1.07f, 1.07f, 1.07f), 0.8f)
            .SetLoops(-1, LoopType.Yoyo);

        _downTransform.DOScale(new Vector3(1.07f, 1.07f, 1.07f), 0.8f)
            .SetLoops(-1, LoopType.Yoyo);

        // Pausing right after creation keeps the pulse from running until ShowFocus.
        _upTransform.DOPause();
        _downTransform.DOPause();
    }

    public void ShowFocus()
    {
        _upTransform.gameObject.SetActive(true);
        _downTransform.gameObject.SetActive(true);

        _upTransform.DOPlay();
        _downTransform.DOPlay();
    }

    public void HideFocus()
    {
        _upTransform.DOPause();
        _downTransform.DOPause();

        _upTransform.gameObject.SetActive(false);
        _downTransform.gameObject.SetActive(false);
    }

    // シーン切り替え時にアニメーション停止
    private void OnDisable()
    {
        _upTransform.DOPause();
        _downTransform.DOPause();
    }

    private void OnDestroy()
    {
        // Killing the tweens stops them from driving transforms that are being destroyed.
        _upTransform.DOKill();
        _downTransform.DOKill();
    }
}
