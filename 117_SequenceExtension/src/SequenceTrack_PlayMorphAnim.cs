/*
 * Drives facial blend-shape animation for a sequence track by animating a hidden clone of the
 * owner instead of the owner itself. Init loads the base face clip, clones the owner into fakeMan,
 * and then InitData binds the clone's Animator to an AnimatorOverrideController. Each keyframe's
 * clip is swapped into that controller's baseFaceAnim slot. Clips are applied with SampleAnimation
 * on the clone, and CopyBlendShapesFromFake pushes a range of the clone head's blend-shape weights
 * onto the real head. In edit mode, keys start timed playback that OnUpdate advances; otherwise
 * SampleFrame maps the frame to a clip time and samples it directly.
 */
using HDAvatarEditer;
using NS_Sequence;
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using GarreLor;

namespace SequenceExtension
{
    public class SequenceTrack_PlayMorphAnim : SequenceTrack<Track_KeyFrame_PlayMorphAnim>
    {
        [XmlIgnore]
        private AnimationClip baseFaceAnim;
        /// <summary>
        /// Clip of a key whose span the current frame has already passed; it is sampled at its end
        /// when no key span covers the frame.
        /// </summary>
        [XmlIgnore]
        private AnimationClip lastAnim;
        /// <summary>
        /// Written by every GetAnimationSamplePercent call: true when no key matched, so
        /// SampleFrame shows the base face; the next call reads it back.
        /// </summary>
        [XmlIgnore]
        bool bBaseAnim = false;
        /// <summary>
        /// Name of the clip slot replaced in the override controller, and also the asset name
        /// loaded as the base face clip.
        /// </summary>
        [XmlIgnore]
        string obserName = "baseFaceAnim";
        [XmlIgnore]
        private int layerIndex = 1;
        /// <summary>
        /// Blend-shape source: the renderer named "head" under the clone's Character.
        /// </summary>
        [XmlIgnore]
        SkinnedMeshRenderer head;
        /// <summary>
        /// Blend-shape target on the owner's own avatar, found through its Character's Head skin
        /// model.
        /// </summary>
        [XmlIgnore]
        SkinnedMeshRenderer realHead;
        /// <summary>
        /// Clone of the owner that the face clips are sampled onto.
        /// </summary>
        [XmlIgnore]
        GameObject fakeMan;
        [XmlIgnore]
        Character character;
        /// <summary>
        /// Set only once InitData has bound a controller, so each public entry point calls InitData
        /// again until it succeeds.
        /// </summary>
        [XmlIgnore]
        private bool bInitOk = false;
        [XmlIgnore]
        private AnimatorOverrideController ovController;
        [XmlIgnore]
        bool bPlaying = false;
        [XmlIgnore]
        private Animator m_Animator; // 角色动画

        [XmlIgnore]
        private AnimationClip faceAnim; // 最终展示的动画
        [XmlIgnore]
        private AnimationClip bodyAnim; // 最终展示的动画

        /// <summary>
        /// Length of the clip started by PlayMorphAnimationClip; OnUpdate plays while _playTime is
        /// below it, and while it is 0 nothing plays.
        /// </summary>
        [XmlIgnore]
        private float _curAnimClipLength = 0f;
        /// <summary>
        /// Edge flag that makes OnUpdate apply the end-of-clip pose once per playback.
        /// </summary>
        [XmlIgnore]
        private bool _lastPlayState = false;

        [XmlIgnore]
        private float _playTime = 0f;
        public override void Init()
        {
            base.Init();
            // The base face clip comes from the loaded asset bundle when there is one, otherwise
            // from Resources.
            if (SequenceControl.singleton.SequenceDataAssets != null)
            {
                baseFaceAnim = SequenceControl.singleton.SequenceDataAssets.LoadAsset<AnimationClip>(obserName);
            }
            else
            {
                baseFaceAnim = Resources.Load<AnimationClip>("SequenceEditorPlugin/" + obserName);
            }

            // Order matters: InitData needs fakeMan and ends by sampling baseFaceAnim, so both
            // must exist before it runs.
            InitFakeMan();
            InitData();
        }

        public override void Load()
        {
            base.Load();
        }

        public override bool SampleFrame(int frame)
        {
            base.SampleFrame(frame);

            // In edit mode, a key found for this exact frame restarts timed playback of its clip,
            // which is loaded by guid.
            if (SequenceControl.singleton.curEditScene.bEditMode)
            {
                Track_KeyFrame_PlayMorphAnim mKeyFrame = GetFrameValue(frame) as Track_KeyFrame_PlayMorphAnim;
                if (mKeyFrame != null)
                {
                    PlayMorphAnimation(mKeyFrame.guid);
                }
            }
            else
            {
                // Outside edit mode the frame becomes a clip time. With fixedDeltaTime 0.02 and a
                // single 1 s key at frame 10, frame 35 samples that clip at 0.5 s and frame 60 at
                // 1.0 s. Frame 70 returns -1 with lastAnim set, so the end of the clip is held.
                int nKeyFrame = 0;
                float animSec = GetAnimationSamplePercent(frame, out nKeyFrame);
                // -1 for both means no key span covers the frame; bBaseAnim then chooses between
                // the neutral base face at 0 s and the last passed clip at its end.
                if (nKeyFrame == -1 && animSec == -1)
                {
                    if (bBaseAnim)
                    {
                        if (baseFaceAnim == null)
                        {
                            return false;
                        }
                        SampleMorphAnimationClip(baseFaceAnim, 0);
                        return true;
                    }
                    else
                    {
                        if (lastAnim == null)
                        {
                            return false;
                        }
                        SampleMorphAnimationClip(lastAnim, lastAnim.length);
                        return true;
                    }

                }
                // nKeyFrame is a key's start frame, passed back to GetFrameValue to fetch that key
                // and its clip.
                Track_KeyFrame_PlayMorphAnim keyFrame = GetFrameValue(nKeyFrame) as Track_KeyFrame_PlayMorphAnim;
                if (keyFrame != null)
                {
                    SampleMorphAnimationClip(keyFrame.animClip, animSec);
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Scans every key and returns the time into a key's clip, with that key's start frame in
        /// FindKeyFrame. A key spans length / fixedDeltaTime frames from its start. Later keys in
        /// listKeyFrame overwrite what earlier ones set, and the scan also updates bBaseAnim and
        /// lastAnim.
        /// </summary>
        private float GetAnimationSamplePercent(int NowFrame, out int FindKeyFrame)
        {
            float animationSec = -1;
            int FramePre = -1;
            bool bSet = false;
            foreach (var key in listKeyFrame)
            {
                /// summary: 
                ///增加判断当前帧小于第一个关键帧时的动画采样
                /// summary:
                if (NowFrame < key.keyframe)
                {
                    // This branch records the key at 0 s without setting bSet, so unless a later
                    // check sets bSet the method still returns -1 and the base face.
                    if (!bBaseAnim && !bSet)
                    {
                        animationSec = 0;
                        FramePre = key.keyframe;
                    }
                }


                var keyFrame = key as Track_KeyFrame_PlayMorphAnim;
                // End frame of this key, with the frame count truncated; a key without a clip has
                // length 0, so its end equals its start frame.
                int nTimeToNextFrame = (int)(keyFrame.length / Time.fixedDeltaTime) + keyFrame.keyframe;
                // Exactly at the end frame the clip is sampled at its full length.
                if (NowFrame == nTimeToNextFrame)
                {
                    bSet = true;
                    animationSec = keyFrame.length;
                    FramePre = key.keyframe;

                }


                if (NowFrame > key.keyframe)
                {
                    if (NowFrame < nTimeToNextFrame)
                    {
                        bSet = true;
                        animationSec = (NowFrame - key.keyframe) * Time.fixedDeltaTime;
                        FramePre = key.keyframe;
                    }
                    else//如果当前帧超过该动画的最大时间，则将其保留至lastAnim
                    {
                        // bSet is set here without FramePre, so if no other key covers the frame
                        // the caller gets -1, -1 with bBaseAnim false and holds lastAnim.
                        bSet = true;
                        if (lastAnim != keyFrame.animClip)
                            lastAnim = keyFrame.animClip;
                    }
                }
            }
            // No key was reached or passed: the method reports the base face and stores that
            // choice for the next call.
            if (!bSet)
            {
                FindKeyFrame = -1;
                bBaseAnim = true;
                return -1.0f;
            }
            bBaseAnim = false;
            FindKeyFrame = FramePre;
            return animationSec;
        }

        // 播放关键帧（编辑器模式中，通过直接将鼠标滑动到关键帧上）
        public override void PlaykeyFrame(Track_KeyFrame_PlayMorphAnim key)
        {
            base.PlaykeyFrame(key);
            // Starts timed playback instead of sampling one pose, so OnUpdate animates the clip
            // from its start.
            PlayMorphAnimation(key.guid);
        }

        /// <summary>
        /// 更新播放时间
        /// </summary>
        /// <param name="DeltaTime"></param>
        public override void OnUpdate(double DeltaTime)
        {
            base.OnUpdate(DeltaTime);
            if (m_Animator != null)
            {
                // Playback runs while _playTime is below the length set by PlayMorphAnimationClip;
                // time advances by Time.deltaTime, not by the DeltaTime argument.
                if (_playTime < _curAnimClipLength)
                {
                    // First tick of a playback: the Animator is switched off so it cannot
                    // overwrite the sampled pose, and time restarts at 0.
                    if (!bPlaying)
                    {
                        bPlaying = true;
                        m_Animator.enabled = false;
                        _playTime = 0.0f;
                    }

                    _playTime += Time.deltaTime;
                    if (faceAnim != null)
                    {
                        // Sampling poses the clone, and the copy then moves the resulting weights
                        // onto the real head.
                        faceAnim.SampleAnimation(m_Animator.gameObject, _playTime);

                        CopyBlendShapesFromFake();

                    }
                }

                // _lastPlayState marks a running playback, so the end branch below runs once, when
                // _playTime first reaches the length.
                if (!_lastPlayState && _playTime < _curAnimClipLength)
                {
                    _lastPlayState = true;
                }
                else if (_lastPlayState && _playTime >= _curAnimClipLength)
                {
                    bPlaying = false;
                    _lastPlayState = false;
                    if (faceAnim != null)
                    {
                        ///增加动画结束后停留在指定帧
                        m_Animator.enabled = false;
                        // Samples the exact final time, because on the last tick _playTime may
                        // have stepped past the clip length.
                        faceAnim.SampleAnimation(m_Animator.gameObject, _curAnimClipLength);
                        CopyBlendShapesFromFake();

                    }

                }
            }
        }
        private void InitFakeMan()
        {
            if (Owner == null)
            {
                Debug.Log("Owner is null");
                return;
            }
            // The clone copies the owner's whole hierarchy and is then moved to x =
            // float.MaxValue, away from the owner in the scene.
            fakeMan = GameObject.Instantiate(Owner.gObj);
            fakeMan.transform.position = new Vector3(float.MaxValue, 0f, 0f);
        }

        private void InitData()
        {
            if (realHead == null)
            {
                // realHead is looked up only while it is null; the null-conditional chain leaves
                // it null when Owner or its Character is missing.
                realHead = Owner?.gObj.GetComponentInChildren<Character>()?.AvatarRole.GetSkinModelByType("Head", 0).GetComponent<SkinnedMeshRenderer>();
            }
            if (fakeMan != null)
            {
                // Without a Character on the clone, the method returns early and bInitOk stays
                // false.
                character = fakeMan.GetComponentInChildren<Character>();
                if (character == null)
                {
                    Debug.Log("Character not find");
                    return;
                }

                // Blend shapes are read from the clone's renderer named exactly "head"; the real
                // head is found by a different route above.
                SkinnedMeshRenderer smr = Enumerable.ToList(character.transform.GetComponentsInChildren<SkinnedMeshRenderer>()).Find(x => x.name == "head");
                head = smr;

                if (m_Animator == null)
                {
                    m_Animator = character.GetComponentInChildren<Animator>();
                }
                // With no controller on the clone, HDEditorController from the bundle or Resources
                // is wrapped in an override controller so its baseFaceAnim slot can be swapped.
                if (m_Animator.runtimeAnimatorController == null)
                {
                    if (SequenceControl.singleton.SequenceDataAssets != null)
                        ovController = new AnimatorOverrideController(SequenceControl.singleton.SequenceDataAssets.LoadAsset<RuntimeAnimatorController>("HDEditorController"));
                    else
                        ovController = new AnimatorOverrideController(Resources.Load("SequenceMasterMain/HDEditorController") as RuntimeAnimatorController);


                    if (ovController == null)
                    {
                        Debug.LogError("error this");
                        return;
                    }
                    m_Animator.runtimeAnimatorController = ovController;
                }
                else
                {
                    // An existing controller that is not an AnimatorOverrideController is wrapped
                    // in one.
                    ovController = m_Animator.runtimeAnimatorController as AnimatorOverrideController;
                    if (ovController == null)
                    {
                        ovController = new AnimatorOverrideController(m_Animator.runtimeAnimatorController);
                        m_Animator.runtimeAnimatorController = ovController;
                    }
                }

                // Marked ready before the first sample, because SampleMorphAnimationClip would
                // otherwise call InitData again.
                bInitOk = true;

                SampleMorphAnimationClip(baseFaceAnim, 0);
            }
        }

        /// <summary>
        /// Fetches the asset file for resId, then loads it as an AnimationClip; both steps report
        /// through ResFactory callbacks, and playback starts in the inner one.
        /// </summary>
        public void PlayMorphAnimation(string resId)
        {
            if (Owner.gObj == null)
            {
                Debug.Log("Animation agent obj not find");
                return;
            }
            if (!bInitOk)
            {
                InitData();
            }
            GarreLor.ResFactory.Instance.GetAssetFile(resId, delegate (DownloadData x)
            {
                GarreLor.ResFactory.Instance.LoadRes(LoaderResType.AnimationClip, resId, delegate (ResLoaderData baseData)
                {
                    AnimationClip clip = baseData.Get() as AnimationClip;

                    if (character == null)
                    {
                        Debug.Log("Character not find");
                        return;
                    }
                    PlayMorphAnimationClip(clip);
                }, null);
            }, null);
        }

        /// <summary>
        /// Arms playback driven by OnUpdate: stores the clip and its length and resets _playTime.
        /// The next OnUpdate switches the Animator off again and samples from there.
        /// </summary>
        public void PlayMorphAnimationClip(AnimationClip clip)
        {
            if (!bInitOk)
            {
                InitData();
            }


            if (character == null)
            {
                Debug.Log("Character not find");
                return;
            }
            if (m_Animator != null)
            {
                if (!m_Animator.isActiveAndEnabled)
                    m_Animator.enabled = true;
            }
            faceAnim = clip;
            ChangeAnim(clip);
            _playTime = 0.0f;
            _curAnimClipLength = clip.length;
        }

        /// <summary>
        /// AnimatorOverrideController's indexer is keyed by the original clip's name, so this
        /// replaces whatever plays in the obserName slot.
        /// </summary>
        private void ChangeAnim(AnimationClip clip)
        {
            ovController[obserName] = clip;
        }

        /// <summary>
        /// Poses the face at one time of clip without playback: the Animator is disabled, the
        /// weights are cleared, and the clip is sampled on the clone and copied over.
        /// </summary>
        public void SampleMorphAnimationClip(AnimationClip clip, float time)
        {
            if (!bInitOk)
            {
                InitData();
            }

            if (character == null)
            {
                Debug.Log("Character not find");
                return;
            }
            m_Animator.enabled = false;
            // ResetMorpher must run before faceAnim is replaced, because it samples the previous
            // faceAnim at 0 s.
            ResetMorpher();
            faceAnim = clip;
            ChangeAnim(faceAnim);
            faceAnim.SampleAnimation(m_Animator.gameObject, time);
            CopyBlendShapesFromFake();
        }

        /// <summary>
        /// Zeroes every blend-shape weight on the clone head, points the controller back at the
        /// base clip, and re-poses the current faceAnim at 0 s.
        /// </summary>
        private void ResetMorpher()
        {
            int len = head.sharedMesh.blendShapeCount;
            for (int i = 0; i < len; i++)
            {
                head.SetBlendShapeWeight(i, 0);
            }

            ChangeAnim(baseFaceAnim);
            if (faceAnim != null)
            {
                if (fakeMan != null)
                {
                    faceAnim.SampleAnimation(m_Animator.gameObject, 0);
                }
            }

        }

        /// <summary>
        /// Accepts go when any MonoBehaviour directly on it comes from an assembly whose name
        /// contains HDAvatar, or from one that references such an assembly. Children are not
        /// searched, and no match returns false.
        /// </summary>
        public override bool TrackCheck(GameObject go)
        {
            Component[] components = go.GetComponents(typeof(MonoBehaviour));
            foreach (var component in components)
            {
                // 如果在脚本直接是 HDAvatar 返回 true
                if (component.GetType().Assembly.FullName.Contains("HDAvatar"))
                {
                    return true;
                }

                // 脚本引用包含 HDAvatar 返回 true
                AssemblyName[] refes = component.GetType().Assembly.GetReferencedAssemblies();
                for (int i = 0; i < refes.Length; i++)
                {
                    if (refes[i].Name.Contains("HDAvatar"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // 将Head上的所有blenshape数据copy到人物的Head上
        void CopyBlendShapesFromFake()
        {
            if(fakeMan == null)
            {
                return;
            }
            // realHead is looked up again here if InitData could not find it.
            if (realHead == null)
            {
                realHead = Owner?.gObj.GetComponentInChildren<Character>().AvatarRole.GetSkinModelByType("Head", 0).GetComponent<SkinnedMeshRenderer>();
            }
            int len = head.sharedMesh.blendShapeCount;

            //18 17  70 //眼轮匝肌
            for (int i = 17; i < 70; i++)
            {
                float weight = head.GetBlendShapeWeight(i);
                realHead.SetBlendShapeWeight(i, weight);
            }
        }
    }
}
