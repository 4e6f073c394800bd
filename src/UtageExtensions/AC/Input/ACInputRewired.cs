/*
 * Bridges Rewired input into AC's player input. A scene-load hook instantiates the
 * RewiredInputManager prefab from Resources, and Awake stores the first instance in a static
 * field. Start fetches the Rewired player for playerId, reads the button dead zone from input
 * behavior 0 and subscribes to controller connection. ChangeMap disables every map, re-enables
 * Default plus the requested category, and snapshots each category's enabled flag; when a
 * controller connects, that snapshot is reapplied. SetUpInputDelegate routes AC's button and axis
 * queries to the Rewired player, and the Get methods give other scripts the same access.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using Rewired;
using UnityEngine;

public class ACInputRewired : MonoBehaviour
{
    public int playerId = 0;
    [System.NonSerialized]
    public Rewired.Player player;
    public static ACInputRewired instance;
    private GameReset gameReset;
    public bool isMovieSkip;
    /// <summary>
    /// Starts at 0.5 and is replaced in Start by the dead zone of the player's input behavior 0.
    /// </summary>
    private float buttonDeadZone = 0.5f;

    // マップの状態を保存するための辞書
    private Dictionary<int, Dictionary<string, bool>> savedMapStates = new Dictionary<int, Dictionary<string, bool>>();

    /// <summary>
    /// ゲーム開始時にこのオブジェクトをPrefabから生成する
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void OnAfterSceneLoadRuntimeMethod()
    {
        Debug.Log("Before scene loaded in ACInputRewired");
        // Loads the prefab by name from a Resources folder; if it is not found, nothing is
        // instantiated.
        var obj = Resources.Load("RewiredInputManager") as GameObject;
        if (obj != null)
        {
            Instantiate(obj);
        }
    }

    public float ButtonDeadZone => buttonDeadZone;

    private void Awake()
    {
        // Only the first instance is recorded, so a later copy does not replace the static
        // reference that other scripts use.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        player = ReInput.players.GetPlayer(playerId);
        buttonDeadZone = player.controllers.maps.GetInputBehavior(0).buttonDeadZone;
        gameReset = GetComponent<GameReset>();

        // コントローラー接続イベントのリスナを登録
        ReInput.ControllerConnectedEvent += OnControllerConnected;
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the static Rewired event from calling into a destroyed component.
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
    }

    public void SetUpInputDelegate()
    {
        // A non-null button-down delegate is taken as the sign that the hooks are already
        // installed, so repeated calls do not add the handlers twice.
        if (KickStarter.playerInput.InputGetButtonDownDelegate != null) return;

        KickStarter.playerInput.InputGetButtonDownDelegate += CustomGetButtonDown;
        KickStarter.playerInput.InputGetButtonUpDelegate += CustomGetButtonUp;
        KickStarter.playerInput.InputGetButtonDelegate += CustomGetButton;
        KickStarter.playerInput.InputGetAxisDelegate += CustomGetAxis;
    }

    public void ChangeMap(string categoryName)
    {
        // Fetches the player lazily in case this runs before Start.
        if (player == null) player = ReInput.players.GetPlayer(playerId);

        // 既存のマップを無効にしてから新しいマップを有効化する処理
        player.controllers.maps.SetAllMapsEnabled(false);
        // Default stays on alongside the requested category, so ChangeMap("Menu") leaves exactly
        // the Default and Menu categories enabled.
        player.controllers.maps.SetMapsEnabled(true, "Default");
        player.controllers.maps.SetMapsEnabled(true, categoryName);

        // 現在のマップの状態を保存
        SaveCurrentMapState();
    }

    /// <summary>
    /// Records one enabled flag per category name for this playerId and overwrites the previous
    /// snapshot. If several maps share a category, the one that comes last in GetAllMaps decides
    /// the stored flag.
    /// </summary>
    private void SaveCurrentMapState()
    {
        if (player == null) return;

        var mapStates = new Dictionary<string, bool>();
        var maps = player.controllers.maps.GetAllMaps();
        foreach (var map in maps)
        {
            var mapCategory = ReInput.mapping.GetMapCategory(map.categoryId);
            mapStates[mapCategory.name] = map.enabled;
        }
        savedMapStates[playerId] = mapStates;
        Debug.Log($"Map states saved for player {playerId}");
    }

    /// <summary>
    /// Reapplies the snapshot taken by the last ChangeMap and does nothing if ChangeMap has not run
    /// yet. Maps whose category is missing from the snapshot keep their current state, and every
    /// map of a saved category receives that category's single flag.
    /// </summary>
    private void RestoreMapState()
    {
        if (player == null || !savedMapStates.ContainsKey(playerId)) return;

        var mapStates = savedMapStates[playerId];
        var maps = player.controllers.maps.GetAllMaps();
        foreach (var map in maps)
        {
            var mapCategory = ReInput.mapping.GetMapCategory(map.categoryId);
            if (mapStates.TryGetValue(mapCategory.name, out var isEnabled))
            {
                map.enabled = isEnabled;
            }
        }
        Debug.Log($"Map states restored for player {playerId}");
    }

    public void DisableAllMap()
    {
        if (player == null) player = ReInput.players.GetPlayer(playerId);

        // Unlike ChangeMap, this does not update the snapshot, so a controller that connects
        // afterwards brings back the maps saved by the last ChangeMap.
        player.controllers.maps.SetAllMapsEnabled(false);
    }

    // コントローラーが接続されたときのイベントハンドラー
    private void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        Debug.Log($"Controller connected: {args.name} (ID: {args.controllerId})");
        RestoreMapState();
    }

    public string GetNowEnabledMapName()
    {
        if (player == null) player = ReInput.players.GetPlayer(playerId);

        // A set, so a category that is enabled on several maps is listed only once; with Default
        // and Menu enabled, the result contains both names joined by ", ".
        HashSet<string> enabledMapCategories = new HashSet<string>();
        var maps = player.controllers.maps.GetAllMaps();
        foreach (var map in maps)
        {
            if (map.enabled)
            {
                var mapCategory = ReInput.mapping.GetMapCategory(map.categoryId);
                enabledMapCategories.Add(mapCategory.name);
            }
        }

        // enabledMapCategories の中に文字列が入ってなかったら "No Map Enabled" を返す
        if (enabledMapCategories.Count == 0) return "No Map Enabled";

        // 全ての有効なマップのカテゴリを返す。それぞれの文字列をコンマで区切って返す
        return string.Join(", ", enabledMapCategories);
    }

    /// <summary>
    /// Returns true at the first enabled map of that category; an unknown category name gives
    /// false.
    /// </summary>
    public bool IsEnabledMap(string categoryName)
    {
        if (player == null) player = ReInput.players.GetPlayer(playerId);

        var maps = player.controllers.maps.GetAllMaps();
        foreach (var map in maps)
        {
            var mapCategory = ReInput.mapping.GetMapCategory(map.categoryId);
            if (map.enabled && mapCategory.name == categoryName)
            {
                return true;
            }
        }

        return false;
    }

    public void Vibration(int motorIndex, float motorLevel, float duration)
    {
        // 振動の強さを GVar から取得
        GVar v = GlobalVariables.GetAllVars().First(x =>
        {
            return x.label.CompareTo("VibrationStrength") == 0;
        });
        // Defaults to one motor when the player has no joystick; otherwise the first joystick's
        // motor count decides how many motor indices are driven.
        int maxMotor = 1;
        // Any exception raised while the controllers are queried or vibrated is discarded, and the
        // method simply returns.
        try
        {
            if (player.controllers.Joysticks.Count > 0)
                maxMotor = player.controllers.Joysticks[0].vibrationMotorCount;
        
            for (int i = 0; i < maxMotor; i++)
            {
                player.SetVibration(i, motorLevel * v.FloatValue, duration);
            }
        }
        catch (System.Exception)
        {
        }
    }

    #region Get Methods
    /// <summary>
    /// Thin pass-throughs to the Rewired player. They rely on Start having run, because they do not
    /// fetch the player themselves.
    /// </summary>
    public float GetAxis(string axisName)
    {
        return player.GetAxis(axisName);
    }
    
    public bool GetButtonDown(string buttonName)
    {
        return player.GetButtonDown(buttonName);
    }
    
    /// <summary>
    /// Negative variants report the negative direction of an axis action; for example,
    /// ConversationInput reads negative UIVertical as a move down.
    /// </summary>
    public bool GetNegativeButtonDown(string buttonName)
    {
        return player.GetNegativeButtonDown(buttonName);
    }

    public bool GetButton(string buttonName)
    {
        return player.GetButton(buttonName);
    }
    
    public bool GetNegativeButton(string buttonName)
    {
        return player.GetNegativeButton(buttonName);
    }

    public bool GetButtonLongPress(string buttonName)
    {
        return player.GetButtonLongPress(buttonName);
    }
    
    public bool GetButtonTimedPress(string buttonName, float time)
    {
        return player.GetButtonTimedPress(buttonName, time);
    }
    
    public bool GetAnyButtonDown()
    {
        return player.GetAnyButtonDown();
    }

    public bool GetAnyNegativeButtonDown()
    {
        return player.GetAnyNegativeButtonDown();
    }
    #endregion
    
    /// <summary>
    /// Counts outstanding disable requests, so nested InputEnabled(false)/InputEnabled(true) pairs
    /// only turn Default back on when the last request is released.
    /// </summary>
    int lockCount = 0;
    public void InputEnabled(bool isEnabled)
    {
        if (!isEnabled)
        {
            // Each disable turns Default off at once. Two disables therefore need two enables: the
            // first enable brings lockCount from 2 to 1 and returns early.
            lockCount++;
            // Botton操作なし
            player.controllers.maps.SetMapsEnabled(isEnabled, "Default");           
        }
        else
        {
            lockCount--;
            if (lockCount > 0) return;
            player.controllers.maps.SetMapsEnabled(isEnabled, "Default");           
        }
    }
    
    #region CustomMethods
    private bool CustomGetButtonDown(string buttonName)
    {
        // EndCutscene is read from Unity's legacy input manager; every other button name goes to
        // the Rewired player.
        if (buttonName == "EndCutscene") return Input.GetButtonDown(buttonName);

        return player.GetButtonDown(buttonName);
    }

    private float CustomGetAxis(string AxisName)
    {
        return player.GetAxis(AxisName);
    }
    
    private float CustomGetAxisRaw(string AxisName)
    {
        return player.GetAxisRaw(AxisName);
    }

    private bool CustomGetButton(string buttonName)
    {
        return player.GetButton(buttonName);
    }

    private bool CustomGetButtonUp(string buttonName)
    {
        return player.GetButtonUp(buttonName);
    }
    #endregion
}
