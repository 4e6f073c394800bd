/*
 * Twenty-one Action categories numbered from zero in listed order: ActionList is the zero default
 * and Custom is last at 20.
 */
namespace AC
{
    /** Used to organise Action subclasses by category */
    public enum ActionCategory
    {
        ActionList,
        Camera,
        Character,
        Container,
        Dialogue,
        Document,
        Engine,
        Hotspot,
        Input,
        Inventory,
        Menu,
        Moveable,
        Object,
        Objective,
        Player,
        Save,
        Scene,
        Sound,
        ThirdParty,
        Variable,
        Custom
    }
}
