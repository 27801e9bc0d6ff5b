/*
 * Single shared entry point that owns the adapter, the list of scene containers and the scene
 * being edited. Init installs the host adapter, creates the current scene from the adapter's scene
 * id, and registers extra assemblies with the track, keyframe and record-controller factories.
 * Update ticks every scene each frame. The remaining methods forward to the adapter, list sequence
 * files on disk, strip keyframes, and move a manager to and from XML bytes or files.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using NS_Sequence;
using System.Reflection;


namespace NS_Sequence
{
    /// <summary>
    /// 总控制器，单例管理和各个修改器模块初始化
    /// </summary>
    public class SequenceControl
    {

        private static SequenceControl _singleton;

        /// <summary>
        /// Created on first access; nothing here resets it, so its state lasts as long as the
        /// process.
        /// </summary>
        public static SequenceControl singleton
        {
            get
            {
                if(_singleton == null)
                    _singleton = new SequenceControl();

                return _singleton;
            }
        }

        public bool isUndo = false;
        
        //Sequence和外部的适配器
        public SequenceAdapter Adpter = new SequenceAdapter();

        ///所有正在管理的Sequence节点
        public List<SceneSequences> listScene = new List<SceneSequences>();

        public string curSavePath;
        public SceneSequences curEditScene;

        ///已经保存的Scene的xml字符串
        public Dictionary<string, string> listXml = new Dictionary<string, string>();

        public AssetBundle SequenceDataAssets;

        /// <summary>
        /// When this is empty, GetAgentSequence falls back to the StreamingAssets Temp folder.
        /// </summary>
        public string RootFolderPath
        {
            get { return SequenceCommon.SequenceUtility.SeqenceRootFolderPath; }
        }

        //初始化
        public void Init(SequenceAdapter adpter, 
            List<Assembly> trackExtensions = null, List<Assembly> controllersAsm = null)
        {
            // The adapter is replaced before the scene is created, so the scene takes its guid
            // from the adapter given here.
            Adpter = adpter;
            curEditScene = CreateSceneSequences();

            // The track and keyframe factories both scan trackExtensions; a null list is simply
            // skipped.
            if (trackExtensions != null)
            {
                SequenceTrackFactory.AddExtensions(trackExtensions);
                KeyFrameFactory.AddExtensions(trackExtensions);
            }

            if (controllersAsm != null)
            {
                RecordControllerFactory.AddExtensions(controllersAsm);
            }

        }

        /// <summary>
        /// 创建一个副本节点
        /// </summary>
        public SceneSequences CreateSceneSequences()
        {

            // The scene is added to listScene even when the adapter returns a null id; a null guid
            // then matches it in GetSceneSequencesByGuid.
            SceneSequences scene = new SceneSequences();
            scene.guid = Adpter.GetCurrentSceneID();
            listScene.Add(scene);

            return scene;
        }

        /// <summary>
        /// 在副本节点中查询Sequence
        /// </summary>
        public SequenceMgr GetSequenceMgr(string guid, string name)
        {
            // Null when no scene has that guid; otherwise the scene's own name lookup decides.
            SceneSequences ss = GetSceneSequencesByGuid(guid);
            if (ss != null)
            {
                return ss.GetSequenceMgrByName(name);
            }

            return null;
        }

        /// <summary>
        /// 获取指定scene
        /// </summary>
        public SceneSequences GetSceneSequencesByGuid(string guid)
        {
            // Returns the first scene with an equal guid; later duplicates are never returned.
            return listScene.Find(item => item.guid == guid);
        }

        public void Update()
        {
            for (int i = 0; i < listScene.Count; ++i)
            {
                listScene[i].Update();
            }
        }

        /// <summary>
        /// 获取Resources中保存的Sequence列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetAgentSequence()
        {
            List<string> listSequenceName = new List<string>();
    
            string realPath = this.RootFolderPath;

            if (realPath == "")
                realPath = Application.streamingAssetsPath + "/Temp";


            Debug.Log("加载Sequence列表路径： " + realPath);
            string name = "";
            if (Directory.Exists(realPath))
            {
                DirectoryInfo dir = new DirectoryInfo(realPath);

                // Only top-level .xml files are listed, by name without extension; e.g. intro.xml
                // yields intro.
                FileInfo[] file = dir.GetFiles("*.xml");

                foreach (FileInfo fi in file)
                {
                    name = Path.GetFileNameWithoutExtension(fi.FullName);
                    listSequenceName.Add(name);
                }

                // An existing folder with no xml files yields an empty list, while a missing
                // folder yields null.
                return listSequenceName;

            }

            Debug.Log(realPath + "文件夹不存在");
            return null;

        }

        /// <summary>
        /// 获取AgentEvent
        /// </summary>
        public List<string> GetAgentEvents(GameObject obj)
        {
            // These three calls forward to the adapter and get its null or false when no host
            // handler is set.
            return Adpter.GetAgentEvents(obj);
        }

        /// <summary>
        /// 绑定Agent
        /// </summary>
        public bool BindAgentWithObject(GameObject go, string guid, string agentClass)
        {
            return Adpter.BindAgentWithObject(go, guid, agentClass);
        }

        /// <summary>
        /// 反绑定Agent
        /// </summary>
        public bool RemoveObjectBindAgent(GameObject go, string guid)
        {
            return Adpter.RemoveObjectBindAgent(go, guid);
        }

        ///<summary>
        /// 移除某一段Sequence数据
        ///</summary>
        public void ClearSequenceFrameData(Sequence sequence, int beginFrame, int endFrame)
        {
            foreach (SequenceTrackBase track in sequence.listTrack)
            {
                // The range is inclusive: beginFrame 2 and endFrame 4 remove frames 2, 3 and 4
                // from every track, and a begin past the end removes nothing.
                for (int i = beginFrame; i <= endFrame; ++i)
                {

                    //删除原始的数据
                    track.RemoveKeyFrame(i);
                }

            }
        }

        ///<summary>
        /// 移除某一段Sequence数据
        ///</summary>
        public void ClearSequenceFrameData(Sequence sequence)
        {
            for (int i = sequence.listTrack.Count - 1; i >= 0; --i)
            {
                // Null tracks are skipped.
                if (sequence.listTrack[i] != null)
                {

                    // The keyframe loop runs backwards so that removals from listKeyFrame do not
                    // shift entries still to be visited; each keyframe is removed by its own frame
                    // number.
                    for (int j = sequence.listTrack[i].listKeyFrame.Count - 1; j >= 0; --j)
                    {
                                //移除原始数据
                                sequence.listTrack[i]
                                    .RemoveKeyFrame(
                                        sequence.listTrack[i]
                                        .listKeyFrame[j].keyframe);

                    }

                }

            }

        }

        public void ChangeCurrentSceneSequence()
        {

        }


        ///<summary>
        /// 以Xml格式数据加载当前场景Sequence
        ///</summary>
        public void LoadSceneSequenceDataByXml(string XmlString)
        {
            SceneSequences scene = new SceneSequences();
            if (!listScene.Contains(scene))
            {
                listScene.Add(scene);
            }
        }

        ///<summary>
        /// 将当前编辑的Mgr的编辑数据保存到内存中
        ///</summary>
        public byte[] SaveCurrentMgrToByte()
        {
            // Returns null when there is no edited scene or no current manager in it.
            if(curEditScene == null || curEditScene.curMgr == null)
            {
                Debug.Log("场景被移除");
                return null;
            }
            return UEditorXmlSerializer.XmlSerializeToByte(curEditScene.curMgr);
        }


        ///<summary>
        /// 将传进来的byte数据作为当前编辑的Mgr 
        ///</summary>
        public void LoadMemoryMgrAsCurrentMgr(byte[] memory)
        {
            // The new manager is registered with the scene and loaded before it becomes curMgr, so
            // curMgr is never set to a manager whose loading has not started.
            SequenceMgr mgrNew = UEditorXmlSerializer.XmlDeserializeFromBytes<SequenceMgr>(memory);
            curEditScene.RefreshOneSequenceMgr(mgrNew);
            mgrNew.Load();
            curEditScene.curMgr = mgrNew;
        }

        ///<summary>
        /// 序列化场景
        ///</summary>
        public void SaveSceneSequenceData()
        {

            //保存场景节点
            foreach (SceneSequences ss in listScene)
            {
              
                    // Each scene maps to StreamingAssets/Save/<guid>.xml; only files that already
                    // exist are overwritten, and a missing one is logged and skipped.
                    string path = Application.streamingAssetsPath + "/Save/" + ss.guid + ".xml";
                    if (!File.Exists(path))
                    {
                        Debug.LogError(path + ":is not exist!");
                    }
                    else
                    {
                        //序列化到文件
                        SerializeSequence(path, ss);
                    }
                
            }
        }

        ///<summary>
        /// 从文件中读取
        ///</summary>
        public void UnSerializeSequence(string directory, ref SceneSequences ss)
        {
            // ss is passed by ref, so the call can replace the caller's instance.
            UEditorXmlSerializer.UnSerializeXml(ref ss, directory);
        }

        ///<summary>
        /// 序列化到文件中
        ///</summary>
        public void SerializeSequence(string directory, SceneSequences ss)
        {
            UEditorXmlSerializer.SerializeToXml(ss, directory);
        }


    }
}
