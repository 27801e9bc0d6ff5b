/*
 * Owns the sequences of one timeline together with its named frame sections and maximum frame, and
 * is the unit written to XML. Load starts every sequence and counts their completion callbacks,
 * then notifies a permanent observer and a one-shot callback. Update and SampleFrame fan out to
 * each sequence, and ArrangeSections normalises the section list before each save.
 * SerializeSequence writes either to a file or into the singleton's listXml cache under this
 * manager's name.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace NS_Sequence
{
    ///<summary>
    /// 主控制节点， 一个Mgr管理多个Sequence
    ///</summary>
    // No XmlRoot namespace: Mono's XmlSerializer then maps the mgr's members apart from the track and keyframe
    // types handed in as extra types, and refuses to write any track ("type ... was not expected").
    [XmlRootAttribute("SequenceMgr", IsNullable = false)]
    public class SequenceMgr   
    {

        //初始化结束
        public delegate void SequenceMgrLoadFinish(bool bret , SequenceMgr mgr);
        /// <summary>
        /// One-shot: LoadFinish clears it right after calling it, unlike delLoadFinishObserver,
        /// which stays.
        /// </summary>
        [XmlIgnoreAttribute]
        public SequenceMgrLoadFinish delSequenceMgrLoadFinish;

        //默认分段
        [XmlIgnoreAttribute]
        private const string DEFAULT_SECTION = "default";

        //名字
        public string name = "";

        //分段列表
        public List<Section> sections = new List<Section>();

        //Mgr包含的Sequence管理器
        public List<Sequence> listSequence = new List<Sequence>();

        //重组顺序
        public List<string> SectionPlayOrder = new List<string>();

        //是否是编辑模式
        public bool bEditMode = false;

        //是否正在加载
        public bool bLoading = false;

        //最大帧
        public int maxFrame = 0;


        //载入加载观察者
        [XmlIgnoreAttribute]
        public SequenceMgrLoadFinish delLoadFinishObserver;

        //载入计数
        [XmlIgnoreAttribute]
        private int loadCount = 0;


        //载入
        public void Load()
        {
            // One callback per sequence is expected; an empty list is primed to one so the direct
            // LoadFinish call ends loading at once.
            loadCount = listSequence.Count;
            bLoading = true;
            //没有的话 初始化直接完成 
            if (loadCount == 0)
            {
                loadCount = 1;
                LoadFinish();
            }
            else
            {
                foreach (Sequence seq in listSequence)
                {
                    // Wired before Load, so a sequence that finishes inside its own Load still
                    // counts down correctly.
                    seq.delSequenceLoadFinish = LoadFinish;
                    seq.Load(this);
                }
            }

        }


        //加载完成
        private void LoadFinish()
        {
            // Runs once per finished sequence; only the call reaching zero clears bLoading and
            // notifies.
            loadCount--;
            if (loadCount == 0)
            {
                bLoading = false;
                
                //固定的观察者

                if (delLoadFinishObserver != null)
                    delLoadFinishObserver(true , this);

                //临时的观察者
                if (delSequenceMgrLoadFinish != null)
                {
                    delSequenceMgrLoadFinish(true , this);
                    // Because of this reset, each Load needs the one-shot assigned again.
                    delSequenceMgrLoadFinish = null;
                }
            }
        }

        //序列化
        public void Serialze(string directory)
        {
            //整理分段
            ArrangeSections();

            //保存配置
            XmlDocument xml = new XmlDocument();

            //保存整个系列
            foreach (Sequence se in listSequence)
            {
            }

            //保持到文件中
            xml.Save(directory);

        }

        //反序列化
        public void UnSerialze(string directory)
        {
            //载入配置xml
            XmlDocument xml = new XmlDocument();
            xml.Load(directory);

            //保存整个系列
            foreach (Sequence se in listSequence)
            {
            }

        }

        //更新接口
        public void Update()
        {
            //Update Sequence
            if (listSequence.Count > 0)
            {
                foreach (Sequence sequence in listSequence)
                {
                    // Time.deltaTime, Unity's float seconds since the last frame, widens to double
                    // for Sequence.OnUpdate.
                    sequence.OnUpdate(Time.deltaTime);
                }
            }
        }




        ///<summary>
        /// 增加一个Sequence  
        ///</summary>
        public void AddSequence(Sequence sequence)
        {
            listSequence.Add(sequence);
        }

        public void RemoveSequence(Sequence sequence)
        {
            // Destroy runs before removal, so the sequence's tracks are torn down even if it was
            // not in the list.
            sequence.Destroy();
            listSequence.Remove(sequence); 
        }

        ///<summary>
        /// 预览一帧数据
        ///</summary>
        public void SampleFrame(int frame)
        {
            //预览模式则预览Seueence
            foreach (Sequence sequence in listSequence)
            {
                sequence.SampleFrame(frame);
            }

        }


        //清除列表
        public void ClearSections()
        {
            sections.Clear();
        }

        ///<summary>
        /// 将数据中的分段数据重排序并有效化，将不使用手动化管理分段缺陷
        ///</summary>
        public void ArrangeSections()
        {
            //排序，然后根据下一个的帧修改前一个的结束帧
            if (sections.Count < 2)
                return;

            // With fewer than two sections nothing changes, so a lone section keeps its own end.
            // Otherwise they are sorted by beginFrame and each end is set to the next begin; e.g.
            // begins 0, 30, 60 with maxFrame 90 give ends 30, 60, 90.
            sections.Sort((Section x, Section y) =>
                {
                    return x.beginFrame.CompareTo(y.beginFrame);
                }
                );

            for (int i = 0; i < sections.Count - 1; ++i)
            {
                sections[i].endFrame = sections[i + 1].beginFrame;
            }

            //最后一个到最大值
            sections[sections.Count - 1].endFrame = maxFrame;

        }

        ///<summary>
        /// 添加一个分段
        ///</summary>
        public Section AddSection(string name, int beginFrame, int endFrame)
        {
            //同样的名字项目直接引用
            Section sectionReference = GetSection(name);
            // An existing name wins, and its frames are not updated to the new begin and end.
            if (sectionReference != null)
                return sectionReference;


            //没有项目创建一个
            if (sections.Count == 0)
            {
                //原始的添加一个
                sections.Add(new Section(DEFAULT_SECTION, 0, maxFrame));
            }

            // On the first call the default section over 0..maxFrame is inserted as well; e.g.
            // adding intro at 10..40 with maxFrame 90 gives default 0..10 and intro 10..90 after
            // ArrangeSections.
            sections.Add(new Section(name, beginFrame, endFrame));

            return sections[sections.Count - 1];

        }


        public void RemoveSection(Section section)
        {
            sections.Remove(section);
        }

        ///<summary>
        /// 获取某个分段
        ///</summary>
        public Section GetSection(string name)
        {
            // Returns the first section with that name.
            foreach (Section section in sections)
            {
                if (section.name == name)
                {
                    return section;
                }
            }
            return null;
        }

        ///<summary>
        /// 获取某个分段的信息
        ///</summary>
        public void GetSectionInfo(string name, out int beginFrame, out int endFrame)
        {
            Section section = GetSection(name);
            if (section == null)
            {
                // Unknown names report the whole range 0 to maxFrame, so callers always get
                // bounds.
                beginFrame = 0;
                endFrame = maxFrame;
                return;
            }

            beginFrame = section.beginFrame;
            endFrame = section.endFrame;
        }



        /// <summary>
        /// 创建新的SEQUENCE
        /// </summary>
        public Sequence CreateNewSequence()
        {

            // The sequence is neither named, given a guid, nor loaded here.
            Sequence sequence = new Sequence();
            AddSequence(sequence);
            return sequence;
        }


        /// <summary>
        /// 获取所有Sequence
        /// </summary>
        /// <returns></returns>
        public List<Sequence> GetAllSequence()
        {
            // Returns the live list, so changes made by the caller affect this manager.
            return listSequence;
        }

        /// <summary>
        /// 获取指定类型的Sequence
        /// </summary>
        /// <returns></returns>
        public Sequence GetSequence(string name)
        {
            foreach (Sequence sequence in listSequence)
            {
                if (sequence.name == name)
                {
                    return sequence;
                }
            }
            return null;
        }

        public Sequence GetSequenceByGuid(string guid)
        {
            // Returns the first sequence with that guid, or null.
            return listSequence.Find( x => x.guid == guid);
        }

        /// <summary>
        ///属性添加到xml进行序列化文字
        /// </summary>
        /// <returns></returns>
        public void SerializeSequence(string directory)
        {
            // Sections are normalised first, so the file holds sorted, contiguous sections.
            ArrangeSections();
            
            UEditorXmlSerializer.SerializeToXml(this, directory);
        }

        public void SerializeSequence()
        {
            ArrangeSections();
            string xmlContent = "";

          

            UEditorXmlSerializer.SerializeToXml(this, ref xmlContent);

          
            // Cached by manager name, so a later save under the same name replaces the earlier
            // XML.
            if (SequenceControl.singleton.listXml.ContainsKey(name))
            {
                SequenceControl.singleton.listXml[name] = xmlContent;
            }
            else
            {
                SequenceControl.singleton.listXml.Add(name, xmlContent);
            }

        }

        public void SerialzeToStream(SequenceMgr t)
        {
        }

        //销毁
        public void Destroy()
        {
            // Destroys each sequence and, through it, its tracks; the list itself is kept.
            listSequence.ForEach(x => x.Destroy());
        }
    }
}
