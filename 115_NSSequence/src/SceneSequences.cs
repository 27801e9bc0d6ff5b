using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace NS_Sequence
{
    ///<summary>
    /// 场景节点: the sequence managers of one scene (by the scene's guid), the one being edited, and
    /// the scene's agent bindings (object guid to agent class).
    ///</summary>
    public class SceneSequences
    {
        public string guid;

        //场景中的所有Mgr
        public List<SequenceMgr> listMgr = new List<SequenceMgr>();

        //进入场景时预览的Sequence
        public string PreviewSequenceName = "";

        //当前编辑的Mgr
        [XmlIgnore]
        public SequenceMgr curMgr;

        //是否是编辑模式(编辑器中采样时预览)
        [XmlIgnore]
        public bool bEditMode = false;

        //对象guid与Agent类的绑定
        [XmlIgnore]
        public Dictionary<string, string> reflectDic = new Dictionary<string, string>();

        public void Update()
        {
            for (int i = 0; i < listMgr.Count; ++i)
            {
                listMgr[i].Update();
            }
        }

        public SequenceMgr GetSequenceMgrByName(string name)
        {
            return listMgr.Find(x => x.name == name);
        }

        public List<SequenceMgr> GetAllManager()
        {
            return listMgr;
        }

        ///<summary>
        /// 用新的Mgr替换同名的Mgr(没有则添加); the one replaced is destroyed.
        ///</summary>
        public void RefreshOneSequenceMgr(SequenceMgr mgr)
        {
            int index = listMgr.FindIndex(x => x.name == mgr.name);
            if (index == -1)
            {
                listMgr.Add(mgr);
                return;
            }
            if (listMgr[index] != mgr)
                listMgr[index].Destroy();
            listMgr[index] = mgr;
        }

        ///<summary>
        /// 从Xml字符串加载一个Mgr(118's loader: one per saved manager); it joins the scene, replacing one
        /// of the same name, becomes the edited one if none is, and loads (delFinish is called when done).
        ///</summary>
        public void LoadSequenceDataByXml(string xml, ref SequenceMgr mgr, SequenceMgr.SequenceMgrLoadFinish delFinish)
        {
            UEditorXmlSerializer.UnSerializeXmlByXmlStr(xml, ref mgr);
            mgr.delSequenceMgrLoadFinish = delFinish;
            RefreshOneSequenceMgr(mgr);
            if (curMgr == null)
                curMgr = mgr;
            mgr.Load();
        }

        //保存一个Mgr到文件
        public void SerializeSequence(string path, SequenceMgr mgr)
        {
            mgr.SerializeSequence(path);
        }

        //把所有Mgr保存为Xml字符串(SequenceControl.listXml)
        public void SaveAllmgr()
        {
            listMgr.ForEach(x => x.SerializeSequence());
        }

        ///<summary>
        /// 移除对象的Sequence: every sequence of the object's guid (or of the object) in every Mgr.
        ///</summary>
        public void RemoveSequence(GameObject go, string guid)
        {
            foreach (SequenceMgr mgr in listMgr)
            {
                List<Sequence> found = mgr.listSequence.FindAll(x => x.guid == guid || (go != null && x.gObj == go));
                found.ForEach(mgr.RemoveSequence);
            }
        }

        public void ClearAllSequenceMgr()
        {
            listMgr.ForEach(x => x.Destroy());
            listMgr.Clear();
        }

        public void ClearBindInfo()
        {
            reflectDic.Clear();
        }

        public Dictionary<string, string> GetBindReflectDictionary()
        {
            return reflectDic;
        }
    }
}
