/*
 * Skips a movie when the Start action or the left mouse button is held for skipHoldDuration
 * seconds. Start switches input to the "Default" map, sets isMovieSkip and hides the skip UI;
 * OnDestroy reverses this and ends on the "InGame" map. Update fades the UI in on a press and
 * shrinks the bar while the input is held. Once the hold completes it runs the AC interaction, and
 * releasing early resets the UI. Button icons follow InputSourceSeeker's change event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MovieSkipInput : MonoBehaviour
{
	public _2dxFX_Clipping barImage;
	public CanvasGroup canvasGroup;
	[SerializeField] private Image[] _images;
	[SerializeField] private Sprite[] _switchImages;
	[SerializeField] private Sprite[] _XInputImages;
	[SerializeField] private Sprite[] _PSImages;
	[SerializeField] private Sprite[] _PS4Images;
	public float skipHoldDuration = 3f;
	public AC.Interaction interaction;

	float holdTime = 0f;
	bool isHolding = false;

	void Start()
	{
		ACInputRewired.instance.DisableAllMap();
		ACInputRewired.instance.ChangeMap("Default");

		InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
		// Calls the handler once by hand so the icons match the input source that was already
		// active before subscribing.
		OnInputSourceChanged(InputSourceSeeker.instance.CurrentInputSource, InputSourceSeeker.instance.PreviousInputSource);
		canvasGroup.alpha = 0f;
		barImage._ClipRight = 1;
        ACInputRewired.instance.isMovieSkip = true;
	}

    protected void OnDestroy()
    {
        ACInputRewired.instance.isMovieSkip = false;
		InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
		ACInputRewired.instance.DisableAllMap();
		ACInputRewired.instance.ChangeMap("InGame");
    }

    void Update()
	{
		if (ACInputRewired.instance.GetButtonDown("Start") || Input.GetMouseButtonDown(0))
		{
			ShowSkipUI();
			isHolding = true;
		}

		if (isHolding)
		{
			if (ACInputRewired.instance.GetButton("Start") || Input.GetMouseButton(0))
			{
				holdTime += Time.deltaTime;
				// Maps hold time to a clip value running from 1 down to 0. With the default 3
				// seconds, a 1.5-second hold gives 1 - 1.5 / 3 = 0.5.
				barImage._ClipRight = 1 - holdTime / skipHoldDuration;

				if (holdTime >= skipHoldDuration)
				{
					SkipMovie();				
				}
			}
			else
			{
				ResetSkipUI();
				isHolding = false;
			}
		}
	}

	void ShowSkipUI()
	{
		canvasGroup.DOFade(1f, 0.2f);
	}

	void ResetSkipUI()
	{
		holdTime = 0f;
		barImage._ClipRight = 1;
		canvasGroup.DOFade(0f, 0.2f);
	}

	void SkipMovie()
	{
		Debug.Log("ムービースキップ！");
		interaction.Interact();
		// Zeroing holdTime stops the same hold from calling Interact on the following frames; if
		// the input stays held, the count starts again.
		ResetSkipUI();
	}

	private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
	{
		// Each branch acts only when the source changed type, so repeated events of one type leave
		// the icons alone. UnknownController reuses the XInput sprites, and Keybord matches no
		// branch.
		if(inputType == InputSourceType.MouseOrTap && previousInputType != InputSourceType.MouseOrTap)
		{
			ImageActive(false);
		}
		else if(inputType == InputSourceType.XInput && previousInputType != InputSourceType.XInput)
		{
			ImageActive(true);
			ChangeImage(_XInputImages);
		}
		else if(inputType == InputSourceType.UnknownController && previousInputType != InputSourceType.UnknownController)
		{
			ImageActive(true);
			ChangeImage(_XInputImages);
		}
		else if(inputType == InputSourceType.NintndoSwitchController && previousInputType != InputSourceType.NintndoSwitchController)
		{
			ImageActive(true);
			ChangeImage(_switchImages);
			
		}
		else if(inputType == InputSourceType.SonyPS5Controller && previousInputType != InputSourceType.SonyPS5Controller)
		{
			ImageActive(true);
			ChangeImage(_PSImages);
		}
		else if(inputType == InputSourceType.SonyPS4Controller && previousInputType != InputSourceType.SonyPS4Controller)
		{
			ImageActive(true);
			ChangeImage(_PS4Images);
		}
	}

	void ChangeImage(Sprite[] sprites)
	{
		int i = 0;
		// Sprite i goes to image i, so each sprite array is read in the order of _images.
		foreach (var img in _images)
		{
			img.sprite = sprites[i];
			i++;
		}
	}

	void ImageActive(bool active)
	{
		foreach (var img in _images)
		{
			img.gameObject.SetActive(active);
		}
	}

}
