/*
 * Connects the sequence editing and playback system to a scene manager, as a single Unity
 * component that survives scene loads. Init runs once: it picks extension assemblies already
 * loaded in the AppDomain by name, creates a loader rooted at the saved-files folder, initializes
 * SequenceControl and the player singleton with adapters, loads the sequence data asset bundle,
 * and then subscribes to scene-manager events. Those events drive the rest. A created scene gets
 * load-finished and node-deleted handlers, and a finished load creates a SceneSequences entry
 * keyed by the root guid and feeds the XML stored under the "seq" key to the loader. Saving goes
 * the other way, writing the loader's data string back into the scene info under that key.
 * SequenceControl's curEditScene and listXml are shared state that every path here reads or swaps.
 */
using UnityEngine;
using System;
using NS_Sequence;
using SequenceCommon;
using SequencePlayer;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using RF;
using NS_CustomLogicEditBlockEntity;
using Object = UnityEngine.Object;

namespace SequenceMasterMain
{
    public class SequenceMasterMain : MonoBehaviour
    {
        //static variable
        private static SequenceMasterMain _ins;
        /// <summary>
        /// Key into a scene root's info: SaveSequenceData writes the sequence XML under it, and
        /// SwitchScene, LoadSceneSequenceData and LoadSceneSequenceForPlay read it back.
        /// </summary>
        private const string SequenceKeyIn3DP = "seq";
        /// <summary>
        /// The first access builds a GameObject carrying this component and marks it
        /// DontDestroyOnLoad, and later accesses reuse it. The null test uses Unity's overloaded
        /// equality, so an instance that has been destroyed is rebuilt.
        /// </summary>
        public static SequenceMasterMain singleton{
            get{
                if(_ins == null){
                    var go = new GameObject("SequneceMaster");
                    DontDestroyOnLoad(go);
                    _ins = go.AddComponent<SequenceMasterMain>();
                }
                return _ins;
            }
        }

        //Path
        private string tempPath{get{return Application.streamingAssetsPath+"/Temp";}}     //Temp存放路径
        /// <summary>
        /// Root folder handed to Sequence3DPLoader in Init; tempPath is read only by the obsolete
        /// copy methods.
        /// </summary>
        private string savedPath{get{return Application.streamingAssetsPath + "/SavedFiles";}}     //Save的存放路径

        //my variable
        int nChild = 0;
        /// <summary>
        /// Set before any setup work, so a second Init call returns at once even if the first one
        /// stopped early, for example with no SceneManager.
        /// </summary>
        bool bInit = false;


        //delegate
        public delegate void DelegateSwitchScene(string sceneID,string xmlData = null);   //场景切换的委托
        public delegate void RefreshSceneSequence();    //对Sequence编辑器面板的刷新委托，切换场景时再进入编辑器界面，会重新刷新数据到面板
        public RefreshSceneSequence delRefreshSceneSequencePanel;   //编辑器打开和关闭时初始化界面的委托
        public Action delBeginLoad;
        public Action delendload;
        public Action<bool> delIsLoad;

        public SequenceLoader loader;
        /// <summary>
        /// Last scene root descriptor handed to LoadSceneSequenceData or LoadSceneSequenceForPlay.
        /// </summary>
        SceneDescriptor currentSND;

        /// <summary>
        /// FindExtensionInManage compares its argument with these two names to choose which
        /// file-name substring to filter by.
        /// </summary>
        public readonly string SequenceExtensionFileName = "SequenceExtension";
        public readonly string RecordExtensionFileName = "RecordControllerExtension";

        /// <summary>
        /// Only assemblies already loaded into the current AppDomain are seen. A match on either
        /// substring anywhere in the full name counts, and if none match the result is an empty
        /// list.
        /// </summary>
        private List<Assembly> GetTrackExtensions()
        {
            Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
            // 059's tracks (namespace SequenceExtension) are built into the agent-system extension's assembly.
            return assemblys.Where(x => x.FullName.Contains("SequenceExtension") || x.FullName.Contains("AgentSystemExtension")).ToList();
        }

        private List<Assembly> GetRecordControllerExtensions()
        {
            // Same scan as GetTrackExtensions, with a single substring.
            Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
            return assemblys.Where(x => x.FullName.Contains("RecordControllerExtension")).ToList();
        }

        public void Init()
        {
            // Guard so a repeated call does not rebuild the loader or subscribe the scene handlers
            // a second time.
            if (bInit) return;
            bInit = true;
            var TraceExtensionDlllist = GetTrackExtensions();

            
            
            var RecordExtensionDlllist = GetRecordControllerExtensions();//获取record拓展

            // The loader is created before the scene events are hooked up at the end, because
            // every scene handler below calls into it.
            loader = new Sequence3DPLoader(savedPath);
            SequenceControl.singleton.Init(new MySequenceAdapter(), TraceExtensionDlllist, RecordExtensionDlllist);
            SequencePlayerMasterMain.singleton.Init(new SceneSequencePlayerAdapter());
            // Runs after SequenceControl.Init, since it stores the bundle on
            // SequenceControl.singleton.
            LoadSequenceDataAsset();
            //注册场景管理事件
            RegistSceneManagerEvent();
        }

        /// <summary>
        /// 注册场景管理事件
        /// </summary>
        private void RegistSceneManagerEvent()
        {
            // Without a SceneManager nothing is subscribed, and because bInit is already true, a
            // later Init call will not try again.
            if (SceneManager.Instance == null)
            {
                Debug.LogError("SceneManager不存在！！");
                return;
            }

            // The handlers subscribed here are the entry points that drive loading and cleanup for
            // the rest of this class.
            SceneManager.Instance.DefaultSceneChangedEvent += SwitchScene;
            //场景创建，为场景添加新的缓存SequenceMgr。
            SceneManager.Instance.SceneCreatedEvent += CreateNewScene;
            //场景删除，清理场景对应的数据
            SceneManager.Instance.SceneDeletedEvent += ClearSceneSequenceData;
        }

        private void RegistSceneEvent(string sceneID)
        {
            // An unknown guid only logs; the scene and its root must exist before any handler is
            // attached.
            var scene = SceneManager.Instance.GetScene(sceneID);
            if (scene == null)
            {
                Debug.Log("场景为空 guid: " + sceneID);
                return;
            }

            //场景加载完成之后，获取存储的Sequence数据显示
            SceneManager.Instance.GetScene(sceneID).LoadSceneFinishedEvent += LoadSceneSequenceData;
            //移除场景节点回调：当删除一个场景节点时，SequenceMasterMain需要同时移除SequenceMgr的节点数据
            SceneManager.Instance.GetScene(sceneID).Root.SceneNodeDeleteEvent += RemoveSceneObj;
        }

        private void CreateNewScene(string NewSceneID)
        {
            // Only attaches the scene's events. The SceneSequences entry is made later, when
            // LoadSceneSequenceData fires for that scene.
            Debug.LogWarning("CreateScene Delegate Work!");
            RegistSceneEvent(NewSceneID);
        }

        //创建Sequences执行信息,用于播放时查询
        private bool CreateSceneSequence(string guid)
        {
            // Returns false for a null guid or a guid already in listScene. LoadSceneSequenceData
            // attaches its node-delete handler only when this returns true.
            if (guid == null)
            {
                Debug.LogError("SceneGuid不存在");
                return false;
            }

            var check = SequenceControl.singleton.listScene.Find(x => x.guid == guid);
            if (check != null)
            {
                Debug.Log("已存在这个scene");
                return false;
            }
            var sequenceScene = SequenceControl.singleton.CreateSceneSequences();//创建一个新的Smgr缓存
            sequenceScene.guid = guid;
            // The new entry becomes the edit scene before the caller passes the scene's XML to the
            // loader.
            SequenceControl.singleton.curEditScene = sequenceScene;
            return true;
        }

        private void CreateNewSceneForPlay(string guid)
        {
            SceneSequences sequenceScene = new SceneSequences();
            sequenceScene.guid = guid;
            // Attaches the load-finished and node-deleted handlers for this guid so later scene
            // callbacks arrive.
            RegistSceneEvent(guid);
        }

        private void ClearSceneSequenceData(string sceneID)
        {
            Debug.Log("DeleteScene Delegate Work!");
            // Handler for SceneDeletedEvent: an unknown guid only logs, and a known one has its
            // managers cleared before it is taken out of listScene.
            SceneSequences scene = SequenceControl.singleton.GetSceneSequencesByGuid(sceneID);
            if (scene == null)
            {
                Debug.Log("找不到对应的scene");
                return;
            }

            scene.ClearAllSequenceMgr();
            SequenceControl.singleton.listScene.Remove(scene);
            scene = null;
        }

        //保存所有场景的Sequences数据
        public void SaveAllSceneSequence()
        {
            Debug.Log("SaveScene Delegate Work!");
            var sceneDisc = SceneManager.Instance.Scenes;
            // Both values are kept so they can be restored after the loop, since SaveSequenceData
            // works on whatever is current. For example, with scenes A (being edited) and B, B is
            // saved as current with an empty dictionary, A with the original one, and afterwards A
            // and its dictionary are current again.
            var editScene = SequenceControl.singleton.curEditScene;
            var editXml = SequenceControl.singleton.listXml;
            foreach (var sd in sceneDisc)
            {
                var sceneSequences = SequenceControl.singleton.listScene.Find(x => x.guid == sd.Root.Guid);
                // Scenes that never got a SceneSequences entry, such as ones never loaded through
                // LoadSceneSequenceData, are not saved.
                if (sceneSequences == null)
                    continue;
                SequenceControl.singleton.curEditScene = sceneSequences;
                // Another scene's managers are written to a list of their own, so its info holds
                // none of the edit scene's.
                SequenceControl.singleton.listXml = sceneSequences == editScene ? editXml : new Dictionary<string, string>();
                SaveSequenceData(sd);
            }
            SequenceControl.singleton.curEditScene = editScene;
            SequenceControl.singleton.listXml = editXml;
        }

        public void SwitchScene()
        {
            Debug.LogWarning("SwitchScene Delegate Work!");
            // Handler for DefaultSceneChangedEvent.
            if (SceneManager.Instance.DefaultScene == null)
            {
                Debug.Log("当前的场景对象为空，取不到数据");
                return;
            }
            var xmlData = SceneManager.Instance.DefaultScene.Root.GetInfo(SequenceKeyIn3DP);
            // A scene without stored sequence XML leaves the loader untouched and skips the panel
            // refresh.
            if (xmlData!=null)
            {
                SwitchSceneSequence(xmlData);
                if (delRefreshSceneSequencePanel != null)
                    delRefreshSceneSequencePanel();
            }
        }

        public void SwitchSceneSequence(string xmlData)
        {
            loader.LoadSequenceData(xmlData);
        }

        private void FixedUpdate()
        {
            // SequenceControl advances on Unity's fixed time step, not once per rendered frame.
            SequenceControl.singleton.Update();
        }

        //将临时路径的数据拷贝到保存路径
        [System.Obsolete("现在直接保存到SaveFiles中，不用copy了")]
        private bool CopyTempToSave()
        {
            // With temp present, the saved folder is created or emptied first, so the copy leaves
            // no leftovers; without temp, it returns false and nothing changes.
            if (Directory.Exists(tempPath))
            {
                if (!Directory.Exists(savedPath))
                    Directory.CreateDirectory(savedPath);
                else
                    DelectDir(savedPath);
                CopyDirectory(tempPath, savedPath);
                return true;
            }
            else
                return false;
        }

        //将保存路径的数据拷贝到临时路径
        [System.Obsolete("现在直接保存到SaveFiles中，不用copy了")]
        private bool CopySaveToTemp()
        {
            // Mirror of CopyTempToSave, with the source and destination swapped.
            if (Directory.Exists(savedPath))
            {
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);
                else
                    DelectDir(tempPath);
                CopyDirectory(savedPath, tempPath);
                return true;
            }
            else
                return false;
        }

        [System.Obsolete("现在直接保存到SaveFiles中，不用copy了")]
        private void CopyDirectory(string srcPath, string destPath)
        {
            // Recurses into each subfolder, joining paths with a backslash and overwriting files
            // of the same name. The first exception stops the whole copy and is only logged, and
            // files copied before it stay.
            try
            {
                DirectoryInfo dir = new DirectoryInfo(srcPath);//源目录
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //获取目录下（不包含子目录）的文件和子目录
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)            //判断是否文件夹
                    {
                        if (!Directory.Exists(destPath + "\\" + i.Name))
                        {
                            Directory.CreateDirectory(destPath + "\\" + i.Name);   //目标目录下不存在此文件夹即创建子文件夹
                        }
                        CopyDirectory(i.FullName, destPath + "\\" + i.Name);    //递归调用复制子文件夹
                    }
                    else
                    {
                        File.Copy(i.FullName, destPath + "\\" + i.Name, true);      //不是文件夹即复制文件，true表示可以覆盖同名文件
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Copy directory failed, because of: " + ex.Message);
            }
        }

        public void DelectDir(string destPath)
        {
            // Removes everything inside destPath but keeps the folder itself. A missing folder is
            // a no-op, and the first failure stops the loop and is only logged.
            if (!Directory.Exists(destPath))
            {
                return;
            }
            try
            {
                DirectoryInfo dir = new DirectoryInfo(destPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)            //判断是否文件夹
                    {
                        DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                        subdir.Delete(true);          //删除子目录和文件
                    }
                    else
                    {
                        File.Delete(i.FullName);      //删除指定文件
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        public string GetAllAgentBindInfo()
        {
            // Requires curEditScene to be set. A null or empty dictionary yields "" rather than an
            // empty root element.
            Dictionary<string, string> reflectDics = SequenceControl.singleton.curEditScene.GetBindReflectDictionary();
            if (reflectDics == null || reflectDics.Count == 0)
            {
                return "";
            }

            XmlDocument doc = new XmlDocument();
            XmlElement envelope = doc.CreateElement("ReflectMgr");

            doc.AppendChild(envelope);

            // One element per entry: {"g1":"AgentA"} gives <ReflectMgr><OneReflect guid="g1"
            // agentName="AgentA" /></ReflectMgr>.
            foreach (var item in reflectDics)
            {
                XmlElement child = doc.CreateElement("OneReflect");
                child.SetAttribute("guid",item.Key);
                child.SetAttribute("agentName",item.Value);
                envelope.AppendChild(child);
            }

            return doc.InnerXml;
        }

        public void OnTestSaveButton()
        {
            // Saves only the current default scene, not every scene as SaveAllSceneSequence does.
            SaveSequenceData(SceneManager.Instance.DefaultScene);
        }

        //序列化出Xml文件
        public void SaveSequenceData(Scene scene)
        {
            // The loader is asked to save before its current data string is fetched and written
            // into the scene info under SequenceKeyIn3DP.
            loader.SaveSeuqenceData();
            var sequenceData = GetCurrentSequenceData();
            scene.SetInfo(SequenceKeyIn3DP, sequenceData);
        }

        public string GetCurrentSequenceData()
        {
            return loader.GetCurrentSequenceData();
        }

        public void PreloadSequence()
        {
            // 展示准备开始的文字界面
            if (delIsLoad != null)
                delIsLoad(true);
        }

        //移除场景对象，实际上该方法执行在当前场景节点被删除完成之后，也就是说当前节点已经不存在！（创建新的EditorSceneData用的是新的根节点，不是阻塞式删除）
        public void RemoveSceneObj(string guid)
        {
            // Runs after the node has already been removed from the scene (see the note above), so
            // only its guid is available, and that guid is passed on to the edit scene.
            if (SequenceControl.singleton.curEditScene == null)
            {
                Debug.Log("Current Scene is null");
                return;
            }

            SequenceControl.singleton.curEditScene.RemoveSequence(null, guid);
        }

        public string GetEntrySequenceName()
        {
            // Requires curEditScene to be set.
            return SequenceControl.singleton.curEditScene.PreviewSequenceName;
        }

        public void InitSceneSequenceData()
        {
            // TestGetSequenceData returns null when the fixed file cannot be read, and that null
            // goes to the loader unchanged.
            string xmlData = TestGetSequenceData();
            loader.LoadSequenceData(xmlData);
        }
        public string TestGetSequenceData()
        {
            // 测试接口
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the file are not fetched.
            doc.XmlResolver = null;
            try
            {
                // Any load or parse error is swallowed, and the method falls through to return
                // null.
                doc.Load("D:/3dpSave/aa.xml");
                if (doc != null)
                {
                    return doc.InnerXml;
                }
            }
            catch
            {
            }
            return null;
        }

        public void TestSetSequenceData(string xmlData)
        {
            // 测试接口
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Invalid XML, or a missing target folder, throws to the caller; nothing here catches
            // it.
            doc.InnerXml = xmlData;
            doc.Save("D:\\3dpSave\\aa.xml");
        }
        
        public void LoadSceneSequenceData(Scene scene,bool isSuccess)
        {
            // Handler for a scene's LoadSceneFinishedEvent.
            currentSND = scene.Root;
            if (currentSND == null)
            {
                Debug.LogError("scene.Root不存在");
                return;
            }
            // The node-delete handler is attached here only when this call created the entry, not
            // for a guid that already had one.
            if(CreateSceneSequence(currentSND.Guid))
                scene.Root.SceneNodeDeleteEvent += RemoveSceneObj;
            
            // A failed scene load only warns; the stored sequence data is still loaded and the
            // panel refreshed.
            if(!isSuccess)
            {
                Debug.LogWarning("Scene Load is not Success!");
            }

            loader.LoadSequenceData(scene.Root.GetInfo(SequenceKeyIn3DP));
            if (delRefreshSceneSequencePanel != null)
                delRefreshSceneSequencePanel();
        }

        public SceneSequences LoadSceneSequenceForPlay(SceneDescriptor snd)
        {
            currentSND = snd;
            // The SceneSequences built inside CreateNewSceneForPlay is not kept. What is returned
            // is whatever curEditScene is after the loader has read the XML.
            CreateNewSceneForPlay(snd.Guid);
            var xmlData = snd.GetInfo(SequenceKeyIn3DP);
            loader.LoadSequenceData(xmlData);
            return SequenceControl.singleton.curEditScene;
        }

        public GameObject GetGameObjectByGuid(string guid)
        {
            // Searches only the default scene's node tree.
            var listNode = SceneManager.Instance.DefaultScene.Root.SceneNodes;
            return FindGameObjectInNodes(listNode, guid);
        }

        //用递归的方式匹配到相同guid的游戏物体
        public GameObject FindGameObjectInNodes(List<SceneNodeDescriptor> nodes, string guid)
        {
            // Depth-first, pre-order search: a node is tested before its children, and an earlier
            // sibling's whole subtree before a later sibling. For nodes [A(children X, Y), B]
            // searching for Y's guid, it checks A, then X, then Y and stops without reaching B.
            // The matching node's RealObject is returned as it is; null means no match.
            foreach (var node in nodes)
            {
                if (node.Guid == guid)
                    return node.RealObject;
                if (node.Children.Count > 0)
                {
                    var found = FindGameObjectInNodes(node.Children, guid);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public string GetGuiByGo(GameObject go)
        {
            // Requires go to belong to a scene node, since .Guid is read straight off the lookup
            // result.
            return SceneManager.Instance.FindSceneNode(go).Guid;
        }

        private string GetExtensionDllPath(string extensionFileName)
        {
            // Managed is preferred. Plugins is searched only when Managed does not exist, so a
            // Managed folder without a match ends in null without trying Plugins. The result is a
            // directory path, not a file.
            string managedPath = Application.dataPath + "/Managed";
            string pluginPath = Application.dataPath + "/Plugins";
            if (!Directory.Exists(managedPath))
            {
                if (Directory.Exists(pluginPath))
                {
                    string[] path = Directory.GetDirectories(pluginPath);
                    string getExtendPath = "";
                    ToSearchExtensionFile(path, extensionFileName, ref getExtendPath);
                    if (getExtendPath == "")
                    {
                        Debug.Log("找不到拓展库的文件夹");
                        return null;
                    }

                    return getExtendPath;
                }
            }
            else
            {
                string[] path = Directory.GetDirectories(managedPath);
                string getExtendPath = "";
                ToSearchExtensionFile(path, extensionFileName, ref getExtendPath);
                if (getExtendPath != "")
                {
                    return getExtendPath;
                }
            }
            Debug.Log("找不到拓展库的文件夹");
            return null;
        }

        string[] FindExtensionInManage(string ExtensionName)
        {
            // Lists the entries directly inside Managed, whose paths contain the substring. Any
            // other extension name yields null, and a missing Managed folder throws.
            string strPath = Application.dataPath + "/Managed/";

            string[] fileNames = Directory.GetFileSystemEntries(strPath);

            List<string> curDll = null;
            if (ExtensionName == SequenceExtensionFileName)
            {
                curDll = new List<string>(fileNames.Where(x => x.Contains("SequenceExtension")));
            }
            else if (ExtensionName == RecordExtensionFileName)
            {
                curDll = new List<string>(fileNames.Where(x => x.Contains("RecordController")));
            }
            return curDll != null ? curDll.ToArray() : null;
        }


        //递归遍历所有子目录
        void ToSearchExtensionFile(string[] currentDir, string extensionName, ref string find)
        {
            // The test is on the whole path string, not just the folder name. A matching folder is
            // recorded and not searched further; other folders are searched recursively. Each
            // later match overwrites find, so the last match in traversal order wins, and find
            // keeps its incoming value if nothing matches.
            foreach (var dir in currentDir)
            {
                if (dir.Contains(extensionName))
                {
                    find = dir;
                }
                else
                {
                    string[] subPath = Directory.GetDirectories(dir);
                    ToSearchExtensionFile(subPath, extensionName, ref find);
                }
            }
        }

        private Assembly SafeLoad(byte[] assemblyData)
        {
            //安卓需要这么做
            Assembly asm = null;
            try
            {
                // Loads from raw bytes, not from a file path. On failure the error is logged in
                // yellow rich text and null is returned.
                asm = Assembly.Load(assemblyData);
                return asm;
            }
            catch (Exception any)
            {
                Debug.LogFormat("<color=yellow>load dll error : {0}  </color>", any.Message);
                return asm;
            }

        }
        void LoadSequenceDataAsset()
        {
            // The first attempt uses the shared folder. On Android the bundle is loaded from the
            // file path; on other platforms the bytes are read only after File.Exists confirms the
            // file.
            string ar_path = SequenceUtility.SequenceDataAssetsPath+ "SequenceData.assetbundle";
            AssetBundle ar = null;
            if (Application.platform == RuntimePlatform.Android)
            {
                ar = AssetBundle.LoadFromFile(ar_path);
                SequenceControl.singleton.SequenceDataAssets = ar;
                if (ar == null)
                {
                    Debug.LogError("not found");
                }
            }
            else
            {
                if (File.Exists(ar_path))
                {
                    ar = AssetBundle.LoadFromMemory(File.ReadAllBytes(ar_path));
                    SequenceControl.singleton.SequenceDataAssets = ar;
                }
            }
            // If nothing is loaded yet, only iOS and Android retry a platform subfolder. ar_path
            // then names the last path tried, which the final error reports.
            if (ar == null)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    ar_path = SequenceUtility.SequenceDataAssetsPath + "iOS/SequenceData.assetbundle";
                    ar = AssetBundle.LoadFromMemory(File.ReadAllBytes(ar_path));
                    SequenceControl.singleton.SequenceDataAssets = ar;
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    ar_path = SequenceUtility.SequenceDataAssetsPath + "Android/SequenceData.assetbundle";
                    ar = AssetBundle.LoadFromFile(ar_path);
                    SequenceControl.singleton.SequenceDataAssets = ar;
                }

            }
            if (ar == null)
            {
                Debug.LogErrorFormat("not found SequenceData.assetbundle path {0} ", ar_path);
            }
        }
    }

    /// <summary>
    /// Plain lazily created singleton that holds the adapter given to Init; each Init call replaces
    /// the previous adapter.
    /// </summary>
    public class SequencePlayerMasterMain
    {
        //静态变量
        public SequencePlayerAdapter playAdapter;
        private static SequencePlayerMasterMain _ins;


        public static SequencePlayerMasterMain singleton
        {
            get
            {
                if (_ins == null)
                {
                    _ins = new SequencePlayerMasterMain();
                }
                return _ins;
            }

        }

        public void Init(SequencePlayerAdapter In_PlayAdapter)
        {
            playAdapter = In_PlayAdapter;
        }
    }
}
