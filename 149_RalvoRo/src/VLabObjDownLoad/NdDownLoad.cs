/*
 * Runs byte downloads through Unity's WWW on a coroutine hosted by a persistent MonoBehaviour.
 * Awake stores the instance in a static field and keeps its GameObject across scene loads. The
 * static DoDownLoadFile entry point forwards to that instance and silently does nothing while no
 * such object exists.
 */
using UnityEngine;
using System.Collections;

namespace VLabObjDownLoad {
    public class NdDownLoad : MonoBehaviour {
        public static NdDownLoad _instance;
        private WWW m_www;

        public WWW www {
            get { return m_www; }
        }

        public delegate void DownLoadBytesHook(WWW www);

        public delegate void DownLoadFailHook(string err);

        public delegate void DownLoadObjHook(Object obj);

        void Awake() {
            DontDestroyOnLoad(this.gameObject); //被标记的GameObject在场景切换中不会被销毁
            _instance = this;
        }

        void OnDestroy() {
            _instance = null;
        }

        public static void DoDownLoadFile(string UrlPath, DownLoadBytesHook FuncSucc, DownLoadFailHook FuncFail) {
            if (_instance == null) {
                return;
            }

            _instance.DownLoadbytes(UrlPath, FuncSucc, FuncFail);
        }

        void DownLoadbytes(string UrlPath, DownLoadBytesHook FuncSucc, DownLoadFailHook FuncFail) {
            StartCoroutine(WWWDownLoadbytes(UrlPath, FuncSucc, FuncFail));
        }

        IEnumerator WWWDownLoadbytes(string UrlPath, DownLoadBytesHook FuncSucc, DownLoadFailHook FuncFail) {
            WWW request = new WWW(UrlPath);
            // Only the most recent request is exposed through www; a later download replaces it
            // even while an earlier one is still running.
            m_www = request;
            yield return request;

            if (!string.IsNullOrEmpty(request.error)) {
                if (FuncFail != null) {
                    FuncFail(request.error);
                }
            }
            else if (request.bytes.Length > 0) {
                if (FuncSucc != null) {
                    FuncSucc(request);
                }
            }
        }
    }
}
