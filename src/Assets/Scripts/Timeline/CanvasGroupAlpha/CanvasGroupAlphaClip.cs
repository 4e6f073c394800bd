/*
 * Timeline clip asset whose CreatePlayable clones the template behaviour into the graph and then
 * overwrites its alpha with this clip's alpha, so the clip field decides the value rather than
 * template.alpha. It declares blending, so overlapping clips crossfade.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// このクリップで使用するBehaviourの定義
/// </summary>
[System.Serializable]
public class CanvasGroupAlphaClip : PlayableAsset, ITimelineClipAsset
{
    public CanvasGroupAlphaBehaviour template = new CanvasGroupAlphaBehaviour ();
    [SerializeField] public float alpha = 1.0f;

    public ClipCaps clipCaps
    {
        get
        {
            // クリップ同士のブレンドに対応させる
            return ClipCaps.Blending;
        }
    }

    /// <summary>
    /// このアセットからPlayableを作成
    /// </summary>
    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        // Template からインスタンスを作成
        var playable = ScriptPlayable<CanvasGroupAlphaBehaviour>.Create(graph, template);
        playable.GetBehaviour().alpha = alpha;
        return playable;
    }
}
