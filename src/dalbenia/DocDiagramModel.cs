using UnityEngine;

public class DocDiagramModel
{
    public int invId;
    public string name; // 人物名
    public string age; // 年齢
    public string job; // 職業
    public string memo; // メモ
    public Texture picture; // 画像
    public int order;
    public bool selected;
}
