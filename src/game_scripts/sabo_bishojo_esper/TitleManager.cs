/*
 * Runs a title screen and its scene-jump debug tools. Start wires the title buttons to UniRx click
 * streams throttled to one second, loads the scene table from Resources, fills the episode and
 * section dropdowns, and builds a scrollable list of jump buttons. A jump, made from the dropdowns
 * through DebugClickProc or from a list button, first calls every earlier public func_i_j method
 * with false so it grants items and sets globals without changing scene. It then calls the chosen
 * section's method with true, so that method also changes scene. The isShow flag gates the debug
 * and opening buttons and is set only after Start's wiring. SetWaSyo and the episode dropdown's
 * observer share the listRevised lists and compare them by reference so they do not reset each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Cysharp.Threading.Tasks;
using AC;
using Rewired;
using System.IO;
using UniRx.Triggers;

/// <summary>
/// Unity calls Start, Update and OnDisable on this component, and every func_i_j method must stay
/// public because the jump code finds them by name through reflection.
/// </summary>
public class TitleManager : MonoBehaviour
{
    // ------------------------
    // ◾🔶Inspectorアサイン変数🔶◾
    // ------------------------
    public GameObject logo;
    public GameObject chara;
    public GameObject btn_text;
    /// <summary>
    /// Each title button is paired below with the ActionList that its click runs through Interact;
    /// Start skips the wiring for any button left unassigned.
    /// </summary>
    public Button btnStart;
    public Button btnLoad;
    public Button btnDebug;
    public Button btnOpt;
    public ActionList btnStartProc;
    public ActionList btnLoadProc;
    public ActionList btnDebugProc;
    public ActionList btnOptionProc;
    /// <summary>
    /// Deactivated while Start wires the subscriptions and reactivated once they exist, so its
    /// buttons cannot be pressed half-wired.
    /// </summary>
    public GameObject panel_buttons;
    private Vector2 ori_pos;

    /// <summary>
    /// Released in OnDisable with Kill when set.
    /// </summary>
    private Tween tw_logo;
    private Tween tw_chara;

    /// <summary>
    /// Gates btnDebug and btnDebugOP; it becomes true only at the end of Start, the load button and
    /// the opening button clear it, and closing the debug panel sets it again.
    /// </summary>
    private bool isShow;

    // ------------------------
    // 🔷タイトルデバッグ用
    // ------------------------
    public Button btnDebugClose;
    public Button btnDebugOpen;
    public Button btnDebugOP;
    /// <summary>
    /// Shown and hidden by setting alpha, interactable and blocksRaycasts together, so a hidden
    /// panel neither draws nor catches clicks.
    /// </summary>
    public CanvasGroup canvasDebug;
    public TMP_Dropdown dropdownScene;
    /// <summary>
    /// Its value is a zero-based episode index (0 shows "1話"), which is also the first index of
    /// listRevised and of the func_i_j names.
    /// </summary>
    public TMP_Dropdown dropdownWa;
    /// <summary>
    /// Its options are swapped to listRevised[dropdownWa.value], so its value is a zero-based index
    /// into that episode's section list.
    /// </summary>
    public TMP_Dropdown dropdownSyo;
    /// <summary>
    /// Loaded in Start from Resources when unset; SetWaSyo and GotoScene(int) read only sheets[0],
    /// so both need Start to have run first.
    /// </summary>
    Entity_SceneData sceneData;
    /// <summary>
    /// Set when the debug panel opens and read only by Update.
    /// </summary>
    bool isDebug = false;

    // ------------------------
    // 🔷🔷タイトルデバッグVer2
    // ------------------------
    public CanvasGroup canvasTitleDebug;
    /// <summary>
    /// Parent for the generated jump buttons; when unassigned, Start builds no list and
    /// debugFirstButton stays null.
    /// </summary>
    public Transform transformTitleDebug;
    /// <summary>
    /// The prefab needs a Button component and a TMP_Text child, because Start reads both from
    /// every instance.
    /// </summary>
    public GameObject debugButtonPrefab;   // プレハブをInspectorからセット
    /// <summary>
    /// Once true, TitleDebugView returns at once, so a repeated call neither re-shows the canvas
    /// nor moves the focus again.
    /// </summary>
    bool isTitleDebugView = false;

    /// <summary>
    /// Only the first section button is recorded; the debug-room button is created earlier but
    /// outside the loop that sets this field.
    /// </summary>
    GameObject debugFirstButton; // 最初に生成されたボタンを保持
    /// <summary>
    /// Six lists, index i matching dropdownWa value i and the first number in func_i_j; each list's
    /// Count bounds the j loop when an earlier episode is replayed.
    /// </summary>
    List<List<TMP_Dropdown.OptionData>> listRevised; // 話ごとの小節リスト
    /// <summary>
    /// Scrolled by CenterOnItem so that the selected list button sits near the middle of the
    /// viewport.
    /// </summary>
    public ScrollRect debugScrollRect; // Inspectorで割り当て


    // --- シーンIDからドロップダウンのvalueへの対応表 ---
    // Key: シーンID, Value: (話数のvalue, 小節のvalue)
    public readonly Dictionary<int, (int waValue, int syoValue)> SceneIdToDropdownValues = new Dictionary<int, (int, int)>
    {
        // 0話
        { 5, (0, 0) },   // 1話_OP
        { 6, (0, 1) },   // 1話_1章SNS
        { 7, (0, 2) },   // 1話_1章SNS
        { 8, (0, 3) },   // 1話_1章探索
        { 22, (0, 4) },  // 1話_特定
        { 15, (0, 5) },  // 1話_2章SNS
        { 19, (0, 6) },  // 1話_2章前半探索
        { 18, (0, 7) },  // 1話_2章後半1
        { 27, (0, 8) },  // 1話_2章後半2
        { 30, (0, 9) },  // 1話_3章SNS
        { 31, (0, 10) }, // 1話_3章探索1
        { 32, (0, 11) }, // 1話_3章探索2
        { 232, (0, 12) },// 1話_天井裏
        { 39, (0, 13) }, // 1話_解体
        { 40, (0, 14) }, // 1話_解体後
        { 43, (0, 15) }, // 1話_ED

        // 1話
        { 47, (1, 0) },  // 2話_OP
        { 50, (1, 1) },  // 2話_1章SNS
        { 52, (1, 2) },  // 2話_1章探索
        { 54, (1, 3) },  // 2話_特定
        { 58, (1, 4) },  // 2話_2章SNS
        { 61, (1, 5) },  // 2話_2章探索
        { 78, (1, 6) },  // 2話_2章探索2
        { 65, (1, 7) },  // 2話_3章探索
        { 79, (1, 8) },  // 2話_3章探索2
        { 69, (1, 9) },  // 2話_4章SNS
        { 72, (1, 10) }, // 2話_4章探索
        { 80, (1, 11) }, // 2話_4章探索2
        { 74, (1, 12) }, // 2話_解体
        { 75, (1, 13) }, // 2話_解体後
        { 76, (1, 14) }, // 2話_ED

        // 2話
        { 124, (2, 0) }, // 3話_OP
        { 128, (2, 1) }, // 3話_1章SNS
        { 131, (2, 2) }, // 3話_1章探索
        { 133, (2, 3) }, // 3話_特定
        { 137, (2, 4) }, // 3話_2章SNS
        { 140, (2, 5) }, // 3話_2章探索
        { 150, (2, 6) }, // 3話_3章SNS
        { 145, (2, 7) }, // 3話_3章探索
        { 153, (2, 8) }, // 3話_4章探索
        { 156, (2, 9) }, // 3話_解体
        { 157, (2, 10) },// 3話_解体後
        { 160, (2, 11) },// 3話_ED

        // 3話
        { 85, (3, 0) },  // 4話_OP
        { 89, (3, 1) },  // 4話_1章SNS
        { 92, (3, 2) },  // 4話_1章探索
        { 94, (3, 3) },  // 4話_特定
        { 98, (3, 4) },  // 4話_2章SNS
        { 101, (3, 5) }, // 4話_2章探索
        { 106, (3, 6) }, // 4話_3章探索
        { 111, (3, 7) }, // 4話_4章SNS
        { 114, (3, 8) }, // 4話_4章探索
        { 117, (3, 9) }, // 4話_解体
        { 118, (3, 10) },// 4話_解体後
        { 120, (3, 11) },// 4話_ED

        // 4話
        { 163, (4, 0) }, // 5話_OP
        { 167, (4, 1) }, // 5話_1章SNS
        { 170, (4, 2) }, // 5話_1章探索
        { 172, (4, 3) }, // 5話_特定
        { 176, (4, 4) }, // 5話_2章SNS
        { 179, (4, 5) }, // 5話_2章探索
        { 184, (4, 6) }, // 5話_3章SNS
        { 189, (4, 7) }, // 5話_3章探索
        { 192, (4, 8) }, // 5話_4章探索
        { 195, (4, 9) }, // 5話_解体
        { 196, (4, 10) },// 5話_解体後
        { 199, (4, 11) },// 5話_ED

        // 5話
        { 202, (5, 0) }, // 6話_OP
        { 241, (5, 1) }, // 6話_OP2 (仮)
        { 205, (5, 2) }, // 6話_1章SNS
        { 257, (5, 3) }, // 6話_1章探索
        { 242, (5, 4) }, // 6話_特定
        { 210, (5, 5) }, // 6話_2章SNS
        { 215, (5, 6) }, // 6話_2章探索
        { 243, (5, 7) }, // 6話_3章SNS
        { 262, (5, 8) }, // 6話_3章探索
        { 221, (5, 9) }, // 6話_4章探索
        { 225, (5, 11) },// 6話_解体
        { 276, (5, 12) },// 6話_解体後
        { 277, (5, 13) } // 6話_ED
    };

    // --- IDからドロップダウンのvalueを取得するヘルパー関数 ---
    public (int waValue, int syoValue) GetDropdownValuesForSceneId(int sceneId)
    {
        // 対応表にIDが存在するかチェック
        if (SceneIdToDropdownValues.TryGetValue(sceneId, out var values))
        {
            // 存在すれば、対応する話数と小節のvalueをタプルで返す
            return values;
        }
        else
        {
            // 存在しなければ、無効な値を示すタプルを返す
            return (-1, -1); // 無効な値を示す
        }
    }
    // --- シーン名からドロップダウンの値を設定するヘルパー関数 ---
    public bool SetWaSyo(string path)
    {
        // 1. パスからシーンIDを取得

        // ファイルパスからファイル名（拡張子なし）を取得
        string filename = Path.GetFileNameWithoutExtension(path);

        // Matches the bare file name against the table's filename column; a path ending in
        // Foo.unity is compared as Foo, and FirstOrDefault yields null when no row matches.
        var data = sceneData.sheets[0].list.Where(x => x.filename == filename).FirstOrDefault();

        // An unknown scene leaves both dropdowns untouched and reports failure to the caller.
        if (data == null)
        {
            return false;
        }

        // The scene ID is the key into SceneIdToDropdownValues.
        int sceneId = data.ID;

        // 2. 対応表からValueを取得
        var dropdownValues = GetDropdownValuesForSceneId(sceneId);
        // Either half being -1 is the sentinel from GetDropdownValuesForSceneId for an ID that is
        // not in the table; for example, ID 52 is present and yields (1, 2).
        if (dropdownValues.waValue == -1 || dropdownValues.syoValue == -1)
        {
            // A scene that exists in the data but not in the table also leaves the dropdowns
            // untouched.
            return false;
        }

        // 4. ドロップダウンの値を設定し、表示を更新
        dropdownWa.value = dropdownValues.waValue;
        // Refreshes the caption, because setting value alone may leave the old label displayed.
        dropdownWa.RefreshShownValue();

        // Assigning the section list before the episode observer next checks dropdownWa lets that
        // observer's reference check match listRevised[wa] and return, so syoValue is kept instead
        // of being reset to 0. With (1, 2), the list becomes listRevised1 and the third entry is
        // selected.
        dropdownSyo.options = listRevised[dropdownValues.waValue];
        // syoValue must be a valid index into the list just assigned; the table values are
        // positions in those lists.
        dropdownSyo.value = dropdownValues.syoValue;
        dropdownSyo.RefreshShownValue();

        // True means both dropdowns now show the scene's episode and section, ready for
        // DebugClickProc.
        return true;
    }

    /// <summary>
    /// Shows the version-2 jump list and gives controller focus to its first section button.
    /// </summary>
    public void TitleDebugView()
    {

        // Opening is one-shot while the flag stays set.
        if (isTitleDebugView) return;

        isTitleDebugView = true;

        // Alpha, interactable and blocksRaycasts change together so the list both appears and
        // accepts input.
        canvasTitleDebug.alpha = 1;
        canvasTitleDebug.interactable = true;
        canvasTitleDebug.blocksRaycasts = true;

        // 最初に生成したボタンをフォーカス
        EventSystem.current.SetSelectedGameObject(debugFirstButton);

    }

    /// <summary>
    /// Replays progress up to the dropdown choice. Every section of each earlier episode runs with
    /// false, then the sections of the chosen episode run up to the chosen one, and only the last
    /// call gets true and changes scene. With episode value 1 and section 2, it calls func_0_0
    /// through func_0_15 with false, func_1_0 and func_1_1 with false, and func_1_2 with true,
    /// which jumps to scene 52.
    /// </summary>
    public void DebugClickProc()
    {
        // Called before the replay, as the list buttons and GotoScene(string) also do.
        KickStarter.stateHandler.SetMenuSystem(true);

        // One-element argument arrays matching the single bool parameter of each func_i_j; both
        // are built once and reused for every Invoke.
        object[] falseParams = { false };
        object[] trueParams = { true };

        // The bound is inclusive, so the selected episode itself is visited last.
        for (int i = 0; i <= dropdownWa.value; i++)
        {
            // Episodes before the selected one are replayed in full, bounded by the length of
            // their own section list.
            if (i < dropdownWa.value)
            {
                for (int j = 0; j < listRevised[i].Count; j++)
                {
                    // Names are built as func_<episode>_<section> with zero-based numbers, for
                    // example func_1_2.
                    string methodName = "func_" + i + "_" + j;
                    // GetMethod with only a name finds public methods and throws
                    // AmbiguousMatchException if a name has overloads, so each func_i_j must stay
                    // public and have a single signature.
                    var mi = this.GetType().GetMethod(methodName);
                    // Indexes with no matching method are skipped silently, so a section label
                    // without a method does nothing during replay.
                    if (mi != null)
                    {
                        mi.Invoke(this, falseParams);
                    }
                }
            }
            else
            {
                // Inclusive bound: the selected section runs as well as every section before it.
                for (int j = 0; j <= dropdownSyo.value; j++)
                {
                    string methodName = "func_" + i + "_" + j;
                    var mi = this.GetType().GetMethod(methodName);
                    if (mi != null)
                    {
                        // Only the exact selection gets true, so exactly one scene change is
                        // requested per replay.
                        if (i == dropdownWa.value && j == dropdownSyo.value)
                        {
                            mi.Invoke(this, trueParams);
                        }
                        else
                        {
                            mi.Invoke(this, falseParams);
                        }
                    }
                }
            }
        }


    }

    /// <summary>
    /// Order matters here: the panel is hidden, the subscriptions are wired, the panel is reshown,
    /// the scene data and dropdowns are set up, the section lists and jump buttons are built, and
    /// isShow is set last.
    /// </summary>
    private async void Start()

    {

        // Hides the title buttons while their handlers are still unsubscribed.
        if (panel_buttons != null)
            panel_buttons.SetActive(false);

        if (btnStart != null)
        {
            // The Where filter drops clicks while the Button component is disabled, and
            // ThrottleFirst passes the first click and ignores further clicks for 1000 ms, so
            // rapid presses run the ActionList once.
            btnStart.OnClickAsObservable()
                .Where(_ => btnStart.enabled)
                .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {

                    btnStartProc.Interact();

                });

        }

        if (btnLoad != null)
        {
            // The same filter and throttle as the start button.
            btnLoad.OnClickAsObservable()
                .Where(_ => btnLoad.enabled)
                .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {

                    // Clearing isShow before the ActionList runs stops the debug and opening
                    // buttons from responding afterwards.
                    isShow = false;
                    btnLoadProc.Interact();

                });

        }

        if (btnOpt != null)
        {
            // Runs the option ActionList without touching isShow, so the debug buttons stay usable
            // afterwards.
            btnOpt.OnClickAsObservable()
                .Where(_ => btnOpt.enabled)
                .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {

                    btnOptionProc.Interact();
                });


        }



        if (btnDebug != null)
        {
            // Unlike the other title buttons, this one is gated by isShow rather than by whether
            // it is enabled, so it responds only after Start finishes and before load or open
            // takes over.
            btnDebug.OnClickAsObservable()
                .Where(_ => isShow)
                .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {

                    // Cleared so that a second debug open or an opening start cannot be triggered
                    // while the panel is up.
                    isShow = false;

                    // Makes the dropdown panel visible and clickable together.
                    canvasDebug.alpha = 1.0f;
                    canvasDebug.interactable = true;
                    canvasDebug.blocksRaycasts = true;

                    // Switches input to the "Debug" map for as long as the panel is open; closing
                    // the panel switches back to "Title".
                    ACInputRewired.instance.ChangeMap("Debug");

                    isDebug = true;

                    // Focuses the episode dropdown so controller navigation starts there.
                    EventSystem.current.SetSelectedGameObject(dropdownWa.gameObject);
                });
        }

        if (btnDebugClose != null)
        {
            // Closing is throttled but not gated, so it works whenever the button can be clicked.
            btnDebugClose.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {

                    // Re-enables the isShow-gated buttons.
                    isShow = true;

                    canvasDebug.alpha = 0.0f;
                    canvasDebug.interactable = false;
                    canvasDebug.blocksRaycasts = false;

                    // Restores the map that the debug open replaced.
                    ACInputRewired.instance.ChangeMap("Title");

                });

        }


        if (btnDebugOpen != null)
        {
            // Runs the dropdown replay; the button is not gated by isShow, so it relies on the
            // panel being hidden and non-interactive when closed.
            btnDebugOpen.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {


                    DebugClickProc();



                });

        }


        if (btnDebugOP != null)
        {
            // Gated and cleared like the debug button, then runs the same ActionList as the start
            // button.
            btnDebugOP.OnClickAsObservable()
                .Where(_ => isShow)
                .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {

                    isShow = false;

                    // This is btnStartProc, the list the start button runs, not the debug
                    // ActionList field.
                    btnStartProc.Interact();


                });
        }

        // The handlers exist now, so the buttons can be shown.
        if (panel_buttons != null)
            panel_buttons.SetActive(true);


        // The data is loaded once; a value already set, for example in the Inspector, is kept.
        if (sceneData == null)
        {
            // Resources.Load returns null if nothing is at that path, and the later sheets[0]
            // reads would then throw.
            sceneData = Resources.Load<Entity_SceneData>("Database/SceneData");
        }

        ////
        if (dropdownScene != null && dropdownWa != null && dropdownSyo != null)
        {
            dropdownScene.options.Clear();
            // Only rows with debug_view equal to 1 are listed, in ascending order; an option's
            // index is its position in this filtered list, not the row ID.
            var list = sceneData.sheets[0].list.Where(x => x.debug_view == 1).OrderBy(x => x.order).ToList();
            foreach (Entity_SceneData.Param p in list)
            {
                dropdownScene.options.Add(new TMP_Dropdown.OptionData(p.scenename));
            }


            // Selects the first entry and refreshes the caption so it matches.
            dropdownScene.value = 0;
            dropdownScene.RefreshShownValue();


            dropdownWa.options.Clear();
            // Builds six labels, "1話" to "6話", at values 0 to 5, matching the six lists in
            // listRevised.
            for (int i = 1; i <= 6; i++)
            {
                dropdownWa.options.Add(new TMP_Dropdown.OptionData(i.ToString() + "話"));
            }


            // Starting at episode 0 matches the section dropdown being given listRevised0 further
            // down.
            dropdownWa.value = 0;
            dropdownWa.RefreshShownValue();
        }

        ////
        var listRevised0 = new List<TMP_Dropdown.OptionData>();
        // The positions in each list are the section indexes used as syo values in
        // SceneIdToDropdownValues and as j in func_i_j; this first episode has 16 entries, indexes
        // 0 to 15.
        listRevised0.Add(new TMP_Dropdown.OptionData("チュートリアル"));
        listRevised0.Add(new TMP_Dropdown.OptionData("1章SNS"));
        listRevised0.Add(new TMP_Dropdown.OptionData("1章探索"));
        listRevised0.Add(new TMP_Dropdown.OptionData("特定"));
        listRevised0.Add(new TMP_Dropdown.OptionData("2章SNS"));
        listRevised0.Add(new TMP_Dropdown.OptionData("2章探索"));
        listRevised0.Add(new TMP_Dropdown.OptionData("2章後半探索1"));
        listRevised0.Add(new TMP_Dropdown.OptionData("2章後半探索2"));
        listRevised0.Add(new TMP_Dropdown.OptionData("3章SNS"));
        listRevised0.Add(new TMP_Dropdown.OptionData("3章探索1"));
        listRevised0.Add(new TMP_Dropdown.OptionData("3章探索2"));
        listRevised0.Add(new TMP_Dropdown.OptionData("3章探索3"));
        listRevised0.Add(new TMP_Dropdown.OptionData("3章探索4"));
        listRevised0.Add(new TMP_Dropdown.OptionData("解体"));
        listRevised0.Add(new TMP_Dropdown.OptionData("解体後"));
        listRevised0.Add(new TMP_Dropdown.OptionData("ED"));
        //

        var listRevised1 = new List<TMP_Dropdown.OptionData>();
        // 15 entries, indexes 0 to 14, matching func_1_0 to func_1_14.
        listRevised1.Add(new TMP_Dropdown.OptionData("OP"));
        listRevised1.Add(new TMP_Dropdown.OptionData("1章SNS"));
        listRevised1.Add(new TMP_Dropdown.OptionData("1章探索"));
        listRevised1.Add(new TMP_Dropdown.OptionData("特定"));
        listRevised1.Add(new TMP_Dropdown.OptionData("2章SNS"));
        listRevised1.Add(new TMP_Dropdown.OptionData("2章探索"));
        listRevised1.Add(new TMP_Dropdown.OptionData("2章探索2"));
        listRevised1.Add(new TMP_Dropdown.OptionData("3章探索"));
        listRevised1.Add(new TMP_Dropdown.OptionData("3章探索2"));
        listRevised1.Add(new TMP_Dropdown.OptionData("4章SNS"));
        listRevised1.Add(new TMP_Dropdown.OptionData("4章探索"));
        listRevised1.Add(new TMP_Dropdown.OptionData("4章探索2"));
        listRevised1.Add(new TMP_Dropdown.OptionData("解体"));
        listRevised1.Add(new TMP_Dropdown.OptionData("解体後"));
        listRevised1.Add(new TMP_Dropdown.OptionData("ED"));
        //

        var listRevised2 = new List<TMP_Dropdown.OptionData>();
        // 12 entries, indexes 0 to 11, matching func_2_0 to func_2_11.
        listRevised2.Add(new TMP_Dropdown.OptionData("OP"));
        listRevised2.Add(new TMP_Dropdown.OptionData("1章SNS"));
        listRevised2.Add(new TMP_Dropdown.OptionData("1章探索"));
        listRevised2.Add(new TMP_Dropdown.OptionData("特定"));
        listRevised2.Add(new TMP_Dropdown.OptionData("2章SNS"));
        listRevised2.Add(new TMP_Dropdown.OptionData("2章探索"));
        listRevised2.Add(new TMP_Dropdown.OptionData("3章SNS"));
        listRevised2.Add(new TMP_Dropdown.OptionData("3章探索"));
        listRevised2.Add(new TMP_Dropdown.OptionData("4章探索"));
        listRevised2.Add(new TMP_Dropdown.OptionData("解体"));
        listRevised2.Add(new TMP_Dropdown.OptionData("解体後"));
        listRevised2.Add(new TMP_Dropdown.OptionData("ED"));
        //

        var listRevised3 = new List<TMP_Dropdown.OptionData>();
        // 12 entries, matching func_3_0 to func_3_11.
        listRevised3.Add(new TMP_Dropdown.OptionData("OP"));
        listRevised3.Add(new TMP_Dropdown.OptionData("1章SNS"));
        listRevised3.Add(new TMP_Dropdown.OptionData("1章探索"));
        listRevised3.Add(new TMP_Dropdown.OptionData("特定"));
        listRevised3.Add(new TMP_Dropdown.OptionData("2章SNS"));
        listRevised3.Add(new TMP_Dropdown.OptionData("2章探索"));
        listRevised3.Add(new TMP_Dropdown.OptionData("3章探索"));
        listRevised3.Add(new TMP_Dropdown.OptionData("4章SNS"));
        listRevised3.Add(new TMP_Dropdown.OptionData("4章探索"));
        listRevised3.Add(new TMP_Dropdown.OptionData("解体"));
        listRevised3.Add(new TMP_Dropdown.OptionData("解体後"));
        listRevised3.Add(new TMP_Dropdown.OptionData("ED"));
        //

        var listRevised4 = new List<TMP_Dropdown.OptionData>();
        // 12 entries, matching func_4_0 to func_4_11.
        listRevised4.Add(new TMP_Dropdown.OptionData("OP"));
        listRevised4.Add(new TMP_Dropdown.OptionData("1章SNS"));
        listRevised4.Add(new TMP_Dropdown.OptionData("1章探索"));
        listRevised4.Add(new TMP_Dropdown.OptionData("特定"));
        listRevised4.Add(new TMP_Dropdown.OptionData("2章SNS"));
        listRevised4.Add(new TMP_Dropdown.OptionData("2章探索"));
        listRevised4.Add(new TMP_Dropdown.OptionData("3章探索"));
        listRevised4.Add(new TMP_Dropdown.OptionData("4章SNS"));
        listRevised4.Add(new TMP_Dropdown.OptionData("4章探索"));
        listRevised4.Add(new TMP_Dropdown.OptionData("解体"));
        listRevised4.Add(new TMP_Dropdown.OptionData("解体後"));
        listRevised4.Add(new TMP_Dropdown.OptionData("ED"));
        //


        var listRevised5 = new List<TMP_Dropdown.OptionData>();
        // 14 entries, indexes 0 to 13, matching func_5_0 to func_5_13.
        listRevised5.Add(new TMP_Dropdown.OptionData("OP"));
        listRevised5.Add(new TMP_Dropdown.OptionData("1章SNS"));
        listRevised5.Add(new TMP_Dropdown.OptionData("1章探索"));
        listRevised5.Add(new TMP_Dropdown.OptionData("特定"));
        listRevised5.Add(new TMP_Dropdown.OptionData("2章SNS"));
        listRevised5.Add(new TMP_Dropdown.OptionData("2章探索"));
        listRevised5.Add(new TMP_Dropdown.OptionData("3章探索"));
        listRevised5.Add(new TMP_Dropdown.OptionData("4章SNS"));
        listRevised5.Add(new TMP_Dropdown.OptionData("4章探索"));
        listRevised5.Add(new TMP_Dropdown.OptionData("解体"));
        listRevised5.Add(new TMP_Dropdown.OptionData("解体後"));
        listRevised5.Add(new TMP_Dropdown.OptionData("ED"));
        listRevised5.Add(new TMP_Dropdown.OptionData("スタッフクレジット"));
        listRevised5.Add(new TMP_Dropdown.OptionData("ポストクレジット"));
        // The order of this outer list defines the episode index used by the dropdowns, the replay
        // loops and the reflection names.
        listRevised = new List<List<TMP_Dropdown.OptionData>> { listRevised0, listRevised1, listRevised2, listRevised3, listRevised4, listRevised5 };



        ////
        if (dropdownScene != null && dropdownWa != null && dropdownSyo != null)
        {
            // Assigns the same list instance that the observer compares against, so the observer's
            // first check at index 0 returns at once.
            dropdownSyo.options = listRevised0;
            dropdownSyo.value = 0;
            dropdownSyo.RefreshShownValue();

            // ObserveEveryValueChanged checks the episode value once per frame and emits the
            // current value on subscribe and then each change; AddTo ends the subscription when
            // the dropdown is destroyed.
            dropdownWa.ObserveEveryValueChanged(a => a.value).Subscribe(index =>
            {
                // This is a reference comparison between lists. When SetWaSyo has already
                // installed listRevised[index], the chosen section is kept; otherwise the cases
                // below install the list and reset the section to 0.
                if (dropdownSyo.options == listRevised[index]) return; // SetWaSyoで小節リストと値を設定済み
                // Each case installs the list for its episode and selects its first section; an
                // index outside 0 to 5 has no case and changes nothing.
                switch (index)
                {
                    case 0:
                        dropdownSyo.options = listRevised0;
                        dropdownSyo.value = 0;
                        dropdownSyo.RefreshShownValue();
                        break;
                    case 1:
                        dropdownSyo.options = listRevised1;
                        dropdownSyo.value = 0;
                        dropdownSyo.RefreshShownValue();
                        break;
                    case 2:
                        dropdownSyo.options = listRevised2;
                        dropdownSyo.value = 0;
                        dropdownSyo.RefreshShownValue();
                        break;
                    case 3:
                        dropdownSyo.options = listRevised3;
                        dropdownSyo.value = 0;
                        dropdownSyo.RefreshShownValue();
                        break;
                    case 4:
                        dropdownSyo.options = listRevised4;
                        dropdownSyo.value = 0;
                        dropdownSyo.RefreshShownValue();
                        break;
                    // The last episode; its list holds two more entries than episodes 3 to 5.
                    case 5:
                        dropdownSyo.options = listRevised5;
                        dropdownSyo.value = 0;
                        dropdownSyo.RefreshShownValue();
                        break;
                }
            }).AddTo(dropdownWa);
        }
        //


        //--------------------------
        // 🔷🔷タイトルデバッグVer2🔶🔶
        //--------------------------
        if (transformTitleDebug != null)
        {
            // waIndex is one-based here, 1 to 6, so list labels read "1話" and up, while the click
            // handlers subtract 1 for the zero-based func names.
            for (int waIndex = 1; waIndex <= 6; waIndex++)
            {

                // Picks the section list for this episode; waIndex 1 maps to listRevised0 and so
                // on.
                var list = new List<TMP_Dropdown.OptionData>();
                switch (waIndex)
                {
                    case 1:
                        list = listRevised0;
                        break;
                    case 2:
                        list = listRevised1;
                        break;
                    case 3:
                        list = listRevised2;
                        break;
                    case 4:
                        list = listRevised3;
                        break;
                    case 5:
                        list = listRevised4;
                        break;
                    case 6:
                        list = listRevised5;
                        break;
                }


                // The debug-room button is added once, while the first episode is handled, before
                // any section buttons.
                if (waIndex == 1) // デバッグルームへのジャンプボタンは一覧の先頭に一つだけ
                {
                    // Instantiated under the list parent before the section buttons, so it sits at
                    // the top of the list.
                    GameObject obj = Instantiate(debugButtonPrefab, transformTitleDebug);
                    Button b = obj.GetComponent<Button>();
                    // The same string is the scene name that its click passes to
                    // GotoScene(string).
                    obj.GetComponentInChildren<TMP_Text>().text = "9_99_DebugRoom_2";


                    // ★「一気にジャンプ」ボタン用のコールバックを追加
                    b.OnClickAsObservable()
                        .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                        .Subscribe(_ =>
                        {


                            // With set_wa 6 and set_syo 0, the loop replays episodes 0 to 4 with
                            // false and then only func_5_0 with false; no call gets true, and the
                            // scene change comes from GotoScene below.
                            int set_wa = 6;
                            int set_syo = 0;
                            // listRevised0 has 16 entries, so j runs 0 to 15 for every earlier
                            // episode; indexes with no method, such as func_1_15, are skipped
                            // because GetMethod returns null.
                            var jumpList = listRevised0;

                            Debug.Log("wa:" + set_wa + " syo:" + set_syo);


                            // Called before the replay, as in DebugClickProc.
                            KickStarter.stateHandler.SetMenuSystem(true);

                            // Only false is needed, since no func_i_j call here should change
                            // scene.
                            object[] falseParams = { false };


                            // The one-based episode count is converted here: i runs 0 to 5, and
                            // the last value, 5, takes the else branch.
                            for (int i = 0; i <= set_wa - 1; i++)
                            {
                                if (i < set_wa - 1)
                                {
                                    for (int j = 0; j < jumpList.Count; j++)
                                    {
                                        string methodName = "func_" + i + "_" + j;
                                        var mi = this.GetType().GetMethod(methodName);
                                        if (mi != null)
                                        {
                                            Debug.Log(methodName + " falase");
                                            mi.Invoke(this, falseParams);
                                        }
                                    }
                                }
                                else
                                {
                                    // With set_syo 0 this runs only func_5_0, which sets the
                                    // episode's global integer.
                                    for (int j = 0; j <= set_syo; j++)
                                    {
                                        string methodName = "func_" + i + "_" + j;
                                        var mi = this.GetType().GetMethod(methodName);
                                        if (mi != null)
                                        {
                                            mi.Invoke(this, falseParams);
                                        }
                                    }
                                }
                            }

                            // The string overload changes scene by name directly, without a table
                            // lookup.
                            GotoScene("9_99_DebugRoom_2");


                        });
                }


                // Counts positions within the current episode's list and is copied into set_syo
                // for each button.
                int syoIndex = 0;
                foreach (var e in list)
                {
                    // Section buttons follow the debug-room button under the same parent, in
                    // episode then section order.
                    GameObject debugButton = Instantiate(debugButtonPrefab, transformTitleDebug);

                    // 最初に生成したボタンを記録
                    if (debugFirstButton == null)
                    {
                        // Only the first section button created is recorded; TitleDebugView
                        // focuses it.
                        debugFirstButton = debugButton;
                    }

                    Button button = debugButton.GetComponent<Button>();
                    // Labels read like "2話 1章探索": the one-based episode followed by the section's
                    // option text.
                    debugButton.GetComponentInChildren<TMP_Text>().text = $"{waIndex.ToString()}話 {e.text}";
                    // Fresh copies are made each pass because waIndex and syoIndex keep changing
                    // after this pass. A lambda that captured them directly would see their final
                    // values, and every button would jump to the same place.
                    int set_wa = waIndex;
                    int set_syo = syoIndex;
                    // Not read by the click handler below, which uses listRevised[i].Count
                    // instead.
                    int list_count = list.Count;


                    // Throttled like the title buttons, so a double press replays and jumps only
                    // once.
                    button.OnClickAsObservable()
                        .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
                        .Subscribe(_ =>
                        {

                            Debug.Log("wa:" + set_wa + " syo:" + set_syo);


                            KickStarter.stateHandler.SetMenuSystem(true);

                            object[] falseParams = { false };
                            object[] trueParams = { true };


                            // The same replay as DebugClickProc, with set_wa one-based. For the
                            // button "2話" at position 2, i runs 0 to 1: all func_0_j run with
                            // false, then func_1_0 and func_1_1 run with false and func_1_2 with
                            // true, which jumps to scene 52.
                            for (int i = 0; i <= set_wa - 1; i++)
                            {
                                if (i < set_wa - 1)
                                {
                                    // Earlier episodes use their own list length here, unlike the
                                    // debug-room button, which uses listRevised0 for all of them.
                                    for (int j = 0; j < listRevised[i].Count; j++)
                                    {
                                        string methodName = "func_" + i + "_" + j;
                                        var mi = this.GetType().GetMethod(methodName);
                                        if (mi != null)
                                        {
                                            Debug.Log(methodName + " falase");
                                            mi.Invoke(this, falseParams);
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j <= set_syo; j++)
                                    {
                                        string methodName = "func_" + i + "_" + j;
                                        var mi = this.GetType().GetMethod(methodName);
                                        if (mi != null)
                                        {
                                            // Only the button's own section gets true and triggers
                                            // the scene change.
                                            if (i == set_wa - 1 && j == set_syo)
                                            {
                                                Debug.Log(methodName + " true");
                                                mi.Invoke(this, trueParams);
                                            }
                                            else
                                            {
                                                Debug.Log(methodName + " falase");
                                                mi.Invoke(this, falseParams);
                                            }
                                        }
                                    }
                                }
                            }
                        });

                    // ★追加：Selectイベントを購読
                    button.OnSelectAsObservable()
                        .Subscribe(_ =>
                        {
                            // Each selection, by controller or by pointer, scrolls the list so
                            // that the selected button is centred.
                            CenterOnItem(button.gameObject);
                        })
                        .AddTo(this); // ゲームオブジェクト破棄時に購読解除

                    // Advances to the next position so the next button's set_syo is one higher.
                    syoIndex++;
                }

            }


        }

        // Set last, so the isShow-gated debug and opening buttons respond only after everything
        // above is wired.
        isShow = true;


    }



    /// <summary>
    /// Scrolls debugScrollRect vertically so that obj's centre lines up with the viewport's centre.
    /// The top edge is clamped: content is never moved below an anchored y of 0.
    /// </summary>
    void CenterOnItem(GameObject obj)
    {


        Debug.Log(obj.GetComponentInChildren<TMP_Text>().text);

        // 選択ボタンのRectTransform取得
        RectTransform targetRect = obj.GetComponent<RectTransform>();

        // スクロールの座標を強制的に正しくする
        Canvas.ForceUpdateCanvases();

        // ビューポートRectTransform（スクロール可視エリアの矩形）
        RectTransform viewport = debugScrollRect.viewport;
        // コンテンツRectTransform（スクロールされるコンテンツ全体）
        RectTransform content = debugScrollRect.content;

        // 対象ボタンのワールド座標corners取得
        Vector3[] targetWorldCorners = new Vector3[4];
        // GetWorldCorners fills four corners, and their average y is the rect's vertical centre in
        // world space.
        targetRect.GetWorldCorners(targetWorldCorners);

        // 中心Y（ワールド座標）算出
        float targetCenterY = (targetWorldCorners[0].y + targetWorldCorners[1].y + targetWorldCorners[2].y + targetWorldCorners[3].y) / 4f;

        // ビューポートのワールド座標corners取得
        Vector3[] viewportWorldCorners = new Vector3[4];
        // The viewport's centre is computed the same way, so the two centres can be compared
        // directly.
        viewport.GetWorldCorners(viewportWorldCorners);

        // ビューポート中心Y（ワールド座標）算出
        float viewportCenterY = (viewportWorldCorners[0].y + viewportWorldCorners[1].y + viewportWorldCorners[2].y + viewportWorldCorners[3].y) / 4f;

        // コンテンツを移動させる量 = Y差分（ビューポート中心 - ターゲット中心）
        float deltaY = viewportCenterY - targetCenterY;

        // コンテンツのアンカー座標を移動
        Vector2 newAnchoredPos = content.anchoredPosition;

        // A positive difference means the target is below the centre, and raising the content's
        // anchored y brings it up; a viewport centre of 300 and a target centre of 150 add 150.
        float newY = newAnchoredPos.y + deltaY;
        // Clamps at 0: if the target is above the centre near the top, as with a difference of
        // -100 from 0, the content stays at 0 instead of going negative.
        newAnchoredPos.y = newY < 0f ? 0f : newY;
        // Assigning anchoredPosition moves the content directly, without easing.
        content.anchoredPosition = newAnchoredPos;

        // Logging only, for checking the centring numbers.
        Debug.Log($"Target center Y: {targetCenterY}");
        Debug.Log($"Viewport center Y: {viewportCenterY}");
        Debug.Log($"Content anchored position before: {content.anchoredPosition.y}");
        Debug.Log($"New anchored position Y: {newY}");
        Debug.Log($"Content anchored position after: {content.anchoredPosition.y}");
    }


    /// <summary>
    /// Tweens still running when the component is disabled are killed so they do not keep
    /// animating.
    /// </summary>
    private void OnDisable()
    {
        if (tw_logo != null)
            tw_logo.Kill();
        if (tw_chara != null)
            tw_chara.Kill();

        // The button text object is hidden when the component is disabled.
        if (btn_text != null)
            btn_text.SetActive(false);
    }
    /// <summary>
    /// Logs vertical input direction each frame, but only after the debug panel has been opened.
    /// </summary>
    private void Update()
    {
        if (!isDebug)
            return;

        // Positive and negative axis values log separately, and zero logs nothing.
        if (ACInputRewired.instance.GetAxis("Vertical") > 0.0f)
        {
            Debug.Log("Vertical +");
        }
        else if (ACInputRewired.instance.GetAxis("Vertical") < 0.0f)
        {
            Debug.Log("Vertical -");
        }


    }

    /// <summary>
    /// Does nothing when no TimerManager instance exists.
    /// </summary>
    public void StartTimer()
    {
        if (TimerManager.s_InstanceExists)
            TimerManager.s_Instance.StartTimer();
    }

    /// <summary>
    /// Adds one of every inventory item whose property at index 2 holds questID. No existing count
    /// is checked, unlike GetItem, and an ID that matches no item adds nothing.
    /// </summary>
    public void GetITems(int questID)
    {

        // GetProperty(2) is read on every item, so each item is expected to have that property.
        var q = KickStarter.inventoryManager.items.Where(x => x.GetProperty(2).IntegerValue == questID);

        foreach (var e in q)
        {
            // Called once per matching item, with a quantity of 1.
            KickStarter.runtimeInventory.Add(e.id, 1, false, -1, false);
            
        }
 

    }

    /// <summary>
    /// Adds the item whose label exactly equals invID, but only when none is held. Replays that
    /// grant the same label twice, as func_1_7 and func_1_9 both do, therefore add it once.
    /// </summary>
    public void GetItem(string invID)
    {

        // First throws InvalidOperationException when no item has this label, which stops the rest
        // of the calling func_i_j method.
        var q = KickStarter.inventoryManager.items.Where(x => x.label == invID).First();


        // A count of 0 or less means the item is absent, so repeated calls are no-ops once it is
        // held.
        if (KickStarter.runtimeInventory.GetCount(q.id) <= 0)
            KickStarter.runtimeInventory.Add(q.id, 1, false, -1, false);


    }

    /// <summary>
    /// Converts a scene ID to a file name through sheets[0] and changes to that scene; First throws
    /// if the ID is absent.
    /// </summary>
    public void GotoScene(int sceneID)
    {
        // The filename column holds the scene name that ChangeScene expects.
        var filename = sceneData.sheets[0].list.Where(x => x.ID == sceneID).First().filename;
        KickStarter.sceneChanger.ChangeScene(filename, true);

    }

    /// <summary>
    /// Jumps by scene name, calling SetMenuSystem(true) first; the int overload does not make that
    /// call.
    /// </summary>
    public void GotoScene(string sceneName)
    {
        // Called here because the debug-room button reaches this overload directly.
        KickStarter.stateHandler.SetMenuSystem(true);
        KickStarter.sceneChanger.ChangeScene(sceneName, true);

    }

    //--------------------
    // 1話
    //--------------------
    public void func_0_0(bool jump)
    {

        // Position 0 of the first episode grants a single item and jumps to scene 5, which maps
        // back to (0, 0) in SceneIdToDropdownValues.
        GetItem("[人物]1_福来あざみ");

        if (jump)
            GotoScene(5);
    }


    /// <summary>
    /// Each func_i_j grants the progress for its section; with jump false it only grants, and with
    /// true it also calls GotoScene with the section's scene ID.
    /// </summary>
    public void func_0_1(bool jump)
    {

        // GetITems adds every item tagged with this number, then the GetItem calls below add
        // individual labels not already held.
        GetITems(7);

        // These globals are set each time this method replays, so jumping to any later section
        // also sets them.
        GlobalVariables.SetBooleanValue(13, true, true); //アイテム獲得BGM用
        GlobalVariables.SetBooleanValue(14, true, true); //主人公絶叫顔用
        GlobalVariables.SetBooleanValue(15, true, true); //ボス戦決めたから負けない用

        GetItem("調査：1話_OP");
        GetItem("調査：1話_OP2");
        GetItem("調査：1話_OP3");
        GetItem("調査：1話_OP4"); //6メール用
        GetItem("調査：1話_OP5");


        GetItem("[人物]1_廻屋渉");
        GetItem("[データベース]都市伝説解体センター");
        GetItem("[データベース]SNS調査");
        GetItem("[データベース]仮説");
        GetItem("[データベース]メガネ");
        GetItem("[データベース]千里眼");
        GetItem("[データベース]念視");

        // Scene 6 maps back to (0, 1), so SetWaSyo on that scene selects this method.
        if (jump)
            GotoScene(6);
    }


    /// <summary>
    /// Position 2 of the first episode; scene 7 maps back to (0, 2).
    /// </summary>
    public void func_0_2(bool jump)
    {

        GetITems(6);

        GetItem("調査：1話_一章SNS");
        GetItem("調査：1話_一章SNS2");
        GetItem("調査：1話_一章SNS3");
        GetItem("調査：1話_一章SNS4");

        if (jump)
            GotoScene(7);
    }

    /// <summary>
    /// Position 3; replaying it grants group 8 and the labelled items, and jumping goes to scene 8.
    /// </summary>
    public void func_0_3(bool jump)
    {
        GetITems(8);

        GetItem("調査：1話_一章1");
        GetItem("調査：1話_一章2");
        GetItem("調査：1話_一章3");
        GetItem("調査：1話_一章4");
        GetItem("調査：1話_一章5");
        GetItem("調査：1話_一章6");
        GetItem("調査：1話_一章7");
        GetItem("調査：1話_一章8");

        GetItem("[人物]1_稲神美桜");
        GetItem("[人物]1_都合栄子");
        GetItem("[人物]1_止木休美");
        GetItem("[データベース]犬神大学");

        if (jump)
            GotoScene(8);

    }

    /// <summary>
    /// Position 4 grants labelled items only, with no tagged group.
    /// </summary>
    public void func_0_4(bool jump)
    {
        GetItem("調査：1話_特定");
        GetItem("調査：1話_特定2");
        GetItem("調査：1話_特定3");
        // This is granted at this step, so any jump to a later section already holds it.
        GetItem("特定：ベッドの下の男");

        if (jump)
            GotoScene(22);
    }

    /// <summary>
    /// Position 5; scene 15 maps back to (0, 5).
    /// </summary>
    public void func_0_5(bool jump)
    {

        GetITems(10);

        GetItem("調査：1話_二章SNS1");
        GetItem("調査：1話_二章SNS2");
        GetItem("調査：1話_二章SNS3");
        GetItem("調査：1話_二章SNS4");
        GetItem("調査：1話_二章SNS5");
        GetItem("[データベース]特定");

        if (jump)
            GotoScene(15);


    }

    /// <summary>
    /// Position 6 adds group 9 and then single items; scene 19 maps back to (0, 6).
    /// </summary>
    public void func_0_6(bool jump)
    {
        GetITems(9);
        GetItem("調査：1話_二章前半探索1");
        GetItem("調査：1話_二章前半探索2");
        GetItem("調査：1話_二章前半探索3");
        GetItem("調査：1話_二章前半探索4");
        GetItem("調査：1話_二章前半探索5");
        GetItem("調査：1話_二章前半探索6");
        GetItem("調査：1話_二章前半探索7");
        GetItem("[人物]1_斧男");

        if (jump)
            GotoScene(19);

    }

    /// <summary>
    /// Position 7 jumps to scene 18, which maps back to (0, 7).
    /// </summary>
    public void func_0_7(bool jump)
    {

        GetITems(11);

        GetItem("調査：1話_二章後半1探索1");
        GetItem("調査：1話_二章後半1探索2");
        GetItem("調査：1話_二章後半1探索3");
        GetItem("調査：1話_二章後半1探索4");

        if (jump)
            GotoScene(18);
    }


    /// <summary>
    /// Position 8 adds group 45; scene 27 maps back to (0, 8).
    /// </summary>
    public void func_0_8(bool jump)
    {

        GetITems(45);

        GetItem("調査：1話_二章後半2探索5");
        GetItem("調査：1話_二章後半2探索6");
        GetItem("調査：1話_二章後半2探索7");
        GetItem("調査：1話_二章後半2探索8");
        GetItem("調査：1話_二章後半3");
        GetItem("調査：1話_二章後半6");

        if (jump)
            GotoScene(27);


    }

    /// <summary>
    /// Position 9 adds group 12; scene 30 maps back to (0, 9).
    /// </summary>
    public void func_0_9(bool jump)
    {
        GetITems(12);
        GetItem("調査：1話_三章ＳＮＳ1");
        GetItem("調査：1話_三章ＳＮＳ2");
        GetItem("調査：1話_三章ＳＮＳ3");
        GetItem("調査：1話_三章ＳＮＳ4");
        GetItem("調査：1話_三章ＳＮＳ5");
        GetItem("調査：1話_二章後半4");
        GetItem("調査：1話_二章後半5");

        GetItem("[データベース]ブーバーイーツ");
        GetItem("[データベース]闇考察ニュース");

        if (jump)
            GotoScene(30);

    }

    /// <summary>
    /// Position 10; scene 31 maps back to (0, 10).
    /// </summary>
    public void func_0_10(bool jump)
    {

        GetITems(13);

        GetItem("調査：1話_三章探索1");
        GetItem("調査：1話_三章探索2");
        GetItem("調査：1話_三章探索3");

        if (jump)
            GotoScene(31);

    }

    /// <summary>
    /// Position 11; scene 32 maps back to (0, 11).
    /// </summary>
    public void func_0_11(bool jump)
    {

        GetITems(46);
        GetItem("調査：1話_三章探索5");
        GetItem("調査：1話_三章探索6");


        if (jump)
            GotoScene(32);

    }
    /// <summary>
    /// Position 12; scene 232 maps back to (0, 12).
    /// </summary>
    public void func_0_12(bool jump)
    {

        GetITems(47);

        GetItem("調査：1話_天井裏1");
        GetItem("調査：1話_天井裏2");
        GetItem("調査：1話_天井裏3");
        GetItem("調査：1話_天井裏4");
        GetItem("調査：1話_三章探索4");

        if (jump)
            GotoScene(232);

    }

    /// <summary>
    /// Position 13 grants only group 48; scene 39 maps back to (0, 13).
    /// </summary>
    public void func_0_13(bool jump)
    {
        GetITems(48);

        if (jump)
            GotoScene(39);

    }

    /// <summary>
    /// Position 14 grants two items; scene 40 maps back to (0, 14).
    /// </summary>
    public void func_0_14(bool jump)
    {
        GetItem("[データベース]解体");

        GetItem("[データベース]天眼錠");

        if (jump)
            GotoScene(40);

    }

    /// <summary>
    /// The first episode's last position grants nothing, so replaying it with false is a no-op;
    /// with true it jumps to scene 43.
    /// </summary>
    public void func_0_15(bool jump)
    {

        if (jump)
            GotoScene(43);

    }

    //--------------------
    // 2話
    //-------------------- 

    public void func_1_0(bool jump)
    {
        // Sets global integer 27 to this episode's one-based number, 2; each later episode's
        // position 0 does the same with its own number.
        GlobalVariables.SetIntegerValue(27, 2, true);

        // Scene 45 is looked up in sheets[0] by GotoScene(int).
        if (jump)
            GotoScene(45);
    }

    /// <summary>
    /// Position 1 of the second episode grants labelled items only; scene 50 maps back to (1, 1).
    /// </summary>
    public void func_1_1(bool jump)
    {
        GetItem("調査：2話_OP");
        GetItem("調査：2話_OP2");
        GetItem("調査：2話_OP3");
        GetItem("調査：2話_OP4");

        GetItem("[データベース]イルミナカード「闇から覗く目」");
        GetItem("[データベース]イルミナカード");
        GetItem("[データベース]SAMEZIMA");
        GetItem("[データベース]ジマー");
        GetItem("[データベース]イルミナカード「崩壊と審判」");

        if (jump)
            GotoScene(50);
    }

    /// <summary>
    /// Position 2; scene 52 maps back to (1, 2), the worked example used by SetWaSyo and the replay
    /// loops.
    /// </summary>
    public void func_1_2(bool jump)
    {

        GetITems(14);
        GetItem("調査：2話_一章SNS1");
        GetItem("調査：2話_一章SNS2");
        GetItem("調査：2話_一章SNS4");
        GetItem("調査：2話_一章SNS6");
        GetItem("[人物]2_104号室");
        GetItem("[データベース]心霊スポットマップ");

        GetItem("[データベース]梅木町1-2-3梅木コーポ104号室");

        if (jump)
            GotoScene(52);

    }

    /// <summary>
    /// Position 3 adds group 15 and several people entries; scene 54 maps back to (1, 3).
    /// </summary>
    public void func_1_3(bool jump)
    {
        GetITems(15);

        GetItem("調査：2話_一章探索1");
        GetItem("調査：2話_一章探索6");
        GetItem("調査：2話_一章探索2");
        GetItem("調査：2話_一章探索9");
        GetItem("調査：2話_一章探索4");
        GetItem("調査：2話_一章探索7");
        GetItem("調査：2話_一章探索8");
        GetItem("調査：2話_一章探索3");

        GetItem("[人物]2_谷原きのこ");
        GetItem("[人物]2_お隣さん");
        GetItem("[人物]2_屋敷サラ");

        if (jump)
            GotoScene(54);

    }
    /// <summary>
    /// Position 4 grants labelled items only; scene 58 maps back to (1, 4).
    /// </summary>
    public void func_1_4(bool jump)
    {


        GetItem("調査：2話_特定");
        GetItem("調査：2話_特定1");
        GetItem("調査：2話_特定2");
        GetItem("調査：2話_特定3");
        GetItem("調査：2話_特定4");

        GetItem("特定：ブラッディ・マリー");

        if (jump)
            GotoScene(58);
    }

    /// <summary>
    /// Position 5; scene 61 maps back to (1, 5).
    /// </summary>
    public void func_1_5(bool jump)
    {


        GetITems(16);

        GetItem("調査：2話_二章SNS1");
        GetItem("調査：2話_二章SNS2");
        GetItem("調査：2話_二章SNS3");
        GetItem("調査：2話_二章SNS4");
        GetItem("[人物]2_四谷みわ子");

        if (jump)
            GotoScene(61);

    }

    /// <summary>
    /// Position 6; scene 78 maps back to (1, 6).
    /// </summary>
    public void func_1_6(bool jump)
    {

        GetITems(17);

        GetItem("調査：2話_二章探索1");
        GetItem("調査：2話_二章探索2");
        GetItem("調査：2話_二章探索3");

        GetItem("調査：2話_二章探索7");



        if (jump)
            GotoScene(78);
    }

    /// <summary>
    /// Position 7 adds group 49; scene 65 maps back to (1, 7).
    /// </summary>
    public void func_1_7(bool jump)
    {


        GetITems(49);

        GetItem("調査：2話_二章探索4");
        GetItem("調査：2話_二章探索5");
        GetItem("調査：2話_二章探索6");


        GetItem("[人物]2_管理人さん");
        GetItem("[人物]2_ママさん");
        GetItem("[人物]2_富入");
        GetItem("[データベース]オカルトグレートリセット");

        // func_1_9 asks for this label again, and GetItem's count check makes that second call do
        // nothing.
        GetItem("調査：2話_三章演出");

        if (jump)
            GotoScene(65);
    }

    /// <summary>
    /// Position 8; scene 79 maps back to (1, 8).
    /// </summary>
    public void func_1_8(bool jump)
    {

        GetITems(18);

        GetItem("調査：2話_三章探索1");
        GetItem("調査：2話_三章探索2");
        GetItem("調査：2話_三章探索3");
        GetItem("調査：2話_三章探索4");
        GetItem("調査：2話_二章探索8");

        if (jump)
            GotoScene(79);

    }

    /// <summary>
    /// Position 9 adds group 50; scene 69 maps back to (1, 9).
    /// </summary>
    public void func_1_9(bool jump)
    {

        GetITems(50);

        GetItem("調査：2話_三章探索5");
        GetItem("調査：2話_三章探索6");
        GetItem("調査：2話_三章演出");
        GetItem("調査：2話_三章探索7");


        if (jump)
            GotoScene(69);
    }

    /// <summary>
    /// Position 10; scene 72 maps back to (1, 10).
    /// </summary>
    public void func_1_10(bool jump)
    {
        GetITems(19);

        GetItem("調査：2話_四章SNS1");
        GetItem("調査：2話_四章SNS2");
        GetItem("調査：2話_四章SNS3");
        GetItem("調査：2話_四章SNS4");

        if (jump)
            GotoScene(72);

    }

    /// <summary>
    /// Position 11; scene 80 maps back to (1, 11).
    /// </summary>
    public void func_1_11(bool jump)
    {

        GetITems(20);
        GetItem("調査：2話_四章探索1");
        GetItem("調査：2話_四章探索2");

        if (jump)
            GotoScene(80);
    }

    /// <summary>
    /// Position 12 adds group 51 and the episode's remaining labelled items; scene 74 maps back to
    /// (1, 12).
    /// </summary>
    public void func_1_12(bool jump)
    {


        GetITems(51);

        GetItem("調査：2話_四章探索3");
        GetItem("調査：2話_四章探索4");



        GetItem("[人物]2_四谷次男");

        GetItem("調査：2話_四章探索7");
        GetItem("調査：2話_四章探索6");

        GetItem("[データベース]梅木本町1-2-3 コーポ梅木104号室");


        GetItem("調査：2話_四章探索5");

        //イベント先
        if (jump)
            GotoScene(74);
    }

    /// <summary>
    /// Positions 13 and 14 grant nothing, so replaying them is a no-op; scene 75 maps back to (1,
    /// 13).
    /// </summary>
    public void func_1_13(bool jump)
    {

        if (jump)
            GotoScene(75);
    }

    /// <summary>
    /// Scene 76 maps back to (1, 14).
    /// </summary>
    public void func_1_14(bool jump)
    {

        if (jump)
            GotoScene(76);
    }

    //--------------------
    // 3話
    //-------------------- 

    public void func_2_0(bool jump)
    {

        // Global integer 27 becomes 3 for the third episode.
        GlobalVariables.SetIntegerValue(27, 3, true);

        if (jump)
            GotoScene(122);

    }

    /// <summary>
    /// Position 1 grants labelled items only; scene 128 maps back to (2, 1).
    /// </summary>
    public void func_2_1(bool jump)
    {
        GetItem("調査：3話_OP1");
        GetItem("調査：3話_OP2");
        GetItem("調査：3話_OP3");
        GetItem("調査：3話_OP4");
        GetItem("調査：3話_OP5");

        GetItem("[データベース]TKCチャンネル");
        GetItem("[データベース]イルミナカード「鏡像から迫る死」");

        GetItem("[データベース]上野オカルト＆ダーク");

        if (jump)
            GotoScene(128);
    }

    /// <summary>
    /// Position 2 adds group 21; scene 131 maps back to (2, 2).
    /// </summary>
    public void func_2_2(bool jump)
    {

        GetITems(21);

        GetItem("調査：3話_一章SNS2");
        GetItem("調査：3話_一章SNS1");
        GetItem("調査：3話_一章SNS4");
        GetItem("調査：3話_一章SNS3");
        GetItem("[人物]3_不忍池");
        GetItem("調査：3話_一章探索1");
        GetItem("調査：3話_一章探索2");
        GetItem("調査：3話_一章探索3");
        GetItem("[人物]3_主催者");
        if (jump)
            GotoScene(131);
    }


    /// <summary>
    /// Position 3 adds group 22; scene 133 maps back to (2, 3).
    /// </summary>
    public void func_2_3(bool jump)
    {


        GetITems(22);

        GetItem("調査：3話_一章探索9");
        GetItem("調査：3話_一章探索5");
        GetItem("調査：3話_一章探索4");
        GetItem("調査：3話_一章探索8");

        GetItem("[データベース]男の幽霊");

        GetItem("[人物]3_藤原");
        GetItem("[人物]3_ガイド");
        GetItem("調査：3話_一章探索6");
        GetItem("[人物]3_松田");
        GetItem("[人物]3_山田ガスマスク");
        GetItem("[人物]3_木村");
        GetItem("調査：3話_一章探索7");

        if (jump)
            GotoScene(133);
    }

    /// <summary>
    /// Position 4 grants labelled items only; scene 137 maps back to (2, 4).
    /// </summary>
    public void func_2_4(bool jump)
    {


        GetItem("調査：3話_特定");
        GetItem("調査：3話_特定2");
        GetItem("調査：3話_特定3");
        GetItem("特定：異界");

        if (jump)
            GotoScene(137);
    }


    /// <summary>
    /// Position 5 adds group 23; scene 140 maps back to (2, 5).
    /// </summary>
    public void func_2_5(bool jump)
    {
        GetITems(23);

        GetItem("調査：3話_二章SNS1");
        GetItem("調査：3話_二章SNS2");
        GetItem("調査：3話_二章SNS3");
        GetItem("調査：3話_二章SNS4");
        GetItem("調査：3話_二章SNS5");
        GetItem("調査：3話_二章探索1");
        GetItem("調査：3話_二章探索2");
        GetItem("[人物]3_如月努");
        GetItem("[人物]3_事件現場");

        GetItem("[データベース]上野天誅事件");

        if (jump)
            GotoScene(140);
    }

    /// <summary>
    /// Position 6 adds group 24; scene 150 maps back to (2, 6).
    /// </summary>
    public void func_2_6(bool jump)
    {

        GetITems(24);

        GetItem("調査：3話_二章探索5");
        GetItem("調査：3話_二章探索4");

        GetItem("[データベース]天誅Ｔシャツ");
        GetItem("[データベース]水神堂");

        GetItem("調査：3話_二章探索3");

        GetItem("[人物]3_野村健吾");

        GetItem("調査：3話_二章探索6");
        GetItem("調査：3話_三章SNS1");

        if (jump)
            GotoScene(150);
    }


    /// <summary>
    /// Position 7 adds group 26; scene 145 maps back to (2, 7).
    /// </summary>
    public void func_2_7(bool jump)
    {


        GetITems(26);

        GetItem("調査：3話_三章SNS2");
        GetItem("調査：3話_三章SNS3");
        GetItem("調査：3話_三章SNS4");

        GetItem("調査：3話_三章探索1");
        GetItem("調査：3話_三章探索2");
        GetItem("調査：3話_三章探索3");
        GetItem("調査：3話_三章探索4");

        GetItem("[データベース]異世界エレベーター");

        if (jump)
            GotoScene(145);
    }

    /// <summary>
    /// Position 8 adds group 25; scene 153 maps back to (2, 8).
    /// </summary>
    public void func_2_8(bool jump)
    {


        GetITems(25);

        GetItem("調査：3話_三章探索9");
        GetItem("[人物]3_地下施設");
        GetItem("調査：3話_三章探索8");
        GetItem("調査：3話_三章探索7");
        GetItem("調査：3話_三章探索6");
        GetItem("調査：3話_三章探索5");
        GetItem("調査：3話_三章探索11");

        GetItem("[データベース]水神堂の巳銭守");

        GetItem("調査：3話_四章探索直前");

        if (jump)
            GotoScene(153);
    }

    /// <summary>
    /// Position 9 adds group 27 and the rest of this episode's items; scene 156 maps back to (2,
    /// 9).
    /// </summary>
    public void func_2_9(bool jump)
    {

        GetITems(27);

        GetItem("調査：3話_三章探索10");

        GetItem("調査：3話_四章探索1");
        GetItem("調査：3話_四章探索2");
        GetItem("調査：3話_四章探索3");

        GetItem("[人物]3_駅");


        GetItem("調査：3話_四章探索4");
        GetItem("調査：3話_四章探索5");
        GetItem("調査：3話_四章探索7");
        GetItem("調査：3話_四章探索6");

        GetItem("調査：3話_四章探索後演出1");
        GetItem("調査：3話_四章探索後演出2");
        GetItem("調査：3話_四章探索後演出3");
        GetItem("調査：3話_四章探索後演出4");

        if (jump)
            GotoScene(156);
    }

    /// <summary>
    /// Positions 10 and 11 only jump; scenes 157 and 160 map back to (2, 10) and (2, 11).
    /// </summary>
    public void func_2_10(bool jump)
    {

        if (jump)
            GotoScene(157);
    }

    /// <summary>
    /// This is the last position in the third episode's list of 12.
    /// </summary>
    public void func_2_11(bool jump)
    {

        if (jump)
            GotoScene(160);
    }

    //--------------------
    // 4話
    //-------------------- 

    public void func_3_0(bool jump)
    {

        // Global integer 27 becomes 4.
        GlobalVariables.SetIntegerValue(27, 4, true);

        if (jump)
            GotoScene(83);

    }

    /// <summary>
    /// Position 1 of the fourth episode; scene 89 maps back to (3, 1).
    /// </summary>
    public void func_3_1(bool jump)
    {


        GetItem("調査：4話_OP1");
        GetItem("調査：4話_OP2");
        GetItem("調査：4話_OP3");
        GetItem("調査：4話_一章SNS1");

        GetItem("[データベース]警視庁公安部「C.U.T.U.」");
        GetItem("[データベース]イルミナカード辺獄への階段");

        if (jump)
            GotoScene(89);
    }

    /// <summary>
    /// Position 2 adds group 28; scene 92 maps back to (3, 2).
    /// </summary>
    public void func_3_2(bool jump)
    {

        GetITems(28);

        GetItem("[データベース]フリマリ");

        GetItem("調査：4話_一章SNS3");
        GetItem("調査：4話_一章SNS4");
        GetItem("調査：4話_一章SNS2");


        GetItem("[データベース]ビューティ潤");

        GetItem("調査：4話_一章探索1");
        GetItem("調査：4話_一章探索2");

        GetItem("[人物]4_箱");

        if (jump)
            GotoScene(92);
    }

    /// <summary>
    /// Position 3 adds group 29; scene 94 maps back to (3, 3).
    /// </summary>
    public void func_3_3(bool jump)
    {

        GetITems(29);

        GetItem("調査：4話_一章探索3");

        GetItem("[人物]4_眉崎仁");

        GetItem("調査：4話_一章探索4");

        GetItem("[データベース]赤い箱");

        GetItem("調査：4話_一章探索5");

        GetItem("[データベース]潤ベア");

        GetItem("調査：4話_一章探索6");
        GetItem("調査：4話_一章探索8");
        GetItem("調査：4話_一章探索7");

        GetItem("[データベース]幻のビューティ潤腸活茶");

        GetItem("[人物]4_リナ");
        GetItem("[人物]4_伊藤");

        GetItem("[データベース]潤の発酵オーガニックプロテイン");

        if (jump)
            GotoScene(94);
    }

    /// <summary>
    /// Position 4 grants labelled items only; scene 98 maps back to (3, 4).
    /// </summary>
    public void func_3_4(bool jump)
    {


        GetItem("調査：4話_特定");
        GetItem("特定：コトリバコ");
        GetItem("調査：4話_特定2");
        GetItem("調査：4話_特定3");
        GetItem("調査：4話_特定4");
        GetItem("調査：4話_特定5");


        GetItem("調査：4話_二章SNS1");

        GetItem("[人物]4_ジャスミン");

        if (jump)
            GotoScene(98);
    }

    /// <summary>
    /// Position 5 adds group 30; scene 101 maps back to (3, 5).
    /// </summary>
    public void func_3_5(bool jump)
    {

        GetITems(30);

        GetItem("調査：4話_二章SNS4");
        GetItem("調査：4話_二章SNS3");
        GetItem("調査：4話_二章SNS5");
        GetItem("調査：4話_二章SNS2");

        GetItem("[データベース]お宝ハンター");

        GetItem("調査：4話_二章探索1");

        if (jump)
            GotoScene(101);
    }

    /// <summary>
    /// Position 6 adds group 31; scene 106 maps back to (3, 6).
    /// </summary>
    public void func_3_6(bool jump)
    {

        GetITems(31);

        GetItem("調査：4話_二章探索11");
        GetItem("調査：4話_二章探索4");

        GetItem("[データベース]完全呪いマニュアル・上");

        GetItem("調査：4話_二章探索10");
        GetItem("調査：4話_二章探索5");
        GetItem("調査：4話_二章探索2");
        GetItem("調査：4話_二章探索3");
        GetItem("調査：4話_二章探索8");
        GetItem("調査：4話_二章探索9");

        GetItem("[人物]4_西谷");

        GetItem("調査：4話_三章探索1");

        GetItem("[データベース]蛭塚村");

        if (jump)
            GotoScene(106);
    }

    /// <summary>
    /// Position 7 adds group 32; scene 111 maps back to (3, 7).
    /// </summary>
    public void func_3_7(bool jump)
    {

        GetITems(32);

        GetItem("調査：4話_三章探索5");
        GetItem("調査：4話_三章探索11");
        GetItem("調査：4話_三章探索8");
        GetItem("調査：4話_三章探索4");
        GetItem("調査：4話_三章探索10");

        GetItem("[人物]4_畠山");
        GetItem("[人物]4_但馬家");
        GetItem("[人物]4_但馬林蔵");

        GetItem("調査：4話_三章探索6");
        GetItem("調査：4話_三章探索2");
        GetItem("調査：4話_三章探索7");
        GetItem("調査：4話_三章探索3");
        GetItem("調査：4話_三章探索9");

        GetItem("調査：4話_四章SNS1");

        if (jump)
            GotoScene(111);
    }


    /// <summary>
    /// Position 8 adds group 33; scene 114 maps back to (3, 8).
    /// </summary>
    public void func_3_8(bool jump)
    {

        GetITems(33);

        GetItem("調査：4話_四章SNS5");
        GetItem("調査：4話_四章SNS2");
        GetItem("調査：4話_四章SNS3");
        GetItem("調査：4話_四章SNS4");

        GetItem("調査：4話_四章探索1");

        if (jump)
            GotoScene(114);
    }

    /// <summary>
    /// Position 9 adds group 34; scene 117 maps back to (3, 9).
    /// </summary>
    public void func_3_9(bool jump)
    {

        GetITems(34);

        GetItem("調査：4話_四章探索8");
        GetItem("調査：4話_四章探索3");
        GetItem("調査：4話_四章探索10");
        GetItem("調査：4話_四章探索4");
        GetItem("調査：4話_四章探索9");
        GetItem("調査：4話_四章探索11");
        GetItem("調査：4話_四章探索6");
        GetItem("調査：4話_四章探索5");
        GetItem("調査：4話_四章探索2");
        GetItem("調査：4話_四章探索7");

        if (jump)
            GotoScene(117);
    }


    /// <summary>
    /// Position 10 only jumps; scene 118 maps back to (3, 10).
    /// </summary>
    public void func_3_10(bool jump)
    {


        if (jump)
            GotoScene(118);
    }

    /// <summary>
    /// The last position of the fourth episode jumps to scene 240 when chosen.
    /// </summary>
    public void func_3_11(bool jump)
    {


        if (jump)
            GotoScene(240);
    }

    //--------------------
    // 5話
    //-------------------- 

    public void func_4_0(bool jump)
    {

        // Global integer 27 becomes 5.
        GlobalVariables.SetIntegerValue(27, 5, true);

        if (jump)
            GotoScene(163);

    }


    /// <summary>
    /// Position 1 of the fifth episode; scene 167 maps back to (4, 1).
    /// </summary>
    public void func_4_1(bool jump)
    {


        GetItem("調査：5話_OP");
        GetItem("調査：5話_OP2");
        GetItem("調査：5話_OP3");
        GetItem("調査：5話_一章SNS1");

        GetItem("[データベース]カウントダウン");
        GetItem("[データベース]イルミナカード漏れ拡がる邪悪");

        if (jump)
            GotoScene(167);
    }

    /// <summary>
    /// Position 2 adds group 35; scene 170 maps back to (4, 2).
    /// </summary>
    public void func_4_2(bool jump)
    {

        GetITems(35);

        GetItem("[データベース]ユーテックプライオリティ");

        GetItem("調査：5話_一章SNS2");
        GetItem("調査：5話_一章SNS3");
        GetItem("調査：5話_一章SNS4");
        GetItem("調査：5話_一章探索1");

        if (jump)
            GotoScene(170);
    }

    /// <summary>
    /// Position 3 adds group 36; scene 172 maps back to (4, 3).
    /// </summary>
    public void func_4_3(bool jump)
    {

        GetITems(36);

        GetItem("調査：5話_一章探索10");
        GetItem("調査：5話_一章探索5");
        GetItem("調査：5話_一章探索7");

        GetItem("[人物]5_秘書");

        GetItem("調査：5話_一章探索3");
        GetItem("調査：5話_一章探索6");
        GetItem("調査：5話_一章探索2");
        GetItem("調査：5話_一章探索9");

        GetItem("[人物]5_黒沢");

        GetItem("調査：5話_一章探索4");
        GetItem("調査：5話_一章探索8");

        if (jump)
            GotoScene(172);
    }

    /// <summary>
    /// Position 4 grants labelled items only; scene 176 maps back to (4, 4).
    /// </summary>
    public void func_4_4(bool jump)
    {


        GetItem("調査：5話_特定");
        GetItem("特定：ドッペルゲンガー");
        GetItem("調査：5話_特定2");
        GetItem("調査：5話_特定3");
        GetItem("調査：5話_特定4");


        GetItem("調査：5話_二章SNS1");

        GetItem("[人物]5_ドッペル黒沢");

        if (jump)
            GotoScene(176);
    }

    /// <summary>
    /// Position 5 adds group 37; scene 179 maps back to (4, 5).
    /// </summary>
    public void func_4_5(bool jump)
    {

        GetITems(37);

        GetItem("調査：5話_二章SNS3");
        GetItem("調査：5話_二章SNS4");
        GetItem("調査：5話_二章SNS2");

        if (jump)
            GotoScene(179);
    }

    /// <summary>
    /// Position 6 adds group 38; scene 184 maps back to (4, 6).
    /// </summary>
    public void func_4_6(bool jump)
    {

        GetITems(38);

        GetItem("[人物]5_愛人");
        GetItem("調査：5話_二章探索1");
        GetItem("調査：5話_二章探索9");
        GetItem("調査：5話_二章探索7");
        GetItem("調査：5話_二章探索3");
        GetItem("調査：5話_二章探索2");
        GetItem("調査：5話_二章探索8");
        GetItem("調査：5話_二章探索4");
        GetItem("調査：5話_二章探索6");

        GetItem("[人物]5_お手伝いさん");

        GetItem("調査：5話_二章探索5");
        GetItem("調査：5話_二章探索10");
        GetItem("調査：5話_三章探索7");

        if (jump)
            GotoScene(184);
    }

    /// <summary>
    /// Position 7 adds group 39; scene 189 maps back to (4, 7).
    /// </summary>
    public void func_4_7(bool jump)
    {

        GetITems(39);

        GetItem("調査：5話_三章探索1");
        GetItem("調査：5話_三章探索3");

        GetItem("[人物]5_中田");

        GetItem("調査：5話_三章探索5");
        GetItem("調査：5話_三章探索6");

        GetItem("[人物]5_井上");

        GetItem("調査：5話_三章探索4");
        GetItem("調査：5話_三章探索8");
        GetItem("調査：5話_三章探索2");

        if (jump)
            GotoScene(189);
    }

    /// <summary>
    /// Position 8 adds group 40; scene 192 maps back to (4, 8).
    /// </summary>
    public void func_4_8(bool jump)
    {

        GetITems(40);

        GetItem("調査：5話_四章SNS1");
        GetItem("調査：5話_四章SNS3");
        GetItem("調査：5話_四章SNS2");
        GetItem("調査：5話_四章SNS4");
        GetItem("調査：5話_四章SNS5");
        GetItem("調査：5話_四章探索7");
        GetItem("調査：5話_四章探索2");

        if (jump)
            GotoScene(192);
    }

    /// <summary>
    /// Position 9 adds group 41; scene 195 maps back to (4, 9).
    /// </summary>
    public void func_4_9(bool jump)
    {

        GetITems(41);

        GetItem("調査：5話_四章探索8");
        GetItem("調査：5話_四章探索11");
        GetItem("調査：5話_四章探索10");
        GetItem("調査：5話_四章探索1");
        GetItem("調査：5話_四章探索4");
        GetItem("調査：5話_四章探索9");

        GetItem("[人物]5_黒沢誠次");

        GetItem("調査：5話_四章探索3");

        GetItem("[データベース]赤いカード型のデバイス");

        if (jump)
            GotoScene(195);
    }


    /// <summary>
    /// Positions 10 and 11 only jump; scenes 196 and 199 map back to (4, 10) and (4, 11).
    /// </summary>
    public void func_4_10(bool jump)
    {


        if (jump)
            GotoScene(196);
    }

    /// <summary>
    /// This is the last position in the fifth episode's list.
    /// </summary>
    public void func_4_11(bool jump)
    {


        if (jump)
            GotoScene(199);
    }

    //--------------------
    // 6話
    //-------------------- 

    public void func_5_0(bool jump)
    {

        // Global integer 27 becomes 6; the debug-room button replays this method with false before
        // loading its scene.
        GlobalVariables.SetIntegerValue(27, 6, true);

        if (jump)
            GotoScene(202);

    }


    /// <summary>
    /// Position 1 of the sixth episode; scene 241 maps back to (5, 1).
    /// </summary>
    public void func_5_1(bool jump)
    {


        GetItem("調査：6話_OP1");
        GetItem("調査：6話_OP2");
        GetItem("調査：6話_OP3");
        GetItem("調査：6話_OP4");
        GetItem("調査：6話_OP5");
        GetItem("調査：6話_OP6");

        GetItem("[データベース]イルミナカード罪人の影");
        GetItem("[データベース]謎解き");
        GetItem("[データベース]ゼロ枚目");

        GetItem("[人物]6_管理人");

        if (jump)
            GotoScene(241);
    }

    /// <summary>
    /// Position 2 adds group 52; scene 205 maps back to (5, 2).
    /// </summary>
    public void func_5_2(bool jump)
    {

        GetITems(52);

        GetItem("調査：6話_一章SNS3");
        GetItem("調査：6話_一章SNS6");
        GetItem("調査：6話_一章SNS4");
        GetItem("調査：6話_一章SNS5");
        GetItem("調査：6話_一章SNS1");
        GetItem("調査：6話_一章SNS2");
        GetItem("調査：6話_一章SNS7");

        GetItem("[人物]6_ジマー");
        GetItem("[人物]6_SNS");
        GetItem("[人物]6_都市伝説解体センター");
        GetItem("[人物]6_黒沢");

        if (jump)
            GotoScene(205);
    }

    /// <summary>
    /// Position 3 adds group 42; scene 257 maps back to (5, 3).
    /// </summary>
    public void func_5_3(bool jump)
    {

        GetITems(42);

        GetItem("調査：6話_一章探索1");
        GetItem("調査：6話_一章探索2");
        GetItem("調査：6話_一章探索3");
        GetItem("調査：6話_一章探索4");
        GetItem("調査：6話_一章探索5");

        if (jump)
            GotoScene(257);
    }

    /// <summary>
    /// Position 4 grants labelled items only; scene 242 maps back to (5, 4).
    /// </summary>
    public void func_5_4(bool jump)
    {

        GetItem("特定：サメジマ事件");

        GetItem("調査：6話_特定");
        GetItem("調査：6話_特定2");
        GetItem("調査：6話_特定3");
        GetItem("調査：6話_特定4");
        GetItem("調査：6話_特定5");
        GetItem("調査：6話_特定6");
        GetItem("調査：6話_二章SNS1");

        if (jump)
            GotoScene(242);
    }

    /// <summary>
    /// Position 5 adds group 53; scene 210 maps back to (5, 5).
    /// </summary>
    public void func_5_5(bool jump)
    {

        GetITems(53);

        GetItem("調査：6話_二章SNS4");
        GetItem("調査：6話_二章SNS2");
        GetItem("調査：6話_二章SNS5");
        GetItem("調査：6話_二章SNS3");
        GetItem("調査：6話_二章SNS6");
        GetItem("調査：6話_二章探索1");

        GetItem("[データベース]非解決事件");
        GetItem("[データベース]クローゼット");

        GetItem("[人物]6_富入");
        GetItem("[人物]6_クローゼット");

        if (jump)
            GotoScene(210);
    }

    /// <summary>
    /// Position 6 adds group 43; scene 215 maps back to (5, 6).
    /// </summary>
    public void func_5_6(bool jump)
    {

        GetITems(43);


        GetItem("調査：6話_二章探索13");
        GetItem("調査：6話_二章探索4");
        GetItem("調査：6話_二章探索2");
        GetItem("調査：6話_二章探索10");
        GetItem("調査：6話_二章探索11");

        GetItem("[人物]6_黒沢局長");

        if (jump)
            GotoScene(215);
    }

    /// <summary>
    /// Position 7 adds group 44; scene 243 maps back to (5, 7).
    /// </summary>
    public void func_5_7(bool jump)
    {

        GetITems(44);
        GetItem("調査：6話_二章探索5");
        GetItem("調査：6話_二章探索12");
        GetItem("調査：6話_二章探索8");
        GetItem("調査：6話_二章探索7");
        GetItem("調査：6話_二章探索6");
        GetItem("調査：6話_三章探索9");

        GetItem("[人物]6_5Ｓ");
        GetItem("[人物]6_野村健吾");
        GetItem("[人物]6_如月努");

        if (jump)
            GotoScene(243);
    }

    /// <summary>
    /// Position 8 adds group 54; scene 262 maps back to (5, 8).
    /// </summary>
    public void func_5_8(bool jump)
    {

        GetITems(54);

        GetItem("調査：6話_四章SNS4");
        GetItem("調査：6話_四章SNS6");
        GetItem("調査：6話_四章SNS2");
        GetItem("調査：6話_四章SNS1");
        GetItem("調査：6話_四章SNS3");
        GetItem("調査：6話_四章SNS5");
        GetItem("調査：6話_三章探索1");

        if (jump)
            GotoScene(262);
    }


    /// <summary>
    /// Position 9 adds group 56 and this episode's last labelled items; scene 221 maps back to (5,
    /// 9).
    /// </summary>
    public void func_5_9(bool jump)
    {

        GetITems(56);

        GetItem("調査：6話_三章探索5");
        GetItem("調査：6話_三章探索4");
        GetItem("調査：6話_三章探索10");
        GetItem("調査：6話_三章探索2");
        GetItem("調査：6話_三章探索7");
        GetItem("調査：6話_三章探索3");
        GetItem("調査：6話_三章探索6");

        GetItem("[データベース]ファイブソサエティ");

        GetItem("調査：6話_三章探索8");
        GetItem("調査：6話_四章探索1");
        GetItem("調査：6話_四章探索2");
        GetItem("調査：6話_四章探索3");
        GetItem("調査：6話_四章探索4");
        GetItem("調査：6話_四章探索5");
        GetItem("調査：6話_四章探索6");
        GetItem("調査：6話_四章探索7");

        GetItem("[データベース]聖ニコラオ孤児院");



        if (jump)
            GotoScene(221);
    }


    /// <summary>
    /// Position 10 only jumps; scene 222 has no entry in SceneIdToDropdownValues, so SetWaSyo
    /// cannot select this method from that scene.
    /// </summary>
    public void func_5_10(bool jump)
    {


        if (jump)
            GotoScene(222);
    }

    /// <summary>
    /// Position 11; scene 225 maps back to (5, 11).
    /// </summary>
    public void func_5_11(bool jump)
    {


        if (jump)
            GotoScene(225);
    }

    /// <summary>
    /// Position 12; scene 276 maps back to (5, 12).
    /// </summary>
    public void func_5_12(bool jump)
    {


        if (jump)
            GotoScene(276);
    }

    /// <summary>
    /// Position 13 is the highest index reachable from the table; listRevised5 has 14 entries, so
    /// its last label corresponds to this method.
    /// </summary>
    public void func_5_13(bool jump)
    {


        if (jump)
            GotoScene(277);
    }
}
