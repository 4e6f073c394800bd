/*
 * Moves this object's Canvas between the Front and Back sorting layers, fetching the Canvas each
 * call.
 */
using DG.Tweening;
using UnityEngine;

public class JoSortingChange : MonoBehaviour
{
    public void ChangeFront()
    {
        this.GetComponent<Canvas>().sortingLayerName = "Front";
    }

    public void ChangeBack()
    {

        this.GetComponent<Canvas>().sortingLayerName = "Back";
    }
}
