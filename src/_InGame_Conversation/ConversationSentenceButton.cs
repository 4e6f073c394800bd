/*
 * Drives one selectable sentence button in a conversation. SetButton shows the button, picks the
 * Arabic or default label and resets its visuals. OnSelect and OnDeselect then play short scale
 * tweens and swap sprites according to whether a hint is active. A click plays a sound, clears the
 * event-system selection, passes the line and hint state to the sentence focus, opens the input
 * panel and emits the line through ClickSubject. The isNg flag decides which sprite pair is used;
 * SetHintOn sets it, and SetHintOff or disabling the button clears it.
 */
using System;
using AC;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof (Button))]
public class ConversationSentenceButton : MonoBehaviour
{
	[SerializeField] private Button bodyButton;
	[SerializeField] private RectTransform rectTr;
	[SerializeField] private Image bodyImage;
	[SerializeField] private ConversationQuestionCursor cursor;
	[SerializeField] private RectTransform textRectTr;
	[SerializeField] private TMP_Text label;
	[SerializeField] private TMP_Text labelAR;
	[SerializeField] private Sprite deselectedSprite;
	[SerializeField] private Sprite selectedSprite;
	[SerializeField] private Sprite hintSprite;
	[SerializeField] private Sprite selectHintSprite;
	[SerializeField] private float selectedTextScale = 1.2f;
	[SerializeField] private float deselectedTextScale = 1f;
	[SerializeField] private CanvasGroup panelInput;
	
	[SerializeField] private ConversationSentenceFocus _sentenceFocus;
	[SerializeField] private CanvasGroup hintCanvasGroup;
	public int line;
	public Button BodyButton => bodyButton;
	public IObservable<int> ClickSubject => _clickSubject;
	
	private Subject<int> _clickSubject = new Subject<int>();
	private TMP_Text labelGroup;
	/// <summary>
	/// At most one selection tween is kept here; StopRunningTween kills it before a new one starts,
	/// so two scale tweens never drive the same transforms at once.
	/// </summary>
	private Sequence buttonAnimationSequence;
	private DialogueOption dialogueOption;

	private bool isNg;
	
	public void SetButton(int index)
	{
		gameObject.SetActive(true);
		if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
		{
			label.gameObject.SetActive(false);
			labelAR.gameObject.SetActive(true);
			labelGroup = labelAR;
		}
		else
		{
			label.gameObject.SetActive(true);
			labelAR.gameObject.SetActive(false);
			labelGroup = label;
		}

		// Replaces the serialized text rect with the visible label's rect, so the text-scale
		// tweens act on the label that is actually shown.
		textRectTr = labelGroup.rectTransform;
		bodyImage.transform.localScale = Vector3.one;
		labelGroup.alpha = 1f;
		hintCanvasGroup.alpha = 0f;
		this.line = index;
	}

	public void OnSelect()
	{
		StopRunningTween();
		cursor.ShowCursor(transform.position);
		if (isNg)
			bodyImage.sprite = selectHintSprite;
		else
			bodyImage.sprite = selectedSprite;
		// Starts at 0.9 and springs to 1.1 with OutBack; SetUpdate(true) keeps the tween running
		// even when the time scale is zero.
		rectTr.localScale = new Vector3(0.9f, 0.9f, 1f);
		buttonAnimationSequence = DOTween.Sequence()
			.Append(rectTr.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.15f).SetEase(Ease.OutBack).SetUpdate(true))
			.Join(textRectTr.DOScale(selectedTextScale, 0.15f).SetEase(Ease.OutExpo).SetUpdate(true)).SetUpdate(true);
	}

	public void OnDeselect()
	{
		StopRunningTween();
		if (isNg)
			bodyImage.sprite = hintSprite;
		else
			bodyImage.sprite = deselectedSprite;
		rectTr.localScale = new Vector3(1.2f, 1.2f, 1f);
		buttonAnimationSequence = DOTween.Sequence()
			.Append(rectTr.DOScale(new Vector3(1f, 1f, 1f), 0.15f).SetEase(Ease.OutBack).SetUpdate(true))
			.Join(textRectTr.DOScale(deselectedTextScale, 0.15f).SetEase(Ease.OutExpo).SetUpdate(true)).SetUpdate(true);
	}

	public void OnClick()
	{
		if (GetComponent<ConversationSentenceButton>())
		{
			Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BrainSentenceFrameSelect");
		}
		else
		{
			Singleton<ACSoundSupporter>.s_Instance.InteractActionList("ConversationItemSelect");
		}
		EventSystem.current.SetSelectedGameObject(null);
		
		// The focus and the input panel are updated before the line is emitted, so ClickSubject
		// subscribers see the panel already interactable.
		_sentenceFocus.OnSelect(line, isNg);
		panelInput.interactable = true;
		panelInput.blocksRaycasts = true;
		_clickSubject.OnNext(line);
		OnDeselect();
	}

	private void StopRunningTween()
	{
		if (buttonAnimationSequence == null)
		{
			return;
		}

		buttonAnimationSequence.Kill();
		buttonAnimationSequence = null;
	}

	public void SetHintOn(bool immediate=false)
	{
		isNg = true;
		bodyImage.sprite = hintSprite;
		if (immediate) return;

		hintCanvasGroup.alpha = 1f;
		// Unless immediate is set, the hint group shows fully for 1.5 s and then fades out over
		// 0.3 s; the hint sprite stays after the fade.
		hintCanvasGroup.DOFade(0f, 0.3f)
			.SetDelay(1.5f);
	}

	public void SetHintOff()
	{
		isNg = false;
		hintCanvasGroup.alpha = 0f;
		bodyImage.sprite = deselectedSprite;
	}

	private void OnDisable()
	{
		// Resets the scales and the hint so a re-enabled button doesn't keep a selected scale or
		// hint state from before.
		rectTr.localScale = new Vector3(1f, 1f, 1f);
		textRectTr.localScale = new Vector3(1f, 1f, 1f);
		SetHintOff();
	}
}
