// Stand-in for UnityEngine.UI (and Canvas, CanvasGroup, CanvasRenderer): UI state and events, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float scaleFactor { get; set; } = 1;
        public static event Action willRenderCanvases;
        public static void ForceUpdateCanvases() => willRenderCanvases?.Invoke();
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
        // Walks the groups from t upward as Unity does: stops at a group that ignores its parents.
        internal static bool Allows(Transform from, Func<CanvasGroup, bool> test)
        {
            for (var t = from; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.isActiveAndEnabled) { if (!test(g)) return false; if (g.ignoreParentGroups) return true; }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public void SetColor(Color c) => m_Color = c;
        public Color GetColor() => m_Color;
        public void SetAlpha(float a) => m_Color.a = a;
        public float GetAlpha() => m_Color.a;
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? cam.WorldToScreenPoint(worldPoint) : worldPoint;
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            // Returns true whenever the rect is non-null, projecting at the rect's screen depth.
            // Unity casts a ray and returns false when that ray misses the rect's plane.
            var w = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.WorldToScreenPoint(rect.position).z)) : (Vector3)screenPoint;
            w.z = rect.position.z;
            localPoint = rect.InverseTransformPoint(w); return true;
        }
    }

    public struct UIVertex
    {
        public Vector3 position, normal;
        public Color color;
        public Vector4 uv0, uv1;
    }
}

namespace UnityEngine.UI
{
    public interface IMeshModifier { void ModifyMesh(Mesh mesh); void ModifyMesh(VertexHelper verts); }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        public void Clear() => m_Verts.Clear();
        public void AddUIVertexTriangleStream(List<UIVertex> verts) => m_Verts.AddRange(verts);
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(m_Verts); }
        public void Dispose() => Clear();
    }

    public abstract class Graphic : UIBehaviour
    {
        static Material s_Default;
        public static Material defaultGraphicMaterial { get { if (s_Default == null) s_Default = new Material { name = "Default UI Material" }; return s_Default; } }
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer { get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }
        public virtual void SetLayoutDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        public virtual void SetNativeSize() { }
        protected void SetSize(float w, float h) { var rt = rectTransform; if (rt == null) return; rt.anchorMax = rt.anchorMin; rt.sizeDelta = new Vector2(w, h); }
        protected override void OnEnable() { base.OnEnable(); SetLayoutDirty(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set { if (m_Sprite != value) { m_Sprite = value; SetLayoutDirty(); } } }
        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;
        /// <summary>
        /// The sprite's pixels per unit is divided by a fixed 100, where Unity divides by the
        /// canvas's reference pixels per unit. A sprite at 200 pixels per unit gives 2 here, so a
        /// 64-pixel-wide sprite has a preferred width of 32.
        /// </summary>
        float ppu => m_Sprite != null ? m_Sprite.pixelsPerUnit / 100f : 1;
        public override void SetNativeSize() { if (m_Sprite != null) SetSize(m_Sprite.rect.width / ppu, m_Sprite.rect.height / ppu); }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        public virtual float preferredWidth => m_Sprite != null ? m_Sprite.rect.width / ppu : 0;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight => m_Sprite != null ? m_Sprite.rect.height / ppu : 0;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public override Texture mainTexture => m_Texture;
        public override void SetNativeSize() { if (m_Texture != null) SetSize(m_Texture.width, m_Texture.height); }
    }

    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> s_Selectables = new List<Selectable>();
        static Selectable() { EngineLoop.OnReset += s_Selectables.Clear; }
        [SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [NonSerialized] protected bool isPointerInside, isPointerDown, hasSelection;
        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.Allows(transform, g => g.interactable);

        protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            var es = EventSystem.current;
            hasSelection = es != null && es.currentSelectedGameObject == gameObject;
        }
        protected override void OnDisable() { s_Selectables.Remove(this); isPointerInside = isPointerDown = hasSelection = false; base.OnDisable(); }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;
        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }
        public virtual void OnPointerUp(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false; }
        public virtual void OnMove(AxisEventData eventData)
        {
            var sel = eventData.moveDir switch
            {
                MoveDirection.Right => FindSelectableOnRight(), MoveDirection.Up => FindSelectableOnUp(),
                MoveDirection.Left => FindSelectableOnLeft(), MoveDirection.Down => FindSelectableOnDown(), _ => null
            };
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual Selectable FindSelectableOnLeft() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);
        /// <summary>
        /// Automatic search measures from transform positions, where Unity uses points on the rect
        /// edges. Among candidates ahead of this one, dot divided by squared distance picks the
        /// nearest. A selectable 2 units straight right scores 2/4 = 0.5 and beats one 4 units
        /// right, which scores 4/16 = 0.25.
        /// </summary>
        Selectable Find(Navigation.Mode axis, Selectable explicitTarget, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((m_Navigation.mode & axis) == 0) return null;
            // Automatic: the nearest interactable selectable lying in that direction, favouring alignment.
            dir = (transform.rotation * dir).normalized;
            Vector3 pos = transform.position; float best = float.NegativeInfinity; Selectable found = null;
            foreach (var s in s_Selectables)
            {
                if (s == this || s == null || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                var v = s.transform.position - pos; float dot = Vector3.Dot(dir, v);
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score > best) { best = score; found = s; }
            }
            return found;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public virtual float value { get => m_Value; set => Set(value); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
        /// <summary>
        /// Each move always steps a tenth of the range and only on Left or Right. Unity steps by 1
        /// for whole-number sliders and follows the slider's direction setting, which this stub
        /// lacks.
        /// </summary>
        public override void OnMove(AxisEventData eventData)
        {
            var d = eventData.moveDir;
            if (IsActive() && IsInteractable() && navigation.mode != Navigation.Mode.Explicit && (d == MoveDirection.Left || d == MoveDirection.Right))
                Set(value + (d == MoveDirection.Right ? 0.1f : -0.1f) * (m_MaxValue - m_MinValue));
            else base.OnMove(eventData);
        }
    }

    /// <summary>
    /// This stub has no OnMove override, so navigation only moves the selection. Unity's Scrollbar
    /// changes its value on moves along its own axis and honours a number of steps.
    /// </summary>
    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value, m_Size = 0.2f;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float value { get => m_Value; set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public float scrollSensitivity { get; set; } = 1;
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get; set; }
        RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;
        [NonSerialized] bool m_Dragging, m_HasPrev;
        [NonSerialized] Vector2 m_DragStartContent, m_DragStartPointer, m_PrevPosition;

        // 0..1 along an axis (1 = top / right end shown last), as Unity measures content against the view.
        float Normalized(int axis)
        {
            if (m_Content == null || viewRect == null) return 0;
            Rect c = m_Content.rect, v = viewRect.rect; var p = (Vector2)m_Content.localPosition;
            float cmin = c.min[axis] + p[axis], hidden = c.size[axis] - v.size[axis];
            return hidden <= 0 ? (v.min[axis] > cmin ? 1 : 0) : (v.min[axis] - cmin) / hidden;
        }
        public Vector2 normalizedPosition => new Vector2(Normalized(0), Normalized(1));
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = m_Content.anchoredPosition.x;
            if (!vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }
        public virtual void StopMovement() => velocity = Vector2.zero;
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            var d = data.scrollDelta; d.y *= -1;
            SetContentAnchoredPosition(m_Content.anchoredPosition + d * scrollSensitivity);
        }
        public virtual void OnBeginDrag(PointerEventData e)
        {
            if (e.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_DragStartPointer = e.position; m_DragStartContent = m_Content.anchoredPosition; m_Dragging = true; velocity = Vector2.zero;
        }
        public virtual void OnEndDrag(PointerEventData e) { if (e.button == PointerEventData.InputButton.Left) m_Dragging = false; }
        /// <summary>
        /// The content follows the raw screen-space pointer offset, with no elasticity, clamping or
        /// velocity taken from the drag. Inertia in LateUpdate therefore runs only on a velocity
        /// set from outside, unlike Unity, which records drag velocity.
        /// </summary>
        public virtual void OnDrag(PointerEventData e)
        {
            if (m_Dragging && e.button == PointerEventData.InputButton.Left && IsActive() && m_Content != null)
                SetContentAnchoredPosition(m_DragStartContent + (e.position - m_DragStartPointer));
        }
        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            if (!m_Dragging && velocity != Vector2.zero)
            {
                var vel = velocity * Mathf.Pow(0.135f, Time.unscaledDeltaTime);
                if (vel.sqrMagnitude < 1) vel = Vector2.zero;
                velocity = vel;
                SetContentAnchoredPosition(m_Content.anchoredPosition + vel * Time.unscaledDeltaTime);
            }
            var now = (Vector2)m_Content.localPosition;
            if (m_HasPrev && now != m_PrevPosition) m_OnValueChanged.Invoke(normalizedPosition);
            m_HasPrev = true; m_PrevPosition = now;
        }
    }

    /// <summary>
    /// No clipping is done: children outside the mask stay as they are.
    /// </summary>
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
        public Graphic graphic => GetComponent<Graphic>();
    }

    /// <summary>
    /// These values are only stored. This stub never sets the canvas's scaleFactor, unlike Unity's
    /// CanvasScaler, which does.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100;
        public float dynamicPixelsPerUnit { get; set; } = 1;
        public float defaultSpriteDPI { get; set; } = 96;
    }
}
