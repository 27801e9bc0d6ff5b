// AnnotationService: AnnoService<T> joins the local cache (Db) and the annotation service (RestService) for one kind of
// annotation data T. The service's address comes from StreamingAssets/AnnotationService/AnnoService.json ({"host": ...,
// "user_id": ..., "user_name": ...}) unless set first; the user is the one set, else the signed-in user of the
// application's context, else the config's.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace AnnotationService.AnnotationService
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)

    public class AnnoService<T>
    {
        public static readonly AnnoService<T> Instance = new AnnoService<T>();

        /// <summary>The service's base address (scheme, host and port); read from the config by Init when unset.</summary>
        public static string Host { get; set; }
        public static string UserId { get; set; }
        public static string UserName { get; set; }
        private static string s_ConfigUserId, s_ConfigUserName;

        /// <summary>The cache file: PersistentData/AnnotationService/anno.db unless set before Init.</summary>
        public static string DbFile { get; set; }

        public static AnnoDb Db { get; private set; }
        public static IAnnoRestService<T> RestService { get; private set; }

        private GameObject _owner;

        /// <summary>Opens the cache and creates the REST client (once; again after Close).</summary>
        public void Init()
        {
            if (Db != null) return;
            string config = Path.Combine(Application.streamingAssetsPath, "AnnotationService/AnnoService.json");
            if (File.Exists(config))
            {
                var json = JObject.Parse(File.ReadAllText(config));
                Host = Host ?? (string)json["host"];
                s_ConfigUserId = (string)json["user_id"];
                s_ConfigUserName = (string)json["user_name"];
            }
            Db = new AnnoDb(DbFile ?? Path.Combine(Application.persistentDataPath, "AnnotationService/anno.db"));
            _owner = new GameObject("AnnoService");
            UnityEngine.Object.DontDestroyOnLoad(_owner);
            RestService = _owner.AddComponent<AnnoRestService<T>>();
        }

        /// <summary>Closes the cache and removes the REST client.</summary>
        public void Close()
        {
            if (Db == null) return;
            Db.Dispose();
            Db = null;
            RestService = null;
            UnityEngine.Object.Destroy(_owner);
        }

        public static string GetUserId() { return UserId ?? SignedIn("UserInfo.UserId") ?? s_ConfigUserId; }

        public static string GetUserName() { return UserName ?? SignedIn("UserInfo.UserName") ?? s_ConfigUserName; }

        /// <summary>The signed-in user's value of key in the application's context (the sign-in writes it there).</summary>
        private static string SignedIn(string key)
        {
            var bundle = Context.ApplicationContext.Instance.GetBundle();
            return bundle == null ? null : bundle.GetValue<string>(key);
        }

        /// <summary>Ends the request's stream when the service's object goes (answers come on the frame loop).</summary>
        public static IObservable<R> BindLifeCycle<R>(IObservable<R> observable)
        {
            var owner = Instance._owner;
            return Observable.Create<R>(observer =>
            {
                if (owner == null) { observer.OnError(new InvalidOperationException("AnnoService is not initialised")); return Disposable.Empty; }
                return observable.Subscribe(observer);
            });
        }
    }
}
