// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller), with the members this game's copy added (identify,
// SnapToDataIndex). Plain model: ReloadData asks the delegate for the count, sizes and a cell view for every row (no
// virtualisation); cells are laid out from their sizes and spacing under the Container; the scroll position is the
// Container's anchored position along the scroll axis. Jumps and snaps tween it in unscaled time, then call back.
// Loop keeps the list once (not repeated): positions wrap around the list length.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    // In this game's copy SmallList is reached through EnhancedUI.EnhancedScroller (SNSManager imports only that).
    public class SmallList<T>
    {
        public T[] data;
        public int Count;
        public T this[int i] { get => data[i]; set => data[i] = value; }
        void Grow() { if (data == null || Count == data.Length) Array.Resize(ref data, Math.Max(4, Count * 2)); }
        public void Add(T item) { Grow(); data[Count++] = item; }
        public void AddStart(T item) => Insert(item, 0);
        public void Insert(T item, int index) { Grow(); Array.Copy(data, index, data, index + 1, Count - index); data[index] = item; Count++; }
        public void RemoveAt(int index) { Count--; Array.Copy(data, index + 1, data, index, Count - index); data[Count] = default; }
        public void Remove(T item) { int i = data == null ? -1 : Array.IndexOf(data, item, 0, Count); if (i >= 0) RemoveAt(i); }
        public T RemoveStart() { var t = First(); RemoveAt(0); return t; }
        public T RemoveEnd() { var t = Last(); RemoveAt(Count - 1); return t; }
        public bool Contains(T item) => data != null && Array.IndexOf(data, item, 0, Count) >= 0;
        public T First() => Count > 0 ? data[0] : default;
        public T Last() => Count > 0 ? data[Count - 1] : default;
        public void Clear() { if (data != null) Array.Clear(data, 0, data.Length); Count = 0; }
    }

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);
    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);
    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);
    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);
    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);
    public delegate void CellViewInstantiated(EnhancedScroller scroller, EnhancedScrollerCellView cellView);

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        [NonSerialized] public int cellIndex, dataIndex;
        [NonSerialized] public bool active;
        public virtual void RefreshCellView() { }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum { Vertical, Horizontal }
        public enum CellViewPositionEnum { Before, After }
        public enum LoopJumpDirectionEnum { Closest, Up, Down }
        public enum TweenType
        {
            immediate, linear, spring, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
            easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine,
            easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce,
            easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
        }

        public ScrollDirectionEnum scrollDirection;
        public float spacing;
        public bool loop;
        public bool snapping;
        public float snapVelocityThreshold = 100f, snapWatchOffset = 0.5f, snapJumpToOffset = 0.5f, snapCellCenterOffset = 0.5f;
        public bool snapUseCellSpacing = true;
        public TweenType snapTweenType = TweenType.linear;
        public float snapTweenTime = 1f;
        public int identify;

        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        public CellViewWillRecycleDelegate cellViewWillRecycle;
        public ScrollerScrolledDelegate scrollerScrolled;
        public ScrollerSnappedDelegate scrollerSnapped;
        public ScrollerScrollingChangedDelegate scrollerScrollingChanged;
        public ScrollerTweeningChangedDelegate scrollerTweeningChanged;
        public CellViewInstantiated cellViewInstantiated;

        IEnhancedScrollerDelegate _delegate;
        ScrollRect _scrollRect;
        RectTransform _container;
        readonly List<EnhancedScrollerCellView> _active = new(), _recycled = new();
        readonly List<float> _sizes = new(), _offsets = new();
        float _tweenFrom, _tweenTo, _tweenTime, _tweenElapsed, _lastPos = float.NaN;
        TweenType _tweenType;
        Action _tweenDone;
        bool _scrolling;

        public IEnhancedScrollerDelegate Delegate { get => _delegate; set => _delegate = value; }
        public bool Loop { get => loop; set => loop = value; }
        public ScrollRect ScrollRect => _scrollRect ??= GetComponent<ScrollRect>();
        public RectTransform Container
        {
            get
            {
                if (_container != null) return _container;
                if (ScrollRect != null && ScrollRect.content != null) return _container = ScrollRect.content;
                var go = new GameObject("Container", typeof(RectTransform));
                go.transform.SetParent(transform, false);
                _container = go.GetComponent<RectTransform>();
                if (ScrollRect != null) ScrollRect.content = _container;
                return _container;
            }
        }
        public bool IsTweening { get; private set; }
        public bool IsScrolling => _scrolling;
        public Vector2 Velocity { get => ScrollRect != null ? ScrollRect.velocity : Vector2.zero; set { if (ScrollRect != null) ScrollRect.velocity = value; } }
        public float LinearVelocity => scrollDirection == ScrollDirectionEnum.Vertical ? Velocity.y : Velocity.x;
        public int NumberOfCells => _sizes.Count;
        public IList<EnhancedScrollerCellView> ActiveCellViews => _active;

        float ContentSize => _sizes.Count == 0 ? 0 : _offsets[^1] + _sizes[^1];
        float LoopSize => ContentSize + spacing;
        public float ScrollRectSize
        {
            get { var rt = transform as RectTransform; return rt == null ? 0 : scrollDirection == ScrollDirectionEnum.Vertical ? rt.rect.height : rt.rect.width; }
        }
        public float ScrollSize => Mathf.Max(0, ContentSize - ScrollRectSize);
        public float ScrollPosition
        {
            get { var p = Container.anchoredPosition; return scrollDirection == ScrollDirectionEnum.Vertical ? p.y : -p.x; }
            set
            {
                value = loop && LoopSize > 0 ? Wrap(value) : Mathf.Clamp(value, 0, ScrollSize);
                var p = Container.anchoredPosition;
                Container.anchoredPosition = scrollDirection == ScrollDirectionEnum.Vertical ? new Vector2(p.x, value) : new Vector2(-value, p.y);
            }
        }
        public float NormalizedScrollPosition => ScrollSize > 0 ? ScrollPosition / ScrollSize : 0;
        public void SetScrollPositionImmediately(float scrollPosition) { StopTween(); Velocity = Vector2.zero; ScrollPosition = scrollPosition; }
        float Wrap(float v) { var l = LoopSize; v %= l; return v < 0 ? v + l : v; }

        int CellAt(float pos)
        {
            for (int i = 0; i < _sizes.Count; i++) if (pos < _offsets[i] + _sizes[i] + spacing) return i;
            return _sizes.Count - 1;
        }
        public int GetCellViewIndexAtPosition(float position) => CellAt(loop && LoopSize > 0 ? Wrap(position) : position);
        public int StartCellViewIndex => _sizes.Count == 0 ? 0 : CellAt(ScrollPosition);
        public int EndCellViewIndex => _sizes.Count == 0 ? 0 : CellAt(ScrollPosition + ScrollRectSize);
        public int StartDataIndex => StartCellViewIndex;
        public int EndDataIndex => EndCellViewIndex;

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var view = _recycled.Find(v => v != null && v.cellIdentifier == cellPrefab.cellIdentifier);
            if (view != null) _recycled.Remove(view);
            else
            {
                var go = Instantiate(cellPrefab.gameObject, Container);
                view = go.GetComponent<EnhancedScrollerCellView>();
                view.name = cellPrefab.name;
                cellViewInstantiated?.Invoke(this, view);
            }
            view.transform.SetParent(Container, false);
            view.gameObject.SetActive(true);
            return view;
        }

        public void ReloadData(float scrollPositionFactor = 0)
        {
            foreach (var v in _active)
            {
                if (v == null) continue;
                v.active = false;
                cellViewVisibilityChanged?.Invoke(v);
                cellViewWillRecycle?.Invoke(v);
                v.gameObject.SetActive(false);
                _recycled.Add(v);
            }
            _active.Clear(); _sizes.Clear(); _offsets.Clear();
            if (_delegate == null) return;
            int n = _delegate.GetNumberOfCells(this);
            float at = 0;
            for (int i = 0; i < n; i++)
            {
                float s = _delegate.GetCellViewSize(this, i);
                _offsets.Add(at); _sizes.Add(s); at += s + spacing;
            }
            for (int i = 0; i < n; i++)
            {
                var v = _delegate.GetCellView(this, i, i);
                if (v == null) continue;
                v.cellIndex = i; v.dataIndex = i; v.active = true;
                if (v.transform is RectTransform rt)
                {
                    bool vert = scrollDirection == ScrollDirectionEnum.Vertical;
                    rt.anchoredPosition = vert ? new Vector2(rt.anchoredPosition.x, -_offsets[i]) : new Vector2(_offsets[i], rt.anchoredPosition.y);
                    rt.sizeDelta = vert ? new Vector2(rt.sizeDelta.x, _sizes[i]) : new Vector2(_sizes[i], rt.sizeDelta.y);
                }
                _active.Add(v);
                cellViewVisibilityChanged?.Invoke(v);
            }
            var c = Container;
            c.sizeDelta = scrollDirection == ScrollDirectionEnum.Vertical ? new Vector2(c.sizeDelta.x, ContentSize) : new Vector2(ContentSize, c.sizeDelta.y);
            StopTween();
            ScrollPosition = scrollPositionFactor * ScrollSize;
        }

        public void RefreshActiveCellViews() { foreach (var v in _active.ToArray()) if (v != null) v.RefreshCellView(); }
        public void ClearAll() { ReloadData(); foreach (var v in _recycled) if (v != null) Destroy(v.gameObject); _recycled.Clear(); }

        public EnhancedScrollerCellView GetCellViewAtDataIndex(int dataIndex) => _active.Find(v => v != null && v.dataIndex == dataIndex);

        public float GetScrollPositionForDataIndex(int dataIndex, CellViewPositionEnum insertPosition = CellViewPositionEnum.Before)
        {
            if (dataIndex < 0 || dataIndex >= _sizes.Count) return 0;
            return insertPosition == CellViewPositionEnum.Before ? _offsets[dataIndex] : _offsets[dataIndex] + _sizes[dataIndex];
        }

        /// <summary>
        /// forceCalculateRange is never read; ReloadData builds every cell, so there is no visible
        /// range to recompute.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null,
            LoopJumpDirectionEnum loopJumpDirection = LoopJumpDirectionEnum.Closest, bool forceCalculateRange = false)
        {
            if (_sizes.Count == 0) { jumpComplete?.Invoke(); return; }
            dataIndex = Mathf.Clamp(dataIndex, 0, _sizes.Count - 1);
            float cell = _sizes[dataIndex] + (useSpacing ? spacing : 0);
            float start = _offsets[dataIndex] - (useSpacing ? spacing * 0.5f : 0);
            float target = start + cellOffset * cell - scrollerOffset * ScrollRectSize;
            target = loop ? Wrap(target) : Mathf.Clamp(target, 0, ScrollSize);
            if (loop)
            {
                float from = ScrollPosition, l = LoopSize, d = target - from;
                if (loopJumpDirection == LoopJumpDirectionEnum.Closest && Mathf.Abs(d) > l / 2) target -= Mathf.Sign(d) * l;
                else if (loopJumpDirection == LoopJumpDirectionEnum.Up && d > 0) target -= l;
                else if (loopJumpDirection == LoopJumpDirectionEnum.Down && d < 0) target += l;
            }
            StartTween(tweenType, tweenTime, target, jumpComplete);
        }

        public void SnapToDataIndex(int dataIndex, float tweenTime)
        {
            if (_sizes.Count == 0) return;
            dataIndex = Mathf.Clamp(dataIndex, 0, _sizes.Count - 1);
            JumpToDataIndex(dataIndex, snapJumpToOffset, snapCellCenterOffset, snapUseCellSpacing, snapTweenType, tweenTime,
                () => scrollerSnapped?.Invoke(this, dataIndex, dataIndex, GetCellViewAtDataIndex(dataIndex)));
        }

        public void Snap()
        {
            if (_sizes.Count == 0) return;
            float watch = ScrollPosition + snapWatchOffset * ScrollRectSize;
            if (loop) watch = Wrap(watch);
            Velocity = Vector2.zero;
            SnapToDataIndex(CellAt(watch), snapTweenTime);
        }

        void StartTween(TweenType type, float time, float target, Action done)
        {
            StopTween();
            if (type == TweenType.immediate || time <= 0) { ScrollPosition = target; done?.Invoke(); return; }
            _tweenType = type; _tweenTime = time; _tweenElapsed = 0; _tweenFrom = ScrollPosition; _tweenTo = target; _tweenDone = done;
            IsTweening = true;
            scrollerTweeningChanged?.Invoke(this, true);
        }

        void StopTween()
        {
            if (!IsTweening) return;
            IsTweening = false; _tweenDone = null;
            scrollerTweeningChanged?.Invoke(this, false);
        }

        /// <summary>
        /// Only the Quad, Cubic, Quart and Quint curves are eased; spring, sine, expo, circ,
        /// bounce, back and elastic all fall back to linear, unlike EnhancedScroller, which has a
        /// curve for each. For example easeOutQuad at x = 0.5 gives 1 - 0.5² = 0.75, and
        /// easeInOutCubic at x = 0.25 gives 0.5³ / 2 = 0.0625.
        /// </summary>
        static float Ease(TweenType t, float x)
        {
            var n = t.ToString();
            int p = n.EndsWith("Quad") ? 2 : n.EndsWith("Cubic") ? 3 : n.EndsWith("Quart") ? 4 : n.EndsWith("Quint") ? 5 : 1;
            if (p == 1) return x;
            if (n.StartsWith("easeInOut")) return x < 0.5f ? Mathf.Pow(2 * x, p) / 2 : 1 - Mathf.Pow(2 - 2 * x, p) / 2;
            return n.StartsWith("easeIn") ? Mathf.Pow(x, p) : 1 - Mathf.Pow(1 - x, p);
        }

        void Update()
        {
            if (IsTweening)
            {
                _tweenElapsed += Time.unscaledDeltaTime;
                float k = Mathf.Clamp01(_tweenElapsed / _tweenTime);
                ScrollPosition = _tweenFrom + (_tweenTo - _tweenFrom) * Ease(_tweenType, k);
                if (k >= 1)
                {
                    var done = _tweenDone;
                    StopTween();
                    done?.Invoke();
                }
            }
            bool scrolling = Velocity.sqrMagnitude > 0;
            if (scrolling != _scrolling)
            {
                _scrolling = scrolling;
                scrollerScrollingChanged?.Invoke(this, scrolling);
                // A snap starts only on the frame the velocity becomes exactly zero and
                // snapVelocityThreshold is never read, whereas EnhancedScroller snaps once the
                // speed falls below that threshold.
                if (!scrolling && snapping) Snap();
            }
            float pos = ScrollPosition;
            if (pos != _lastPos)
            {
                _lastPos = pos;
                // val here is 0 at the list start and 1 at ScrollSize, with the other axis 0 (and
                // 0 throughout when nothing can scroll), polled each frame; EnhancedScroller
                // forwards the ScrollRect's normalised position, where a vertical list at its top
                // reads 1.
                scrollerScrolled?.Invoke(this, scrollDirection == ScrollDirectionEnum.Vertical ? new Vector2(0, NormalizedScrollPosition) : new Vector2(NormalizedScrollPosition, 0), pos);
            }
        }
    }
}

namespace EnhancedScrollerDemos.NestedLinkedScrollers
{
    // The demo's ScrollRect that hands drags across the other axis to its parent ScrollRect; drags come from the host.
    public class ScrollRectEx : ScrollRect { }
}
