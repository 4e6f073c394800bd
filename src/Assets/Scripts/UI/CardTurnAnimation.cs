/*
 * Flips a card image with a DOTween sequence and swaps its sprite halfway through. CardTurnCancel
 * kills the sequence, leaving the rotation and sprite wherever they stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardTurnAnimation : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private RectTransform _transform;
    [SerializeField] private Sprite _turnEndSprite;
    Sequence _sequence;

    public void CardTurn()
    {
        _sequence = DOTween.Sequence()
        .Append(_transform.DOLocalRotate(new Vector3(0, 90, 0), 0.25f, RotateMode.Fast))
        .Append(_transform.DOLocalRotate(new Vector3(0, 180, 0), 0.25f, RotateMode.Fast).OnStart(() =>
        {
            _image.sprite = _turnEndSprite;
        }))
        .Join(_transform.DOPunchScale(_transform.localScale * 0.15f, 0.2f, 1, 1f));
        _sequence.Play();
    }

    public void CardTurnCancel()
    {
        _sequence.Kill();
    }
}
