/*
 * Controls the people-diagram tab of the document screen: it wires the view and index scroller
 * back to itself, shows and hides the tab with a transition, toggles the detail panel through its
 * CanvasGroup alpha, and rebuilds explicit pad navigation among visible photo buttons. Init must
 * run first, since it hands the view and scroller their references. Detail visibility is alpha
 * only; the detail object is never deactivated here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドキュメントの人物相関図タブ.
/// </summary>
public class DocDiagram : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup group;

    [SerializeField]
    private DocDiagramView view;

    [SerializeField]
    private DocPeopleDetail detail;

    [SerializeField]
    private DocDiagramIndexScroller indexScroller;

    [SerializeField]
    private DocUITransitionAnimation transitionAnim;

    /// <summary>
    /// 人物の写真(DocDiagramPhoto)の親.
    /// </summary>
    [SerializeField]
    private Transform photos;

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public void Init()
    {
        view.DocDiagram = this;
        view.DocDiagramDetail = detail;
        view.Init();
        if (indexScroller != null)
        {
            indexScroller.DocDiagram = this;
            indexScroller.Init();
        }
        CloseDetail();
    }

    /// <summary>
    /// ドキュメントの各シーンでの獲得状態をチェックするメソッド.
    /// </summary>
    public void ReinitScene()
    {
        view.ReinitScene();
    }

    /// <summary>
    /// 話が変わったときの読み込み.
    /// </summary>
    public void ReinitEpisode()
    {
        CloseDetail();
        view.ReinitEpisode();
    }

    /// <summary>
    /// 表示.
    /// </summary>
    /// <param name="first">初回開放時に再生される演出か.</param>
    /// <param name="playAnim">表示した時にアニメーションを再生するかどうか.</param>
    public void ShowTab(bool first = false, bool playAnim = true)
    {
        gameObject.SetActive(true);
        if (indexScroller != null)
        {
            indexScroller.SetContent();
        }
        // alpha is reset to 1 because the animated hide leaves it at 0.
        group.alpha = 1f;
        // Rebuilt on every show, so links follow the photos visible now.
        UpdateNavigation();

        if (playAnim)
        {
            transitionAnim.PlayShowAnim(null);
        }
    }

    /// <summary>
    /// 非表示.
    /// </summary>
    /// <param name="isInstant">タブごと切り替え時の演出であるか.</param>
    public void HideTab(bool isInstant)
    {
        if (isInstant)
        {
            // The instant path skips the animation and leaves group.alpha unchanged; ShowTab sets
            // it back to 1 anyway.
            gameObject.SetActive(false);
            CloseDetail();
            return;
        }

        transitionAnim.PlayHideAnim(() =>
        {
            gameObject.SetActive(false);
            CloseDetail();
            group.alpha = 0f;
        });
    }

    public void CloseDetail()
    {
        detail.GetComponent<CanvasGroup>().alpha = 0f;
    }

    /// <summary>
    /// 名前、職業、年齢、情報テキスト、写真を表示する
    /// </summary>
    public void ShowDetail(string name, string job, string age, string memo, Texture picture)
    {
        detail.ShowDetail(name, job, age, memo, picture);
        detail.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// 表示されている写真のボタン同士でパッドのナビゲーションを作り直す
    /// </summary>
    public void UpdateNavigation()
    {
        // A photo counts as visible only with a CanvasGroup whose alpha is above 0; photos without
        // a child Button are dropped.
        List<Button> buttons = photos.GetComponentsInChildren<DocDiagramPhoto>()
            .Where(x => x.TryGetComponent(out CanvasGroup photoGroup) && photoGroup.alpha > 0)
            .Select(x => x.GetComponentInChildren<Button>())
            .Where(x => x != null)
            .ToList();

        foreach (var button in buttons)
        {
            var nav = button.navigation;
            // Explicit mode makes Unity use only these four links; a null link means no move in
            // that direction.
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnUp = FindButton(buttons, button, Vector2.up);
            nav.selectOnDown = FindButton(buttons, button, Vector2.down);
            nav.selectOnLeft = FindButton(buttons, button, Vector2.left);
            nav.selectOnRight = FindButton(buttons, button, Vector2.right);
            button.navigation = nav;
        }
    }

    // 指定した方向に最も近いボタンを探す
    private Button FindButton(List<Button> buttons, Button currentButton, Vector2 direction)
    {
        Button bestButton = null;
        float shortestDistance = float.MaxValue;

        foreach (var button in buttons)
        {
            if (button == currentButton) continue;
            // A candidate qualifies when the unit vector to it has a dot product above 0.5 with
            // direction, within 60 degrees, and the nearest one wins; none gives null. From (0,0)
            // looking right, a button at (1,1) gives about 0.707 and qualifies, one at (1,2) about
            // 0.447 and does not. The vector is normalized in 3D before z is dropped, so z offsets
            // lower the dot.
            var toButton = (button.transform.position - currentButton.transform.position).normalized;
            if (Vector2.Dot(toButton, direction) > 0.5f)
            {
                float distance = Vector2.Distance(currentButton.transform.position, button.transform.position);
                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    bestButton = button;
                }
            }
        }
        return bestButton;
    }
}
