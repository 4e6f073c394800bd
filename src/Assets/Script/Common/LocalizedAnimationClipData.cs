/*
 * Serializable pair linking a LocalizeLanguage to the AnimationClip used for that language.
 */
using UnityEngine;

[System.Serializable]
public struct LocalizedAnimationClipData
{
    public LocalizeLanguage language;
    public AnimationClip clip;
}
