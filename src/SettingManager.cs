/*
 * Applies start-up settings once and reacts to AC save, load and scene-change events. A
 * runtime-initialize method creates the GameObject holding this component. Its Start sets 60 fps,
 * picks a language from Steam or the system on first launch, copies trial save data on first save,
 * crops the screen to 16:9 and renames the Windows window to a localized title. The save and load
 * handlers show and hide the "Saving" menu through one background ActionList kept on this object.
 * The load and scene-change handlers reset global variables 24, 30 and 35, except in scenes with
 * certain name suffixes.
 */
using System.Collections.Generic;
using UnityEngine;
using AC;
using UnityEngine.SceneManagement;
using Rewired;
using System.Globalization;
using System.Runtime.InteropServices;
using Steamworks;

public class SettingManager : PersistentSingleton<SettingManager>
{
    public int title_id = 0;
    public bool IsDebugMode = false;
    private const string FirstLaunchKey = "IsFirstLaunch";
    
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern bool SetWindowText(System.IntPtr hWnd, string lpString);

    /// <summary>
    /// With no load type given, Unity runs this once after the first scene loads. It creates the
    /// GameObject carrying this component, whose Start then applies the settings below.
    /// </summary>
    [RuntimeInitializeOnLoadMethod()]
    private static void OnAfterSceneLoadRuntimeMethod ()
    {
        GameObject myObj = new GameObject();
        myObj.AddComponent<SettingManager>();
        myObj.name = "SettingManager";
    }

    void Start()
    {
        Debug.Log("SettingManager Start");
        Application.targetFrameRate = 60;

        // IsFirstLaunch is true while global variable 43 is false. The language is picked
        // automatically only then, and 43 is set so later checks skip it.
        if(IsFirstLaunch() == true){
            Debug.Log("This is the first launch.");
            InitializeLanguage();
            GlobalVariables.SetBooleanValue(43, true);
        }else{
            Debug.Log("This is NOT the first launch.");
        }

        // Same pattern with global variable 44, which guards the one-time copy of trial save data.
        if(IsFirstSave() == true){
            Debug.Log("This is the first save launch.");
            InitializeSavedata();
            GlobalVariables.SetBooleanValue(44, true);
        }else{
            Debug.Log("This is NOT the first save.");
        }
        
        ScreenInitialize();

        // The English title is the fallback for every language without a case here, Arabic and the
        // European languages included.
        string title = "Urban Myth Dissolution Center";
        switch(Options.GetLanguage())
        {
            case (int)LocalizeLanguage.日本語:
                title = "都市伝説解体センター";
                break;
            case (int)LocalizeLanguage.韓国語:
                title = "도시전설 해체센터";
                break;
            case (int)LocalizeLanguage.簡体字:
                title = "都市传说解体中心";
                break;
            case (int)LocalizeLanguage.繁体字:
                title = "都市傳說解體中心";
                break;
        }

        // ウィンドウハンドルを取得
        System.IntPtr hWnd = FindWindow(null, Application.productName);
        // FindWindow looks the window up by its current caption, the product name, and returns
        // zero when no such window exists; in that case the caption is left as is.
        if (hWnd != System.IntPtr.Zero)
        {
            SetWindowText(hWnd, title);
        }
    }


    /// <summary>
    /// Each subscription has a matching removal in OnDisable, so a disabled object receives no
    /// save, load or scene events.
    /// </summary>
    void OnEnable(){
        EventManager.OnBeforeSaving += OnBeforeSaving;
        EventManager.OnFinishSaving += OnFinishSaving;
        EventManager.OnFinishLoading += OnFinishLoading;
        EventManager.OnBeforeChangeScene += OnBeforeChangeScene;
        EventManager.OnAfterChangeScene += OnAfterChangeScene;
    }
    void OnDisable(){
        EventManager.OnBeforeSaving -= OnBeforeSaving;
        EventManager.OnFinishSaving -= OnFinishSaving;
        EventManager.OnFinishLoading -= OnFinishLoading;
        EventManager.OnBeforeChangeScene -= OnBeforeChangeScene;
        EventManager.OnAfterChangeScene -= OnAfterChangeScene;
    }

    /// <summary>
    /// Shows the "Saving" menu through the shared background ActionList. If that list is still
    /// running, for example during the previous save's 1.5 s pause, or the game is not playing, the
    /// menu is not shown this time.
    /// </summary>
    void OnBeforeSaving(int saveID)
    {
        Debug.Log("OnBeforeSaving");
        // Display 'Saving...' message on screen
        ActionList actionList = CreateActionList();
        if (actionList.AreActionsRunning () ||
            !Application.isPlaying)
        {
            Debug.LogWarning("Cannot run Actions at this time", this);
            return;
        }
        // Replacing the action list before Interact means only this single menu action runs.
        actionList.actions = new List<Action>() {  ActionMenuState.CreateNew_TurnOnMenu ("Saving", false, true, false)};
        actionList.Interact();
    }

    void OnFinishSaving(SaveFile saveFile)
    {
        Debug.Log("OnFinishSaving");
        ActionList actionList = CreateActionList();
        if (actionList.AreActionsRunning () ||
            !Application.isPlaying)
        {
            Debug.LogWarning("Cannot run Actions at this time", this);
            return;
        }
        // The 1.5 s pause keeps the "Saving" message on screen at least that long after the save
        // finishes, then turns it off.
        actionList.actions = new List<Action>() { ActionPause.CreateNew (1.5f),  ActionMenuState.CreateNew_TurnOffMenu ("Saving", false, true, false)};
        actionList.Interact();
    }


    /// <summary>
    /// Turns the "Saving" menu off when the shared list is free. The variable reset further down
    /// happens whether or not that list could run.
    /// </summary>
    void OnFinishLoading()
    {
        Debug.Log("OnFinishLoading");
        ActionList actionList = CreateActionList();
        if (actionList.AreActionsRunning () ||
            !Application.isPlaying)
        {
            Debug.LogWarning("Cannot run Actions at this time", this);
        }
        else
        {
            actionList.actions = new List<Action>() { ActionMenuState.CreateNew_TurnOffMenu ("Saving", false, true, false)};
            actionList.Interact();
        }
        Scene scene = SceneManager.GetActiveScene();
        // Scenes whose names end in "_Specific", "_Kaitai" or "_Kaitai_azami" keep their values. A
        // name ending in "_Kaitai_azami" needs its own check because it does not end in "_Kaitai".
        if(scene.name.EndsWith("_Specific") == true || scene.name.EndsWith("_Kaitai") == true || scene.name.EndsWith("_Kaitai_azami") == true){
            return;
        }
        // Same reset of global variables 24, 30 and 35 as after a scene change, so loading a save
        // and changing scenes leave them in the same state.
        AC.GlobalVariables.SetBooleanValue(24,false);
        AC.GlobalVariables.SetBooleanValue(30,false);
        GlobalVariables.SetIntegerValue(35, 0);
    }

    /// <summary>
    /// Clears the speech log on every scene change. Killing a running shared list drops any pending
    /// turn-off of "Saving", so the menu is forced off directly when it exists.
    /// </summary>
    void OnBeforeChangeScene(string nextSceneName){
        KickStarter.runtimeVariables.ClearSpeechLog();
        ActionList actionList = CreateActionList();
        if (actionList.AreActionsRunning())
        {
            actionList.Kill();
            Menu savingMenu = PlayerMenus.GetMenuWithName("Saving");
            if (savingMenu != null)
            {
                savingMenu.ForceOff(false);
            }
        }
    }

    void OnAfterChangeScene(LoadingGame loadingGame){
        Scene scene = SceneManager.GetActiveScene();
        if(scene.name.EndsWith("_Specific") == true || scene.name.EndsWith("_Kaitai") == true || scene.name.EndsWith("_Kaitai_azami") == true){
            return;
        }
        AC.GlobalVariables.SetBooleanValue(24,false);
        AC.GlobalVariables.SetBooleanValue(30,false);
        GlobalVariables.SetIntegerValue(35, 0);
    }

    /// <summary>
    /// Returns the ActionList already on this object when there is one, so every save and load
    /// handler shares a single list and AreActionsRunning reports whether an earlier sequence is
    /// still going. When none exists, a new one is made to run in the background.
    /// </summary>
    ActionList CreateActionList(){
        // Add an actionlist on the GameObject, so that it becomes 'Persistent' when loading other scenes
        ActionList actionList = GetComponent<ActionList>();
        if (actionList != null) return actionList;

        actionList = gameObject.AddComponent<ActionList>();
        actionList.actionListType = ActionListType.RunInBackground;
        return actionList;
    }

    /// <summary>
    /// Only FullScreenWindow and Windowed are adjusted; other modes keep their resolution. In
    /// fullscreen-window mode the display's resolution is checked, and in windowed mode the window
    /// size. The float ratio is compared exactly, so any size not exactly 16:9 is cropped.
    /// </summary>
    private void ScreenInitialize(){
        FullScreenMode currentModel = Screen.fullScreenMode;
        float targetaspect = 16.0f / 9.0f;
        if (currentModel == FullScreenMode.FullScreenWindow){
            Resolution currentRes = Screen.currentResolution;
            if((float)currentRes.width / (float)currentRes.height != targetaspect){
                var cropHeight = CropTo16By9(currentRes.width, currentRes.height);
                Screen.SetResolution(cropHeight.x, cropHeight.y, currentModel);
            }

        }else if(currentModel == FullScreenMode.Windowed){
            if((float)Screen.width / (float)Screen.height != targetaspect){
                var cropHeight = CropTo16By9(Screen.width, Screen.height);
                Screen.SetResolution(cropHeight.x, cropHeight.y, currentModel);
            }
        }
    }

    /// <summary>
    /// Keeps the dimension that already fits and shrinks the other, rounding to the nearest pixel.
    /// At 1366x768 the ratio is about 1.7786, wider than 1.7778, so width becomes round(768 * 16/9)
    /// = round(1365.33) = 1365. At 1920x1200 the ratio is 1.6, so height becomes round(1920 /
    /// (16/9)) = 1080.
    /// </summary>
    private Vector2Int CropTo16By9(int width, int height){
        float targetaspect = 16.0f / 9.0f;

        float scaleheight = (float)width / (float)height;
        int resultCropWidth = width;
        int resultCropHeight = height;
        if (scaleheight > targetaspect){
            resultCropWidth = (int)System.Math.Round( height * targetaspect );
        }else if(scaleheight < targetaspect){
            resultCropHeight = (int)System.Math.Round( width / targetaspect);
        }
        return new Vector2Int(resultCropWidth, resultCropHeight);
    }

    private bool IsFirstLaunch()
    {
        // A global variable with id 43 must exist, since Find returns null when none matches and
        // BooleanValue is then read from that result.
        return !AC.KickStarter.runtimeVariables.globalVars.Find(x => x.id == 43).BooleanValue;
    }

    private bool IsFirstSave()
    {
        return !AC.KickStarter.runtimeVariables.globalVars.Find(x => x.id == 44).BooleanValue;
    }

    private void InitializeSavedata(){
        // Called only on the first-save path in Start, before global variable 44 is set.
        AC.KickStarter.saveSystem.CopyTrialSaveData();
    }

    /// <summary>
    /// Steam's game language wins when SteamManager is initialized; otherwise Unity's system
    /// language is used. Either name then goes through SetGameLanguage.
    /// </summary>
    private void InitializeLanguage(){
        string detecetedLanguage = "";
        if (SteamManager.Initialized) {
            detecetedLanguage = GetSteamLanguage();
            Debug.Log("Steam Language: " + detecetedLanguage);
        } else {
            detecetedLanguage = GetSystemLanguage();
            Debug.Log("OS Language: " + detecetedLanguage);
        }
        SetGameLanguage(detecetedLanguage);
    }

    /// <summary>
    /// Maps the internal language name to a LocalizeLanguage value. "portuguese" selects the
    /// Brazilian entry and "french" the France entry. Any name without a case, such as "finnish"
    /// from the Steam path, falls back to English.
    /// </summary>
    void SetGameLanguage(string language)
    {
        switch (language)
        {
            case "english":
                Debug.Log("Setting language to English.");
                Options.SetLanguage((int)LocalizeLanguage.English);
                break;
            case "japanese":
                Debug.Log("Setting language to Japanese.");
                Options.SetLanguage((int)LocalizeLanguage.日本語);
                break;
            case "korean":
                Debug.Log("Setting language to Korean.");
                Options.SetLanguage((int)LocalizeLanguage.韓国語);
                break;
            case "simplified_chinese":
                Debug.Log("Setting language to Simplified Chinese.");
                Options.SetLanguage((int)LocalizeLanguage.簡体字);
                break;
            case "traditional_chinese":
                Debug.Log("Setting language to Traditional Chinese.");
                Options.SetLanguage((int)LocalizeLanguage.繁体字);
                break;
            case "arabic":
                Debug.Log("Setting language to Arabic.");
                Options.SetLanguage((int)LocalizeLanguage.Arabic);
                break;
            case "german":
                Debug.Log("Setting language to German.");
                Options.SetLanguage((int)LocalizeLanguage.Deutsch);
                break;
            case "spanish":
                Debug.Log("Setting language to Spanish.");
                Options.SetLanguage((int)LocalizeLanguage.Spanish);
                break;
            case "french":
                Debug.Log("Setting language to French.");
                Options.SetLanguage((int)LocalizeLanguage.France);
                break;
            case "italian":
                Debug.Log("Setting language to Italian.");
                Options.SetLanguage((int)LocalizeLanguage.Italian);
                break;
            case "portuguese":
                Debug.Log("Setting language to Portuguese.");
                Options.SetLanguage((int)LocalizeLanguage.Brazilian);
                break;
            case "hindi":
                Debug.Log("Setting language to Hindi.");
                Options.SetLanguage((int)LocalizeLanguage.Hindi);
                break;
            case "russian":
                Debug.Log("Setting language to Russian.");
                Options.SetLanguage((int)LocalizeLanguage.Russian);
                break;
            default:
                Debug.Log("Setting language to Default (English).");
                Options.SetLanguage((int)LocalizeLanguage.English);
                break;
        }
    }

    string GetSteamLanguage()
    {
        // Steam reports its own API language names, so "koreana" becomes "korean" and "schinese"
        // and "tchinese" become the two Chinese names. "brazilian" folds into Portuguese and
        // "latam" into Spanish, and unknown names give English.
        string language = SteamApps.GetCurrentGameLanguage();

        switch (language)
        {
            case "arabic":
                return "arabic";
            case "schinese":
                return "simplified_chinese";
            case "tchinese":
                return "traditional_chinese";
            case "english":
                return "english";
            case "finnish":
                return "finnish";
            case "french":
                return "french";
            case "german":
                return "german";
            case "italian":
                return "italian";
            case "japanese":
                return "japanese";
            case "koreana":
                return "korean";
            case "portuguese":
            case "brazilian":
                return "portuguese";
            case "russian":
                return "russian";
            case "spanish":
            case "latam":
                return "spanish";
            default:
                return "english";
        }
    }

    string GetOSLanguage()
    {
        // OSの言語コードを取得
        CultureInfo culture = CultureInfo.InstalledUICulture;
        string osLanguage = culture.TwoLetterISOLanguageName;
        Debug.Log("OS Language Code: " + osLanguage);

        switch (osLanguage)
        {
            case "en":
                return "english";
            case "ja":
                return "japanese";
            case "ko":
                return "korean";
            case "zh":
                if (culture.Name == "zh-CN") return "simplified_chinese";
                if (culture.Name == "zh-TW") return "traditional_chinese";
                return "simplified_chinese";
            case "ar":
                return "arabic";
            case "de":
                return "german";
            case "es":
                return "spanish";
            case "fr":
                return "french";
            case "it":
                return "italian";
            case "pt":
                return "portuguese";
            case "hi":
                return "hindi";
            case "ru":
                return "russian";
            default:
                return "english";
        }
    }

    /// <summary>
    /// Hindi has no case among the listed SystemLanguage values, so the default branch checks the
    /// installed UI culture's two-letter code for "hi" before falling back to English.
    /// </summary>
    string GetSystemLanguage()
    {
        // UnityのSystemLanguage Enumを使用
        SystemLanguage currentLanguage = Application.systemLanguage;
        switch (currentLanguage)
        {
            case SystemLanguage.English:
                return "english";
            case SystemLanguage.Japanese:
                return "japanese";
            case SystemLanguage.Korean:
                return "korean";
            case SystemLanguage.ChineseSimplified:
                return "simplified_chinese";
            case SystemLanguage.ChineseTraditional:
                return "traditional_chinese";
            case SystemLanguage.Arabic:
                return "arabic";
            case SystemLanguage.German:
                return "german";
            case SystemLanguage.Spanish:
                return "spanish";
            case SystemLanguage.French:
                return "french";
            case SystemLanguage.Italian:
                return "italian";
            case SystemLanguage.Portuguese:
                return "portuguese";
            case SystemLanguage.Russian:
                return "russian";
            default:
                CultureInfo culture = CultureInfo.InstalledUICulture;
                if (culture.TwoLetterISOLanguageName == "hi")
                {
                    return "hindi";
                }
                return "english";
        }
    }
}
