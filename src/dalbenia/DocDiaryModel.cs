/*
 * Plain data for one diary entry: title, body and an order value.
 */
using UnityEngine;

public class DocDiaryModel 
{
    public string title;
    public string body;
    public int order;
}
