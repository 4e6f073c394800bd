// Stand-in for UnityEngine.UI auto layout: layout groups, LayoutElement and LayoutRebuilder placing and sizing RectTransforms.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal(); void CalculateLayoutInputVertical();
        float minWidth { get; } float preferredWidth { get; } float flexibleWidth { get; }
        float minHeight { get; } float preferredHeight { get; } float flexibleHeight { get; }
        int layoutPriority { get; }
    }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public static class LayoutUtility
    {
        static bool Live(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;
        // The value of the live ILayoutElement with the highest priority (the largest among equals); negative values do not count.
        static float Get(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0;
            float v = defaultValue; int max = int.MinValue;
            foreach (var c in rect.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e) || !Live(c) || (c is ILayoutIgnorer ig && ig.ignoreLayout)) continue;
                int p = e.layoutPriority; if (p < max) continue;
                float x = property(e); if (x < 0) continue;
                if (p > max) { v = x; max = p; } else if (x > v) v = x;
            }
            return v;
        }
        public static float GetMinSize(RectTransform r, int axis) => axis == 0 ? Get(r, e => e.minWidth, 0) : Get(r, e => e.minHeight, 0);
        public static float GetPreferredSize(RectTransform r, int axis) => Mathf.Max(GetMinSize(r, axis), axis == 0 ? Get(r, e => e.preferredWidth, 0) : Get(r, e => e.preferredHeight, 0));
        public static float GetFlexibleSize(RectTransform r, int axis) => axis == 0 ? Get(r, e => e.flexibleWidth, 0) : Get(r, e => e.flexibleHeight, 0);
        public static float GetPreferredWidth(RectTransform r) => GetPreferredSize(r, 0);
        public static float GetPreferredHeight(RectTransform r) => GetPreferredSize(r, 1);
        internal static bool Ignored(RectTransform r) { foreach (var c in r.GetComponents<Component>()) if (c is ILayoutIgnorer ig && ig.ignoreLayout && Live(c)) return true; return false; }
        internal static List<T> Live<T>(RectTransform r) { var l = new List<T>(); foreach (var c in r.GetComponents<Component>()) if (c is T t && Live(c)) l.Add(t); return l; }
    }

    public static class LayoutRebuilder
    {
        static readonly HashSet<RectTransform> s_Pending = new HashSet<RectTransform>();
        static bool s_Hooked;
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Calc(layoutRoot, e => e.CalculateLayoutInputHorizontal());
            Control(layoutRoot, c => c.SetLayoutHorizontal());
            Calc(layoutRoot, e => e.CalculateLayoutInputVertical());
            Control(layoutRoot, c => c.SetLayoutVertical());
        }
        static void Calc(RectTransform rect, Action<ILayoutElement> a)
        {
            if (rect == null) return;
            var els = LayoutUtility.Live<ILayoutElement>(rect);
            if (els.Count == 0 && LayoutUtility.Live<ILayoutGroup>(rect).Count == 0) return;
            for (int i = 0; i < rect.childCount; i++) Calc(rect.GetChild(i) as RectTransform, a);
            foreach (var e in els) a(e);
        }
        static void Control(RectTransform rect, Action<ILayoutController> a)
        {
            if (rect == null) return;
            var cs = LayoutUtility.Live<ILayoutController>(rect);
            if (cs.Count == 0) return;
            foreach (var c in cs) if (c is ILayoutSelfController) a(c);
            foreach (var c in cs) if (!(c is ILayoutSelfController)) a(c);
            for (int i = 0; i < rect.childCount; i++) Control(rect.GetChild(i) as RectTransform, a);
        }
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // Returns at once when the object is inactive in the hierarchy, so the call from
            // OnDisable after a deactivation queues nothing; Unity's version only returns for a
            // null or destroyed object and still queues the rebuild.
            if (rect == null || !rect.gameObject.activeInHierarchy) return;
            var root = rect;
            for (var p = rect.parent as RectTransform; p != null && LayoutUtility.Live<ILayoutGroup>(p).Count > 0; p = p.parent as RectTransform) root = p;
            if (LayoutUtility.Live<ILayoutController>(root).Count == 0) return;
            if (!s_Hooked)
            {
                s_Hooked = true;
                // Queued roots are rebuilt on the engine loop's late update hook, whereas Unity
                // runs layout rebuilds through CanvasUpdateRegistry just before canvases render.
                EngineLoop.OnLateUpdate += () => { if (s_Pending.Count == 0) return; var l = new List<RectTransform>(s_Pending); s_Pending.Clear(); foreach (var r in l) if (r != null) ForceRebuildLayoutImmediate(r); };
                EngineLoop.OnReset += s_Pending.Clear;
            }
            s_Pending.Add(root);
        }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        public RectOffset padding { get => m_Padding; set => SetProperty(ref m_Padding, value); }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => SetProperty(ref m_ChildAlignment, value); }
        protected RectTransform rectTransform => transform as RectTransform;
        [NonSerialized] List<RectTransform> m_RectChildren = new List<RectTransform>();
        protected List<RectTransform> rectChildren => m_RectChildren ??= new List<RectTransform>();
        Vector2 m_TotalMin, m_TotalPreferred, m_TotalFlexible;

        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            var rt = rectTransform; if (rt == null) return;
            for (int i = 0; i < rt.childCount; i++)
                if (rt.GetChild(i) is RectTransform c && c.gameObject.activeInHierarchy && !LayoutUtility.Ignored(c)) rectChildren.Add(c);
        }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
        public virtual float minWidth => m_TotalMin.x;
        public virtual float preferredWidth => m_TotalPreferred.x;
        public virtual float flexibleWidth => m_TotalFlexible.x;
        public virtual float minHeight => m_TotalMin.y;
        public virtual float preferredHeight => m_TotalPreferred.y;
        public virtual float flexibleHeight => m_TotalFlexible.y;
        public virtual int layoutPriority => 0;
        protected float GetTotalMinSize(int axis) => m_TotalMin[axis];
        protected float GetTotalPreferredSize(int axis) => m_TotalPreferred[axis];
        protected float GetTotalFlexibleSize(int axis) => m_TotalFlexible[axis];
        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        { m_TotalMin[axis] = totalMin; m_TotalPreferred[axis] = totalPreferred; m_TotalFlexible[axis] = totalFlexible; }
        protected float GetAlignmentOnAxis(int axis) => axis == 0 ? (int)childAlignment % 3 * 0.5f : (int)childAlignment / 3 * 0.5f;
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplus = rectTransform.rect.size[axis] - required;
            return (axis == 0 ? padding.left : padding.top) + surplus * GetAlignmentOnAxis(axis);
        }
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) => SetChildAlongAxisWithScale(rect, axis, pos, 1);
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size) => SetChildAlongAxisWithScale(rect, axis, pos, size, 1);
        /// <summary>
        /// Children are moved and sized without a DrivenRectTransformTracker, so their anchors,
        /// positions and sizes are not marked as driven, which Unity's LayoutGroup does on each of
        /// these calls.
        /// </summary>
        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float scaleFactor)
        {
            if (rect == null) return;
            rect.anchorMin = Vector2.up; rect.anchorMax = Vector2.up;
            var ap = rect.anchoredPosition; float size = rect.sizeDelta[axis];
            ap[axis] = axis == 0 ? pos + size * rect.pivot[axis] * scaleFactor : -pos - size * (1 - rect.pivot[axis]) * scaleFactor;
            rect.anchoredPosition = ap;
        }
        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float size, float scaleFactor)
        {
            if (rect == null) return;
            rect.anchorMin = Vector2.up; rect.anchorMax = Vector2.up;
            var sd = rect.sizeDelta; sd[axis] = size; rect.sizeDelta = sd;
            var ap = rect.anchoredPosition;
            ap[axis] = axis == 0 ? pos + size * rect.pivot[axis] * scaleFactor : -pos - size * (1 - rect.pivot[axis]) * scaleFactor;
            rect.anchoredPosition = ap;
        }
        protected void SetProperty<T>(ref T current, T value) { if (Equals(current, value)) return; current = value; SetDirty(); }
        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        /// <summary>
        /// Marks the layout dirty on every size change, where Unity's LayoutGroup does this only
        /// when it is the root layout group.
        /// </summary>
        protected override void OnRectTransformDimensionsChange() { base.OnRectTransformDimensionsChange(); SetDirty(); }
        protected virtual void OnTransformChildrenChanged() => SetDirty();
        protected override void OnDidApplyAnimationProperties() => SetDirty();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth = true, m_ChildControlHeight = true, m_ChildScaleWidth, m_ChildScaleHeight, m_ReverseArrangement;
        public float spacing { get => m_Spacing; set => SetProperty(ref m_Spacing, value); }
        public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => SetProperty(ref m_ChildForceExpandWidth, value); }
        public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => SetProperty(ref m_ChildForceExpandHeight, value); }
        public bool childControlWidth { get => m_ChildControlWidth; set => SetProperty(ref m_ChildControlWidth, value); }
        public bool childControlHeight { get => m_ChildControlHeight; set => SetProperty(ref m_ChildControlHeight, value); }
        public bool childScaleWidth { get => m_ChildScaleWidth; set => SetProperty(ref m_ChildScaleWidth, value); }
        public bool childScaleHeight { get => m_ChildScaleHeight; set => SetProperty(ref m_ChildScaleHeight, value); }
        public bool reverseArrangement { get => m_ReverseArrangement; set => SetProperty(ref m_ReverseArrangement, value); }

        void Sizes(RectTransform c, int axis, bool control, bool expand, out float min, out float pref, out float flex)
        {
            if (!control) { min = pref = c.sizeDelta[axis]; flex = 0; }
            else { min = LayoutUtility.GetMinSize(c, axis); pref = LayoutUtility.GetPreferredSize(c, axis); flex = LayoutUtility.GetFlexibleSize(c, axis); }
            if (expand) flex = Mathf.Max(flex, 1);
        }
        float Scale(RectTransform c, int axis) => (axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight) ? c.localScale[axis] : 1;

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight, expand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float tMin = pad, tPref = pad, tFlex = 0; bool other = isVertical ^ (axis == 1);
            foreach (var c in rectChildren)
            {
                Sizes(c, axis, control, expand, out var min, out var pref, out var flex); float s = Scale(c, axis);
                // Only min and preferred sizes are multiplied by the child's scale here; Unity's
                // group also multiplies the flexible size by the scale when child scaling is on.
                if (other) { tMin = Mathf.Max(min * s + pad, tMin); tPref = Mathf.Max(pref * s + pad, tPref); tFlex = Mathf.Max(flex, tFlex); }
                else { tMin += min * s + spacing; tPref += pref * s + spacing; tFlex += flex; }
            }
            if (!other && rectChildren.Count > 0) { tMin -= spacing; tPref -= spacing; }
            SetLayoutInputForAxis(tMin, Mathf.Max(tMin, tPref), tFlex, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis], align = GetAlignmentOnAxis(axis), pad = axis == 0 ? padding.horizontal : padding.vertical;
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight, expand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            if (isVertical ^ (axis == 1))
            {
                float inner = size - pad;
                foreach (var c in rectChildren)
                {
                    Sizes(c, axis, control, expand, out var min, out var pref, out var flex); float s = Scale(c, axis);
                    float req = Mathf.Clamp(inner, min, flex > 0 ? size : pref), start = GetStartOffset(axis, req * s);
                    if (control) SetChildAlongAxisWithScale(c, axis, start, req, s);
                    else SetChildAlongAxisWithScale(c, axis, start + (req - c.sizeDelta[axis]) * align, s);
                }
                return;
            }
            float pos = axis == 0 ? padding.left : padding.top, mult = 0, surplus = size - GetTotalPreferredSize(axis);
            if (surplus > 0)
            {
                if (GetTotalFlexibleSize(axis) == 0) pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - pad);
                else mult = surplus / GetTotalFlexibleSize(axis);
            }
            float lerp = GetTotalMinSize(axis) != GetTotalPreferredSize(axis) ? Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis))) : 0;
            for (int i = 0; i < rectChildren.Count; i++)
            {
                var c = rectChildren[m_ReverseArrangement ? rectChildren.Count - 1 - i : i];
                Sizes(c, axis, control, expand, out var min, out var pref, out var flex); float s = Scale(c, axis);
                float cs = Mathf.Lerp(min, pref, lerp) + flex * mult;
                if (control) SetChildAlongAxisWithScale(c, axis, pos, cs, s);
                else SetChildAlongAxisWithScale(c, axis, pos + (cs - c.sizeDelta[axis]) * align, s);
                pos += cs * s + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, false);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, false);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, false);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, true); }
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, true);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, true);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, true);
    }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
        [SerializeField] int m_LayoutPriority = 1;
        /// <summary>
        /// Every setter here marks the layout dirty even when the value does not change, where
        /// Unity does so only on a real change; this stub also lacks Unity's LayoutElement rebuilds
        /// on parent changes and on applied animation properties.
        /// </summary>
        public virtual bool ignoreLayout { get => m_IgnoreLayout; set { m_IgnoreLayout = value; SetDirty(); } }
        public virtual float minWidth { get => m_MinWidth; set { m_MinWidth = value; SetDirty(); } }
        public virtual float minHeight { get => m_MinHeight; set { m_MinHeight = value; SetDirty(); } }
        public virtual float preferredWidth { get => m_PreferredWidth; set { m_PreferredWidth = value; SetDirty(); } }
        public virtual float preferredHeight { get => m_PreferredHeight; set { m_PreferredHeight = value; SetDirty(); } }
        public virtual float flexibleWidth { get => m_FlexibleWidth; set { m_FlexibleWidth = value; SetDirty(); } }
        public virtual float flexibleHeight { get => m_FlexibleHeight; set { m_FlexibleHeight = value; SetDirty(); } }
        public virtual int layoutPriority { get => m_LayoutPriority; set { m_LayoutPriority = value; SetDirty(); } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform); }
        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform); base.OnDisable(); }
    }
}
