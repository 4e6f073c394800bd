/*
 * Pulses a transform's scale toward 1.07 and back in an endless yoyo loop, 0.8 seconds per leg.
 * The loop pauses while the component is disabled and resumes when it is re-enabled.
 */
using DG.Tweening;
using UnityEngine;

public class DocFocusAnimation : MonoBehaviour
{
    /// <summary>
    /// Focus中のホバーアニメーション
    /// </summary>
    [SerializeField] private Transform _transform;
    private void Start()
    {
        _transform.DOScale(new Vector3(1.07f, 1.07f, 1.07f), 0.8f)
            .SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Update線が起動した際に実行
    /// </summary>
    private void OnEnable()
    {
        // The first OnEnable runs before Start has created the tween, so only later enables resume
        // it.
        _transform.DOPlay();
    }

    /// <summary>
    /// Update線が停止した時に実行
    /// </summary>
    private void OnDisable()
    {
        _transform.DOPause();
    }

    /// <summary>
    /// Kill
    /// </summary>
    private void OnDestroy()
    {
        // Kills the loop so it stops targeting this transform.
        _transform.DOKill();
    }
}
