/*
 * Button handler that logs a marker, then the research and people badge counts from
 * SelrotecCommonFunc, in that order.
 */
using UnityEngine;
using AC;


public class testButton : MonoBehaviour
{
    public void BadgeButton()
    {
        Debug.Log("BadgeButton");

        // バッジ更新
        int researchBadgeCount = SelrotecCommonFunc.GetResearchBadgeCount();
        Debug.Log("count: " + researchBadgeCount.ToString());

        int peopleBadgeCount = SelrotecCommonFunc.GetPeopleBadgeCount();
        Debug.Log("count2: " + peopleBadgeCount.ToString());
    }
}
