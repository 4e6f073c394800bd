/*
 * Holds references only; RequireComponent keeps a CanvasGroup on the same object.
 */
using UnityEngine;

/** 会話の吹き出し。話者名のテキスト(アラビア語用も)と CanvasGroup を持つ */
[RequireComponent(typeof(CanvasGroup))]
public class Fukidashi : MonoBehaviour
{
    public TMPro.RubyTextMeshProUGUI fukiname;      // 話者名
    public RTLTMPro.RTLTextMeshPro fukiname_AR;     // アラビア語用の話者名
    public CanvasGroup canvasGroup;
}
