/*
 * Holds an old and a new set of portrait sprite and animator; the Current properties return the
 * new set while useNewAssets is true, otherwise the old one.
 */
using UnityEngine;

/** キャラクターの会話用立ち絵。旧/新の立ち絵セットを useNewAssets で切り替える */
public class CharDialogAnimationItem : MonoBehaviour
{
    public Sprite charPortraitGraphic;
    public RuntimeAnimatorController charPortraitAnimator;
    public Sprite newCharPortraitGraphic;
    public RuntimeAnimatorController newCharPortraitAnimator;
    public bool useNewAssets;

    public Sprite CurrentCharPortraitGraphic => useNewAssets ? newCharPortraitGraphic : charPortraitGraphic;
    public RuntimeAnimatorController CurrentCharPortraitAnimator => useNewAssets ? newCharPortraitAnimator : charPortraitAnimator;
}
