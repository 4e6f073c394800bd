using UnityEngine;
using AC;


public class testButton : MonoBehaviour
{
    public void BadgeButton()
    {
        Debug.Log("BadgeButton");

        // バッジ更新
        int count = SelrotecCommonFunc.GetResearchBadgeCount();
        Debug.Log("count: " + count.ToString());

        int count2 = SelrotecCommonFunc.GetPeopleBadgeCount();
        Debug.Log("count2: " + count2.ToString());
    }
}
