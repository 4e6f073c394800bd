/*
 * Holds the per-post data for one SNS scroller row. The constructor reads the SNS id and the
 * reply, talk and retweet flags from the item's properties, looked up by numeric property id. The
 * remaining fields are filled in later; for example, the view caches the user icon and the cell
 * height here.
 */
using AC;
using UnityEngine;

public class SNSPostGroupModel
{
    private const int ObjectiveIdPropertyId = 14;
    private const int IsReplyPropertyId = 12;
    private const int IsTalkPropertyId = 21;
    private const int IsRtPropertyId = 27;

    public int snsID;
    public InvItem postDataItem;
    public float cellSize;
    public bool isReply;
    public bool isTalk;
    public Sprite userIcon;
    public bool selected;
    public int burningCount;
    public bool alreadyRead;
    public bool glassAleadyRead;

    public bool isRt;
    public bool isFocus;
    
    /// <summary>
    /// isReply and isTalk are true only when their integer value is exactly 1, while isRt reads the
    /// property's boolean value.
    /// </summary>
    public SNSPostGroupModel(InvItem postDataItem)
    {
        this.postDataItem = postDataItem;
        this.snsID = postDataItem.GetProperty(ObjectiveIdPropertyId).IntegerValue;
        this.isReply = postDataItem.GetProperty(IsReplyPropertyId).IntegerValue == 1;
        this.isTalk = postDataItem.GetProperty(IsTalkPropertyId).IntegerValue == 1;
        this.isRt = postDataItem.GetProperty(IsRtPropertyId).BooleanValue;
        
    }
}
