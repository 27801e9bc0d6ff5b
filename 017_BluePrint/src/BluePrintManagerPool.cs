/*
 * Keeps one process-wide pool that owns a single default BPManager and forwards Play, Stop, Pause,
 * Resume and Serilization to it, each doing nothing when no default manager exists except
 * Serilization. Init, run once, reflects over every IBluePrintCom type that AssemblyMgr reports
 * and fills TemplateDic with each method's BluePrintAttribute mapped to its declaring type. A
 * second lazy singleton carries copy-paste data together with the manager it came from.
 */
using System;
using System.Collections.Generic;
using CustomTypeInterface;
using AssemblyManager;
using UColor = UnityEngine.Color;
using System.Reflection;
using UObj=UnityEngine.Object;
using UGo=UnityEngine.GameObject;

namespace BluePrint {
    public class BluePrintManagerPool : IPlayable {
        /// <summary>
        /// Set at the start of the first Init so later calls leave TemplateDic untouched.
        /// </summary>
        private bool isRegist=false;
        public Dictionary<BluePrintAttribute, Type> TemplateDic = new Dictionary<BluePrintAttribute, Type>();

        
        private static BluePrintManagerPool instance;
        public static BluePrintManagerPool Instance {
            get {
                if (instance == null) {
                    instance = new BluePrintManagerPool();
                }
                return instance;
            }
        }
        

        private UnityEngine.GameObject _gameObject;
        
        public UGo gameObject {
            get {
                // Unity's overloaded == also reports a destroyed object as null, so a destroyed
                // pool object is replaced by a fresh one.
                if (_gameObject == null) {
                    _gameObject=new UnityEngine.GameObject("BluePrintPoolManager");
                }

                return _gameObject;
            }
        }
        private BPManager _defaultBpManager;

        public BPManager defaultBpManager {
            get { return _defaultBpManager; }
        }

        /// <summary>
        /// 根据BPManager guid创建管理器
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public BPManager CreateBPMananger(string guid,bool isDefalut=false) {
            // A manager is built only while no default exists, and it is kept only when guid is
            // "BluePrintManager"; under any other guid it is dropped and the call returns the
            // current default, null until such a call.
            if (_defaultBpManager == null) {
                BPManager iBpManager = new BPManager(guid,isDefalut);
                if (guid.Equals("BluePrintManager")) {
                    _defaultBpManager = iBpManager;
                }
            }

            BPManager bpManager = _defaultBpManager;

            return bpManager;
        }

        public UGo BindlingGo(UGo go) {
            // Replaces the lazily created object, so later gameObject reads return the bound one.
            return  _gameObject= go;
        }

        /// <summary>
        /// 游戏——初始化蓝图功能所提供的函数
        /// </summary>
        public void Init() {
           
            if (isRegist) {
                
            }
            else {
                isRegist = true;
                //注册游戏函数基类
                Dictionary<BluePrintAttribute, Type> bpTempList = new Dictionary<BluePrintAttribute, Type>();
                //初始化模板
                AssemblyMgr.Instance.AddFilterType(typeof(IBluePrintCom));
                List<Type> bpComlist = AssemblyMgr.Instance.GetClassTypeList<IBluePrintCom>();
                foreach (Type type in bpComlist) {
                    MethodInfo[] methodInfos = type.GetMethods();
                    foreach (MethodInfo method in methodInfos) {
                        object[] objs = method.GetCustomAttributes(typeof (BluePrintAttribute), true);
                        foreach (object att in objs) {
                            // The exact type is compared, so subclasses of BluePrintAttribute are
                            // skipped, and break keeps at most one attribute per method.
                            if (att.GetType() == typeof (BluePrintAttribute)) {
                                BluePrintAttribute iAttribute = att as BluePrintAttribute;
                                iAttribute.MethodInfoCache = method;
                                // Dictionary.Add throws if an equal attribute is already a key.
                                bpTempList.Add( iAttribute, type);
                                break;
                            }
                        }
                    }
                }
                // The finished dictionary replaces TemplateDic in one assignment, so readers never
                // see a half-filled one.
                TemplateDic = bpTempList;
            }
        }

        public void ReleaseInstance() {
            // Requires a default manager, with no null check here.
            defaultBpManager.Clear();
        }
        
        /// <summary>
        /// 启动蓝图管理器
        /// </summary>
        public void Play() {
            if(defaultBpManager!=null)
            defaultBpManager.Play();
        }
        public void Stop() {
            if (defaultBpManager == null) return;
            defaultBpManager.Stop();
        }

        // The scene player (074) pauses and resumes every IPlayable with the scenes; they reach the default manager.
        public void Pause() {
            if (defaultBpManager == null) return;
            defaultBpManager.Pause();
        }

        public void Resume() {
            if (defaultBpManager == null) return;
            defaultBpManager.Resume();
        }

        /// <summary>
        /// 序列化蓝图数据
        /// </summary>
        public void Serilization() {
            // Also needs the default manager; it is passed null as its argument.
            defaultBpManager.Serilization(null);
        }
    }

    /// <summary>
    /// 蓝图复制拷贝数据
    /// </summary>
    public class ResBPCopyPasteData {
        /// <summary>
        /// Lazily created on first Instance read and shared by all copy and paste actions.
        /// </summary>
        static ResBPCopyPasteData _instance;
        public string Data;
        public BPManager bpManager;

        public static ResBPCopyPasteData Instance {
            get {
                if (_instance == null) {
                    _instance = new ResBPCopyPasteData();
                }
                return _instance;
            } 
        }
    }
}
