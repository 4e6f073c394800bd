/*
 * Bobs an icon up and down without end. Start builds one looping yoyo tween that moves the icon by
 * _endPosY from its position, OnEnable restarts the tween, OnDisable pauses it and OnDestroy kills
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class SpeechNextIconMotion : MonoBehaviour
{
    [SerializeField] private RectTransform _iconRect;
    public float _endPosY = 0.2f;
    public float _duration = 0.7f;

    private Tween _tween;

    private void Start()
    {
        // SetRelative makes _endPosY an offset, such as 0.2 upward, and a loop count of -1 repeats
        // forever.
        _tween = _iconRect.DOAnchorPosY(_endPosY, _duration)
            .SetRelative(true)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.OutQuint);
    }

    private void OnEnable()
    {
        _tween.Restart();
    }

    private void OnDisable()
    {
        _tween.Pause();
    }

    private void OnDestroy()
    {
        _tween.Kill();
    }
}
