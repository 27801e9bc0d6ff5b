/*
 * Holds login settings and session values, and turns the selected env into the host, path, scheme
 * and app-id strings that the request classes use. Each switch on env has no default branch, so a
 * value outside the listed cases yields an empty string. GetAuthorization signs with macKey and
 * accessToken, so SetLoginData must have supplied them before any signed request is built. The
 * path builders insert appid, userId and app_pushtype straight from the fields.
 */
using UnityEngine;
using System;
using BestHTTP;
using PriviZo.Network;
using PriviZo.Network.Login;
using System.Text;
namespace AIWebComponent
{
    /// <summary>
    /// 服务器参数，会产生相应的服务器链接.
    /// </summary>
    public class AIWebParam
    {
        #region 登录需要的参数
        /// <summary>
        /// username.
        /// </summary>
        public string userName = "demo.user@mail.example";
        /// <summary>
        /// password;
        /// </summary>
        public string password = "YOUR_PASSWORD";
        /// <summary>
        /// app id
        /// </summary>
        public string appid = "";
        /// <summary>
        /// 登录环境.
        /// </summary>
        public Env env = Env.prod; 
        /// <summary>
        /// 服务器
        /// </summary>
        public LoginModule.UCHostEnvironment loginEnv = LoginModule.UCHostEnvironment.PROD;
        /// <summary>
        /// 会议系统的APP
        /// </summary>
        public string app_pushtype = "1";
        #endregion

        #region 用户获取到的参数.
        /// <summary>
        /// 用户ID;
        /// </summary>
        public string userId = "100001";
        /// <summary>
        /// access token
        /// </summary>
        public string accessToken = string.Empty;
        /// <summary>
        /// mac key
        /// </summary>
        public string macKey = string.Empty;
        public string organization;
        #endregion

        /// <summary>
        /// 设置登录信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="acc"></param>
        /// <param name="mack"></param>
        public void SetLoginData(string userid, string acc, string mack)
        {
            // All three values are replaced together. NeedLogin and GetAuthorization read
            // accessToken and macKey, while GetCorpusUrl and GetChatUrl read userId.
            userId = userid;
            accessToken = acc;
            macKey = mack;
        }
        /// <summary>
        /// 是否需要登录
        /// </summary>
        /// <returns></returns>
        public bool NeedLogin()
        {
            bool rc = false;
            // A login is needed when either the token or the MAC key is null or empty; userId is
            // not checked.
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(macKey))
            {
                rc = true;
            }
            return rc;
        }

        #region Corpus & HotFix
        /// <summary>
        /// 获取ChatServer的地址.
        /// </summary>
        /// <returns></returns>
        public string GetCorpusHost()
        {
            string host = "";
            // Each environment has its own control host; an unlisted env returns "".
            switch (env)
            {
                case Env.dev:
                    host = "control.dev.example";            
                    break;
                case Env.debug:
                    host = "control.debug.example";            
                    break;
                case Env.preProd:
                    host = "control.beta.example";
                    break;
                case Env.prod:
                    host = "control.prod.example";            
                    break;
            }
            return host;
        }
        /// <summary>
        /// 获取ChatServer的路径.
        /// </summary>
        /// <returns></returns>
        public string GetCorpusUrl()
        {
            // With appid "a1" and userId "100001" this gives /v0.2.1/app/a1/user/100001/chat.
            // AIWebRequest takes this route only when appid is non-empty.
            return string.Format("/v0.2.1/app/{0}/user/{1}/chat", appid, userId);
        }
        #endregion
        /// <summary>
        /// 获取意图服务器地址
        /// </summary>
        /// <returns></returns>
        public string GetIntentHost()
        {
            string host = "";
            // The intent host follows env one-to-one, like the corpus host.
            switch (env)
            {
                case Env.dev:
                    host = "command.dev.example";
                    break;
                case Env.debug:
                    host = "command.debug.example";
                    break;
                case Env.preProd:
                    host = "command.beta.example";
                    break;
                case Env.prod:
                    host = "command.prod.example";
                    break;
            }
            return host;
        }

        /// <summary>
        /// 获取意图服务器路径
        /// </summary>
        /// <returns></returns>
        public string GetIntentUrl()
        {
            // The path is the same in every environment; only the host changes.
            return "/v0.2/c/products/skills/events/actions";
        }


        #region  Chat
        /// <summary>
        /// 获取Chat的服务器地址.
        /// </summary>
        /// <returns></returns>
        public string GetChatHost()
        {
            string host = "";
            // dev, debug and preProd all share the beta control host, and only prod differs.
            switch (env)
            {
                case Env.dev:
                case Env.debug:
                case Env.preProd:
                    host = "control.beta.example";
                    break;
                case Env.prod:
                    host = "control.prod.example";
                    break;
            }
            return host;
        }
        /// <summary>
        /// 获取技能服务器
        /// </summary>
        /// <returns></returns>
        public string GetSkillHost()
        {
            string host = "";
            // preProd and prod both return the prod skill-admin host.
            switch (env)
            {
                case Env.dev:
                    host = "skill-admin.dev.example";
                    break;
                case Env.debug:
                    host = "skill-admin.debug.example";
                    break;
                case Env.preProd:
                    host = "skill-admin.prod.example";
                    break;
                case Env.prod:
                    host = "skill-admin.prod.example";
                    break;
            }
            return host;
        }
        /// <summary>
        /// 获取chat的地址.
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public string GetChatUrl(string question)
        {
            // The question is URL encoded before it is inserted into the query string.
            return string.Format("/newchat?question={0}&customerId={1}", Uri.EscapeDataString(question ?? string.Empty), userId);
        }
        #endregion
        /// <summary>
        /// 获取认证头.
        /// </summary>
        /// <param name="method"></param>
        /// <param name="url"></param>
        /// <param name="host"></param>
        /// <returns></returns>
        public string GetAuthorization(HTTPMethods method, string url, string host)
        {
            // A new nonce is drawn on every call, so each request gets its own header even for the
            // same method, url and host.
            string nonce = MathMethods.GetNonce();
            // HTTPMethods.Post becomes "POST", the form that enters the MAC.
            string methodUpperCase = method.ToString().ToUpper();

            // The MAC covers the nonce, method, url and host. The header only matches a request
            // sent with exactly those values.
            string mac = MathMethods.Hmac(macKey, nonce, methodUpperCase, url, host);
            string auth = MathMethods.Authorization(accessToken, nonce, mac);
            return auth;
        }
        /// <summary>
        /// 创建会议系统HOST.
        /// </summary>
        /// <returns></returns>
        public string GetConferenceHost()
        {
            string host = "";
            // The conference host is used both for registration and polling and for pushing
            // messages.
            switch (env)
            {
                case Env.dev:
                    host = "workshop.dev.example";
                    break;
                case Env.debug:
                    host = "workshop.debug.example";
                    break;
                case Env.preProd:
                    host = "workshop.beta.example";
                    break;
                case Env.prod:
                    host = "workshop.prod.example";
                    break;
            }
            return host;
        }

        /// <summary>
        /// 创建会议系统Register URL.
        /// </summary>
        /// <returns></returns>
        public string GetConferenceRegisterIDUrl()
        {
            // With the default app_pushtype of "1" this gives
            // /v0.1/c/push_events/register_id/1/create.
            return string.Format("/v0.1/c/push_events/register_id/{0}/create", app_pushtype);
        }

        /// <summary>
        /// 获取Event URL.
        /// </summary>
        /// <param name="registerID"></param>
        /// <returns></returns>
        public string GetPollingEventUrl(string registerID)
        {
            // registerID is inserted as given, so an empty ID gives /v0.1/visitor/push_events/.
            return string.Format("/v0.1/visitor/push_events/{0}",registerID);
        }
        /// <summary>
        /// 协议类型
        /// </summary>
        /// <returns></returns>
        public string GetConferenceScheme()
        {
            string scheme = "";
            // dev and debug use plain http, preProd and prod use https, and an unlisted env gives
            // "".
            switch (env)
            {
                case Env.dev:
                case Env.debug:
                    scheme = "http://";
                    break;
                case Env.preProd:
                case Env.prod:
                    scheme = "https://";
                    break;
            }
            return scheme;
        }
        /// <summary>
        /// 获取会议系统,Web请求的App ID.
        /// </summary>
        /// <returns></returns>
        public string GetConferenceSDPID()
        {
            // Every env except prod keeps the test app id.
            string sdp_id = "YOUR_CONFERENCE_APP_ID_TEST";
            switch (env)
            {
                case Env.prod:
                    sdp_id = "YOUR_CONFERENCE_APP_ID_PROD";
                    break;

            }
            return sdp_id;
        }
        /// <summary>
        /// 获取日志信息的HOST
        /// </summary>
        /// <returns></returns>
        public string GetFeedbackHost()
        {
            string host = "";
            // dev uses a separately named QA feedback host; the other environments follow the
            // usual pattern.
            switch (env)
            {
                case Env.dev:
                    host = "feedback-qa.dev.example";
                    break;
                case Env.debug:
                    host = "feedback.debug.example";
                    break;
                case Env.preProd:
                    host = "feedback.beta.example";
                    break;
                case Env.prod:
                    host = "feedback.prod.example";
                    break;
            }
            return host;
        }
        /// <summary>
        /// 发送日志信息的协议
        /// </summary>
        /// <returns></returns>
        public string GetFeedbackScheme()
        {
            string scheme = "";
            // Same mapping as the conference scheme: http for dev and debug, https for preProd and
            // prod.
            switch (env)
            {
                case Env.dev:
                case Env.debug:
                    scheme = "http://";
                    break;
                case Env.preProd:
                case Env.prod:
                    scheme = "https://";
                    break;
            }
            return scheme;
        }
        /// <summary>
        /// 请求地址
        /// </summary>
        /// <returns></returns>
        public string GetFeedbackUrl()
        {
            return "/v0.1/c/assistants/labels/feedbacks";
        }
        /// <summary>
        /// json格式.
        /// </summary>
        /// <param name="intent"></param>
        /// <param name="answer"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public string BuildFeedbackMessage(string intent, string answer, string items)
        {
            // The values are appended without escaping. For intent "greet", answer "hi" and items
            // "[]" the result is {"intent": "greet","answer": "hi","items":[]}.
            StringBuilder sb = new StringBuilder("{\"intent\": \"");
            sb.Append(intent);
            sb.Append("\",\"answer\": \"");
            sb.Append(answer);
            sb.Append("\",\"items\":");
            sb.Append(items);
            sb.Append("}");
            return sb.ToString();
        }
        /// <summary>
        /// CORE 推送事假的 URL
        /// </summary>
        /// <returns></returns>
        public string GetPushEventUrl()
        {
            // This path is used for the POST that AIMessageWebConnecter sends to the conference
            // host.
            return "/v0.1/c/push_events";
        }

        /// <summary>
        /// ObjectStore
        /// </summary>
        /// <returns></returns>
        public string GetObjectStoreHost()
        {
            string host = "";
            // Each environment has its own object store host; an unlisted env returns "".
            switch (env)
            {
                case Env.dev:
                    host = "objectstore.dev.example";
                    break;
                case Env.debug:
                    host = "objectstore.debug.example";
                    break;
                case Env.preProd:
                    host = "objectstore.beta.example";
                    break;
                case Env.prod:
                    host = "objectstore.prod.example";
                    break;
            }
            return host;
        }

        /// <summary>
        /// A null or empty strVersion falls back to "v0.1". Arguments are inserted without
        /// escaping, so ("c1","o1","0","20") gives
        /// /v0.1/c/components/c1/objects/o1/datas/keys?$offset=0&amp;$limit=20&amp;$count=true.
        /// </summary>
        public string GetObjectStoreUrl(string strComponentId,string strObjectId,string strOffset,string strLimit,string strVersion = "")
        {
            string strVer = "v0.1";
            if (!string.IsNullOrEmpty(strVersion))
                strVer = strVersion;

            return string.Format("/{0}/c/components/{1}/objects/{2}/datas/keys?$offset={3}&$limit={4}&$count=true",strVer,strComponentId,strObjectId,strOffset,strLimit);
        }
            

        /// <summary>
        /// Returns the prod app id whatever env is, unlike GetConferenceSDPID.
        /// </summary>
        public string GetObjectStoreSDPID()
        {
            string sdp_id = "YOUR_CONFERENCE_APP_ID_PROD";
            return sdp_id;
        }

        /// <summary>
        /// Same http/https split as the other schemes; AIWebRequest uses it for the corpus and
        /// intent requests.
        /// </summary>
        public string GetCommonScheme()
        {
            string scheme = "";
            switch (env)
            {
                case Env.dev:
                case Env.debug:
                    scheme = "http://";
                    break;
                case Env.preProd:
                case Env.prod:
                    scheme = "https://";
                    break;
            }
            return scheme;
        }
    }
}
