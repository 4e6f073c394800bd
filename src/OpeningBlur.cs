/*
 * Tweens the blur and jelly effect parameters from their current values to fixed targets using
 * DOTween, through two public methods.
 */
using UnityEngine;
using DG.Tweening;


public class OpeningBlur : MonoBehaviour
{
    public _2dxFX_Blur blur;
    public _2dxFX_Jelly jelly;



    public void BlurStart() {
        DOTween.To(() => blur.Blur, x => blur.Blur = x, 2.0f, 3.0f);
    }


    public void JellyStart() {
        DOTween.To(() => jelly.Heat, x => jelly.Heat = x, 0.2f, 1.0f);
        // Heat reaches 0.2 in one second, while Inside eases in on a sine curve to 1.2 over three
        // seconds.
        DOTween.To(() => jelly.Inside, x => jelly.Inside = x, 1.2f, 3.0f).SetEase(Ease.InSine);
        jelly.tween();
    }
    



}
