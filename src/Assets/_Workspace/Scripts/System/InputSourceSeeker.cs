/*
 * Tracks which kind of device the player last used and announces each switch through
 * OnInputSourceChanged with the new and prior types. Awake registers the first instance as the
 * shared one and starts on Keybord; Start fetches Rewired player 0, which Update needs. Each
 * frame, Update checks mouse clicks, mouse movement, keyboard presses and any Rewired button in
 * that order, and handles only the first that fires. Mouse use shows the Adventure Creator cursor,
 * while the other sources hide it. Controllers are told apart by their Rewired hardware type GUID.
 */
using UnityEngine;
using System;

public class InputSourceSeeker : MonoBehaviour
{
	public static InputSourceSeeker instance;

	public event Delegate_OnChangeInputSource OnInputSourceChanged;
    public delegate void Delegate_OnChangeInputSource(InputSourceType inputType, InputSourceType previousInputType);
	
	private InputSourceType currentInputSource; 
	private InputSourceType previousInputSource;
	private Guid XInputGUID = new Guid("19002688-7406-4f4a-8340-8d25335406c8");
	private Guid DualShock4GUID = new Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f");
	private Guid DuslSenseGUID = new Guid("5286706d-19b4-4a45-b635-207ce78d8394");
	
	private Rewired.Controller activeController;
	private Rewired.Player player;
	
	public InputSourceType CurrentInputSource { get { return currentInputSource; } }

	public InputSourceType PreviousInputSource { get { return previousInputSource; } }

	/// <summary>
	/// True for every controller type, false for mouse or keyboard.
	/// </summary>
	public bool DuringControllerInput { get { return (currentInputSource != InputSourceType.MouseOrTap && currentInputSource != InputSourceType.Keybord); } }

	void Awake()
	{
		// A later copy leaves the first instance in place but still keeps and updates its own
		// state.
		if (instance == null)
		{
			instance = this;
		}
		currentInputSource = InputSourceType.Keybord;
	}
	
	private void Start()
	{
		player = Rewired.ReInput.players.GetPlayer(0);
	}
	
	void Update()
	{
		// A click or a release counts as mouse input even when the pointer does not move.
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			if(currentInputSource != InputSourceType.MouseOrTap)
			{
				previousInputSource = currentInputSource;
				currentInputSource = InputSourceType.MouseOrTap;
				
				activeController = null;
				
				AC.KickStarter.playerCursor.ForceOffCursor = false;
				AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Always;
				
				if(OnInputSourceChanged != null)
				{
					OnInputSourceChanged(InputSourceType.MouseOrTap, previousInputSource);
				}
			}
		}
		//マウスの移動を検知
		else if (Mathf.Abs(Input.GetAxis("Mouse X")) > 0.1f || Mathf.Abs(Input.GetAxis("Mouse Y")) > 0.1f)
		{
			// Reached only when an axis moved more than 0.1 this frame, so slight drift does not
			// switch the source to the mouse.
			if(currentInputSource != InputSourceType.MouseOrTap)
			{
				previousInputSource = currentInputSource;
				currentInputSource = InputSourceType.MouseOrTap;
				
				activeController = null;
				
				AC.KickStarter.playerCursor.ForceOffCursor = false;
				AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Always;

				if(OnInputSourceChanged != null)
				{
					OnInputSourceChanged(InputSourceType.MouseOrTap, previousInputSource);
				}

			}
		}
		// Check for any keyboard input
		else if (player.controllers.Keyboard.GetAnyButtonDown())
		{
			// Keyboard presses are checked before the Rewired any-button test below, so a key
			// counts as Keybord rather than as a controller.
			if(currentInputSource != InputSourceType.Keybord)
			{
				previousInputSource = currentInputSource;
				currentInputSource = InputSourceType.Keybord;

				activeController = null;
				
				AC.KickStarter.playerCursor.ForceOffCursor = true;
				AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Never;
				
				if(OnInputSourceChanged != null)
				{
					OnInputSourceChanged(InputSourceType.Keybord, previousInputSource);
				}
			}

		}
		else if(ACInputRewired.instance.GetAnyButtonDown() || ACInputRewired.instance.GetAnyNegativeButtonDown())
		{
			// Unlike the other branches, this compares controller objects instead of source types,
			// so switching between two pads of the same type still raises the event. Because mouse
			// and keyboard null activeController, returning to a pad raises it again.
			Rewired.Controller controller = player.controllers.GetLastActiveController();
			
			if(activeController == null || activeController != controller)
			{
				previousInputSource = currentInputSource;
				
				AC.KickStarter.playerCursor.ForceOffCursor = true;
				AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Never;

				activeController = controller;

				GameReset gameReset = this.GetComponent<GameReset>();

				// In debug mode with isControllerSwitch set on a GameReset beside this component,
				// every controller is reported as NintndoSwitchController and the GUID check is
				// skipped.
				if(gameReset != null && gameReset.isDebug && gameReset.isControllerSwitch != false)
				{
					currentInputSource = InputSourceType.NintndoSwitchController;
					if(OnInputSourceChanged != null)
					{
						OnInputSourceChanged(InputSourceType.NintndoSwitchController, previousInputSource);
					}
					return;
				}
				
				// A GUID matching none of the three fields falls through to UnknownController.
				Guid inputDeviceGuid = activeController.hardwareTypeGuid;
				
				if(inputDeviceGuid.Equals(XInputGUID))
				{
					currentInputSource = InputSourceType.XInput;
					if(OnInputSourceChanged != null)
					{
						OnInputSourceChanged(InputSourceType.XInput, previousInputSource);
					}
				}
				else if(inputDeviceGuid.Equals(DuslSenseGUID))
				{
					currentInputSource = InputSourceType.SonyPS5Controller;
					if(OnInputSourceChanged != null)
					{
						OnInputSourceChanged(InputSourceType.SonyPS5Controller, previousInputSource);
					}
				}
				else if(inputDeviceGuid.Equals(DualShock4GUID))
				{
					currentInputSource = InputSourceType.SonyPS4Controller;
					if(OnInputSourceChanged != null)
					{
						OnInputSourceChanged(InputSourceType.SonyPS4Controller, previousInputSource);
					}
				}
				else
				{
					currentInputSource = InputSourceType.UnknownController;
					if(OnInputSourceChanged != null)
					{
						OnInputSourceChanged(InputSourceType.UnknownController, previousInputSource);
					}
				}
			}	
		}
	}
}
