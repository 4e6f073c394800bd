/*
 * Holds a hint cell's two labels, its item and its revealed flag.
 */
using AC;
using TMPro;
using UnityEngine;

public class SNSInfoCell : MonoBehaviour
{
    public TMP_Text text;
    public TMP_Text textAR;
    public InvItem item;
    public bool isViewd;
}
