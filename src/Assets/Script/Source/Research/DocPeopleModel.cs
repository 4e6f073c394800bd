/*
 * Plain data for one person entry: text fields, a picture, ordering and selection flags.
 */
using UnityEngine;

/// <summary>
/// 人物資料を表すデータ.
/// </summary>
public class DocPeopleModel
{
    public string name;
    public string age;
    public string job;
    public string memo;
    public Texture picture;

    public int order;
    public bool selected;

    public bool isButton;
}
