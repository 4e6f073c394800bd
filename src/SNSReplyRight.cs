/*
 * Behaves exactly like SNSCellView, differing only in its type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;
using Exoa.Responsive;
using SRF;
using Cysharp.Threading.Tasks;
using DG.Tweening;

public class SNSReplyRight: SNSCellView
{
}
