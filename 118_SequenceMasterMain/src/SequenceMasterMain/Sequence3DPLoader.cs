/*
 * Loads and saves the set of sequences as one XML document rooted at SequenceData. Its AllSequence
 * children each name a sequence file, and RelectData holds agent bind info. Loading clears the
 * edit scene and sets leftcount to the entry count. It then loads each entry with SeqMgrLoadFinish
 * as the callback that subclasses count down.
 */
using System.IO;
using NS_Sequence;
using System.Xml;
using UnityEngine;
namespace SequenceMasterMain
{

	/// <summary>
	/// base sequence loader for save local xml file.
	/// the concrete subclass must finish SeqMgrLoadFinish function callback in the duration of loading local xml file.
	/// </summary>
	public class Sequence3DPLoader : SequenceLoader
	{

        protected int leftcount;

        public Sequence3DPLoader(string savePath):base(savePath)
        {

        }



        // 给demo使用，demo需要传入xml文件内容
        public override void LoadSequenceData(string data = null, AllSequenceLoadFinish delAllSequenceLoadFinish = null)
        {
            base.LoadSequenceData(data, delAllSequenceLoadFinish);

            // Clearing also deletes the SavePath directory, so files there are gone before the new
            // data is read.
            ClearSequenceData();


            Debug.Log("LoadSequenceData--------------------------------------");
            Debug.Log(data);
            // Null or empty data reports success at once with nothing loaded.
            if (null == data || data == "")
            {
                if (cbAllSequenceLoadFinish != null)
                    cbAllSequenceLoadFinish(true);
                return;
            } 

            XmlDocument xmlD = new XmlDocument();
            xmlD.LoadXml(data);
            // A missing SequenceData/AllSequence node makes SelectSingleNode return null and
            // ChildNodes throw; malformed text makes LoadXml throw first.
            XmlNodeList nodeAllSequence = xmlD.SelectSingleNode("SequenceData/AllSequence").ChildNodes;
            // leftcount is set before the loop, so if a load completes inside
            // LoadSequenceDataByXml its decrement still counts against the full total.
            leftcount = nodeAllSequence.Count;
            if (leftcount == 0)
            {
                if (cbAllSequenceLoadFinish != null)
                    cbAllSequenceLoadFinish(true);
                return;
            }
            foreach (var item in nodeAllSequence)
            {
                // Each child's text, not its File attribute, is taken as the file to load,
                // matching the value GetCurrentSequenceData writes.
                string filename = (item as XmlElement).InnerText;
                SequenceMgr tempMgr = new SequenceMgr();
                SequenceControl.singleton.curEditScene.LoadSequenceDataByXml(filename, ref tempMgr, SeqMgrLoadFinish);
            }
     
        }

        //获取要保存的动画数据
        public override string GetCurrentSequenceData()
        {
            base.GetCurrentSequenceData();

            XmlDocument myXML = new XmlDocument();

            XmlElement root = myXML.CreateElement("SequenceData");
            myXML.AppendChild(root);


            XmlElement relectData = myXML.CreateElement("RelectData");
            root.AppendChild(relectData);

            relectData.InnerText = SequenceMasterMain.singleton.GetAllAgentBindInfo();

            XmlElement AllSequence = myXML.CreateElement("AllSequence");
            root.AppendChild(AllSequence);


            // Each listXml entry becomes a One element: key "a" with value "b" writes <One
            // File="a">b</One>, and loading reads back "b".
            foreach (var item in SequenceControl.singleton.listXml.Keys)
            {
                string newKey = SequenceControl.singleton.listXml[item];
                XmlNode newNode = myXML.CreateElement("One");

                newNode.InnerText = newKey;
                (newNode as XmlElement).SetAttribute("File", item);

                AllSequence.AppendChild(newNode);

            }
            Debug.Log("GetSequenceData--------------------------------------");
            Debug.Log(myXML.InnerXml);


            return myXML.InnerXml;
        }

        //保存动画到本地
        public override void SaveSeuqenceData()
        {
            base.SaveSeuqenceData();
            SequenceControl.singleton.curEditScene.SaveAllmgr();
        }

        //清空动画数据
        public override void ClearSequenceData()
        {
            base.ClearSequenceData();
            SequenceControl.singleton.curEditScene.ClearAllSequenceMgr();
            SequenceControl.singleton.curEditScene.ClearBindInfo();
            SequenceControl.singleton.curEditScene.curMgr = null;
            SequenceControl.singleton.listXml.Clear();


            SequenceMasterMain.singleton.DelectDir(SavePath);
        }



        /// <summary>
        /// check if savePath folder exists, create it if not.
        /// </summary>
        void CheckSavePath()
        {
            //检查保存路径
            if (!Directory.Exists(SavePath))
            {
                Directory.CreateDirectory(SavePath);
            }
        }


        /// <summary>
        /// Empty here: a subclass must lower leftcount and fire the all-loaded callback, or a
        /// non-empty load never reports completion.
        /// </summary>
        protected virtual void  SeqMgrLoadFinish(bool bret, SequenceMgr mgr)
		{
		}
    }



}
