/*
 * Flags the object dead and tweens its "Sprite" child's material dissolve property up to 1.
 */
using DG.Tweening;
using UnityEngine;

public class KabeState : MonoBehaviour
{
    public bool isDead;
    public float dest = 1.5f;

    public void SetDead()
    {
        isDead = true;
        transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().material.DOFloat(1f, "Desintegration_Value", dest).SetEase(Ease.InOutSine);
    }
}
