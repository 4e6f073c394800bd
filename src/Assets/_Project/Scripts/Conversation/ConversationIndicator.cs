/*
 * Extends the base indicator for the choice list. After the base sets up the dots, each dot's read
 * state comes from its model's News flag, and a dot lights when its 1-based position equals
 * currentPage. In conversation mode the dot spacing shrinks as the count grows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConversationIndicator : Indicator
{
    public void SetIndcatorDisplay(int currentPage, int totalPage, List<ConversationChoiceModel> models,bool isConversation=false)
    {
        SetIndcatorDisplay(currentPage, totalPage);

        for (int i = 0; i < totalPage; ++i)
        {

            (dotInstances[i] as ConversationIndicatorDot).ChangeDotRead(models[i].News);
            dotInstances[i].ChangeDotState(i + 1 == currentPage);
        }

        if (isConversation)
        {
            var verticalLayoutGroup = dotParent.GetComponent<VerticalLayoutGroup>();
            if (dotInstances.Count < 9)
            {
                verticalLayoutGroup.spacing = 50f;
            }
            else
            {
                // Spacing drops by 8 per dot beyond eight and never goes below 5. For example, 10
                // dots give 50 - 2 * 8 = 34, and 14 dots give 2, which is clamped to 5.
                var differenceNumber = dotInstances.Count - 8;
                float diffHeight = 50 - (differenceNumber * 8);
                if (diffHeight < 5)
                {
                    diffHeight = 5;
                }

                verticalLayoutGroup.spacing = diffHeight;


            }

        }
    }
}
