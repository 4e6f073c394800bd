/*
 * Timeline track bound to a CanvasGroup that holds CanvasGroupAlphaClip clips; for each graph it
 * creates a CanvasGroupAlphaMixerBehaviour playable sized to inputCount inputs.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TMPro;

/// <summary>
/// このトラックで使用するCliip(Behaviour)の定義
/// </summary>
[TrackColor(0.855f, 0.8623f, 0.870f)]
[TrackClipType(typeof (CanvasGroupAlphaClip))]
[TrackBindingType(typeof(CanvasGroup))]
public class CanvasGroupAlphaTrack : TrackAsset
{
    public override UnityEngine.Playables.Playable CreateTrackMixer(UnityEngine.Playables.PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<CanvasGroupAlphaMixerBehaviour>.Create(graph, inputCount);
    }
}
