// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: the trigger components of
// UniRx.Triggers that turn an object's pointer events (and its destruction) into observables.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>Disposes what is handed to it when its object is destroyed.</summary>
    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        /// <summary>
        /// Subscriptions waiting for the object's destruction; after it, additions are disposed at
        /// once instead.
        /// </summary>
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private bool _destroyed;

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (_destroyed) disposable.Dispose();
            else _disposables.Add(disposable);
        }

        private void OnDestroy()
        {
            _destroyed = true;
            // _destroyed is set first and the list copied, so a disposal that hands back another
            // disposable has it disposed at once rather than added to the list being walked.
            foreach (var d in _disposables.ToArray()) d.Dispose();
            _disposables.Clear();
        }
    }

    [DisallowMultipleComponent]
    public class ObservablePointerClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Each click the event system reports goes to the observers subscribed at that moment; the
        /// subject is never completed.
        /// </summary>
        private readonly Subject<PointerEventData> _onPointerClick = new Subject<PointerEventData>();

        /// <summary>
        /// Implemented explicitly, so the event system reaches it through the interface and other
        /// code only through the observable.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { _onPointerClick.OnNext(eventData); }

        public IObservable<PointerEventData> OnPointerClickAsObservable() { return _onPointerClick; }
    }

    [DisallowMultipleComponent]
    public class ObservablePointerEnterTrigger : MonoBehaviour, IPointerEnterHandler
    {
        /// <summary>
        /// Same pattern as the click trigger, for the pointer entering the object.
        /// </summary>
        private readonly Subject<PointerEventData> _onPointerEnter = new Subject<PointerEventData>();

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) { _onPointerEnter.OnNext(eventData); }

        public IObservable<PointerEventData> OnPointerEnterAsObservable() { return _onPointerEnter; }
    }

    [DisallowMultipleComponent]
    public class ObservablePointerExitTrigger : MonoBehaviour, IPointerExitHandler
    {
        /// <summary>
        /// Same pattern as the click trigger, for the pointer leaving the object.
        /// </summary>
        private readonly Subject<PointerEventData> _onPointerExit = new Subject<PointerEventData>();

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) { _onPointerExit.OnNext(eventData); }

        public IObservable<PointerEventData> OnPointerExitAsObservable() { return _onPointerExit; }
    }
}
