using System.Collections.Generic;
using System.Linq;
using AC;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Drives the options menu. It wires each OptionsElement to the screen mode, resolution, language
/// and vibration settings, and grays out the other elements while one is submitted.
/// </summary>
public class OptionsManager : MonoBehaviour
{
	[Header("References")]
	[SerializeField] private string menuName;
	[SerializeField] private TMP_Text optionsText;
	[SerializeField] private CanvasGroup mainPanelGroup;
	[SerializeField] private OptionsElement speech;
	[SerializeField] private OptionsElement music;
	[SerializeField] private OptionsElement sfx;
	[SerializeField] private OptionsElement language;
	[SerializeField] private OptionsElement vibration;
	[SerializeField] private OptionsElement continueButton;
	[SerializeField] private OptionsElement backTitleButton;
	[SerializeField] private OptionsElement exitGameButton;
	[SerializeField] private OptionsElement resqueButton;
	[SerializeField] private OptionsElement screenOption;
	[SerializeField] private OptionsElement resolutionOption;
	[SerializeField] private SelectCursor cursor;
	[SerializeField] private List<Vector2Int> presetResolutions;
	[SerializeField] private int defaultResolutionIndex;

	private List<OptionsElement> elements;
	private OptionsElement lastSubmittedElement;
	private int vibrationStrengthVarID = -1;
	private List<Vector2Int> resolutions;
	private Vector2Int currentWindowedResolution;

	// 오디오 소스
	[Header("Audio")]
	[SerializeField] private AudioClip speechClip;    // Speech Slider에서 사용할 사운드
	[SerializeField] private AudioClip sfxClip;       // SFX Slider에서 사용할 사운드
	[SerializeField] private AudioMixerGroup speechMixerGroup;
	[SerializeField] private AudioMixerGroup sfxMixerGroup;
	private AudioSource speechAudioSource;
	private AudioSource sfxAudioSource;

	/// <summary>Gets the name of the &lsquo;Options&rsquo; menu that is present in the scene</summary>
	public string MenuName => menuName;

	/// <summary>Gets the canvas group alpha, which will be 1 if the &lsquo;Options&rsquo; menu is enabled, 0 if disabled</summary>
	public float CanvasGroupAlpha => mainPanelGroup.alpha;

	public OptionsElement LastSubmittedElement => lastSubmittedElement;

	public SelectCursor Cursor => cursor;

	private void Awake()
	{
		try
		{
			GameObject timerManagerObject = UtilGameObject.Find<GameObject>("TimerManager");
			// When a TimerManager exists, the back-to-title button is hidden and nulled before the
			// element list is built. Every later null check on backTitleButton then skips it.
			if (timerManagerObject != null && timerManagerObject.GetComponent<TimerManager>())
            {
				backTitleButton.gameObject.SetActive(false);
				backTitleButton = null;
            }
		}
		catch (System.Exception ex)
		{
			// A failed lookup only logs and leaves the back button in place.
			Debug.Log(ex);
		}

		elements = new List<OptionsElement>
			{
				speech,
				music,
				sfx,
				screenOption,
				resolutionOption,
				language,
				vibration,
				continueButton,
				backTitleButton,
				exitGameButton,
				resqueButton
			};

		// null 값을 가지는 요소 제거
		elements = elements.Where(x => x != null).ToList();
	}

	private void Start()
	{
		AssignMenuToElements();

		// The resolution list must exist before InitializeResolutionOption, whose handler indexes
		// it.
		if (resolutionOption)
		{
			InitializeResolutionsList();
		}

		if (screenOption)
		{
			InitializeScreenOption();
		}

		if (resolutionOption)
        {
			InitializeResolutionOption();
        }

		if (language)
		{
			InitializeLanguage();
		}

		// These run unconditionally, so vibration and continueButton must be assigned.
		InitializeVibration();
		InitializeExitButtons();

		// 오디오 소스
		CreateAudioSources();
		// The audio sources are created first because the slider subscriptions play clips through
		// them.
		InitializeSpeech();
		InitializeSFX();
	}

	private void OnEnable()
	{
		InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;

		ToggleGrayOutElements(false);
		// The panel starts hidden each time it is enabled, and CanvasGroupAlpha reports this
		// value.
		mainPanelGroup.alpha = 0f;
	}
	
	private void OnDisable()
	{
		InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
	}

	/// <summary>
	/// 요소의 부모 메뉴(menuName 오브젝트에 Menu 스크립트 설정됨)를 설정합니다
	/// </summary>
	private void AssignMenuToElements()
	{
		// Every element gets the same Menu, looked up by menuName.
		Menu targetMenu = PlayerMenus.GetMenuWithName(menuName);
		foreach (OptionsElement element in elements)
		{
			element.ParentMenu = targetMenu;
		}
	}

	/// <summary>
	/// 모니터 해상도를 기준으로 옵션 해상도 목록 초기화
	/// </summary>
	private void InitializeResolutionsList()
    {
		DisplayInfo displayInfo = Screen.mainWindowDisplayInfo;

		// 모니터 해상도를 화면 비율 16:9에 맞게 재단하여 리스트 생성
		Vector2Int maxResolution = CropTo16By9(displayInfo.width, displayInfo.height);

		// 프리셋 해상도들 중 모니터 해상도에 맞는 프리셋 해상도만 필터링
		this.resolutions = presetResolutions
            .Where(res => res.x <= maxResolution.x 
				   && res.y <= maxResolution.y)
			.ToList();

		// 리스트에 모니터 해상도 추가, 해상도 낮은 순(Ascending) 정렬
		if (!this.resolutions.Contains(maxResolution))
        {
			this.resolutions.Add(maxResolution);
			// Sorting is by width only, and only when the monitor size was added. If it already
			// was a preset, the preset order is kept.
			this.resolutions = this.resolutions.OrderBy(x => x.x).ToList();
		}
    }

	/// <summary>
	/// 주어진 해상도를 16:9로 재단(crop)하여 재조정된 해상도를 반환
	/// </summary>
	private Vector2Int CropTo16By9(int width, int height)
    {
		// 16:9 비율 계산
		float targetAspectRatio = 16f / 9f;

		// 가로 보정
		int croppedWidth = width;
		int croppedHeight = height;
		// Example: 1920x1200 is taller than 16:9, so the height becomes round(1920 / 1.778) =
		// 1080. An exact 16:9 size comes back unchanged.
		if ((float)width / height > targetAspectRatio)
        {
			croppedWidth = (int)System.Math.Round(height * targetAspectRatio);
        }
		// 세로 보정
		else if ((float)width / height < targetAspectRatio)
        {
			croppedHeight = (int)System.Math.Round(width / targetAspectRatio);
        }

		return new Vector2Int(croppedWidth, croppedHeight);
    }

	/// <summary>
	/// 화면 토글링 요소 초기화
	/// </summary>
	private void InitializeScreenOption()
	{
        // Only FullScreenWindow counts as full screen. Every other mode shows as windowed, toggle
        // index 1.
        bool isCurrentFullScreen = Screen.fullScreenMode == FullScreenMode.FullScreenWindow;
        screenOption.InitializeToggle(isCurrentFullScreen ? 0 : 1); // 0: 전체 화면, 1: 창모드

		screenOption.OnChangeToggle += index =>
        {
			bool isGoingToFullScreen = index == 0;
			FullScreenMode currentScreenMode = Screen.fullScreenMode;
			
            // Each branch runs only on a real mode change, so choosing the current mode again does
            // nothing.
            if (isGoingToFullScreen && currentScreenMode != FullScreenMode.FullScreenWindow)
            {
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

				DisplayInfo displayInfo = Screen.mainWindowDisplayInfo;
				Vector2Int maxResolution = CropTo16By9(displayInfo.width, displayInfo.height);
				Screen.SetResolution(maxResolution.x, maxResolution.y, FullScreenMode.FullScreenWindow);

				// Going full screen overwrites currentWindowedResolution with the cropped monitor
				// size. Returning to windowed uses that size, not the earlier window size.
				currentWindowedResolution = maxResolution;
				string targetResolution = $"{currentWindowedResolution.x}x{currentWindowedResolution.y}";
				resolutionOption.ChangeText(targetResolution);
			} 
			else if (!isGoingToFullScreen && currentScreenMode != FullScreenMode.Windowed)
            {
				Screen.fullScreenMode = FullScreenMode.Windowed;

				Screen.SetResolution(currentWindowedResolution.x, currentWindowedResolution.y, FullScreenMode.Windowed);
				string targetResolution = $"{currentWindowedResolution.x}x{currentWindowedResolution.y}";
				resolutionOption.ChangeText(targetResolution);
			}	
        };
	}

	/// <summary>
	/// 해상도 조정 요소 초기화
	/// </summary>
	private void InitializeResolutionOption()
    {
		// 이니셜라이즈
		currentWindowedResolution = new Vector2Int(Screen.width, Screen.height);
		string curResolutionStr = $"{currentWindowedResolution.x}x{currentWindowedResolution.y}";
		resolutionOption.InitializePrevNext(curResolutionStr, isTextChange: false);

		// 좌우 화살표 버튼 클릭 리액션 설정(우버튼이면 파라미터 true)
		resolutionOption.OnChangePrevNext += x =>
        {
			int currentResolutionIndex = CalcCurrentResolutionIndex();
			// Adding Count - 1 steps back without a negative index. With 4 entries, going left
			// from 0 gives (0 + 3) % 4 = 3.
			int targetResolutionIndex = x ? (currentResolutionIndex + 1) : (currentResolutionIndex + resolutions.Count - 1);
			targetResolutionIndex %= resolutions.Count;

			Screen.SetResolution(resolutions[targetResolutionIndex].x, resolutions[targetResolutionIndex].y, Screen.fullScreenMode);
			currentWindowedResolution = resolutions[targetResolutionIndex];

			return $"{currentWindowedResolution.x}x{currentWindowedResolution.y}";
		};
    }

	/// <summary>
	/// 언어 요소 초기화
	/// </summary>
	private void InitializeLanguage()
    {
        // 우선 순서 정의
        int[] desiredOrder = new int[] { 0, 3, 4, 2, 1, 6, 7, 8, 12, 11, 10, 9, 5 };

        // 언어 정보를 구조체에 담아 리스트로 만듬
        // 1. index 정보는 구조체에 담아서 리스트에 추가
        // 2. Option 설정으로부터 활성화된 언어 정보만 담음
        // 3. 언어 정보를 원하는 순서로 정렬
        var listLanguages = AC.KickStarter.speechManager.Languages
			.Select((language, index) => new { Language = language, Index = index })
			.Where(x => !x.Language.isDisabled)
			.OrderBy(x => System.Array.IndexOf(desiredOrder, x.Index))
			.ToList();

		int languageCount = listLanguages.Count;

		// This is a position in the filtered, reordered list, not a speech manager index. It is -1
		// when the current language is disabled, and the first step right then lands on 0.
		int currentLangID = listLanguages.FindIndex(x => x.Index == Options.GetLanguage());

		int curLanguageIndex = AC.Options.GetLanguage();
		string curLanguageName = KickStarter.speechManager.Languages[curLanguageIndex].name;
		language.InitializePrevNext(curLanguageName, isTextChange: true);

		// 좌우 화살표 버튼 클릭 리액션 설정(우버튼이면 파라미터 true)
		language.OnChangePrevNext += x =>
        {
			if (x)
            {
				currentLangID = (++currentLangID) % languageCount;
            }
            else
            {
				// Adding languageCount keeps the index non-negative. With 5 languages, going left
				// from 0 gives (-1 + 5) % 5 = 4.
				currentLangID = (--currentLangID + languageCount) % languageCount;
			}

			int targetLanguageIndex = listLanguages[currentLangID].Index;
            AC.Options.SetLanguage(targetLanguageIndex);

			return AC.KickStarter.speechManager.Languages[targetLanguageIndex].name;
		};
	}

	/// <summary>
	/// 진동 세기 옵션 조정
	/// </summary>
	private void InitializeVibration()
	{
		// First throws if no global variable is labelled "VibrationStrength".
		GVar vibrationStrength = GlobalVariables.GetAllVars().First(x => 0 == x.label.CompareTo("VibrationStrength"));
		vibrationStrengthVarID = vibrationStrength.id;
        float curVibrationStrengthValue = vibrationStrength.FloatValue;

		vibration.InitializeSliderFloatValue(curVibrationStrengthValue);
		vibration.OnFloatValueChange += value =>
		{
			GlobalVariables.SetFloatValue(vibrationStrengthVarID, value, true);
        };
	}

	/// <summary>
	/// 하단 엑시트 버튼들 초기화
	/// </summary>
	private void InitializeExitButtons()
    {
		// 선택 or 선택 해제 시 실행될 메서드 등록
		continueButton.OnExitButtonSelected += () =>
		{
			// 하단 텍스트 버튼들을 표층으로 올리기
			continueButton.ToggleGrayOut(false);
			continueButton.ToggleHeaderButtonScale(true);
			cursor.SizeTween(continueButton.headerButtonScaleOnSubmit, 0.1f);
		};
        if (backTitleButton != null)
        {
            backTitleButton.OnExitButtonSelected += () =>
			{
				backTitleButton.ToggleGrayOut(false);
				backTitleButton.ToggleHeaderButtonScale(true);
				cursor.SizeTween(backTitleButton.headerButtonScaleOnSubmit, 0.1f);
			};
		}
        if (exitGameButton != null)
        {
            exitGameButton.OnExitButtonSelected += () =>
			{
				exitGameButton.ToggleGrayOut(false);
				exitGameButton.ToggleHeaderButtonScale(true);
				cursor.SizeTween(exitGameButton.headerButtonScaleOnSubmit, 0.1f);
			};
		}

        if (resqueButton != null)
        {
            resqueButton.OnExitButtonSelected += () =>
			{
				resqueButton.ToggleGrayOut(false);
				resqueButton.ToggleHeaderButtonScale(true);
				cursor.SizeTween(resqueButton.headerButtonScaleOnSubmit, 0.1f);
			};
		}

		// Deselecting continue resets the gray-out, scale and cursor size unless focus moved to
		// another exit button. Each present button is checked on its own.
		continueButton.OnExitButtonDeselected += () =>
		{
			// 뒤로가기 버튼이 있는 상태일 때
			if (backTitleButton != null
				&& EventSystem.current.currentSelectedGameObject != backTitleButton.elementHeaderButton)
			{
				// 선택 해제 시, 프리셋(선택 안된 상태)으로 되돌리기
				ToggleGrayOutElements(false);
				continueButton.ToggleHeaderButtonScale(false);
				cursor.SizeTween(1f, 0.1f);
			}
			// 종료하기 버튼이 있는 상태일 때
			if (exitGameButton != null
					 && EventSystem.current.currentSelectedGameObject != exitGameButton.elementHeaderButton)
			{
				// 선택 해제 시, 프리셋(선택 안된 상태)으로 되돌리기
				ToggleGrayOutElements(false);
				continueButton.ToggleHeaderButtonScale(false);
				cursor.SizeTween(1f, 0.1f);
			}
            if (resqueButton != null
					 && EventSystem.current.currentSelectedGameObject != resqueButton.elementHeaderButton)
            {
				// 선택 해제 시, 프리셋(선택 안된 상태)으로 되돌리기
				ToggleGrayOutElements(false);
				continueButton.ToggleHeaderButtonScale(false);
				cursor.SizeTween(1f, 0.1f);
			}
		};
		
        if (backTitleButton != null)
        {
            backTitleButton.OnExitButtonDeselected += () =>
			{
				// Moving focus between this button and continue keeps the raised state. Any other
				// target resets it.
				if (EventSystem.current.currentSelectedGameObject != continueButton.elementHeaderButton)
				{
					// 선택 해제 시, 프리셋(선택 안된 상태)으로 되돌리기
					ToggleGrayOutElements(false);
					backTitleButton.ToggleHeaderButtonScale(false);
					cursor.SizeTween(1f, 0.1f);
				}
			};
		}
		
        if (exitGameButton != null)
        {
            exitGameButton.OnExitButtonDeselected += () =>
			{
				if (EventSystem.current.currentSelectedGameObject != continueButton.elementHeaderButton)
				{
					// 선택 해제 시, 프리셋(선택 안된 상태)으로 되돌리기
					ToggleGrayOutElements(false);
					exitGameButton.ToggleHeaderButtonScale(false);
					cursor.SizeTween(1f, 0.1f);
				}
			};
		}

        if (resqueButton != null)
        {
            resqueButton.OnExitButtonDeselected += () =>
			{
				if (EventSystem.current.currentSelectedGameObject != continueButton.elementHeaderButton)
				{
					// 선택 해제 시, 프리셋(선택 안된 상태)으로 되돌리기
					ToggleGrayOutElements(false);
					resqueButton.ToggleHeaderButtonScale(false);
					cursor.SizeTween(1f, 0.1f);
				}
			};
		}

		continueButton.InitializeExitButton();

        if (backTitleButton != null)
        {
			backTitleButton.InitializeExitButton();
		}

		if (exitGameButton != null)
        {
			exitGameButton.InitializeExitButton();
		}
        if (resqueButton != null)
        {
			resqueButton.InitializeExitButton();
		}

        // 뒤로가기 버튼이 없는 상태일 때. "계속하기"와 "종료하기"로 스킵 네비게이션 설정
        if (backTitleButton == null && exitGameButton != null)
        {
            continueButton.bodyButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = continueButton.bodyButton.navigation.selectOnUp,
                selectOnRight = exitGameButton.bodyButton, // 스킵 네비게이션 대상 정의
                selectOnLeft = continueButton.bodyButton.navigation.selectOnLeft,
                selectOnDown = continueButton.bodyButton.navigation.selectOnDown
            };
		}
	}

	/// <summary>
	/// 좌측 옵션 요소들의 서브밋되어 우측 에디트 페이지가 나올 경우 호출되어 서브밋되지 않은 다른 요소들을 회색화 한다
	/// </summary>
	public void OnElementHeaderButtonSubmitted(OptionsElement submittedElement)
	{
		// ChaseTarget 임시 일시정지
		cursor.ChaseTargetEnable = false;

		// 서브미션된 요소 기준 다른 요소들을 그레이아웃 설정
		foreach (OptionsElement element in elements)
		{
			if (element != submittedElement)
			{
				element.ToggleGrayOut(true);
			}
		}

		// 서브미션된 요소는 그레이아웃이 풀리게 하고
		submittedElement.ToggleGrayOut(false);

		// 해당 요소의 페이지로 커서 타겟을 이동해야하기 때문에
		// 해당 요소를 돋보이게하고 + 커서 사이즈를 키운다
		submittedElement.ToggleHeaderButtonScale(true);
		cursor.SizeTween(submittedElement.headerButtonScaleOnSubmit, 0.1f);

		// 컨텐츠 부분으로 select 이동
		submittedElement.GetElementContentSelectable().Select();

		// LanguageChange and ResolutionChange act only while their element is recorded here.
		lastSubmittedElement = submittedElement;
	}

	/// <summary>
	/// 옵션 요소의 서브밋된 우측 부분의 요소를 실행하고 빠져나가면 호출되서 원상복귀. 슬라이더 제외
	/// </summary>
	public void OnElementContentSubmitted()
	{
		// Does nothing unless an element is submitted, so a second call returns immediately.
		if (lastSubmittedElement != null)
		{
			// 원래 상태로 복귀한다.
			ToggleGrayOutElements(false);

			// 돋보이던 요소를 되돌린다.
			lastSubmittedElement.ToggleHeaderButtonScale(false);

			// 커서도 원상복귀 한다
			cursor.SizeTween(1f, 0.1f);

			// 서브밋된 옵션 요소의 헤더 버튼으로 셀렉트 위치 이동
			lastSubmittedElement.elementHeaderButton.Select();
			lastSubmittedElement = null;

			// ChaseTarget 다시 재생
			cursor.ChaseTargetEnable = true;
		}
	}

	/// <summary>
	/// 게임 언어 옵션 적용
	/// </summary>
	/// <param name="goNext">true: 다음, false : 이전</param>
	public void LanguageChange(bool goNext)
    {
		// Arrow input changes the language only while the language element is submitted.
		if (lastSubmittedElement != null && lastSubmittedElement == language)
        {
			language.ChangePrevNext(goNext);
		}
	}

	/// <summary>
	/// 해상도 옵션 적용
	/// </summary>
	/// <param name="goNext">true: 다음, false : 이전</param>
	public void ResolutionChange(bool goNext)
	{
		if (lastSubmittedElement != null && lastSubmittedElement == resolutionOption)
		{
			resolutionOption.ChangePrevNext(goNext);
		}
	}

	/// <summary>
	/// 요소들의 그레이아웃 여부 토글
	/// </summary>
	/// <param name="grayOut">true: 그레이아웃 설정</param>
	private void ToggleGrayOutElements(bool grayOut)
	{
		if (grayOut)
		{
			foreach (OptionsElement element in elements)
			{
				element.ToggleGrayOut(true);
			}
		}
		else
		{
			foreach (OptionsElement element in elements)
			{
				element.ToggleGrayOut(false);
			}
		}
	}

    /// <summary>
    /// 현재 윈도우 resolution에 따른 해상도 리스트에서의 인덱스 계산
    /// </summary>
    private int CalcCurrentResolutionIndex()
	{
		// Returns the last entry whose width and height both fit the current window, or 0 when
		// none fit. Example: for a 1600x900 window with [1280x720, 1920x1080], the result is 0.
		int index = 0;
		for (int i = 0; i < resolutions.Count; i++)
		{
			// 윈도우 가로 크기가 리스트의 가로 크기 이상인 경우, 윈도우 세로 크기가 리스트의 세로 크기 이상
			if (resolutions[i].x <= currentWindowedResolution.x
                && resolutions[i].y <= currentWindowedResolution.y)
			{
				index = i;
			}
		}

		return index;
    }

    /// <summary>
    /// 조작 장치 변경 시, 반응 메서드
    /// </summary>
    /// <param name="type">변경된 입력 장치</param>
    /// <param name="previousType">변경 전 입력 장치</param>
    private void OnInputSourceChanged(InputSourceType type, InputSourceType previousType)
    {
        // Switching to keyboard resets the visuals but keeps lastSubmittedElement. Leaving
        // keyboard also clears it.
        if (type == InputSourceType.Keybord)
        {
            // 프리셋으로 전환
            ToggleGrayOutElements(false);

            if (lastSubmittedElement != null)
            {
                lastSubmittedElement.ToggleHeaderButtonScale(false);
            }

            cursor.SizeTween(1f, 0.1f);
        }
        // 키보드 외 다른 장치로 변경했을 때, 서브밋 해제하고 프리셋 상태로 초기화
        else if (previousType == InputSourceType.Keybord)
        {
            // 프리셋으로 전환
            ToggleGrayOutElements(false);

            if (lastSubmittedElement != null)
            {
                lastSubmittedElement.ToggleHeaderButtonScale(false);
            }

            cursor.SizeTween(1f, 0.1f);

            lastSubmittedElement = null;
        }
    }


	// 오디오

	/// <summary>
	/// 오디오 소스 생성 메서드
	/// </summary>
    private void CreateAudioSources()
    {
        // Separate sources route the preview sounds through their own mixer groups.
        // ignoreListenerPause lets them play while AudioListener is paused.
        speechAudioSource = gameObject.AddComponent<AudioSource>();
        speechAudioSource.outputAudioMixerGroup = speechMixerGroup;
        speechAudioSource.loop = false;
        speechAudioSource.playOnAwake = false;
        speechAudioSource.spatialBlend = 0; // 2D 사운드로 설정
        speechAudioSource.ignoreListenerPause = true;

        sfxAudioSource = gameObject.AddComponent<AudioSource>();
        sfxAudioSource.outputAudioMixerGroup = sfxMixerGroup;
        sfxAudioSource.loop = false;
        sfxAudioSource.playOnAwake = false;
        sfxAudioSource.spatialBlend = 0; // 2D 사운드로 설정
        sfxAudioSource.ignoreListenerPause = true;
    }

    /// <summary>
    /// Speech Slider 초기화
    /// </summary>
    private void InitializeSpeech()
    {
        if (speech != null)
        {
            // Skip(1) drops the value emitted on subscribe, so no sound plays at startup.
            speech.slider.OnValueChangedAsObservable()
                .Skip(1)
                .Subscribe(value =>
                {
                    Debug.Log($"Slider value changed: {value}");
                    PlayAudioClip(speechAudioSource, speechClip);
                });
        }
    }

    /// <summary>
    /// SFX Slider 초기화
    /// </summary>
    private void InitializeSFX()
    {
        if (sfx != null)
        {
            sfx.slider.OnValueChangedAsObservable()
                .Skip(1)
                .Subscribe(value =>
                {
                    Debug.Log($"SFX Slider value changed to: {value}");
                    PlayAudioClip(sfxAudioSource, sfxClip);
                });

        }
    }

    private void PlayAudioClip(AudioSource audioSource, AudioClip clip)
    {
        // Does nothing without a source or clip. Reassigning the clip and calling Play restarts a
        // preview that is still playing.
        if (audioSource != null && clip != null)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
