/*
 * Animates the map-name banner each time the menu whose title equals ownMenuTitle is turned on.
 * The component listens for menu turn-on only while enabled and filters by title. It then starts
 * each element's move or fade component, choosing the Arabic right-to-left text or the ruby text
 * by the current language. It keeps no other state, so every turn-on replays the whole animation.
 */
using DG.Tweening;
using AC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapNameUIAnimator : MonoBehaviour
{
    [SerializeField] private Image mapIcon;       // 上部のマップアイコン画像
    [SerializeField] private Image mapNameBand;   // マップ名の帯状背景画像
    [SerializeField] private TMPro.RubyTextMeshProUGUI mapNameText; // 表示するマップ名本文テキスト
    [SerializeField] private RTLTMPro.RTLTextMeshPro mapNameTextAR; // アラビア語用のマップ名本文テキスト
    [SerializeField] private Image background;    // マップ名UI全体の背景画像

    // 各UI要素のアニメーションコンポーネント（FadeAnimationとMoveAnimationをそれぞれセットで管理）
    [SerializeField] private FadeAnimation mapIconFade;      // マップアイコンをフェードイン/アウトさせる
    [SerializeField] private MoveAnimation mapNameBandMove;  // 帯状背景を左右に移動させるアニメーション
    [SerializeField] private FadeAnimation mapNameBandFade;  // 帯状背景のフェードアニメーション
    [SerializeField] private MoveAnimation mapNameTextMove;  // マップ名テキストの移動アニメーション
    [SerializeField] private FadeAnimation mapNameTextFade;  // マップ名テキストのフェードアニメーション
    [SerializeField] private FadeAnimation backgroundFade;   // 背景画像のフェードアニメーション

    /// <summary>
    /// 表示するMenuObject名を格納する変数
    /// </summary>
    [SerializeField]
    string ownMenuTitle = "SceneTitle";

    private void OnEnable()
    {
        // Pairing this with the removal in OnDisable stops a disabled or destroyed animator from
        // reacting to menus turned on later.
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
    }

    private void OnDisable()
    {
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
    }

    private void OnMenuTurnOn(Menu menu, bool isInstant)
    {
        // Every menu's turn-on reaches this handler, so the title check keeps other menus from
        // starting the banner. isInstant is ignored, so the animation plays even for instant
        // turn-ons.
        if (menu.title != this.ownMenuTitle)
            return;
        Animate();
    }

    /// <summary>
    /// マップ名UIのアニメーションを起動する処理。
    /// アニメーションの設定が登録されているまとめクラスを呼び出し、設定したアニメーションを再生している。
    /// 各 UI 要素に対して、対応するアニメーションを再生させます。
    /// 帯をスライド表示させた後、中央にあるアイコン・テキスト・背景が順次フェードインします。
    /// </summary>
    private void Animate()
    {
        mapNameBandMove.Animate(mapNameBand.rectTransform);  // 帯を左右からスライドイン
        mapNameBandFade.Animate(mapNameBand);                // 帯をフェードイン
        mapIconFade.Animate(mapIcon);                        // マップアイコンをフェードイン

        // Only the active-language text is moved and faded; the other text is left as it was.
        if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            mapNameTextMove.Animate(mapNameTextAR.rectTransform); // テキストをスライド
            mapNameTextFade.Animate(mapNameTextAR);               // テキストをフェードイン
        }
        else
        {
            mapNameTextMove.Animate(mapNameText.rectTransform); // テキストをスライド
            mapNameTextFade.Animate(mapNameText);               // テキストをフェードイン
        }
        backgroundFade.Animate(background);                  // 背景全体をフェードイン
    }
}
