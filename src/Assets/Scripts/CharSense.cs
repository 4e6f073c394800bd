using UnityEngine;

/** センス(ジッポ)を持つキャラクターの目印。会話の立ち絵で zippo_on になる */
public class CharSense : MonoBehaviour
{
}
