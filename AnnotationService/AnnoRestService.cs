// AnnotationService: the annotation service's REST calls (Retrofit over UnityWebRequest), under <host>/anno/api/v1.0/.
using System;
using Retrofit;
using Retrofit.HttpImpl;
using Retrofit.Methods;
using Retrofit.Parameters;

namespace AnnotationService.AnnotationService
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)

    /// <summary>
    /// Each method's attribute gives the HTTP verb and the path that is appended to the base URL;
    /// the [Body] argument is the request body, and the reply comes back as a UniRx observable of
    /// the wrapped entry.
    /// </summary>
    public interface IAnnoRestService<T>
    {
        /// <summary>Every annotation of a relation (an e-book's guid) not deleted.</summary>
        [Post("/anno/api/v1.0/annos/actions/query")]
        IObservable<BaseEntry<ListEntry<Anno<T>>>> GetByRelationId([Body] IdEntry relationId);

        [Post("/anno/api/v1.0/annos")]
        IObservable<BaseEntry<Anno<T>>> Add([Body] Anno<T> anno);

        [Put("/anno/api/v1.0/annos")]
        IObservable<BaseEntry<Anno<T>>> Update([Body] Anno<T> anno);

        [Post("/anno/api/v1.0/annos/actions/delete")]
        IObservable<BaseEntry<Anno<T>>> DeleteByAnnoId([Body] IdEntry annoId);
    }

    public class AnnoRestService<T> : RestAdapter, IAnnoRestService<T>, RequestInterceptor
    {
        protected override void SetRestAPI()
        {
            // A null host becomes empty. Trailing slashes are trimmed so that the routes, which
            // begin with '/', join with a single slash.
            baseUrl = (AnnoService<T>.Host ?? "").TrimEnd('/');
            iRestInterface = typeof(IAnnoRestService<T>);
        }

        protected override HttpImplement SetHttpImpl() { return new UnityWebRequestImpl(); }

        protected override RequestInterceptor SetIntercepter() { return this; }

        /// <summary>
        /// Runs on every request and sets a JSON content type; the cast only works when the request
        /// is a UnityWebRequest.
        /// </summary>
        public void Intercept(object request)
        {
            ((UnityEngine.Networking.UnityWebRequest)request).SetRequestHeader("Content-Type", "application/json");
        }

        public IObservable<BaseEntry<ListEntry<Anno<T>>>> GetByRelationId([Body] IdEntry relationId)
        {
            // The verb and path for each call are those on the matching IAnnoRestService method;
            // only the body is passed here.
            return SendRequest<BaseEntry<ListEntry<Anno<T>>>>(relationId);
        }

        public IObservable<BaseEntry<Anno<T>>> Add([Body] Anno<T> anno)
        {
            return SendRequest<BaseEntry<Anno<T>>>(anno);
        }

        public IObservable<BaseEntry<Anno<T>>> Update([Body] Anno<T> anno)
        {
            return SendRequest<BaseEntry<Anno<T>>>(anno);
        }

        public IObservable<BaseEntry<Anno<T>>> DeleteByAnnoId([Body] IdEntry annoId)
        {
            return SendRequest<BaseEntry<Anno<T>>>(annoId);
        }
    }
}
