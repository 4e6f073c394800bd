/*
 * Track mixer that sums each input clip's alpha times its input weight and writes the total to the
 * bound CanvasGroup.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class CanvasGroupAlphaMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        CanvasGroup canvasGroup = playerData as CanvasGroup;
        if (canvasGroup == null) 
        {
            return;
        }

        int inputCount = playable.GetInputCount();

        float totalAlpha = 0;
        float totalWeight = 0;

        for (int i = 0; i < inputCount; i++)
        {
            float weight = playable.GetInputWeight(i);

            // The cast requires every input on the track to have been created by
            // CanvasGroupAlphaClip.
            var inputPlayable = (ScriptPlayable<CanvasGroupAlphaBehaviour>)playable.GetInput(i);
            var input = inputPlayable.GetBehaviour();

            totalAlpha += input.alpha * weight;
            totalWeight += 1;
        }

        // Inputs of alpha 1 at weight 0.25 and alpha 0 at weight 0.75 give 0.25. Between clips
        // every weight is 0, so alpha becomes 0, and a track with no inputs also gets 0.
        if (totalWeight > 0)
        {
            canvasGroup.alpha = totalAlpha / 1f;
        }
        else
        {
            canvasGroup.alpha = 0;
        }
    }
}
