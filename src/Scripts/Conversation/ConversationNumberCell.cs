/*
 * A scroller cell that shows one digit by taking the sprite at its data index from _numSprites.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConversationNumberCell : EnhancedScrollerCellView
{
    public Image num;
    public List<Sprite> _numSprites = new List<Sprite>();

    public void SetView(int index)
    {

        Debug.Log("SetView index: " + index);

        // An index outside _numSprites throws, is caught, and leaves the previous sprite in place.
        try {
            num.sprite = _numSprites[index];

        } catch (System.Exception) {

        }

    }

}
