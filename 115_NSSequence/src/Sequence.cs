/*
 * Holds the tracks that animate one scene object and drives them through loading, playback,
 * preview and recording. Load looks the object up by guid through the adapter on SequenceControl
 * and builds the position, rotation and scale change managers. It then loads every track and
 * counts their finish callbacks down, firing delSequenceLoadFinish once at zero. During PlayFrame
 * and SampleFrame, each track that reports a hit marks the change types it carries, and only the
 * managers for those types are refreshed afterwards. While recording, both frame calls return
 * early and OnUpdate ticks the record controller instead.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using NS_Sequence;


namespace NS_Sequence
{
    //表现场景/角色的一堆属性的擦混片段
    public class Sequence	
    {

        //初始化结束
        public delegate void SequenceLoadFinish();

        /// <summary>
        /// Fired from LoadFinish on the call that brings the count to zero, that is, after the last
        /// track has reported loading done.
        /// </summary>
        [XmlIgnoreAttribute]
        public SequenceLoadFinish delSequenceLoadFinish;
        public string name;
        /// <summary>
        /// Key passed to the adapter's GetObjByGuid in Load to find the scene object.
        /// </summary>
        public string guid;

        //所对应的游戏对象
        [XmlIgnoreAttribute]
        public GameObject _gObj;

        /// <summary>
        /// Setting the object pushes it into every track already in listTrack; tracks made later by
        /// CreateTrack receive it there instead.
        /// </summary>
        [XmlIgnoreAttribute]
        public GameObject gObj
        {
            get
            {
                return _gObj;
            }
            set
            {
                _gObj = value;
                foreach(SequenceTrackBase track in listTrack)
                {
                    track.gObj = value;
                }
            }

        }

        //Sequence中包含的Track列表
        public List<SequenceTrackBase> listTrack = new List<SequenceTrackBase>();

        /// <summary>
        /// Owning manager, assigned in Load.
        /// </summary>
        [XmlIgnoreAttribute]
        public SequenceMgr mgr;


        //加载计数
        [XmlIgnoreAttribute]
        private int LoadCount = 0; 
        //是否可以预览
        public bool bSample = true;

        //修改管理器列表
        [XmlIgnoreAttribute]
        public List<ChangeManageBase> ChangeManagers = new List<ChangeManageBase>();


        //录制控制器
        [XmlIgnoreAttribute]
        public RecordController rcController = null;


        /// <summary>
        /// Set by BeginRecord and cleared by EndRecord; while set, PlayFrame and SampleFrame do
        /// nothing.
        /// </summary>
        [XmlIgnoreAttribute]
        private bool bRecord = false;

        //原始属性
        public Vector3 origionPosition;
        public Quaternion origionRotation;
        public Vector3 origionScale;


        //是否基本的修改器初始化加载过
        [XmlIgnoreAttribute] 
        private bool isBaseLoadManagers = false;

        //构造函数
        public Sequence()
        {
        }


        //从资源中加载数据
        public void Load(SequenceMgr mgr)
        {
            // The lookup runs before CreateBaseManagers so that the origin sampling there can read
            // the object's transform; a null result leaves any object set earlier in place.
            if(SequenceControl.singleton.Adpter.GetObjByGuid(this.guid) != null)
                this.gObj = SequenceControl.singleton.Adpter.GetObjByGuid(this.guid);
            
            //基本属性初始化
            CreateBaseManagers();

            this.mgr = mgr;
            // A missing object only logs a warning; loading continues so the tracks still load
            // their data.
            if (gObj == null)
            {
                Debug.LogWarning("sequence " + name + ", gObj get failed");
            }
            // One finish callback is expected per track, e.g. three tracks need three LoadFinish
            // calls before delSequenceLoadFinish fires.
            LoadCount = listTrack.Count;
         

            //没有track就直接初始化加载
            if (LoadCount == 0)
            {
                // With no tracks the count is primed to one, so the single LoadFinish call here
                // reaches zero and signals completion at once.
                LoadCount = 1;
                LoadFinish();
            }
            else
            {
                //对所有track 进行初始化
                foreach (SequenceTrackBase track in listTrack)
                {
                    // The callback is wired before Load and the count is already set, so a track
                    // that finishes during its own Load is still counted correctly.
                    track.delTrackLoadFinish = LoadFinish;
                    track.Owner = this;

                    //实现track中定义的Init and Load
                    if (!track.bInit)
                    {
                        // bInit guards Init, so a track that is loaded again keeps its earlier
                        // setup, while Load runs every time.
                        track.Init();
                        track.bInit = true;
                    }
                    track.Load();
                }
            }

        }


        ///<summary>
        /// 创建基础修改器，位置旋转缩放
        ///</summary>
        private void CreateBaseManagers()
        {
            // Managers are built once per instance; later Load calls keep the same three managers
            // and the changes registered with them.
            if (isBaseLoadManagers)//已经加载过
                return;

            isBaseLoadManagers = true;

            // Clearing before adding keeps exactly three entries in position, rotation, scale
            // order, which RefreshAllChanges indexes by position.
            ChangeManagers.Clear();

            // A zero scale is read as "origin never captured", so the transform is sampled once;
            // data loaded with a non-zero scale keeps its stored origin. If gObj is null here the
            // sampling is skipped.
            if(origionScale == Vector3.zero && gObj != null)
            {
                origionPosition = gObj.transform.position;
                origionRotation = gObj.transform.rotation;
                origionScale = gObj.transform.localScale;
            }

            ChangeManagers.Add(ChangeManagerFactory.CreateChangeManager(ManagerType.position, this));
            ChangeManagers.Add(ChangeManagerFactory.CreateChangeManager(ManagerType.rotation, this));
            ChangeManagers.Add(ChangeManagerFactory.CreateChangeManager(ManagerType.scale, this));
        }

        /// <summary>
        /// Precondition: CreateBaseManagers has run, otherwise no manager matches the change's
        /// type.
        /// </summary>
        public void ChangeFindOwnManager(ChangeBase change)
        {
            ChangeManageBase manager = ChangeManagers.Find( x => x.type == change.mType );
            manager.changes.Add(change);

        }

        //刷新改变
        public void RefreshChange()
        {
            // Applies every manager's changes whether or not they were touched; RefreshAllChanges
            // is the selective form used by playback.
            ChangeManagers.ForEach(x => x.DoChange());
        }


        //获取指定类型修改的新位置
        public object GetNewOffset(ManagerType type)
        {
            // Delegates to the manager whose type matches; the caller casts the returned object.
            return
                       ChangeManagers.Find(x => x.type == type)
                       .GetNewOffset();
        }


        ///<summary>
        /// 其余修改给出的位置偏移
        ///</summary>
        public object GetOtherOffsets(ChangeBase self)
        {

            // Passes self to the manager of the same type, which works out the offset the other
            // changes contribute.
            return ChangeManagers.Find(x => x.type == self.mType)
                .GetOtherOffsets(self);
        }


        //矫正信息
        public object CorrectAddData(SequenceTrackBase track ,object data, ManagerType type)
        {
            // The track's own change of this type is the one handed to GetOtherOffsets, so the
            // result is the value left for this track once the other changes are removed.
            ChangeBase thisChange = track.list_changes.Find(change => change.mType == type);
            switch (type)
            {
                case ManagerType.position:
                    // Position example: target (5,0,0) with other offsets (2,0,0) leaves (3,0,0)
                    // for this track.
                    Vector3 prePos = (Vector3)GetOtherOffsets(thisChange);
                    data = (Vector3)data - prePos;
                    break;

                case ManagerType.rotation:

                    // Rotation is removed by pre-multiplying the inverse, so prerota * result
                    // equals the given rotation; quaternions cannot be subtracted like vectors.
                    Quaternion prerota = (Quaternion)GetOtherOffsets(thisChange);
                    data = Quaternion.Inverse(prerota) * (Quaternion)data;

                    
                    break;
                case ManagerType.scale:

                    // Scale offsets are removed like position: target (2,2,2) with others (1,1,1)
                    // leaves (1,1,1).
                    Vector3 prescale = (Vector3)GetOtherOffsets(thisChange);
                    data = (Vector3)data - prescale;
                    break;
            }

            // Any other type falls through the switch and returns data unchanged.
            return data;
        }

        //清除track对修改管理器的修改引用
        public void ClearChangeManagerRef(SequenceTrackBase track)
        {
            //引用那些管理器
            track.list_changes.ForEach(c =>
            {
                // Each change of the track is handed to the manager of its own type to drop.
                ChangeManagers.Find(m => m.type == c.mType)
                .RemoveChangeRef(c);
            }
            );
        }

      
        //载入完成
        private void LoadFinish()
        {

            // Shared by the tracks through delTrackLoadFinish and by Load when there are no
            // tracks; only the call that reaches zero notifies.
            LoadCount--;
            if (LoadCount == 0)
            {
                if (delSequenceLoadFinish != null)
                    delSequenceLoadFinish();
            }
        }

        //基类函数
        public void OnUpdate(double deltaTime)
        {


            //Update子Track
            if (listTrack.Count > 0)
            {
                // Tracks update before the record controller in each tick.
                foreach (SequenceTrackBase track in listTrack)
                {
                    track.OnUpdate(deltaTime);
                }
            }

            //录制控制器
            if(rcController != null)
                rcController.Update(deltaTime);

        }

        /// <summary>
        /// All tracks write into the same node, in list order.
        /// </summary>
        public void Serialze(System.Xml.XmlElement node)
        {
            //序列化子节点
            foreach (SequenceTrackBase track in listTrack)
            {
                track.Serialze(node);
            }
        }

        public void UnSerialze(System.Xml.XmlElement node)
        {

        }


        //创建track 
        public SequenceTrackBase CreateTrack(string type ,ref bool bNew)
        {
           
            // Reuse rule: a track of the same type is returned when its class has no
            // SequenceTrackAttribute or has EnableMultiple false; types with EnableMultiple true
            // get a new track on every call.
            foreach (SequenceTrackBase track in listTrack)
            {
                if (track.type == type)
                {
                    SequenceTrackAttribute att = (SequenceTrackAttribute)Attribute.GetCustomAttribute(track.GetType(), typeof(SequenceTrackAttribute));

                    //不能滋生的再次使用
                    if(att == null || !att.EnableMultiple)
                    {
                        // bNew is written only here; when a track is created, the caller's value
                        // is left as passed, so it must start true for the two cases to be told
                        // apart.
                        bNew = false;
                        return track;
                    }
                }
            }

            SequenceTrackBase trackNew = SequenceTrackFactory.CreateTrack(type);

            // Owner and object are set before Init so Init can see them.
            trackNew.Owner = this;
            trackNew.gObj = this.gObj;

            if (trackNew != null)
                listTrack.Add(trackNew);

            if (!trackNew.bInit)
            {
                trackNew.Init();
                trackNew.bInit = true;
            }
            return trackNew;
        }

        //移除track
        public void RemoveTrack(SequenceTrackBase track)
        {
            track.Destroy();
            listTrack.Remove(track);
        }

        //获取指定track
        public SequenceTrackBase GetTrack(string type)
        {
            foreach (SequenceTrackBase track in listTrack)
            {
                if (track.type == type)
                {
                    return track;
                }
            }
            return null;
        }

        //预览播放开始前调用
        public virtual void PrePlay() { }


        //播放到某一帧
        public void PlayFrame(int frameCount)
        {

            // The warning does not stop playback; tracks still get the frame.
            if (gObj == null)
            {
                Debug.LogWarning("obj is null: sequence name:" + name + ", some Tracks will Play failed");
            }

            if (bRecord)
                return;

            //待刷新的属性
            bool[] needFresh = new bool[3];

            // Only tracks whose PlayFrame returns true mark their change types, and the flags are
            // OR-ed so each type is refreshed once for all tracks.
            foreach (SequenceTrackBase track in listTrack)
            {
                if (track.PlayFrame(frameCount))
                {

                    bool[] temp = GetNeedRefresh(track);
                    for (int i = 0; i < 3; ++i)
                    {
                        needFresh[i] = needFresh[i] || temp[i];
                    }
                }

            }

            // Example: a position track and a rotation track both hitting set those two flags, so
            // two managers refresh once each and scale is left alone.
            RefreshAllChanges(needFresh);
        }

        /// <summary>
        /// Marks slot (int)mType for each change the track owns; a track with no changes returns
        /// all false.
        /// </summary>
        private bool[] GetNeedRefresh(SequenceTrackBase track)
        {
            bool[] needFresh = new bool[3];

            if (track.list_changes.Count > 0)
            {
                foreach (ChangeBase change in track.list_changes)
                {
                    needFresh[(int)change.mType] = true;
                }
            }
            return needFresh;
        }


        //预览某一帧
        public void SampleFrame(int frame)
        {

            // bSample turns preview off for this sequence only; PlayFrame does not check it.
            if (!bSample)
                return;
            if (bRecord)
                return;

            if (gObj == null)
            {
                Debug.LogWarning("obj is null: sequence name:" + name + ", some Tracks will Preview failed ! ");
            }

            // Merges the refresh flags the same way PlayFrame does.
            bool[] needFresh = new bool[3];
            foreach (SequenceTrackBase track in listTrack)
            {
                if (track.SampleFrame(frame))
                {
                    bool[] temp = GetNeedRefresh(track);
                    for(int i = 0; i < 3; ++i)
                    {
                        needFresh[i] = needFresh[i] || temp[i];
                    }

                }
            }

            RefreshAllChanges(needFresh);
        }

        //开始播放
        public void BeginPlay(int beginframe)
        {

            // Forwards the start frame to each track; nothing is refreshed here.
            foreach (SequenceTrackBase track in listTrack)
            {
                track.BeginPlay(beginframe);
            }
        }


        //停止播放
        public void Stop()
        {

            foreach (SequenceTrackBase track in listTrack)
            {
                track.Stop();
            }
        }


        //暂停播放
        public void Pause()
        {
            foreach (SequenceTrackBase track in listTrack)
            {
                track.Pause();
            }
        }


        //打开录制控制器
        public void BeginRecord( string type , int begin = 0 )
        {
            bRecord = true; 
            
            rcController = RecordControllerFactory.CreateController(type); 
            // The controller is given this sequence in Init and is then ticked from OnUpdate until
            // EndRecord.
            rcController.Init(this);
            
            foreach ( SequenceTrackBase track in listTrack )
            {
                track.BeginRecord(begin);
            }

        }


        //录制一帧
        public void RecordOneFrame(int frame)
        {
            // Frame capture is left to the tracks; the controller is not called here.
            foreach (SequenceTrackBase track in listTrack)
            {
                track.RecordOneFrame(frame);
            }
        }


        //录制结束
        public void EndRecord(int EndFrame , float Tolerance = 0.01f)
        {
            // The controller is destroyed before the tracks finish, and Tolerance (default 0.01)
            // is passed unchanged to each track.
            bRecord = false;
            if (rcController != null)
            {
                rcController.OnDestroy();
                rcController = null;
            }
            
           


            foreach(SequenceTrackBase track in listTrack)
            {
                track.EndRecord(EndFrame, Tolerance);
            }
        }


        //刷新一波修改
        public virtual void RefreshAllChanges(bool[] needFresh)
        {
            // Index i is both the (int)mType slot set by GetNeedRefresh and a position in
            // ChangeManagers, which CreateBaseManagers fills in position, rotation, scale order,
            // so those two orders must agree.
            for (int i = 0; i < 3; ++i)
            {
                if(needFresh[i])
                {
                    ChangeManagers[i].DoChange();
                }
            }
        }



        //销毁，主要是在编辑过程中，因为Object将不存在了，需要把裁剪的引用置空
        public void Destroy()
        {
            // Only the tracks are destroyed; the change managers and any record controller are
            // left as they are.
            listTrack.ForEach(x => x.Destroy());
        }


    }


}
