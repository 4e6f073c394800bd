/*
 * Gives a cursor anchor, the object's world position plus a serialized offset, and a serialized
 * cursor size; the transform is cached on first read.
 */
using UnityEngine;

public class CursorInformation : MonoBehaviour
{
    [SerializeField]
    private Vector3 cursorOffset;
    [SerializeField]
    private Vector2 cursorSize;
    private Transform tr;

    public  Vector3 CursorPosition
    {
        get
        {
            if (tr == null)
                tr = this.transform;

            return tr.position + this.cursorOffset;
        }
    }
    public Vector2 CursorSize { get { return cursorSize; } }
}
