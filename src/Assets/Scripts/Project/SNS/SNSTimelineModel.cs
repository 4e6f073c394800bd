/*
 * Holds the state of one SNS timeline, such as its posts, search words, selection and scroll
 * position, plus a random burning counter copied onto the first non-reply post.
 */
using AC;
using System.Collections.Generic;
using System.Linq;

public class SNSTimelineModel
{
    public int snsID = default;
    public List<SNSPostGroupModel> postModels = default;
    public List<InvItem> searchWordItems = default;
    public int burningCount;
    public bool playShowAnimationOnSelect = true;
    public bool playShowAnimationAfterStartEvent = default;
    public int selectNum = -1;
    public bool cellSizeCalcurated = false;
    public float scrollPosition = 0;
    public SNSTimelineModel(int snsID)
    {
        this.snsID = snsID;
        searchWordItems = new List<InvItem>();
        // Integer Random.Range excludes its upper bound, so the counter starts between 1000 and
        // 9999.
        burningCount = UnityEngine.Random.Range(1000, 10000);
    }
    public SNSTimelineModel(int snsID, List<InvItem> searchWordItems)
    {
        this.snsID = snsID;
        this.searchWordItems = searchWordItems;
        burningCount = UnityEngine.Random.Range(1000, 10000);
    }

    public void AddBurningCounter()
    {
        // Below 15000 the counter grows by 3 to 9 each call; from 15000 on it moves by -5 to 4, so
        // it hovers near that level.
        if (burningCount < 15000)
        {
            burningCount += UnityEngine.Random.Range(3, 10);
        }
        else
        {
            burningCount += UnityEngine.Random.Range(-5, 5);
        }

        // postModels must be set before this call because neither constructor sets it.
        var firstPost = postModels.FirstOrDefault(x => x.isReply == false);
        if (firstPost != null)
        {
            firstPost.burningCount = burningCount;
        }
    }
}
