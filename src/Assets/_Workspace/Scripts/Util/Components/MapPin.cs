/*
 * Marks a selectable pin on a map. Each pin holds an id and links to its neighbouring pins for up,
 * down, left and right navigation. It tints its sprite green when selected and white when
 * deselected, and runs its action list on submit.
 */
using UnityEngine;

public class MapPin : MonoBehaviour
{
    [SerializeField] private AC.ActionList pinAction;

    [SerializeField] private SpriteRenderer pinRend;

    [SerializeField] private int mapId;
    public int MapID => mapId;

    [Header("Select Target")][SerializeField] private MapPin selectOnUp;

    public MapPin SelectOnUp => selectOnUp;

    [SerializeField] private MapPin selectOnDown;

    public MapPin SelectOnDown => selectOnDown;

    [SerializeField] private MapPin selectOnRight;

    public MapPin SelectOnRight => selectOnRight;

    [SerializeField] private MapPin selectOnLeft;

    public MapPin SelectOnLeft => selectOnLeft;

    public void OnSelect()
    {
        pinRend.color = Color.green;
    }

    public void OnDeselect()
    {
        pinRend.color = Color.white;
    }

    public void OnSubmit()
    {
        pinAction.Interact();
    }
}
