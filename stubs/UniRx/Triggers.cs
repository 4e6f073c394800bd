// Stand-in for UniRx.Triggers and UniRx's UnityEvent / UnityEngine.UI bridges: trigger components push their Unity messages into Subjects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UniRx.Triggers
{
    // Each trigger completes its streams when its GameObject is destroyed.
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected void OnDestroy() => RaiseOnCompletedOnDestroy();
        protected abstract void RaiseOnCompletedOnDestroy();
        internal static IObservable<T> Get<T>(ref Subject<T> s) => s ??= new Subject<T>();
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        Subject<Unit> update;
        void Update() => update?.OnNext(Unit.Default);
        public IObservable<Unit> UpdateAsObservable() => Get(ref update);
        protected override void RaiseOnCompletedOnDestroy() => update?.OnCompleted();
    }

    /// <summary>
    /// Only OnDisable is forwarded; UniRx's trigger also has OnEnableAsObservable.
    /// </summary>
    public class ObservableEnableTrigger : ObservableTriggerBase
    {
        Subject<Unit> onDisable;
        void OnDisable() => onDisable?.OnNext(Unit.Default);
        public IObservable<Unit> OnDisableAsObservable() => Get(ref onDisable);
        protected override void RaiseOnCompletedOnDestroy() => onDisable?.OnCompleted();
    }

    public class ObservableSelectTrigger : ObservableTriggerBase, ISelectHandler
    {
        Subject<BaseEventData> onSelect;
        void ISelectHandler.OnSelect(BaseEventData eventData) => onSelect?.OnNext(eventData);
        public IObservable<BaseEventData> OnSelectAsObservable() => Get(ref onSelect);
        protected override void RaiseOnCompletedOnDestroy() => onSelect?.OnCompleted();
    }

    public class ObservableDeselectTrigger : ObservableTriggerBase, IDeselectHandler
    {
        Subject<BaseEventData> onDeselect;
        void IDeselectHandler.OnDeselect(BaseEventData eventData) => onDeselect?.OnNext(eventData);
        public IObservable<BaseEventData> OnDeselectAsObservable() => Get(ref onDeselect);
        protected override void RaiseOnCompletedOnDestroy() => onDeselect?.OnCompleted();
    }

    public class ObservablePointerDownTrigger : ObservableTriggerBase, IPointerDownHandler
    {
        Subject<PointerEventData> onPointerDown;
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => onPointerDown?.OnNext(eventData);
        public IObservable<PointerEventData> OnPointerDownAsObservable() => Get(ref onPointerDown);
        protected override void RaiseOnCompletedOnDestroy() => onPointerDown?.OnCompleted();
    }

    public class ObservablePointerEnterTrigger : ObservableTriggerBase, IPointerEnterHandler
    {
        Subject<PointerEventData> onPointerEnter;
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) => onPointerEnter?.OnNext(eventData);
        public IObservable<PointerEventData> OnPointerEnterAsObservable() => Get(ref onPointerEnter);
        protected override void RaiseOnCompletedOnDestroy() => onPointerEnter?.OnCompleted();
    }

    public class ObservablePointerExitTrigger : ObservableTriggerBase, IPointerExitHandler
    {
        Subject<PointerEventData> onPointerExit;
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) => onPointerExit?.OnNext(eventData);
        public IObservable<PointerEventData> OnPointerExitAsObservable() => Get(ref onPointerExit);
        protected override void RaiseOnCompletedOnDestroy() => onPointerExit?.OnCompleted();
    }

    // Raises OnDestroy once, disposing what was added to it (AddTo).
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        bool calledDestroy, awake, watched; Subject<Unit> onDestroy; CompositeDisposable disposables;
        void Awake() => awake = true;
        // A component that never woke (its object never active) gets no OnDestroy: watch for its destruction instead.
        void Watch()
        {
            if (awake || watched) return;
            watched = true;
            FrameLoop.Add(() => { if (calledDestroy || awake) return false; if (this == null) { OnDestroy(); return false; } return true; });
        }
        void OnDestroy()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            disposables?.Dispose();
            onDestroy?.OnNext(Unit.Default);
            onDestroy?.OnCompleted();
        }
        public IObservable<Unit> OnDestroyAsObservable() { Watch(); return calledDestroy ? Observable.Return(Unit.Default) : ObservableTriggerBase.Get(ref onDestroy); }
        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            Watch();
            if (calledDestroy) disposable.Dispose();
            else (disposables ??= new CompositeDisposable()).Add(disposable);
        }
    }

    // Added to an Animator's controller as a behaviour; raises state exits.
    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        public class OnStateInfo
        {
            public Animator Animator { get; private set; }
            public AnimatorStateInfo StateInfo { get; private set; }
            public int LayerIndex { get; private set; }
            public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { Animator = animator; StateInfo = stateInfo; LayerIndex = layerIndex; }
        }
        /// <summary>
        /// Only state exits are forwarded; UniRx's trigger also streams state enter, update, move
        /// and IK.
        /// </summary>
        Subject<OnStateInfo> onStateExit;
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => onStateExit?.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));
        public IObservable<OnStateInfo> OnStateExitAsObservable() => ObservableTriggerBase.Get(ref onStateExit);
    }

    public static class ObservableTriggerExtensions
    {
        static T Trigger<T>(Component c) where T : Component
        {
            if (c == null) return null;
            var t = c.gameObject.GetComponent<T>();
            return t != null ? t : c.gameObject.AddComponent<T>();
        }
        static IObservable<X> Of<T, X>(Component c, Func<T, IObservable<X>> f) where T : Component
        {
            var t = Trigger<T>(c);
            return (object)t == null ? Observable.Empty<X>() : f(t);
        }

        public static IObservable<Unit> UpdateAsObservable(this Component component) => Of<ObservableUpdateTrigger, Unit>(component, t => t.UpdateAsObservable());
        public static IObservable<Unit> OnDisableAsObservable(this Component component) => Of<ObservableEnableTrigger, Unit>(component, t => t.OnDisableAsObservable());
        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            var t = Trigger<ObservableDestroyTrigger>(component);
            return (object)t == null ? Observable.Return(Unit.Default) : t.OnDestroyAsObservable();
        }
        public static IObservable<BaseEventData> OnSelectAsObservable(this UIBehaviour component) => Of<ObservableSelectTrigger, BaseEventData>(component, t => t.OnSelectAsObservable());
        public static IObservable<BaseEventData> OnDeselectAsObservable(this UIBehaviour component) => Of<ObservableDeselectTrigger, BaseEventData>(component, t => t.OnDeselectAsObservable());
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this UIBehaviour component) => Of<ObservablePointerDownTrigger, PointerEventData>(component, t => t.OnPointerDownAsObservable());
        public static IObservable<PointerEventData> OnPointerEnterAsObservable(this UIBehaviour component) => Of<ObservablePointerEnterTrigger, PointerEventData>(component, t => t.OnPointerEnterAsObservable());
        public static IObservable<PointerEventData> OnPointerExitAsObservable(this UIBehaviour component) => Of<ObservablePointerExitTrigger, PointerEventData>(component, t => t.OnPointerExitAsObservable());
    }
}

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) => Observable.Create<Unit>(o =>
        {
            UnityAction a = () => o.OnNext(Unit.Default);
            unityEvent.AddListener(a);
            return new ActionDisposable(() => unityEvent.RemoveListener(a));
        });
        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent) => Observable.Create<T>(o =>
        {
            UnityAction<T> a = o.OnNext;
            unityEvent.AddListener(a);
            return new ActionDisposable(() => unityEvent.RemoveListener(a));
        });
    }

    // Value streams publish the current value first, as UniRx does.
    public static class UnityUIComponentExtensions
    {
        static IObservable<T> CurrentThen<T>(Func<T> current, UnityEvent<T> changed) => Observable.Create<T>(o =>
        {
            o.OnNext(current());
            return changed.AsObservable().Subscribe(o);
        });
        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => CurrentThen(() => toggle.isOn, toggle.onValueChanged);
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) => CurrentThen(() => slider.value, slider.onValueChanged);
    }
}
