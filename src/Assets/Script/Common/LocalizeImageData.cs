/*
 * Serializable pair binding a LocalizeLanguage to the Sprite shown for it.
 */
using UnityEngine;

[System.Serializable]
public struct LocalizeImageData
{
    public LocalizeLanguage language;
    public Sprite image;
}
