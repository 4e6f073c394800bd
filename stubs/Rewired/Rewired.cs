// Stand-in for Rewired (Guavaman): players whose actions are driven by the host by action name.
// Host entry: ReInput.Press(action) = down for exactly one frame (GetButtonDown and GetButton that frame, GetButtonUp
// the next); ReInput.Simulate(action, true) = hold ("hold ACTION") until ReInput.Simulate(action, false) ("release ACTION").
// A change made between frames shows in the next frame; at most one change per action per frame (later ones wait).
// Axes: an action named like an axis ("UIVertical", "UIHorizontal", "TimelineVertical", "Vertical") reads +1 while
// held/pressed; "-UIVertical" is its negative side: GetAxis -1, GetNegativeButton/GetNegativeButtonDown.
// Input comes from the keyboard, or from the joystick the host connects with ReInput.ConnectJoystick (which raises
// ControllerConnectedEvent and becomes the source; again for a pad already connected); a keyboard key (Input) makes the
// keyboard the source again. Map categories exist once named; SetMapsEnabled/SetAllMapsEnabled
// record their state (actions are not filtered by map). Vibration values are kept on the player and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public class InputMapCategory { public int id; public string name; }

    public class InputBehavior
    {
        public int id; public string name = "Default";
        public float buttonDeadZone = 0.5f, buttonDoublePressSpeed = 0.3f, buttonShortPressTime = 0.25f, buttonLongPressTime = 1f;
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public string name; public int controllerId; public ControllerType controllerType;
        public ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType) { this.name = name; this.controllerId = controllerId; this.controllerType = controllerType; }
    }

    public class Controller
    {
        public int id; public string name, hardwareName; public ControllerType type; public Guid hardwareTypeGuid;
        public bool isConnected = true, enabled = true;
        /// <summary>
        /// Reads the host-driven actions, not this controller's buttons, and is true only for the
        /// current input source; Rewired checks the controller's own elements.
        /// </summary>
        public bool GetAnyButtonDown() => (ReInput.AnyDown(null) || type == ControllerType.Keyboard && ReInput.keyDown) && ReInput.source == this;
        public bool GetAnyButton() => ReInput.source == this && ReInput.AnyHeld();
        // Element-level input is not driven (the host drives actions), so no element reads as pressed.
        public bool GetButton(int index) => false;
        public bool GetButtonDown(int index) => false;
    }
    public class Keyboard : Controller { }
    public class Mouse : Controller { }
    public class Joystick : Controller
    {
        /// <summary>
        /// Fixed at two motors for every pad; Rewired takes the count from the device.
        /// </summary>
        public int vibrationMotorCount = 2;
        internal readonly float[] motors = new float[2], until = new float[2];
        public void SetVibration(int motorIndex, float motorLevel, float duration = 0f)
        {
            if (motorIndex < 0 || motorIndex >= motors.Length) return;
            motors[motorIndex] = motorLevel; until[motorIndex] = duration > 0 ? Time.unscaledTime + duration : float.MaxValue;
        }
        public float GetVibration(int motorIndex) => motorIndex >= 0 && motorIndex < motors.Length && Time.unscaledTime < until[motorIndex] ? motors[motorIndex] : 0f;
        public void StopVibration() { Array.Clear(motors, 0, motors.Length); }
    }

    public class ControllerMap { public int id, categoryId, layoutId; public bool enabled; public Controller controller; }

    public class Player
    {
        public int id; public string name, descriptiveName; public bool isPlaying = true;
        public readonly ControllerHelper controllers;
        internal readonly float[] vibration = new float[2];
        internal Player(int id, string name) { this.id = id; this.name = descriptiveName = name; controllers = new ControllerHelper(this); }

        public bool GetButton(string action) => ReInput.Get(action).cur;
        public bool GetButtonDown(string action) { var s = ReInput.Get(action); return s.cur && !s.prev; }
        public bool GetButtonUp(string action) { var s = ReInput.Get(action); return !s.cur && s.prev; }
        public bool GetButtonTimedPress(string action, float time) { var s = ReInput.Get(action); return s.cur && Time.unscaledTime - s.since >= time; }
        public bool GetButtonLongPress(string action) => GetButtonTimedPress(action, controllers.maps.GetInputBehavior(0).buttonLongPressTime);
        public bool GetNegativeButton(string action) => GetButton("-" + action);
        public bool GetNegativeButtonDown(string action) => GetButtonDown("-" + action);
        public bool GetNegativeButtonUp(string action) => GetButtonUp("-" + action);
        public float GetAxis(string action) => (GetButton(action) ? 1f : 0f) - (GetNegativeButton(action) ? 1f : 0f);
        /// <summary>
        /// Equals GetAxis here; Rewired's raw value skips the input behavior's processing.
        /// </summary>
        public float GetAxisRaw(string action) => GetAxis(action);
        public bool GetAnyButtonDown() => ReInput.AnyDown(false);
        public bool GetAnyNegativeButtonDown() => ReInput.AnyDown(true);
        public bool GetAnyButton() => ReInput.AnyHeld();

        public void SetVibration(int motorIndex, float motorLevel, float duration = 0f)
        {
            if (motorIndex >= 0 && motorIndex < vibration.Length) vibration[motorIndex] = motorLevel;
            foreach (var j in controllers.Joysticks) j.SetVibration(motorIndex, motorLevel, duration);
            Debug.Log($"[Rewired] player {id} vibration motor {motorIndex} = {motorLevel} for {duration}s");
        }
        public void StopVibration()
        {
            Array.Clear(vibration, 0, vibration.Length);
            foreach (var j in controllers.Joysticks) j.StopVibration();
            Debug.Log($"[Rewired] player {id} vibration stopped");
        }

        public class ControllerHelper
        {
            public readonly MapHelper maps;
            internal ControllerHelper(Player p) { maps = new MapHelper(); }
            public Keyboard Keyboard => ReInput.controllers.Keyboard;
            public Mouse Mouse => ReInput.controllers.Mouse;
            /// <summary>
            /// All connected joysticks, not just those assigned to this player as in Rewired, so
            /// any player's vibration calls reach every pad.
            /// </summary>
            public IList<Joystick> Joysticks => ReInput.controllers.Joysticks;
            public int joystickCount => Joysticks.Count;
            public Controller GetLastActiveController() => ReInput.controllers.GetLastActiveController();

            public class MapHelper
            {
                readonly List<ControllerMap> list = new();
                readonly InputBehavior behavior = new();
                ControllerMap Map(string category)
                {
                    var c = ReInput.mapping.GetMapCategory(category) ?? ReInput.mapping.AddCategory(category);
                    var m = list.Find(x => x.categoryId == c.id);
                    // Each category gets one keyboard map on first use, and only category 0
                    // ("Default") starts enabled; Rewired builds maps from its Input Manager
                    // setup.
                    if (m == null) list.Add(m = new ControllerMap { id = list.Count, categoryId = c.id, enabled = c.id == 0, controller = ReInput.controllers.Keyboard });
                    return m;
                }
                public IEnumerable<ControllerMap> GetAllMaps() { foreach (var c in ReInput.mapping.MapCategories) Map(c.name); return list.ToArray(); }
                /// <summary>
                /// Both arguments are ignored and all the player's maps come back; Rewired returns
                /// only that controller's maps.
                /// </summary>
                public IEnumerable<ControllerMap> GetMaps(ControllerType type, int controllerId) => GetAllMaps();
                public void SetMapsEnabled(bool state, string categoryName) => Map(categoryName).enabled = state;
                public void SetMapsEnabled(bool state, int categoryId) { var c = ReInput.mapping.GetMapCategory(categoryId); if (c != null) Map(c.name).enabled = state; }
                public void SetAllMapsEnabled(bool state) { foreach (var m in GetAllMaps()) m.enabled = state; }
                public bool IsCategoryEnabled(string categoryName) => Map(categoryName).enabled;
                /// <summary>
                /// The id is ignored and every id gives the same behavior with default times;
                /// Rewired looks the behavior up by id.
                /// </summary>
                public InputBehavior GetInputBehavior(int behaviorId) => behavior;
            }
        }
    }

    public static class ReInput
    {
        internal class State { public bool cur, prev; public float since; }
        static readonly Dictionary<string, State> actions = new();
        static readonly List<(string a, bool down, bool press)> pending = new();
        static readonly List<string> releaseNext = new();
        static readonly Dictionary<int, Player> playerList = new();
        static int syncFrame = int.MinValue;
        internal static Controller source, lastActive;
        internal static bool keyDown; // a keyboard key went down this frame
        static readonly KeyCode[] keys = Array.FindAll(Enum.GetValues<KeyCode>(), k => k > KeyCode.None && k < KeyCode.Mouse0);

        public static readonly PlayerHelper players = new();
        public static readonly ControllerHelper controllers = new();
        public static readonly MappingHelper mapping = new();
        /// <summary>
        /// Always true here; in Rewired it is false until Rewired has initialised.
        /// </summary>
        public static bool isReady => true;
        /// <summary>
        /// ControllerPreDisconnectEvent is never raised here; Rewired raises it before a controller
        /// disconnects.
        /// </summary>
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent, ControllerDisconnectedEvent, ControllerPreDisconnectEvent;

        static ReInput() { EngineLoop.OnUpdate += Sync; EngineLoop.OnReset += Clear; Clear(); }

        // Host entries.
        public static void Press(string action) => pending.Add((action, true, true));
        public static void Simulate(string action, bool down) => pending.Add((action, down, false));
        public static Joystick ConnectJoystick(string name, Guid hardwareTypeGuid)
        {
            var j = controllers.joysticks.Find(x => x.name == name && x.hardwareTypeGuid == hardwareTypeGuid);
            if (j != null) { source = j; return j; } // a pad already connected gives input again
            j = new Joystick { id = controllers.Joysticks.Count, name = name, hardwareName = name, type = ControllerType.Joystick, hardwareTypeGuid = hardwareTypeGuid };
            controllers.joysticks.Add(j); source = j;
            Debug.Log($"[Rewired] joystick connected: {name}");
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(name, j.id, ControllerType.Joystick));
            return j;
        }
        public static void DisconnectJoystick(Joystick j)
        {
            if (!controllers.joysticks.Remove(j)) return;
            j.isConnected = false;
            if (source == j) source = controllers.joysticks.Count > 0 ? controllers.joysticks[^1] : controllers.Keyboard;
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(j.name, j.id, ControllerType.Joystick));
        }

        static void Clear()
        {
            actions.Clear(); pending.Clear(); releaseNext.Clear(); playerList.Clear(); mapping.categories.Clear();
            mapping.AddCategory("Default");
            controllers.joysticks.Clear();
            source = controllers.Keyboard; lastActive = null; syncFrame = int.MinValue;
        }

        internal static State Get(string action) { Sync(); if (!actions.TryGetValue(action, out var s)) actions[action] = s = new State(); return s; }

        // Advances the action states once per frame, applying the host's changes.
        static void Sync()
        {
            int f = EngineLoop.FrameCount;
            if (f == syncFrame) return;
            syncFrame = f;
            keyDown = Array.Exists(keys, Input.GetKeyDown);
            if (keyDown) source = lastActive = controllers.Keyboard; // the last controller that gave input is the active one
            foreach (var s in actions.Values) s.prev = s.cur;
            var changed = new HashSet<string>(releaseNext);
            foreach (var a in releaseNext) actions[a].cur = false;
            releaseNext.Clear();
            var wait = new List<(string, bool, bool)>();
            foreach (var p in pending)
            {
                if (!changed.Add(p.a)) { wait.Add(p); continue; }
                if (!actions.TryGetValue(p.a, out var s)) actions[p.a] = s = new State();
                if (p.down && !s.cur) { s.since = Time.unscaledTime; lastActive = source; }
                s.cur = p.down;
                if (p.press) releaseNext.Add(p.a);
            }
            pending.Clear(); pending.AddRange(wait);
        }

        internal static bool AnyDown(bool? negative)
        {
            Sync();
            foreach (var kv in actions)
                if (kv.Value.cur && !kv.Value.prev && (negative == null || kv.Key.StartsWith("-") == negative)) return true;
            return false;
        }
        internal static bool AnyHeld() { Sync(); foreach (var s in actions.Values) if (s.cur) return true; return false; }

        public class PlayerHelper
        {
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0) return null;
                // Any non-negative id makes a player on first use (5 gives "Player5"); Rewired
                // only returns players set up in its Input Manager.
                if (!playerList.TryGetValue(playerId, out var p)) playerList[playerId] = p = new Player(playerId, "Player" + playerId);
                return p;
            }
            public Player GetPlayer(string name) { foreach (var p in playerList.Values) if (p.name == name) return p; return name.StartsWith("Player") && int.TryParse(name.Substring(6), out int i) ? GetPlayer(i) : null; }
            public IList<Player> AllPlayers => new List<Player>(playerList.Values);
            public int playerCount => playerList.Count;
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new();
            public Keyboard Keyboard { get; } = new Keyboard { id = 0, name = "Keyboard", hardwareName = "Keyboard", type = ControllerType.Keyboard };
            public Mouse Mouse { get; } = new Mouse { id = 0, name = "Mouse", hardwareName = "Mouse", type = ControllerType.Mouse };
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public int joystickCount => joysticks.Count;
            public Controller GetLastActiveController() { Sync(); return lastActive; }
        }

        public class MappingHelper
        {
            internal readonly List<InputMapCategory> categories = new();
            internal InputMapCategory AddCategory(string name) { var c = new InputMapCategory { id = categories.Count, name = name }; categories.Add(c); return c; }
            public IEnumerable<InputMapCategory> MapCategories => categories;
            public InputMapCategory GetMapCategory(int categoryId) => categoryId >= 0 && categoryId < categories.Count ? categories[categoryId] : null;
            public InputMapCategory GetMapCategory(string name) => categories.Find(c => c.name == name);
        }
    }

    // The Rewired Input Manager component: keeps its object (and the input components on it) across scene loads.
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// Unlike Rewired's, this component starts nothing: ReInput works with or without it.
        /// </summary>
        public bool dontDestroyOnLoad = true;
        void Awake() { if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject); }
    }
}

namespace Rewired.Integration.UnityUI
{
    using UnityEngine.EventSystems;

    // The EventSystem's input module: Rewired's UI actions move, submit and cancel on the selected UI object.
    public class RewiredStandaloneInputModule : UnityEngine.MonoBehaviour
    {
        public int rewiredPlayerId;
        public string horizontalAxis = "UIHorizontal", verticalAxis = "UIVertical", submitButton = "UISubmit", cancelButton = "UICancel";

        /// <summary>
        /// Moves once per action press, one direction per frame with vertical tried first and no
        /// repeat while held; Rewired's module also repeats held moves and handles pointers.
        /// </summary>
        void Update()
        {
            var p = ReInput.players.GetPlayer(rewiredPlayerId);
            if (p.GetButtonDown(verticalAxis)) EventSystem.SimulateMove(MoveDirection.Up);
            else if (p.GetNegativeButtonDown(verticalAxis)) EventSystem.SimulateMove(MoveDirection.Down);
            else if (p.GetButtonDown(horizontalAxis)) EventSystem.SimulateMove(MoveDirection.Right);
            else if (p.GetNegativeButtonDown(horizontalAxis)) EventSystem.SimulateMove(MoveDirection.Left);
            if (p.GetButtonDown(submitButton)) EventSystem.SimulateSubmit();
            if (p.GetButtonDown(cancelButton)) EventSystem.SimulateCancel();
        }
    }
}

namespace Rewired.UI.ControlMapper
{
    // The remapping screen: opened and closed as state (nothing drawn).
    public class ControlMapper : UnityEngine.MonoBehaviour
    {
        public bool isOpen { get; private set; }
        public event System.Action ScreenOpenedEvent, ScreenClosedEvent;
        public void Open() { if (isOpen) return; isOpen = true; ScreenOpenedEvent?.Invoke(); }
        /// <summary>
        /// save is ignored and nothing is stored; Rewired's Control Mapper saves the mappings when
        /// it is true.
        /// </summary>
        public void Close(bool save) { if (!isOpen) return; isOpen = false; ScreenClosedEvent?.Invoke(); }
    }
}
