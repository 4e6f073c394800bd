/*
 * Chooses whether the scroll wheel pans or zooms the ActionList editor window.
 */
namespace AC
{
	public enum ActionListEditorScrollWheel
	{
		PansWindow,
		ZoomsWindow
	}
}
