/*
 * Sets which sprite the base dot uses as offSprite: newSprite when isNew is true, otherwise
 * oldSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConversationIndicatorDot : IndicatorDot
{
    [SerializeField] private Sprite oldSprite;
    [SerializeField] private Sprite newSprite;

    public void ChangeDotRead(bool isNew)
    {
        if (!isNew)
        {
            offSprite = oldSprite;
        } else {
            offSprite = newSprite;
        }
    }

}
