// Stand-in for DOTween's shortcuts and modules (Transform, Material, UI, Sprite, TextMesh Pro, DOTweenTMPAnimator): each tweens the member it names.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    static class TweenMaker
    {
        public static TweenerCore<T, T, NoOptions> Of<T>(object target, DOGetter<T> g, DOSetter<T> s, T end, float d)
        { var t = DOTween.To(g, s, end, d); t.target = target; return t; }
        public static float Snap(float v, bool snap) => snap ? MathF.Round(v) : v;
        public static Vector3 Snap(Vector3 v, bool snap) => snap ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        static readonly System.Random rnd = new System.Random();
        static float RandomSigned() => (float)(rnd.NextDouble() * 2 - 1);
        public static TweenerCore<T, T, NoOptions> Custom<T>(object target, DOGetter<T> g, DOSetter<T> s, float d, Func<T, T, float, T> f)
        { var t = Of(target, g, s, default, d); t.custom = f; return t; }
        /// <summary>
        /// Each update adds a fresh random offset scaled by strength, fading linearly when fadeOut
        /// is set. The callers' vibrato and randomness arguments never reach this method. DOTween
        /// instead uses those values to shape the shake.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, NoOptions> Shake(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, float d, Vector3 strength, bool fadeOut)
            => Custom(target, g, s, d, (a, _, e) => e >= 1 ? a : a + Vector3.Scale(new Vector3(RandomSigned(), RandomSigned(), RandomSigned()), strength) * (fadeOut ? 1 - e : 1));
        public static TweenerCore<Vector3, Vector3, NoOptions> Rot(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, RotateMode mode)
        {
            var t = Of(target, g, s, end, d);
            if (mode >= RotateMode.WorldAxisAdd) t.relative = true;
            else if (mode == RotateMode.Fast) t.onInit = c => { if (!c.relative) { var x = c.endValue - c.startValue; c.endValue = c.startValue + new Vector3(WrapAngle(x.x), WrapAngle(x.y), WrapAngle(x.z)); } };
            return t;
        }
        static float WrapAngle(float a) { a %= 360; return a > 180 ? a - 360 : a < -180 ? a + 360 : a; }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, NoOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenMaker.Of(target, () => target.position, x => target.position = TweenMaker.Snap(x, snapping), endValue, duration);
        public static TweenerCore<float, float, NoOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenMaker.Of(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = TweenMaker.Snap(x, snapping); target.localPosition = p; }, endValue, duration);
        public static TweenerCore<float, float, NoOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenMaker.Of(target, () => target.localPosition.y, x => { var p = target.localPosition; p.y = TweenMaker.Snap(x, snapping); target.localPosition = p; }, endValue, duration);
        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => TweenMaker.Of(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<Vector3, Vector3, NoOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenMaker.Rot(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, mode);
        public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenMaker.Rot(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, mode);
        /// <summary>
        /// The elasticity argument is ignored, and vibrato only sets the sine frequency. DOTween
        /// uses elasticity to control how far the punch swings back past the start value.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => TweenMaker.Custom(target, () => target.localScale, x => target.localScale = x, duration,
                (a, _, e) => a + punch * ((1 - e) * MathF.Sin(e * MathF.PI * Math.Max(1, vibrato))));

        public static TweenerCore<Color, Color, NoOptions> DOColor(this Material target, Color endValue, float duration)
            => TweenMaker.Of(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<float, float, NoOptions> DOFloat(this Material target, float endValue, string property, float duration)
            => TweenMaker.Of(target, () => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DOPause(this Component target) => DOTween.Pause(target);
        public static int DOPlay(this Component target) => DOTween.Play(target);
        public static int DORestart(this Component target) => DOTween.Restart(target);
        public static int DORewind(this Component target) => DOTween.Rewind(target);
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, NoOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => TweenMaker.Of(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        public static TweenerCore<float, float, NoOptions> DOFade(this Graphic target, float endValue, float duration)
            => TweenMaker.Of(target, () => target.color.a, x => { var c = target.color; c.a = x; target.color = c; }, endValue, duration);
        public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
            => TweenMaker.Of(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => TweenMaker.Of(target, () => target.anchoredPosition, x => target.anchoredPosition = TweenMaker.Snap(x, snapping), endValue, duration);
        public static TweenerCore<float, float, NoOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => TweenMaker.Of(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(TweenMaker.Snap(x, snapping), target.anchoredPosition.y), endValue, duration);
        public static TweenerCore<float, float, NoOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => TweenMaker.Of(target, () => target.anchoredPosition.y, x => target.anchoredPosition = new Vector2(target.anchoredPosition.x, TweenMaker.Snap(x, snapping)), endValue, duration);
        public static TweenerCore<Vector2, Vector2, NoOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => TweenMaker.Of(target, () => target.sizeDelta, x => target.sizeDelta = TweenMaker.Snap(x, snapping), endValue, duration);
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => target.DOShakeAnchorPos(duration, new Vector2(strength, strength), vibrato, randomness, snapping, fadeOut);
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => TweenMaker.Shake(target, () => target.anchoredPosition, x => target.anchoredPosition = TweenMaker.Snap(x, snapping), duration, strength, fadeOut);
        /// <summary>
        /// This stub returns a single Tweener with a custom curve. DOTween's DOJumpAnchorPos
        /// returns a Sequence that combines separate horizontal and vertical jump tweens.
        /// </summary>
        public static Tweener DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var t = TweenMaker.Of<Vector2>(target, () => target.anchoredPosition, x => target.anchoredPosition = TweenMaker.Snap(x, snapping), endValue, duration);
            t.custom = (a, b, e) => e >= 1 ? b : a + (b - a) * e + new Vector2(0, jumpPower * MathF.Abs(MathF.Sin(MathF.PI * e * Math.Max(1, numJumps))));
            return t;
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<float, float, NoOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
            => TweenMaker.Of(target, () => target.color.a, x => { var c = target.color; c.a = x; target.color = c; }, endValue, duration);
    }

    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<float, float, NoOptions> DOFontSize(this TMP_Text target, float endValue, float duration)
            => TweenMaker.Of(target, () => target.fontSize, x => target.fontSize = x, endValue, duration);
        public static TweenerCore<int, int, NoOptions> DOCounter(this TMP_Text target, int fromValue, int endValue, float duration, bool addThousandsSeparator = true, CultureInfo culture = null)
            => TweenMaker.Of(target, () => fromValue, x => target.text = addThousandsSeparator ? x.ToString("N0", culture ?? CultureInfo.InvariantCulture) : x.ToString(), endValue, duration);
    }

    /// <summary>
    /// Per-character offset, rotation, scale and colour are only stored in this class's array and
    /// are never written back to the text mesh, so nothing visibly changes on screen. DOTween's
    /// animator applies these values to the TextMesh Pro vertex and colour data.
    /// </summary>
    public class DOTweenTMPAnimator : IDisposable
    {
        struct Ch { public Vector3 o, r, s; public Color c; }
        Ch[] ch = new Ch[0];
        public TMP_Text target { get; private set; }
        public TMP_TextInfo textInfo => target.textInfo;
        public DOTweenTMPAnimator(TMP_Text target) { this.target = target; Reset(); }
        public void Dispose() => target = null;
        public void Refresh() => Fit(false);
        public void Reset() => Fit(true);
        void Fit(bool all)
        {
            int n = target == null ? 0 : textInfo.characterCount, o = all ? 0 : Math.Min(n, ch.Length);
            Array.Resize(ref ch, n);
            for (int i = o; i < n; i++) ch[i] = new Ch { s = Vector3.one, c = target.color };
        }
        bool Ok(int i, bool tween = false)
        {
            if (target == null || i < 0) return false;
            var info = textInfo;
            if (i >= info.characterCount) { Debug.LogWarning("DOTweenTMPAnimator: charIndex " + i + " doesn't exist"); return false; }
            if (ch.Length < info.characterCount) Refresh();
            return !tween || info.characterInfo == null || info.characterInfo[i].isVisible;
        }
        public Vector3 GetCharOffset(int i) => Ok(i) ? ch[i].o : Vector3.zero;
        public Vector3 GetCharRotation(int i) => Ok(i) ? ch[i].r : Vector3.zero;
        public Vector3 GetCharScale(int i) => Ok(i) ? ch[i].s : Vector3.one;
        public Color GetCharColor(int i) => Ok(i) ? ch[i].c : target.color;
        public void SetCharOffset(int i, Vector3 v) { if (Ok(i)) ch[i].o = v; }
        public void SetCharRotation(int i, Vector3 v) { if (Ok(i)) ch[i].r = v; }
        public void SetCharScale(int i, Vector3 v) { if (Ok(i)) ch[i].s = v; }
        public void SetCharColor(int i, Color v) { if (Ok(i)) ch[i].c = v; }

        public Tweener DOFadeChar(int i, float endValue, float duration)
            => !Ok(i, true) ? null : TweenMaker.Of(target, () => GetCharColor(i).a, x => { var c = GetCharColor(i); c.a = x; SetCharColor(i, c); }, endValue, duration);
        public Tweener DOColorChar(int i, Color endValue, float duration)
            => !Ok(i, true) ? null : TweenMaker.Of(target, () => GetCharColor(i), x => SetCharColor(i, x), endValue, duration);
        public Tweener DOOffsetChar(int i, Vector3 endValue, float duration)
            => !Ok(i, true) ? null : TweenMaker.Of(target, () => GetCharOffset(i), x => SetCharOffset(i, x), endValue, duration);
        public Tweener DOScaleChar(int i, float endValue, float duration)
            => !Ok(i, true) ? null : TweenMaker.Of(target, () => GetCharScale(i), x => SetCharScale(i, x), Vector3.one * endValue, duration);
        /// <summary>
        /// The vibrato and randomness arguments are ignored here and in the two shake methods
        /// below. DOTween uses them to set how often and how randomly the character shakes.
        /// </summary>
        public Tweener DOShakeCharOffset(int i, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => !Ok(i, true) ? null : TweenMaker.Shake(target, () => GetCharOffset(i), x => SetCharOffset(i, x), duration, strength, fadeOut);
        public Tweener DOShakeCharRotation(int i, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => !Ok(i, true) ? null : TweenMaker.Shake(target, () => GetCharRotation(i), x => SetCharRotation(i, x), duration, strength, fadeOut);
        public Tweener DOShakeCharScale(int i, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => !Ok(i, true) ? null : TweenMaker.Shake(target, () => GetCharScale(i), x => SetCharScale(i, x), duration, strength, fadeOut);
    }
}
