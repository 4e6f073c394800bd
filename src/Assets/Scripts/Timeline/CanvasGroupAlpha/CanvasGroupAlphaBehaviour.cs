/*
 * Per-clip playable behaviour that scales its alpha by the clip's current weight and writes the
 * result to the CanvasGroup bound to the track. OnGraphStart records the root playable's time and
 * this playable's duration.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class CanvasGroupAlphaBehaviour : PlayableBehaviour
{
    public float alpha;
    private CanvasGroup canvasGroup;
    double startTime;
    double duration;

    public override void OnPlayableCreate(Playable playable)
    {

    }

    public override void OnGraphStart(Playable playable)
    {
        startTime = playable.GetGraph().GetRootPlayable(0).GetTime();
        duration = playable.GetDuration();        
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        canvasGroup = playerData as CanvasGroup;

        if (canvasGroup != null)
        {
            // Timelineで指定したアルファ値とウェイトを元に、
            // 最終的なアルファ値を算出する
            var finalAlpha = alpha * info.weight;
            // With alpha 0.8 and weight 0.5 the group gets 0.4; a binding that is not a
            // CanvasGroup is left untouched.
            canvasGroup.alpha = finalAlpha;
        }
    }
}
