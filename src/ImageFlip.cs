/*
 * Mirrors a UI Graphic horizontally, vertically or both by rewriting its vertex positions each
 * time the graphic rebuilds its mesh. Awake caches the RectTransform, whose size and pivot decide
 * the offset. ModifyMesh(VertexHelper) shifts and negates every vertex, then writes the list back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 画像を反転できます。
/// UI.Imageと組み合わせて使用します。
/// </summary>
[RequireComponent(typeof(Graphic))]
public class ImageFlip : UIBehaviour, IMeshModifier {
    /// <summary>水平方向に反転するか。</summary>
    [SerializeField] bool m_isHorizontal;

    /// <summary>
    /// Flips along the vertical axis when set.
    /// </summary>
    [SerializeField] bool m_isVertical;

    /// <summary>
    /// Reused on every rebuild instead of allocating a new list.
    /// </summary>
    List<UIVertex> uiVertexList = new List<UIVertex>();

    /// <summary>RecTransform。</summary>
    RectTransform _rectTransform;

    /// <summary>
    /// 初期化処理。
    /// </summary>
    protected override void Awake() {
        _rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 指定したメッシュの修正をします。
    /// </summary>
    /// <param name="mesh">修正されるメッシュ。</param>
    public void ModifyMesh(Mesh mesh) {
    }

    /// <summary>
    /// 指定したメッシュの修正をします。
    /// </summary>
    /// <param name="verts">修正される頂点情報。</param>
    public void ModifyMesh(VertexHelper verts) {
        uiVertexList.Clear();
        verts.GetUIVertexStream(uiVertexList);

        var count = uiVertexList.Count;
        for (int i = 0; i < count; i++) {
            var vertex = uiVertexList[i];

            if (m_isHorizontal) {
                // Shifting before negating keeps the image inside its rect. With width 100 and
                // pivot 0, x spans 0 to 100; adding -100 gives -100 to 0, and negating gives 100
                // to 0. With pivot 0.5 the shift is 0, so x is simply negated.
                vertex.position.x += Mathf.Lerp(-_rectTransform.rect.width, _rectTransform.rect.width, _rectTransform.pivot.x);
                vertex.position.x *= -1;
            }

            if (m_isVertical) {
                vertex.position.y += Mathf.Lerp(-_rectTransform.rect.height,  _rectTransform.rect.height,  _rectTransform.pivot.y);
                vertex.position.y *= -1;
            }

            uiVertexList[i] = vertex;
        }

        verts.Clear();
        // GetUIVertexStream returns three vertices per triangle, so the list is written back as a
        // triangle stream.
        verts.AddUIVertexTriangleStream(uiVertexList);
    }
}
