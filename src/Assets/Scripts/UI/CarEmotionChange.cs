/*
 * Routes an animation token to either the player's or the other character's CarEmotion, chosen by
 * isPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;
using Cysharp.Threading.Tasks;
using DG.Tweening;

// Macthesで参照されるキャラクタの挙動を管理
public class CarEmotionChange : MonoBehaviour
{
    public CarEmotion char_player;
    public CarEmotion char_other;

    public void SetAnimation(bool isPlayer, string token)
    {
        if (isPlayer)
        {
            char_player.Change(token);
        }
        else
        {
            char_other.Change(token);
        }
    }
}
