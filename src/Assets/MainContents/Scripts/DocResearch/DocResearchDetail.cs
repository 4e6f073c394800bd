/*
 * Shows and hides a detail panel through its CanvasGroup, using DOTween. Init makes the panel
 * invisible and non-interactive. ShowDetail builds the sequences once, then plays the open
 * animation: a fade-in joined with a move to the origin and an unrotate. CloseAnimation fades the
 * panel out and restores the tilted start pose when the fade ends. CloseDetail does the same
 * without animating. ShowDetail must run at least once before CloseAnimation, because the
 * sequences are only created there.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DocResearchDetail : MonoBehaviour
{
	[SerializeField]
	RectTransform _transform;

	List<(string tag, Sprite sprite)> _cacheSprites;

	Sequence _openSequence;

	Sequence _closeSequence;

	CanvasGroup _canvasGroup;

	/// <summary>
	/// Looks up the CanvasGroup on first use and caches it for later calls.
	/// </summary>
	CanvasGroup CanvasGroup 
	{
		get 
		{
			if (_canvasGroup == null)
			{
				_canvasGroup = GetComponent<CanvasGroup>();
			}

			return _canvasGroup;
		}
	}

	/// <summary>
	/// Both flags are false until ShowDetail has built the sequences.
	/// </summary>
	public bool OpenSequencePlaying => _openSequence != null && _openSequence.IsPlaying();
	public bool CloseSequencePlaying => _closeSequence != null && _closeSequence.IsPlaying();
	public bool OpenCloseSequencePlaying => OpenSequencePlaying || CloseSequencePlaying;
	public void Init()
	{
		CanvasGroup.interactable = false;
		CanvasGroup.blocksRaycasts = false;
		CanvasGroup.alpha = 0;
		_cacheSprites = new List<(string tag, Sprite sprite)>();
	}

	public void CloseDetail()
	{
		CanvasGroup.interactable = false;
		CanvasGroup.blocksRaycasts = false;

		CanvasGroup.alpha = 0;
		SetInitPosition();
	}

	public void ShowDetail()
	{
		SetAnimationSequences(CanvasGroup);
		// Pausing the close sequence stops a fade-out that is still running from fighting the
		// fade-in.
		_closeSequence.Pause();
		_openSequence.Restart();

		// The panel accepts input as soon as opening starts, not when the animation finishes.
		CanvasGroup.interactable = true;
		CanvasGroup.blocksRaycasts = true;
	}

	public void CloseAnimation()
	{
		CanvasGroup.interactable = false;
		CanvasGroup.blocksRaycasts = false;

		_closeSequence.Restart();
    }

	void SetAnimationSequences(CanvasGroup canvasGroup)
	{
		// Both sequences are built only once. SetAutoKill(false) keeps them alive so Restart can
		// replay them, and SetLink ties their lifetime to this GameObject.
		if (_openSequence != null && _closeSequence != null) return;
		// OpenAnimation
		_openSequence = DOTween.Sequence();
		_openSequence.Append(canvasGroup.DOFade(1, 0.2f));
		// Join runs the move and the rotate in parallel with the 0.2 s fade, so the whole open
		// takes 0.3 s.
		_openSequence.Join(
			_transform.DOAnchorPos(new Vector2(0, 0), 0.3f)
				.SetEase(Ease.OutBack));
		_openSequence.Join(
			_transform.DOLocalRotate(new Vector3(0, 0, 0), 0.3f, RotateMode.FastBeyond360)
				.SetEase(Ease.OutCubic));

		_openSequence.Pause();
		_openSequence.SetAutoKill(false);
		_openSequence.SetLink(this.gameObject);

		//CloseAnimation
		_closeSequence = DOTween.Sequence();
		_closeSequence.Append(canvasGroup.DOFade(0, 0.2f));
		// Restores the offset, tilted pose after the fade, so the next open animates from the same
		// place.
		_closeSequence.OnComplete(() => SetInitPosition());
		_closeSequence.Pause();
		_closeSequence.SetAutoKill(false);
		_closeSequence.SetLink(this.gameObject);
	}

	void SetInitPosition()
	{
		// The start pose is (-395, -420), rotated 50 degrees about Z. The open animation brings it
		// to (0, 0) with no rotation.
		_transform.anchoredPosition = new Vector2(-395, -420);
		_transform.rotation = Quaternion.Euler(0, 0, 50);
	}
}
