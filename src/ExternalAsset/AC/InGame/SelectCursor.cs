using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Highlight that follows the EventSystem selection with short tweens. It is inert and transparent
/// while the input source is MouseOrTap.
/// </summary>
public class SelectCursor : MonoBehaviour
{
	[SerializeField] private CanvasGroup cursor;
	
	private RectTransform cursorRectTr;
	private System.IDisposable selectCheckDisposable;
	private Tween cursorSizeTween;
	private Vector2 defaultSize;
	private bool chaseTargetEnable = true;

	/// <summary>선택 오브젝트 따라가기 활성화 여부. setter에서 false -> true 변경 시에만 한 번 옮김</summary>
	public bool ChaseTargetEnable
	{
		get
		{
			return chaseTargetEnable;
		}
		set
		{
			// Only a false-to-true change moves the cursor, once, to the current selection.
			// Setting true again does nothing extra.
			bool oneTimeRun = !chaseTargetEnable && value;
			chaseTargetEnable = value;

			if (oneTimeRun)
			{
				MoveCursorToObject(EventSystem.current.currentSelectedGameObject);
            }
		}
	}

	private void Awake()
	{
		cursorRectTr = cursor.GetComponent<RectTransform>();
		defaultSize = cursorRectTr.sizeDelta;
	}

	private void OnEnable()
	{
		// Checks the selected object every frame and moves the cursor on each change while chasing
		// is enabled. The subscription is disposed in OnDisable and also tied to this object.
		selectCheckDisposable = 
			EventSystem.current.ObserveEveryValueChanged(x => x.currentSelectedGameObject)
			.Where(_ => chaseTargetEnable)
			.Subscribe(selectedObj =>
			{
				MoveCursorToObject(selectedObj);
			})
			.AddTo(this);

        // 조작 장치 변경 시, 커서에 반영
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
        // Applies the current input source at once instead of waiting for the next change.
        OnInputSourceChanged(InputSourceSeeker.instance.CurrentInputSource, InputSourceSeeker.instance.PreviousInputSource);
    }

	private void OnDisable()
	{
		if (selectCheckDisposable != null)
		{
			selectCheckDisposable.Dispose();
		}

        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }

	public void HideCursor()
	{
		cursor.gameObject.SetActive(false);
	}

	/// <summary>
	/// 커서 크기를 (기존 크기 * sizeUpRate) 로 (duration)초 동안 변경
	/// </summary>
	/// <param name="sizeUpRate">기존에 비해 커질 비율</param>
	/// <param name="duration">크기 변경에 걸리는 시간</param>
	public void SizeTween(float sizeUpRate, float duration)
	{
		if (cursorSizeTween != null)
        {
			// Killing the previous tween stops two size tweens fighting over sizeDelta.
			cursorSizeTween.Kill();
        }

		// The size is relative to the size captured in Awake, so a rate of 1 restores it.
		// SetUpdate(true) uses unscaled time, so it animates while timeScale is 0.
		cursorSizeTween = cursorRectTr.DOSizeDelta(defaultSize * sizeUpRate, duration)
			.SetUpdate(true);
	}

	/// <summary>
	/// 커서를 선택된 오브젝트로 이동시키고 활성화
	/// </summary>
	private void MoveCursorToObject(GameObject selectedObj)
	{
		// 마우스일 땐 커서 작동 중단
		if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
        {
			return;
        }

		// Read before the SetActive below, so a cursor that was hidden snaps into place instead of
		// sliding from its old spot.
		bool enableCursorNow = !cursor.gameObject.activeSelf;

		if (selectedObj == null)
		{
			cursor.gameObject.SetActive(false);
			return;
		}

		cursor.gameObject.SetActive(true);

		CursorInformation info = selectedObj.GetComponent<CursorInformation>();
		
		Vector3 targetVec = info != null ? info.CursorPosition : selectedObj.transform.position;
		// Keeps the cursor's own z so that only x and y follow the target.
		targetVec.z = cursor.transform.position.z;
		
		// 커서가 막 활성화된 순간엔 트윈 없이 바로 이동
		if (enableCursorNow)
		{
			cursor.transform.position = targetVec;

			if (info != null && cursorRectTr != null)
			{
                cursorRectTr.sizeDelta = info.CursorSize;
			}
		}
		else
		{
			float duration = 0.07f;
			cursor.transform.DOMove(targetVec, duration)
				.SetEase(Ease.Linear)
				.SetUpdate(true);

			if (info != null && cursorRectTr != null)
			{
                cursorRectTr.DOSizeDelta(info.CursorSize, duration)
					.SetEase(Ease.Linear)
					.SetUpdate(true);
			}
		}
	}

    /// <summary>
    /// 조작 장치 변경 시, 반응 메서드
    /// </summary>
    /// <param name="type">변경된 입력 장치</param>
    /// <param name="previousType">변경 전 입력 장치</param>
    private void OnInputSourceChanged(InputSourceType type, InputSourceType previousType)
    {
        if (type == InputSourceType.MouseOrTap)
        {
            // Setting alpha to 0 hides the cursor without deactivating it.
            cursor.alpha = 0;
            return;
        }
        else
        {
            cursor.alpha = 1f;
        }

        MoveCursorToObject(EventSystem.current.currentSelectedGameObject);
    }
}
