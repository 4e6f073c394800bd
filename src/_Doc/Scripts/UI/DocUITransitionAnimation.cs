/*
 * Slides and rotates a RectTransform between an "out" pose and an "in" pose with DOTween, and
 * scrolls an EnhancedScroller back to the top as it shows. The show and hide sequences cancel each
 * other, so only one runs at a time. Both use unscaled time. OnDisable kills whatever is running.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class DocUITransitionAnimation : MonoBehaviour
{
    [SerializeField]
    private Vector3 position_in, position_out, rotation_in, rotation_out;
    
    [SerializeField]
    private float duration_in, duration_out;

    [SerializeField]
    private RectTransform basePoint;

    [SerializeField]
    private EnhancedScroller _enhancedScroller;
    
    /// <summary>
    /// Each sequence is kept so that a repeated request can be ignored while it plays, and so that
    /// the opposite animation can kill it.
    /// </summary>
    Sequence animSequence_in, animSequence_out;

    /// <summary>
    /// The tweens are finished at their end state when the object is disabled, so none keeps
    /// driving a deactivated transform.
    /// </summary>
    private void OnDisable()
    {
        CancelInTween(true);
        CancelOutTween(true);
    }

    public void PlayShowAnim(TweenCallback callBack=null)
    {
        // A second show request during a running show is ignored, and its callback is never
        // called.
        if (animSequence_in!=null && animSequence_in.IsPlaying())
        {
            return;
        }
        // A running hide is killed without completing, so its callback, such as a
        // SetActive(false), is skipped and cannot undo this show.
        CancelOutTween(false);
        
        // The show always jumps to the out pose first, even if the hide had only partly run.
        basePoint.anchoredPosition = position_out;
        basePoint.rotation = Quaternion.Euler(rotation_out);
        
        animSequence_in = DOTween.Sequence();
        
        //シーケンス
        animSequence_in.Append(basePoint.DOAnchorPos(position_in, duration_in).SetEase(Ease.OutCubic));
        animSequence_in.Join(basePoint.DORotate(rotation_in, duration_in).SetEase(Ease.OutCubic));
        // The scroller is tweened back to position 0 over 0.1 s while the slide plays, so each
        // show starts at the top of the list.
        animSequence_in.Join(DOTween.To(()=> _enhancedScroller.ScrollPosition, num => _enhancedScroller.ScrollPosition  = num, 0f, 0.1f)); 
        if (callBack!=null)
        {
            animSequence_in.AppendCallback(callBack);           
        }
        animSequence_in.SetUpdate(true);
    }

    public void PlayHideAnim(TweenCallback callBack=null)
    {
        // A hide has no reset to the out pose, so an interrupted show slides back from wherever it
        // stopped.
        if (animSequence_out!=null && animSequence_out.IsPlaying())
        {
            return;
        }
        CancelInTween(false);

        animSequence_out = DOTween.Sequence();
        
        //シーケンス
        animSequence_out.Append(basePoint.DOAnchorPos(position_out, duration_out).SetEase(Ease.OutCubic));
        animSequence_out.Join(basePoint.DORotate(rotation_out, duration_out).SetEase(Ease.OutCubic));
        if (callBack!=null)
        {
            animSequence_out.AppendCallback(callBack);           
        }
        animSequence_out.SetUpdate(true);
    }

    /// <summary>
    /// Kill(true) moves the tween to its end state before killing it. Kill(false) stops it where it
    /// is. The field is then cleared so that IsPlaying is never checked on a killed tween.
    /// </summary>
    private void CancelInTween(bool complete)
    {
        if (animSequence_in != null)
        {
            animSequence_in.Kill(complete);
            animSequence_in = null;
        }
    }

    private void CancelOutTween(bool complete)
    {
        if (animSequence_out != null)
        {
            animSequence_out.Kill(complete);
            animSequence_out = null;
        }
    }
}
