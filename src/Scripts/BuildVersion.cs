/*
 * Writes Application.version into this object's TMP_Text on Start.
 */
using UnityEngine;
using TMPro;

public class BuildVersion : MonoBehaviour
{
    private void Start()
    {
        GetComponent<TMP_Text>().text = Application.version;
    }
}
