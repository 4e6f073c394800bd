/*
 * Supplies SNS user icons by key. A key found in iconDatas gets its mapped sprite, while the
 * random key or any unknown key gets a sprite drawn from randomIcons without repeats. Once every
 * random icon has been used, the used icons go back into the pool, and OnEnable rebuilds both
 * pools from the serialized list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//SNS匿名のユーザーアイコンデータ管理
[CreateAssetMenu(menuName = "ScriptableObject/SNSUserIcons", fileName = "SNS User Icons")]
public class SNSUserIcons : ScriptableObject
{
    [SerializeField] List<IconData> iconDatas;
    //ランダム用データ ScriptableObject作成時の設定用
    [SerializeField] List<Sprite> randomIcons;
    [SerializeField] string randomIconKey = "名無し";

    /// <summary>
    /// Runtime pools. Each draw moves one sprite from the available list to the used list.
    /// </summary>
    private List<Sprite> availableRandomIcons;
    private List<Sprite> usedRandomIcons;

    private void OnEnable()
    {
        // Copied so that later removals don't alter the serialized list.
        availableRandomIcons = new List<Sprite>(randomIcons);
        usedRandomIcons = new List<Sprite>();
    }

    public Sprite GetIcon(string key)
    {
        if (key == randomIconKey) { return GetRandomIcon(); }

        // When several entries share a key, the first one wins.
        IconData data = iconDatas.FirstOrDefault(x => x.key == key);
        if (data != null)
        {
            return data.icon;
        }

        return GetRandomIcon();
    }

    //使われてないものからランダムを返す
    private Sprite GetRandomIcon()
    {
        // When the pool runs empty, every used icon becomes available again, so repeats start only
        // after a full cycle.
        if(availableRandomIcons.Count <= 0)
        {
            //利用可能なアイコンがなくなったので利用済みのアイコンを戻す
            availableRandomIcons.AddRange(usedRandomIcons);
            usedRandomIcons.Clear();
        }

        // The integer Range excludes its upper bound; with 3 available icons the index is 0, 1 or
        // 2.
        var index = UnityEngine.Random.Range(0, availableRandomIcons.Count);
        var sprite = availableRandomIcons[index];

        availableRandomIcons.Remove(sprite);
        usedRandomIcons.Add(sprite);

        return sprite;
    }

    [System.Serializable]
    public class IconData
    {
        public string key;
        public Sprite icon;
    }
}
