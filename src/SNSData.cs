/*
 * Holds one SNS entry's text, sender, selection state, optional photo, talk flag and measured cell
 * height; ReplyData adds no fields.
 */
using UnityEngine;

public class SNSData
{
    public int invId;
    /// <summary>
    /// Is the cell selected
    /// </summary>
    public bool isSelected;

    public float cellSize;
    public string someText;
    public string name;
    public bool isReply;
    public bool isRight;
    public string title;

    public Sprite photo;

    public bool isTalk;
}

public class ReplyData : SNSData{
}
