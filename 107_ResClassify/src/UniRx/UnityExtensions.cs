// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: UnityEvent.AsObservable,
// AddTo (a subscription ends with the component's object), ObserveEveryValueChanged and ObservableWWW.
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return Observable.Create<Unit>(o =>
            {
                // Each subscription adds its own listener, and the same delegate instance is kept
                // so RemoveListener can find it on disposal.
                UnityAction call = () => o.OnNext(Unit.Default);
                unityEvent.AddListener(call);
                return Disposable.Create(() => unityEvent.RemoveListener(call));
            });
        }

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
        {
            return Observable.Create<T>(o =>
            {
                // The method group becomes one delegate that is kept, because removal needs that
                // same instance.
                UnityAction<T> call = o.OnNext;
                unityEvent.AddListener(call);
                return Disposable.Create(() => unityEvent.RemoveListener(call));
            });
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the component's object is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            // Unity's overloaded == makes a destroyed component count as null here too, so the
            // subscription ends immediately.
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var go = gameObjectComponent.gameObject;
            // One trigger per object is reused for every subscription tied to it.
            var trigger = go.GetComponent<ObservableDestroyTrigger>() ?? go.AddComponent<ObservableDestroyTrigger>();
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }
    }

    public static class ObserveExtensions
    {
        /// <summary>
        /// The property's value now, then each change, checked once a frame; ends when the source (an engine object)
        /// is destroyed.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector,
            FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where TSource : class
        {
            return Observable.FromFrames<TProperty>(o => Watch(source, propertySelector, frameCountType, o));
        }

        private static IEnumerator Watch<TSource, TProperty>(TSource source, Func<TSource, TProperty> selector, FrameCountType type, IObserver<TProperty> o)
            where TSource : class
        {
            var comparer = EqualityComparer<TProperty>.Default;
            // Non-null only for engine objects; used by the destroyed check below.
            var engineObject = source as UnityEngine.Object;
            // The first value is sent before any wait, so a subscriber gets it at once.
            TProperty last = selector(source);
            o.OnNext(last);
            while (true)
            {
                yield return Observable.Wait(type);
                // source == null on a generic class compares references and catches only a real
                // null. A destroyed engine object is still a live reference, so the second test
                // catches it, where Unity's overloaded == reports it as null.
                if (source == null || (engineObject is object && engineObject == null))
                {
                    o.OnCompleted();
                    yield break;
                }
                var current = selector(source);
                // Unchanged values are skipped by EqualityComparer<TProperty>.Default: a value
                // going 3, 3, 5 sends 3 once and then 5.
                if (comparer.Equals(last, current)) continue;
                last = current;
                o.OnNext(current);
            }
        }
    }

    public static class ObservableWWW
    {
        /// <summary>The body of a GET of url (WWW), or an error with WWW's message.</summary>
        public static IObservable<byte[]> GetAndGetBytes(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Observable.FromFrames<byte[]>(o => Fetch(url, headers, progress, o));
        }

        private static IEnumerator Fetch(string url, Dictionary<string, string> headers, IProgress<float> progress, IObserver<byte[]> o)
        {
            // Custom headers need the three-argument constructor, with null as the body.
            var www = headers == null ? new WWW(url) : new WWW(url, null, headers);
            while (!www.isDone)
            {
                // Progress is reported once a frame while loading; this loop never reports the
                // final value.
                if (progress != null) progress.Report(www.progress);
                yield return null;
            }
            // A non-empty error string means failure; the url is appended to the message to tell
            // requests apart.
            if (!string.IsNullOrEmpty(www.error))
            {
                o.OnError(new Exception(www.error + " url:" + url));
                yield break;
            }
            // On success the whole body arrives as one value, followed by completion.
            o.OnNext(www.bytes);
            o.OnCompleted();
        }
    }
}
