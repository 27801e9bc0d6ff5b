// Stand-in for the Retrofit-for-Unity library (partial local copy in this folder), written from its callers in the tree:
// RestAdapter, the behaviour a REST service derives from. Awake asks the service for its base URL and API interface
// (SetRestAPI), its HTTP engine (SetHttpImpl) and its interceptor (SetIntercepter). A service method that implements an
// interface method calls SendRequest with its arguments in the interface's order: the adapter finds that interface
// method (the caller's name), binds the arguments through its attributes (RestMethodInfo), lets the interceptor see the
// built request (to sign it), and sends it. A method returning IObservable<T> gets a cold observable (each Subscribe
// sends the request; the body converted to T, or the raw text for string, then completion, or OnError); a void method
// whose first parameter is a Callback<T> gets its successCB or errorCB called from a coroutine of the service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Retrofit.Converter;
using Retrofit.HttpImpl;
using UniRx;
using UnityEngine;

namespace Retrofit
{
    public abstract class RestAdapter : MonoBehaviour
    {
        protected string baseUrl;
        protected Type iRestInterface;
        protected HttpImplement httpImpl;
        protected RequestInterceptor interceptor;
        /// <summary>Reads answers and writes Body arguments.</summary>
        protected Converter.Converter convert = new DefalutConvert();

        protected virtual void Awake()
        {
            SetRestAPI();
            httpImpl = SetHttpImpl();
            interceptor = SetIntercepter();
        }

        /// <summary>Sets baseUrl and iRestInterface.</summary>
        protected abstract void SetRestAPI();

        protected abstract HttpImplement SetHttpImpl();

        protected abstract RequestInterceptor SetIntercepter();

        /// <summary>The request of the calling interface method as an observable of T.</summary>
        protected UniRx.IObservable<T> SendRequest<T>(params object[] args)
        {
            return SendObservable<T>(CallingApiMethod(), args ?? new object[] { null });
        }

        /// <summary>
        /// The request of the calling interface method: an IObservable of its result type, or, for a method taking a
        /// Callback first, null (the callback is called when the answer comes).
        /// </summary>
        protected object SendRequest(params object[] args)
        {
            MethodInfo api = CallingApiMethod();
            args = args ?? new object[] { null };
            Type result = api.ReturnType;
            if (result.IsGenericType && result.GetGenericTypeDefinition() == typeof(UniRx.IObservable<>))
                return Invoke("SendObservable", result.GetGenericArguments()[0], api, args);
            Type callback = args.Length > 0 && args[0] != null ? args[0].GetType() : null;
            if (callback != null && callback.IsGenericType && callback.GetGenericTypeDefinition() == typeof(Callback<>))
                return Invoke("SendCallback", callback.GetGenericArguments()[0], api, args);
            throw new NotSupportedException(api.Name + " neither returns an IObservable nor takes a Callback first");
        }

        private object Invoke(string name, Type resultType, MethodInfo api, object[] args)
        {
            var method = typeof(RestAdapter).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(resultType);
            try { return method.Invoke(this, new object[] { api, args }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private UniRx.IObservable<T> SendObservable<T>(MethodInfo api, object[] args)
        {
            var engine = httpImpl as RxHttpImplement;
            if (engine == null) throw new NotSupportedException(GetType().Name + ": its HTTP engine cannot answer with observables");
            var converter = convert;
            var info = new RestMethodInfo(api, args, converter);
            string url = Url(info.Path);
            var intercept = interceptor;
            return Observable.Create<T>(observer =>
            {
                object request = engine.RxBuildRequest(observer, converter, info, url);
                if (intercept != null) intercept.Intercept(request);
                engine.RxSendRequest(observer, converter, request);
                return Disposable.Create(() => engine.Cancel(request));
            });
        }

        private object SendCallback<T>(MethodInfo api, object[] args)
        {
            var callback = (Callback<T>)args[0];
            var info = new RestMethodInfo(api, args, convert);
            object request = httpImpl.BuildRequest(info, Url(info.Path));
            if (interceptor != null) interceptor.Intercept(request);
            StartCoroutine(Call(callback, request));
            return null;
        }

        private IEnumerator Call<T>(Callback<T> callback, object request)
        {
            yield return httpImpl.SendRequest(this, request);
            string error;
            if (httpImpl.IsRequestError(request, out error))
            {
                if (callback.errorCB != null) callback.errorCB(error);
                yield break;
            }
            string text = httpImpl.GetSuccessResponse(request);
            T value;
            try
            {
                value = typeof(T) == typeof(string) ? (T)(object)text : convert.FromBody<T>(text);
            }
            catch (ConversionException e)
            {
                if (callback.errorCB != null) callback.errorCB(e.Message);
                yield break;
            }
            if (callback.successCB != null) callback.successCB(value);
        }

        private string Url(string path)
        {
            return (baseUrl ?? "").TrimEnd('/') + (path.StartsWith("/") ? path : "/" + path);
        }

        /// <summary>The interface method implemented by the nearest caller that is a method of this service.</summary>
        private MethodInfo CallingApiMethod()
        {
            if (iRestInterface == null) throw new InvalidOperationException(GetType().Name + " has no API interface yet (its Awake has not run)");
            var apiMethods = new[] { iRestInterface }.Concat(iRestInterface.GetInterfaces()).SelectMany(i => i.GetMethods()).ToList();
            foreach (var frame in new StackTrace(1, false).GetFrames() ?? new StackFrame[0])
            {
                var caller = frame.GetMethod() as MethodInfo;
                if (caller == null || caller.DeclaringType == null || caller.DeclaringType == typeof(RestAdapter)
                    || !caller.DeclaringType.IsAssignableFrom(GetType())) continue;
                string name = caller.Name.Substring(caller.Name.LastIndexOf('.') + 1);
                var candidates = apiMethods.Where(m => m.Name == name).ToList();
                if (candidates.Count > 1)
                {
                    var types = caller.GetParameters().Select(p => p.ParameterType).ToList();
                    candidates = candidates.Where(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(types)).ToList();
                }
                if (candidates.Count > 0) return candidates[0];
            }
            throw new InvalidOperationException("SendRequest was not called from a method of " + iRestInterface.Name + " in " + GetType().Name);
        }
    }
}
