// Stand-in for DOTween Pro's DOTweenAnimation: a component that builds one tween of its target from its serialized settings.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, UIWidthHeight }
        public AnimationType animationType;
        public Component target;
        public float delay, duration = 1, endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = Color.white;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public string id = "";
        public bool isRelative, isIndependentUpdate, autoPlay = true, autoKill = true, hasOnComplete;
        public UnityEvent onComplete = new UnityEvent();
        public Tween tween;

        void Awake() => CreateTween();

        public void CreateTween()
        {
            if (tween.IsActive()) tween.Kill();
            var tr = transform;
            T Get<T>() where T : Component => target as T ?? GetComponent<T>();
            switch (animationType)
            {
                // Move, Rotate, LocalRotate and Scale always tween this object's own transform and
                // ignore target, whereas DOTween Pro's component tweens the target's transform.
                case AnimationType.Move: tween = tr.DOMove(endValueV3, duration); break;
                case AnimationType.LocalMove: tween = DOTween.To(() => tr.localPosition, x => tr.localPosition = x, endValueV3, duration).SetTarget(tr); break;
                case AnimationType.Rotate: tween = tr.DORotate(endValueV3, duration); break;
                case AnimationType.LocalRotate: tween = tr.DOLocalRotate(endValueV3, duration); break;
                case AnimationType.Scale: tween = tr.DOScale(endValueV3, duration); break;
                case AnimationType.UIWidthHeight: if (Get<RectTransform>() is RectTransform rt) tween = rt.DOSizeDelta(endValueV2, duration); break;
                // Only a Graphic or SpriteRenderer can be coloured here; any other target leaves
                // tween null and CreateTween stops, while DOTween Pro also colours renderer
                // materials and lights.
                case AnimationType.Color:
                    if (Get<Graphic>() is Graphic g) tween = g.DOColor(endValueColor, duration);
                    else if (Get<SpriteRenderer>() is SpriteRenderer sr) tween = DOTween.To(() => sr.color, x => sr.color = x, endValueColor, duration).SetTarget(sr);
                    break;
                case AnimationType.Fade:
                    if (Get<CanvasGroup>() is CanvasGroup cg) tween = cg.DOFade(endValueFloat, duration);
                    else if (Get<Graphic>() is Graphic g2) tween = g2.DOFade(endValueFloat, duration);
                    else if (Get<SpriteRenderer>() is SpriteRenderer sr2) tween = sr2.DOFade(endValueFloat, duration);
                    break;
            }
            if (tween == null) return;
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill).SetRelative(isRelative)
                .SetUpdate(isIndependentUpdate).SetId(string.IsNullOrEmpty(id) ? null : id).SetLink(gameObject);
            if (hasOnComplete) tween.OnComplete(() => onComplete?.Invoke());
            if (!autoPlay) tween.Pause();
        }

        public void DOPlay() => tween.Play();
        public void DOPause() => tween.Pause();
        public void DOTogglePause() => tween.TogglePause();
        public void DORewind() => tween.Rewind();
        public void DORestart() { if (!tween.IsActive()) CreateTween(); tween.Restart(); }
        public void DOPlayForward() => tween.Play();
        public void DOComplete() => tween.Complete();
        public void DOKill() { tween.Kill(); tween = null; }
    }
}
