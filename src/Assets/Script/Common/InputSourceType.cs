/// <summary>
/// Seven input sources: pointer, keyboard, named controllers, and an unknown fallback.
/// </summary>
public enum InputSourceType
{
    MouseOrTap,
    Keybord,
    NintndoSwitchController,
    SonyPS4Controller,
    SonyPS5Controller,
    XInput,
    UnknownController
}
