/*
 * Drives skeletal animation clips on the track's object gObj and on a hidden clone of Owner.gObj,
 * so a timeline can both preview and play them. Init registers position, rotation and scale
 * changes with the owner, then records a base pose: the clone's root transform plus the local
 * transforms of gObj's descendants. In edit mode SampleFrame plays the key's clip; otherwise
 * GetAnimationSamplePercent maps a frame to a key and a time in seconds, and SampleAnimationClip
 * poses both objects with AnimationClip.SampleAnimation. During play, PlaykeyFrame starts the clip
 * on both objects through AnimationPlayer components, and OnUpdate advances _playTime against the
 * clip length, refreshes the offsets and fires the stored end callback once. Offsets are always
 * measured against entry 0 of the base pose.
 */
using UnityEngine;
using NS_Sequence;
using System;
using GarreLor;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SequenceExtension
{

    /// <summary>
    /// 骨骼变形轨道
    /// </summary>
    public class SequenceTrack_PlayAnimation : SequenceTrack<Track_KeyFrame_PlayAnimation>
    {
        /// <summary>
        /// Set by GetAnimationSamplePercent: true when no key claimed the frame, false otherwise.
        /// It also gates that method's look-ahead on the next call, so its value carries over from
        /// the previous sample.
        /// </summary>
        [XmlIgnore]
        private bool bBaseAnim = false; //用以判断当前帧数是否在动画之前

        [XmlIgnore]
        private AnimationClip baseBodyAnim; //基础T-POSE姿势，所有动画播放前都会将姿势归零到这个基础t-pose
        /// <summary>
        /// Set in GetAnimationSamplePercent to the clip of a key whose range the frame has passed.
        /// SampleFrame holds this clip's start or end pose when no key covers the frame.
        /// </summary>
        [XmlIgnore]
        private AnimationClip lastAnim; //最近播放的骨骼动画，一般用于记录骨骼动画是否已播放结束

        /// <summary>
        /// Entry 0 is the clone's world position, rotation and local scale. Entry i (i ≥ 1) is the
        /// local transform of gObj's i-th Transform from GetComponentsInChildren(true), with the
        /// root skipped. RePlaySkeleton relies on this count matching the current hierarchy.
        /// </summary>
        [XmlIgnore]
        private List<SimpleTransform> t_posData = new List<SimpleTransform>(); //t-pose中的骨骼位置信息

        /// <summary>
        /// OnUpdate sets this true while _playTime is below the clip length and false when the end
        /// is detected. PlayFrame returns it.
        /// </summary>
        [XmlIgnore]
        private bool bPlaying = false; //骨骼动画是否正在播放
        /// <summary>
        /// Found or added on the clone by initAnimator. Its gameObject is what SampleAnimationClip
        /// poses, and OnUpdate reads its transform for the offsets.
        /// </summary>
        [XmlIgnore]
        private Animator m_Animator; //骨骼动画绑定的Animator组件
        /// <summary>
        /// Player on the clone; PlayAnimation starts the same clip on it and on animAcObj.
        /// </summary>
        [XmlIgnore]
        private AnimationPlayer animAction; //骨骼动画事件触发
        /// <summary>
        /// Player on gObj, paired with animAction.
        /// </summary>
        [XmlIgnore]
        private AnimationPlayer animAcObj; //骨骼动画事件触发
        /// <summary>
        /// Set by initAnimator; StoreTpose(true) clears it, so the next play or sample looks up the
        /// Animators again.
        /// </summary>
        [XmlIgnore]
        private bool bInitOk = false; //Animator是否初始化完成（加载动画）
        /// <summary>
        /// Callback of the clip now playing. It is run when a newer PlayAnimation replaces that
        /// clip, when OnUpdate sees the end, and in Destroy.
        /// </summary>
        [XmlIgnore]
        private Action PlayEndEvent; //骨骼动画播放结束后反射时间
        [XmlIgnore]
        private GameObject fake;//为了方便操作，单独创建一个空的物体用以播放骨骼动画
                                //我们对骨骼动画差值过程中，会对物体的位置进行调整（如果骨骼动画正（T-Pose）执行上一个动画，或者对代理物体位置改变，会导致播放的骨骼动画产生位置偏差），
                                //要么添加额外的值来专门修改代理物体的实时偏差值，更简单的做法就是以代理物体播放的当前帧差值为基础，在此基础上播放动画
                                //所以就是用 (当前帧差值 V1)+(动画当前帧差值V2)= 实时偏差值
        [XmlIgnore]
        private Vector3 offset = Vector3.zero; //以上面的V1、V2计算出的实时偏差值
        [XmlIgnore]
        private Vector3 oldPostion; //差值中

        /// <summary>
        /// StopAnimation and PauseAnimation set _playTime to this value, which OnUpdate treats as
        /// the clip having finished.
        /// </summary>
        [XmlIgnore]
        private float _curAnimClipLength = 0; //当前骨骼动画时间长度，播放时会Addtime的策略播放，好处在于播暂停和播放停止的时候比较好处理
        [XmlIgnore]
        private float _playTime = 0; //当前骨骼动画已经播放时间
        /// <summary>
        /// Edge detector for the end of a clip. Example: for a 2 s clip, the first update sets this
        /// true; the first update with _playTime ≥ 2 fires the callback and clears it, so the
        /// callback fires once per play.
        /// </summary>
        [XmlIgnore]
        private bool _lastPlayState = false;//缓存上一帧的动画播放状态是否或正在播放，用以确认动画播放结束后触发反射事件

        /// <summary>
        /// Order matters: InitChange needs Owner from base.Init, and StoreTpose creates the clone
        /// and fills t_posData. Each call appends to both lists.
        /// </summary>
        public override void Init()
        {
            base.Init();
            InitChange();
            StoreTpose(false);

        }

        public override void Load()
        {
            base.Load();
        }

        /// <summary>
        /// 初始化修改器值,告诉SatndardCharacterManager什么轨道会修改什么参数
        /// </summary>
        private void InitChange()
        {
            // Index order is fixed: 0 position, 1 rotation, 2 scale. CaculateNewOffset writes to
            // these indices.
            list_changes.Add(new ChangeBase { offset = Vector3.zero, mType = ManagerType.MANAGER_POSITION });
            list_changes.Add(new ChangeBase { offset = Quaternion.identity, mType = ManagerType.MANAGER_ROTATE });
            list_changes.Add(new ChangeBase { offset = Vector3.zero, mType = ManagerType.MANAGER_SCALE });
            list_changes.ForEach(x => { Owner.ChangeFindOwnManager(x); });
        }

        /// <summary>
        /// Offsets against base entry 0: position difference, rotation delta rotation *
        /// inverse(base), and scale difference. Example: base (0,0,0) with scale (1,1,1); current
        /// (0,1,0) with scale (1,1,1) gives (0,1,0) and (0,0,0), with identity rotation when the
        /// rotations are equal.
        /// </summary>
        private void CaculateNewOffset(Vector3 Position, Quaternion rotation, Vector3 scale)
        {
            list_changes[0].offset = Position - t_posData[0].position;
            list_changes[1].offset = rotation * Quaternion.Inverse(t_posData[0].rotation);
            list_changes[2].offset = scale - t_posData[0].scale;
        }

        /// <summary>
        /// 骨骼动画的采样处理（便于骨骼动物拖动在场景中预览）
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public override bool SampleFrame(int frame)
        {
            // In edit mode the key found at this frame is played through PlayAnimation, not
            // sampled, and the method then returns false.
            if (SequenceControl.singleton.curEditScene.bEditMode)
            {
                Track_KeyFrame_PlayAnimation sampleKey = this.GetFrameValue(frame) as Track_KeyFrame_PlayAnimation;
                if (sampleKey != null)
                {
                    PlayAnimation(sampleKey.animClip);
                }
            }
            else
            {
                // A result of -1 for both the key and the time means no key's range claimed the
                // frame.
                int iKeyFrameFind = 0;
                float fSamplePercent = this.GetAnimationSamplePercent(frame, out iKeyFrameFind);

                if (iKeyFrameFind == -1 && fSamplePercent == -1)
                {
                    // Reached before any key range: sample lastAnim at time 0, then write the base
                    // pose back.
                    if (bBaseAnim)
                    {
                        if (lastAnim != null)
                        {
                            SampleAnimationClip(lastAnim, 0);
                        }
                        RePlaySkeleton();
                        base.SampleFrame(frame);

                        return true;
                    }
                    else
                    {
                        // A key's range was passed but none covers this frame, so hold lastAnim's
                        // final pose; with no recorded clip, report false.
                        if (lastAnim == null) return false;
                        SampleAnimationClip(lastAnim, lastAnim.length);
                        base.SampleFrame(frame);
                        return true;
                    }
                }

                // The key is looked up by its start frame, and fSamplePercent is the time in
                // seconds since that start.
                Track_KeyFrame_PlayAnimation key = this.GetFrameValue(iKeyFrameFind) as Track_KeyFrame_PlayAnimation;
                if (key != null)
                {
                    SampleAnimationClip(key.animClip, fSamplePercent);
                    base.SampleFrame(frame);
                    return true;
                }
            }
            base.SampleFrame(frame);
            return false;
        }

        /// <summary>
        /// Reports bPlaying, which OnUpdate maintains, so the track stays active while clip time
        /// remains.
        /// </summary>
        public override bool PlayFrame(int frameCount)
        {
            base.PlayFrame(frameCount);
            return bPlaying;
        }
        /// <summary>
        /// 此方法只能处理sample，play的时候没有用到这个方法
        /// </summary>
        /// <param name="NowFrame"></param>
        /// <param name="FindKeyFrame"></param>
        /// <returns></returns>
        private float GetAnimationSamplePercent(int NowFrame, out int FindKeyFrame)
        {
            // Returns seconds, not a fraction. Example: with fixedDeltaTime 0.02, a key at 100 and
            // a 1 s clip, EndFrame is 150. Frame 125 gives 0.5 s with key 100, frame 150 gives 1.0
            // s, and frame 160 records the clip as lastAnim.
            float fPercent = -1;
            int iFindKeyFrame = -1;

            bool bProcess = false;
            // There is no break, so with overlapping keys the last matching key in list order sets
            // the result.
            foreach (Track_KeyFrame Keyframe in listKeyFrame)
            {
                // A frame before a key is noted at time 0 only when the previous call had
                // bBaseAnim false and nothing has matched yet. This alone does not set bProcess.
                if (NowFrame < Keyframe.keyframe)
                {
                    if (!bBaseAnim && !bProcess)
                    {
                        fPercent = 0;
                        iFindKeyFrame = Keyframe.keyframe;
                    }
                }

                Track_KeyFrame_PlayAnimation data = Keyframe as Track_KeyFrame_PlayAnimation;
                //这个Length时间是可以进行变换的
                int EndFrame = (int)((data.length) / Time.fixedDeltaTime) + data.keyframe;
                if (NowFrame == EndFrame)
                {
                    bProcess = true;
                    fPercent = (EndFrame - Keyframe.keyframe) * Time.fixedDeltaTime;
                    iFindKeyFrame = Keyframe.keyframe;
                }

                // Past the start: frames inside the range give the elapsed time, and frames at or
                // after EndFrame record the clip as lastAnim.
                if (NowFrame > Keyframe.keyframe)
                {
                    if (NowFrame < EndFrame)
                    {
                        bProcess = true;
                        fPercent = (NowFrame - Keyframe.keyframe) * Time.fixedDeltaTime;
                        iFindKeyFrame = Keyframe.keyframe;
                    }
                    else
                    {
                        bProcess = true;
                        if (lastAnim != data.animClip) lastAnim = data.animClip;
                    }
                }
            }

            // The bBaseAnim written here is read by SampleFrame and by the next call.
            if (!bProcess)
            {
                FindKeyFrame = -1;
                bBaseAnim = true;
                return -1;
            }
            else
            {
                bBaseAnim = false;
                FindKeyFrame = iFindKeyFrame;
                return fPercent;
            }
        }

        /// <summary>
        /// 播放game状态下的骨骼动画
        /// </summary>
        /// <param name="key"></param>
        public override void PlaykeyFrame(Track_KeyFrame_PlayAnimation key)
        {
            // The end callback destroys the clone's AnimationPlayer at once; its OnDestroy then
            // destroys its PlayableGraph. The callback runs when the clip ends or when another
            // PlayAnimation replaces it.
            base.PlaykeyFrame(key);
            if (key.animClip)
            {
                PlayAnimation(key.animClip, () =>
                {
                    GameObject.DestroyImmediate(fake.GetComponent<AnimationPlayer>());
                });
            }
            else
            {
                // Without a clip reference, the clip is loaded asynchronously by guid.
                PlayAnimationByResId(key.guid, () =>
                {
                    GameObject.DestroyImmediate(fake.GetComponent<AnimationPlayer>());
                });
            }
        }

        #region 骨骼动画中心处理接口
        /// <summary>
        /// 创建一个空物体，通过空物体播放对应的骨骼信息
        /// </summary>
        private void CreateFake()
        {
            // The clone copies Owner.gObj. Its renderer is hidden and every descendant is
            // deactivated (index 0 is the root itself), so only the root stays active.
            fake = GameObject.Instantiate<GameObject>(Owner.gObj);
            fake.name = "AnimationFake";
            if (fake.GetComponent<Renderer>())
                fake.GetComponent<Renderer>().enabled = false;
            Transform[] TransFormElements = fake.GetComponentsInChildren<Transform>();
            for (int i = 1; i < TransFormElements.Length; i++)
            {
                TransFormElements[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 暂存骨骼动画t_pode姿势的骨骼位置信息
        /// </summary>
        /// <param name="bRestore">是否重置t_pose</param>
        private void StoreTpose(bool bRestore = false)
        {
            // With bRestore, the old clone is destroyed and the data cleared first, so the list is
            // rebuilt as entry 0 plus the current hierarchy.
            if (bRestore)
            {
                if (this.fake.gameObject != null)
                {
                    GameObject.Destroy(fake);
                    t_posData.Clear();
                    bInitOk = false;
                }
            }
            CreateFake();

            //加入基础姿势到t_posData
            SimpleTransform BaseData = new SimpleTransform() { position = fake.transform.position, rotation = fake.transform.rotation, scale = fake.transform.localScale };
            t_posData.Add(BaseData);

            // Inactive objects are included so the count matches the lookup in RePlaySkeleton.
            Transform[] TransFormElements = gObj.GetComponentsInChildren<Transform>(true);

            for (int i = 1; i < TransFormElements.Length; i++)
            {
                SimpleTransform data = new SimpleTransform();
                data.position = TransFormElements[i].localPosition;
                data.rotation = TransFormElements[i].localRotation;
                data.scale = TransFormElements[i].localScale;
                t_posData.Add(data);
            }
        }
        /// <summary>
        /// Moves gObj in world space by a; ChangeDataDes with the same vector undoes it.
        /// </summary>
        public void ChangeDataAdd(Vector3 a)
        {
            gObj.transform.position = gObj.transform.position + a;
        }
        public void ChangeDataDes(Vector3 d)
        {
            gObj.transform.position = gObj.transform.position - d;
        }
        /// <summary>
        /// Disables gObj's Animator so it cannot overwrite the restored pose. It then either
        /// rebuilds the stored pose when the hierarchy size changed, or writes the stored locals
        /// back and resets the offsets.
        /// </summary>
        private void RePlaySkeleton()
        {
            Animator lastAnimator = gObj.GetComponentInChildren<Animator>();
            if (lastAnimator != null)
            {
                if (lastAnimator.enabled)
                {
                    lastAnimator.enabled = false;
                }
            }

            Transform[] TransFormElements = gObj.GetComponentsInChildren<Transform>(true);
            int count = t_posData.Count;
            // On a mismatch the base pose is recaptured, and nothing is restored in this call.
            if (TransFormElements.Length != count)
            {
                Debug.Log(TransFormElements.Length);
                Debug.Log(t_posData.Count);
                Debug.Log("物体骨骼信息改变，重新保存基础骨骼位置");
                StoreTpose(true);
            }
            else
            {
                Animator animator = gObj.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.enabled = false;
                }

                // Index 0 is skipped because the root is handled through the offsets, not written
                // directly.
                for (int i = 1; i < TransFormElements.Length; i++)
                {
                    TransFormElements[i].localPosition = t_posData[i].position;
                    TransFormElements[i].localRotation = t_posData[i].rotation;
                    TransFormElements[i].localScale = t_posData[i].scale;
                }
                // With the base values, CaculateNewOffset yields zero position, identity rotation
                // and zero scale offsets.
                CaculateNewOffset(t_posData[0].position, t_posData[0].rotation, t_posData[0].scale);
            }
        }
        #endregion

        #region 骨骼动画播放核心代码

        public void initAnimator()
        {
            if (fake == null || gObj == null)
            {
                Debug.Log("Animation agent obj not find");
                return;
            }
            // GetComponentInChildren skips inactive objects, and CreateFake deactivated every
            // descendant, so this finds the clone root's Animator or nothing.
            m_Animator = fake.GetComponentInChildren<Animator>();

            Animator gObjAnimator = gObj.GetComponentInChildren<Animator>();
            // Whichever side lacks an Animator gets a new one so AnimationPlayer always finds
            // a component to drive.
            if (m_Animator == null)
                m_Animator = fake.AddComponent<Animator>();
            // Whichever object lacks an Animator gets a new one, so AnimationPlayer always finds a
            // component to drive.
            if (gObjAnimator == null)
            {
                gObjAnimator = gObj.AddComponent<Animator>(); // 添加一个空白的Animator组件，防止动画播放的时候缺少AnimatorController
            }

            bInitOk = true;
        }
        /// <summary>
        /// 播放此方法是在运行过程中使用
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="PlayEndCallBack"></param>
        public void PlayAnimation(AnimationClip clip, Action PlayEndCallBack = null)
        {
            // The order of steps matters: enable both Animators, run the interrupted clip's
            // callback, get or add both players, play, then store the new callback and reset
            // timing. clip must be non-null because its length is read.
            if (fake == null)
            {
                Debug.Log("Animation agent obj not find");
                return;
            }
            if (!bInitOk)
            {
                initAnimator();
            }
            if (m_Animator != null && !m_Animator.isActiveAndEnabled)
            {
                m_Animator.enabled = true;
            }
            if (gObj.GetComponent<Animator>() != null)
            {
                gObj.GetComponent<Animator>().enabled = true;
            }

            // The previous clip's callback runs before the new clip starts. In PlaykeyFrame it
            // destroys the clone's player; Unity's == then treats animAction as null, so the
            // player is added again below.
            if (PlayEndEvent != null)
            {
                PlayEndEvent();
            }

            if (animAction == null)
            {
                animAction = fake.GetComponent<AnimationPlayer>();
                if (animAction == null)
                {
                    animAction = fake.AddComponent<AnimationPlayer>();
                }
            }
            if (animAcObj == null)
            {
                animAcObj = gObj.GetComponent<AnimationPlayer>();
                if (animAcObj == null)
                    animAcObj = gObj.AddComponent<AnimationPlayer>();
            }
            animAction.Play(clip);
            animAcObj.Play(clip);

            PlayEndEvent = null;
            PlayEndEvent = PlayEndCallBack;

            // Putting _playTime back below the clip length makes the next OnUpdate treat the clip
            // as running.
            _playTime = 0;
            _curAnimClipLength = clip.length;
        }

        /// <summary>
        /// 采样动画，用以在编辑器预览中进行骨骼状态的跳转和预览
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="time"></param>
        public void SampleAnimationClip(AnimationClip clip, float time)
        {
            // If the clone's Animator has no controller, one is loaded by name. It comes from the
            // sequence asset bundle, which also sets gObj's root Animator, or otherwise from
            // Resources, which sets the clone only.
            if (!bInitOk)
            {
                initAnimator();
            }
            if (m_Animator.runtimeAnimatorController == null)
            {
                if (SequenceControl.singleton.SequenceDataAssets)
                {
                    m_Animator.runtimeAnimatorController = SequenceControl.singleton.SequenceDataAssets.LoadAsset<RuntimeAnimatorController>("PlayCameraController");
                    if (gObj.GetComponent<Animator>() != null)
                        gObj.GetComponent<Animator>().runtimeAnimatorController = SequenceControl.singleton.SequenceDataAssets.LoadAsset<RuntimeAnimatorController>("PlayCameraController");
                }
                else
                {
                    try
                    {
                        m_Animator.runtimeAnimatorController = Resources.Load("PlayCameraController") as RuntimeAnimatorController;
                    }
                    catch
                    {
                        Debug.LogWarning("没有默认的runtimeController资源，可能会导致动画无法正常播放");
                    }

                }

            }
            // Both Animators are disabled so the sampled pose is not overwritten on the next
            // Animator update.
            if (m_Animator != null)
            {
                m_Animator.enabled = false;
            }
            if (gObj.GetComponent<Animator>() != null)
            {
                gObj.GetComponent<Animator>().enabled = false;
            }
            //确认当前状态机并没有播放动画了

            clip.SampleAnimation(m_Animator.gameObject, time);
            // The same time in seconds is sampled on both objects; the offsets then come from the
            // clone's root transform.
            clip.SampleAnimation(gObj, time);
            CaculateNewOffset(m_Animator.transform.position, m_Animator.transform.rotation, m_Animator.transform.localScale);
        }

        /// <summary>
        /// 播放此方法是在运行过程中使用
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="PlayEndCallBack"></param>
        public void PlayAnimationByResId(string resId, Action PlayEndCallBack = null)
        {
            if (fake == null)
            {
                Debug.Log("Animation agent obj not find");
                return;
            }
            if (!bInitOk)
            {
                initAnimator();
            }
            // Two nested async steps: the clip plays only after both callbacks arrive, which may
            // be after later calls.
            ResFactory.Instance.GetAssetFile(resId, x =>
            {
                ResFactory.Instance.LoadRes(LoaderResType.RES_ANIMATION, resId,
                    (baseData) =>
                    {
                        AnimationClip clip = baseData.Get() as AnimationClip;
                        PlayAnimation(clip, () =>
                        {
                            if (PlayEndCallBack != null)
                                PlayEndCallBack();
                        });
                    });
            }
        );

        }

        /// <summary>
        /// Stops both graphs and sets _playTime to the clip length. The next OnUpdate then ends the
        /// clip and fires PlayEndEvent once, if a play was in progress.
        /// </summary>
        public void StopAnimation()
        {
            if (fake == null)
            {
                Debug.Log("Animation agent obj not find");
                return;
            }
            if (!bInitOk)
            {
                initAnimator();
            }
            animAcObj = gObj.GetComponent<AnimationPlayer>();
            if (animAcObj != null)
            {
                animAcObj.Stop();
                _playTime = _curAnimClipLength;
            }
            animAction = fake.GetComponent<AnimationPlayer>();
            if (animAction != null)
            {
                animAction.Stop();
                _playTime = _curAnimClipLength;
            }
        }

        /// <summary>
        /// Halts both graphs, and like StopAnimation sets _playTime to the clip length, so OnUpdate
        /// treats the clip as finished and fires its callback.
        /// </summary>
        public void PauseAnimation()
        {
            if (fake == null)
            {
                Debug.Log("Animation agent obj not find");
                return;
            }
            if (!bInitOk)
            {
                initAnimator();
            }
            animAcObj = gObj.GetComponent<AnimationPlayer>();
            if (animAcObj != null)
            {
                animAcObj.Pause();
                _playTime = _curAnimClipLength;
            }
            animAction = fake.GetComponent<AnimationPlayer>();
            if (animAction != null)
            {
                animAction.Pause();
                _playTime = _curAnimClipLength;
            }
        }
        #endregion

        /// <summary>
        /// Time advances by Time.deltaTime, not by the DeltaTime argument. For a 1 s clip at 60
        /// fps, about 60 updates pass before the end fires.
        /// </summary>
        public override void OnUpdate(double DeltaTime)
        {
            base.OnUpdate(DeltaTime);
            if (m_Animator != null)
            {
                if (_playTime < _curAnimClipLength)
                {
                    if (!bPlaying)
                    {
                        bPlaying = true;
                    }
                    _playTime += Time.deltaTime;
                    CaculateNewOffset(m_Animator.transform.position, m_Animator.transform.rotation, m_Animator.transform.localScale);
                }
                //如果骨骼动画播放完毕，就清理当前event并执行一次反射事件
                if (!_lastPlayState && _playTime< _curAnimClipLength)
                {
                    _lastPlayState = true;
                }else if(_lastPlayState && _playTime >= _curAnimClipLength)
                {
                    bPlaying = false;
                    _lastPlayState = false;
                    if (PlayEndEvent != null)
                    {
                        PlayEndEvent();
                    }
                    PlayEndEvent = null;
                }
            }
        }

        /// <summary>
        /// The order of steps matters: remove the clone's player, run any pending callback while
        /// fake still exists, restore gObj's base pose, then destroy the clone.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (bInitOk)
            {
                if (fake != null) GameObject.Destroy(fake.GetComponent<AnimationPlayer>());
            }

            if (PlayEndEvent != null)
            {
                PlayEndEvent();
            }
            PlayEndEvent = null;
            RePlaySkeleton();
            if (fake != null) GameObject.Destroy(fake.gameObject);
        }

        /// <summary>
        /// Rejects go if any MonoBehaviour's assembly full name, or any assembly it references,
        /// contains the checked substring. An object with no MonoBehaviours passes.
        /// </summary>
        public override bool TrackCheck(GameObject go)
        {
            Component[] components = go.GetComponents(typeof(MonoBehaviour));

            foreach (Component component in components)
            {
                if (component.GetType().Assembly.FullName.Contains("HDAvatar"))
                {
                    return false;
                }

                var subcoms = component.GetType().Assembly.GetReferencedAssemblies();
                for (int i = 0; i < subcoms.Length; i++)
                {
                    if (subcoms[i].Name.Contains("HDAvatar"))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 暂停当前骨骼动画播放
        /// </summary>
        public override void Pause()
        {
            // Base state pauses first, then both graphs.
            base.Pause();
            PauseAnimation();
        }

        /// <summary>
        /// 停止当前骨骼动画播放
        /// </summary>
        public override void Stop()
        {
            // Base state stops first, then both graphs.
            base.Stop();
            StopAnimation();
        }
    }

    /// <summary>
    /// Value type holding one stored pose entry; see t_posData for how index 0 differs from the
    /// others.
    /// </summary>
    public struct SimpleTransform
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }

    /// <summary>
    /// A key naming one clip. animClip is not serialized, so after loading only guid remains and
    /// Load fetches the clip by it.
    /// </summary>
    public class Track_KeyFrame_PlayAnimation : Track_KeyFrame
    {
        [DragInfo(bGuid = true)]
        public string guid;

        [DragInfo(bObj = true)]
        [ShowUI(Style.eObjectField, LoopTimesFlag = "LoopTimes", LoopSpaceFlag = "LoopSpace")]
        [XmlIgnore]
        public AnimationClip animClip;

        public string ToSerializeName;

        [DragInfo(bName = true)]
        [XmlIgnore]
        public string animName
        {
            get
            {
                // The first read also caches the clip name in ToSerializeName. Without a clip it
                // logs an error and returns null.
                if (animClip == null)
                {
                    Debug.LogError("视频文件为空");
                    return null;
                }

                if (ToSerializeName == null)
                {
                    ToSerializeName = animClip.name;
                }
                return animClip.name;
            }
        }

        [DragInfo(bLength = true)]
        [XmlIgnore]
        public float length
        {
            get
            {
                // Returns 0 without a clip, so GetAnimationSamplePercent computes EndFrame equal
                // to the key frame.
                if (animClip == null)
                {
                    Debug.LogError("视频文件为空");
                    return 0;
                }
                return animClip.length;
            }
        }

        public int LoopTimes = 0;
        public int LoopSpace = 0;


        /// <summary>
        /// CB_LoadFinish fires immediately when the clip is already set, or later from
        /// LoadAnimationFinish.
        /// </summary>
        public override void Load()
        {
            isMedia = true;
            if (animClip == null)
            {
                Debug.Log("Track_KeyFrame_PlayAnimation begin Load:" + guid);
                SequenceControl.singleton.Adpter.GetAnimationResourceByGuid(guid, "Animation", LoadAnimationFinish);
            }
            else if (CB_LoadFinish != null) CB_LoadFinish(this);
        }

        private void LoadAnimationFinish(object loadobj)
        {
            // An empty result still reports finish, so whatever waits on CB_LoadFinish is notified
            // either way.
            if (loadobj == null)
            {
                Debug.LogWarning("LoadAnimationFinish but get nothing");
                if (CB_LoadFinish != null) CB_LoadFinish(this);
                return;
            }
            // The as cast leaves animClip null when the loaded object is not an AnimationClip.
            animClip = loadobj as AnimationClip;
            if (CB_LoadFinish != null) CB_LoadFinish(this);
        }
    }
}
