/*
 * Plays the evidence-obtained popup. Show builds a colored message around the evidence name and
 * writes it into either the right-to-left Arabic text or the ruby text, depending on the current
 * language. It then starts every animation component on its target in one call and waits showDelay
 * seconds of unscaled time before the caller's await completes. AnimeStart replays the same
 * animations without touching the text, so it shows whatever message was last written.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using AC;
using Cysharp.Threading.Tasks;

/// <summary>
/// Adventure Creator用の「証拠入手」演出を担当するマネージャークラス。
/// アイコン・演出エフェクト・背景帯・テキストの各アニメーションを制御します。
/// </summary>
public class EvidenceGetUIManager : MonoBehaviour
{
    // 証拠表示用の UI 要素
    [SerializeField] private Image getIcon;            // 中央に表示される証拠アイコン
    [SerializeField] private Image getEffect;          // 証拠の周囲に表示されるエフェクト
    [SerializeField] private Image getBand;            // テキスト下の帯（演出用）
    [SerializeField] private TMPro.RubyTextMeshProUGUI getText;               // 証拠の名称を表示するテキスト
    [SerializeField] private RTLTMPro.RTLTextMeshPro getTextAR;               // アラビア語用の証拠の名称テキスト
    [SerializeField] private Image background;         // 画面全体の背景

    // アニメーション制御系
    [SerializeField] private MoveAnimation getIconMove;       // アイコンの位置アニメーション
    [SerializeField] private FadeAnimation getIconFade;       // アイコンのフェードイン/アウト
    [SerializeField] private FadeAnimation getEffectFade;     // エフェクトのフェード
    [SerializeField] private RotateAnimation getEffectRotate;  // エフェクトの回転
    [SerializeField] private ScaleAnimation getBandScale;      // 帯のスケーリング
    [SerializeField] private FadeAnimation getTextFade;        // テキストのフェード
    [SerializeField] private FadeAnimation getBackground;      // 背景全体のフェード

    /// <summary>
    /// 表示するMenuObject名を格納する変数
    /// </summary>
    [SerializeField]
    string ownMenuTitle = "ItemGet";

    //表示までの時間
    [SerializeField]
    private float showDelay = 1.0f;

    [SerializeField]
    private Color normalTextColor;

    /// <summary>
    /// 証拠情報を受け取り、各種アニメーションを再生。
    /// 表示時間が経過するまで待機します。
    /// </summary>
    /// <param name="evidenceText">取得した証拠の名称</param>
    public async UniTask Show(string evidenceText)
    {
        //info で色分けしているので、normalの黒色に戻すため
        string normalHexColor = ColorUtility.ToHtmlStringRGB(normalTextColor);
        // Only the fixed words are wrapped in normalTextColor, so any color markup inside
        // evidenceText still applies. ToHtmlStringRGB returns six hex digits without '#'; for
        // example, pure black gives 000000, so the words become <color=#000000>…</color>.
        string text = "<color=#" + normalHexColor + ">証拠</color>「" + evidenceText + "」<color=#" + normalHexColor + ">を入手！</color>";
        // Arabic goes to the RTL component and every other language to the ruby component. The
        // unused component keeps its old text, and Animate must choose the same one by the same
        // check.
        if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            getTextAR.text = text;
        }
        else
        {
            getText.UnditedText = text;
        }

        //アニメーションを起動
        Animate();

        // テキスト表示に時間がかかる可能性がある場合は、少し待機
        await UniTask.Delay(TimeSpan.FromSeconds(showDelay), ignoreTimeScale: true);
    }

    public void AnimeStart()
    {
        //アニメーションを起動
        Animate();
    }

    /// <summary>
    /// 各UI要素のアニメーションを再生
    /// </summary>
    private void Animate()
    {
        // Nothing waits between these calls, so all of them start in the same frame; any
        // staggering must come from each component's own settings.
        getIconMove.Animate(getIcon.rectTransform);   // アイコンをスクリーン中央へ移動
        getIconFade.Animate(getIcon);                 // アイコンをフェードイン
        getEffectFade.Animate(getEffect);             // エフェクトのフェード開始
        getEffectRotate.Animate(getEffect.rectTransform);   // エフェクトを回転開始
        getBandScale.Animate(getBand.rectTransform);         // 帯を広げる演出
        if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            getTextFade.Animate(getTextAR);     // 証拠名テキストをフェードイン
        }
        else
        {
            getTextFade.Animate(getText);     // 証拠名テキストをフェードイン
        }
        getBackground.Animate(background);            // 背景全体をフェードインまたはアウト
    }
}
