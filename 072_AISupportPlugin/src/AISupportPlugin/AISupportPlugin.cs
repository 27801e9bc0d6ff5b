/*
 * Bridges an external voice component to Unity code. AIAssistant is a lazily created scene
 * singleton; it starts VoiceCompModule with credentials that AISetting reads from the application
 * context bundle, then listens for the module's JSON messages. When a message's Header is Message,
 * its Value is deserialized into AIData, and the semantic list (intent plus slots) is raised
 * through AISemanticEvent to listeners added with RegisterMessageListener. Init must run before
 * messages can arrive, and destroying the assistant's GameObject unregisters the handler and quits
 * the voice module. Speak separately turns text into a clip via TTSManager and plays it on a given
 * AudioSource.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Events;
using AISupportPlugin;
using AISupportPlugin.Model;
using Context;
using Common;
using VoiceComponent;
using Text2Audio;

namespace AISupportPlugin
{
    /// <summary>
    /// 语义
    /// </summary>
    public class AISemantic
    {
        /// <summary>
        /// 意图
        /// </summary>
        public string intent { get; set; }

        /// <summary>
        /// 槽值
        /// </summary>
        public List<AISupport.AISlot> slots { get; set; }
    }
}

namespace AISupport
{
    /// <summary>
    /// Member names are sent as text via ToString in GetVoiceSetting, so renaming a member changes
    /// the value passed on.
    /// </summary>
    public enum ApiEnv
    {
        release,
        beta,
        dev,
        debug
    }

    /// <summary>
    /// 配置
    /// </summary>
    public class AISetting 
    {
        private string appId;
        private ApiEnv env;
        public AISetting(string appId,ApiEnv env)
        {
            this.appId = appId;
            this.env = env;
        }

        /// <summary>
        /// Builds the voice component's credentials from the user entries in the application
        /// bundle. It returns null when no bundle exists, and Init passes that null on unchanged.
        /// </summary>
        internal VoiceSetting GetVoiceSetting()
        {
            VoiceSetting setting = new VoiceSetting();
            var bundle = ApplicationContext.Instance.GetBundle();
            if (bundle == null)
                return null;
            setting.accessToken = bundle.GetValue<string>("UserInfo.AccessToken");
            setting.appid = appId;
            setting.loginName = bundle.GetValue<string>("UserInfo.UserName");
            setting.mackey = bundle.GetValue<string>("UserInfo.MacKey");
            DateTime serverTime = bundle.GetValue<DateTime>("UserInfo.ServerTime");
            // The zz specifier gives only the signed offset hours, such as +08, so appending 00
            // yields a +0800 style offset after the milliseconds.
            setting.serverTime = serverTime.ToString("yyyy-MM-ddTHH:mm:ss.fffzz") + "00";
            setting.strEnv = env.ToString();
            // This is the number of milliseconds since system start, as text. TickCount is an int,
            // so it turns negative after about 24.9 days of uptime.
            setting.loginTime = Environment.TickCount.ToString();
            return setting;
        }

    }

    
    public class AIAssistant:MonoBehaviour
    {
        public AudioSource AudioSourceComponent;

        /// <summary>
        /// Guards Init so the voice module is started at most once per assistant instance; it is
        /// set only after the module calls return.
        /// </summary>
        private bool hasInit = false;

        private static AIAssistant mInstance = null; // 定义静态私有变量 
        private static object mLock = new object();

        public static AIAssistant Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // 当Instance为null时 加锁 保证线程安全 
                    lock (mLock)
                    {
                        // An AIAssistant already in the scene is reused before a new GameObject is
                        // created, so a component placed in the scene is picked up instead of
                        // duplicated.
                        mInstance = FindObjectOfType<AIAssistant>();
                        if (mInstance == null)
                        {
                            Debug.Log("Create " + typeof(AIAssistant).Name + " Singleton");
                            mInstance = new GameObject(typeof(AIAssistant).Name).AddComponent<AIAssistant>();
                        }
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="questionAction"> 自然语言理解回调 </param>
        /// <param name="onRecieveMessageAction"> AI回答问题回调 </param>
        public void Init(AISetting setting, Action<string> questionAction, Action<string> onRecieveMessageAction)
        {
            if (hasInit) 
                return;

            // Path to the external executable under StreamingAssets, handed to VoiceCompModule as
            // its first argument.
            string showPath = Path.Combine(Application.streamingAssetsPath, "NatureLanProcess/NatureLanProcess.exe");

            // Because hasInit is set last, a null setting returns early and leaves a later Init
            // call free to try again.
            if(setting == null)
            {
                return;
            }
            VoiceCompModule.Instance.Initialize(showPath, setting.GetVoiceSetting(),questionAction,onRecieveMessageAction,true,IntPtr.Zero);
            // OnGetMessage is the single entry point for all messages from the voice module, and
            // OnDestroy removes it again.
            VoiceCompModule.Instance.RegisterMessageListener(OnGetMessage);
            hasInit = true;

            Debug.LogWarning("AI语音初始化完成");
        }

        /// <summary>
        /// Each message is a JSON object with a Header naming its kind and a Value. Invalid JSON or
        /// an empty Header is dropped silently.
        /// </summary>
        private void OnGetMessage(string msg)
        {
            var obj = new JObject();
            if (JsonHelperUtility.LoadJsonFromString(msg, ref obj))
            {
                string packHeaderStr = JsonHelperUtility.GetJObjStrValByKey(obj, "Header");
                if (!string.IsNullOrEmpty(packHeaderStr))
                {
                    string AIValue = string.Empty;
                    if(packHeaderStr.Equals("Message"))
                    {
                        // For Message packets, Value is an object; it is serialized back to text
                        // so JsonToAiSemantic can deserialize it into AIData.
                        obj = JsonHelperUtility.GetJObjByKey(obj, "Value");
                        AIValue = obj.ToString();
                        if (!string.IsNullOrEmpty(AIValue))
                        {
                            JsonToAiSemantic(AIValue);
                        }
                    }
                    else if (packHeaderStr.Equals("Voice"))
                    {
                        // Voice, Volume and DeviceNum values are read into locals only and raise
                        // no event.
                        AIValue = JsonHelperUtility.GetJObjStrValByKey(obj, "Value");
                    }
                    else if (packHeaderStr.Equals("Volume"))
                    {
                        AIValue = JsonHelperUtility.GetJObjStrValByKey(obj, "Value");
                        float volume;
                        float.TryParse(AIValue, out volume);
                    }
                    else if (packHeaderStr.Equals("DeviceNum"))
                    {
                        AIValue = JsonHelperUtility.GetJObjStrValByKey(obj, "Value");
                    }

                }

            }
        }

        /// <summary>
        /// Only listeners registered on AISemanticEvent see the result, and a payload without a
        /// semantic list raises nothing.
        /// </summary>
        private void JsonToAiSemantic(string jsonStr)
        {
            if (string.IsNullOrEmpty(jsonStr))
                return;

            var obj = JsonConvert.DeserializeObject<AIData>(jsonStr);

            if (obj == null || obj.semantic == null)
                return;

            if(null != AISemanticEvent)
            {
                AISemanticEvent(obj.semantic);
            }

        }

        /// <summary>
        /// 注册数据返回
        /// </summary>
        public void RegisterMessageListener(Action<List<AISemantic>> action)
        {
            // Null handlers are ignored. Adding the same handler twice makes it fire twice, and
            // each RemoveMessageListener call removes one copy.
            if (action == null)
                return;

            this.AISemanticEvent += action;
        }

        /// <summary>
        /// 移除数据返回监听注册
        /// </summary>
        public void RemoveMessageListener(Action<List<AISemantic>> action)
        {
            if (action == null)
                return;

            this.AISemanticEvent -= action;
        }

        /// <summary>
        /// Runs when the assistant's GameObject is destroyed: it detaches the handler first and
        /// then quits the voice module.
        /// </summary>
        private void OnDestroy()
        {
            VoiceCompModule.Instance.UnRegisterMessageListener(OnGetMessage);
            VoiceCompModule.Instance.Quit();
        }

        public void DestroyAI()
        {

        }

        /// <summary>
        /// 语音播报,返回播报时间
        /// </summary>
        public float Speak(AudioSource audioSource, string content, int voiceType,Action<string> speakBegin = null, Action speakFinish = null,Action<string> errorBack = null)
        {
            // lastTime is written only inside the clip callback, so the returned value is the clip
            // length only if that callback runs before GetBaiduTTSAudioClip returns; otherwise 0
            // is returned.
            float lastTime = 0f;
            // A null source or empty text returns 0 without calling speakBegin or requesting
            // audio.
            if (audioSource == null || string.IsNullOrEmpty(content))
            {
                return lastTime;
            }
            // speakBegin fires before the audio is requested, not when playback starts.
            if(speakBegin != null)
                speakBegin(content);
            TTSManager.Instance.GetBaiduTTSAudioClip(content, voiceType, clip => {
                audioSource.playOnAwake = false;
                audioSource.clip = clip;
                audioSource.Play();
                lastTime = clip.length;
                // speakFinish waits for the clip length plus 0.5 s, so a 2 s clip fires it at 2.5
                // s. The coroutine runs on this assistant, so its GameObject must stay active.
                StartCoroutine(_WaitTime(clip.length+0.5f, () => {
                    if(speakFinish!=null)
                        speakFinish();
                }));
            },(error) => { if (errorBack != null)
                    errorBack(error);
            });

            return lastTime;

        }



        /// <summary>
        /// Raised with the semantic list of each Message packet that deserializes successfully.
        /// </summary>
        public event Action<List<AISemantic>> AISemanticEvent;

        private void OnReceiveAnswer(string content)
        {
            Debug.Log("回答:" + content);
        }

        private void OnReceiveQuestion(string question)
        {
            Debug.Log("问题:" + question);
        }

        private void OnAnimStart(string characterID, string anim)
        {
            Debug.Log(characterID + " animStart:" + anim);
        }

        private void OnAnimEnd(string characterID, string lastAnim, string destAnim)
        {
        }

        /// <summary>
        /// Coroutine helper that waits in scaled game time through WaitForSeconds, then invokes the
        /// callback unless it is null.
        /// </summary>
        private IEnumerator _WaitTime(float time,Action callback)
        {
            yield return new WaitForSeconds(time);
            if (callback != null)
                callback();
        }
    }

}
