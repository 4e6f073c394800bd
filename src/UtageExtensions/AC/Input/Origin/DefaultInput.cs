/*
 * Switches input to the Default map with movie skipping on while this object exists, then restores
 * the InGame map when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultInput : MonoBehaviour
{
    private void Start()
    {
        ACInputRewired.instance.DisableAllMap();
        ACInputRewired.instance.ChangeMap("Default");
        ACInputRewired.instance.isMovieSkip = true;
    }

    private void OnDestroy()
    {
        ACInputRewired.instance.isMovieSkip = false;
        ACInputRewired.instance.DisableAllMap();
        ACInputRewired.instance.ChangeMap("InGame");
    }
}
