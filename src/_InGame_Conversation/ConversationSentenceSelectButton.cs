/*
 * Drives one word-choice button. It swaps between focus and default sprites, scales up on focus,
 * and toggles its own and its CanvasGroup's interactivity. On click it closes the selection
 * through ConversationSentenceFocus, then emits on ClickSubject.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class ConversationSentenceSelectButton : MonoBehaviour
{
	[SerializeField] private Button _bodyButton;
	[SerializeField] private RectTransform _rectTransform;
	[SerializeField] private Image _image;
	[SerializeField] private Sprite _focusImage;
	[SerializeField] private Sprite _defaultImage;
	[SerializeField] private CanvasGroup _canvasGroup;
	[SerializeField] private ConversationSentenceFocus _sentenceFocus;
	public int _index;
	public string _text;
	public Button BodyButton => _bodyButton;
	public IObservable<Unit> ClickSubject => _clickSubject;
	private Subject<Unit> _clickSubject = new Subject<Unit>();
	
	public void OnClick()
	{
		EventSystem.current.SetSelectedGameObject(null);
		
		// アイコンをデフォルトにする
		_image.sprite = _defaultImage;
		// Runs before OnNext, so subscribers see the browsing state already restored.
		_sentenceFocus.OnSentence();
		_clickSubject.OnNext(Unit.Default);
	}

	public void OnSelect(bool playSelectSe)
	{
		// The change sound plays only when requested and only for non-pointer input.
		if(playSelectSe && InputSourceSeeker.instance.CurrentInputSource != InputSourceType.MouseOrTap)
			Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationMenuChange");
		
		// アイコンをフォーカス時のにする
		_image.sprite = _focusImage;
		
		// Completing any running tween first makes the 0.2 second scale to 1.1 start from a
		// settled size. SetUpdate(true) lets the tween run regardless of Time.timeScale.
		_rectTransform.DOComplete();
		_rectTransform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.2f).SetEase(Ease.OutExpo).SetUpdate(true);
	}

	public void DeSelect()
	{
		_image.sprite = _defaultImage;
		
		_rectTransform.DOComplete();
		_rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutExpo).SetUpdate(true);
	}

	public void DisableButton()
	{
		_bodyButton.interactable = false;
		// CanvasGroupで非活性にする
		_canvasGroup.interactable = false;
		_canvasGroup.blocksRaycasts = false;
		_canvasGroup.alpha = 0.5f;
	}
	
	public void EnableButton()
	{
		_bodyButton.interactable = true;
		// CanvasGroupで活性にする
		_canvasGroup.interactable = true;
		_canvasGroup.blocksRaycasts = true;
		_canvasGroup.alpha = 1f;
	}

	private void OnDisable()
	{
		// 状態をデフォルトに戻す
		_image.sprite = _defaultImage;
		_rectTransform.localScale = new Vector3(1f, 1f, 1f);
		// A button shown again therefore stays disabled until EnableButton is called.
		DisableButton();
	}
}
