/*
 * Slides one panel out to the left while another slides in from the right. Start places
 * panelToMove at local x = Screen.width. StartTransition then moves currentPanel to -Screen.width
 * and panelToMove to 0 together.
 */
using DG.Tweening;
using UnityEngine;

public class CanvasCutin : MonoBehaviour
{
    public RectTransform panelToMove; // 移動させるパネル
    public RectTransform currentPanel; // 移動させるパネル
    public float transitionDuration = 1f; // トランジションの時間

    void Start()
    {
        // トランジションの開始位置を設定
        Vector3 startPosition = new Vector3(Screen.width, panelToMove.localPosition.y, panelToMove.localPosition.z);
        panelToMove.localPosition = startPosition;
    }

    public void StartTransition()
    {
        // トランジションのシーケンスを作成
        Sequence transitionSequence = DOTween.Sequence();

        // トランジションの移動を追加
        transitionSequence.Join(currentPanel.DOLocalMoveX(-Screen.width, transitionDuration));
        // Both tweens are joined into an empty sequence, so they start at the same time and last
        // transitionDuration.
        transitionSequence.Join(panelToMove.DOLocalMoveX(0, transitionDuration));
    }
}
