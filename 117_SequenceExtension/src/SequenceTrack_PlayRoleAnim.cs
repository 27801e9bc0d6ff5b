/*
 * Plays body animation on the owner's own avatar Animator for a sequence track. It works through
 * an AnimatorOverrideController whose baseTposAnim slot is swapped for each keyframe's clip. Init
 * loads the baseTposAnim clip as the base pose, and InitData binds the controller and poses that
 * clip at 0 s. In edit mode, a key at the current frame loads its clip by guid and the enabled
 * Animator plays it. Otherwise SampleFrame converts the frame into a clip time, and
 * SampleAnimationClip freezes the Animator at that normalized point.
 */
using HDAvatarEditer;
using NS_Sequence;
using System.Xml.Serialization;
using UnityEngine;
using GarreLor;
using static GarreLor.ResFactory;

namespace SequenceExtension
{
    public class SequenceTrack_PlayRoleAnim : SequenceTrack<Track_KeyFrame_PlayRoleAnimation>
    {
        [XmlIgnore]
        private AnimationClip baseBodyAnim;
        /// <summary>
        /// Clip of a key whose span the frame has already passed; it is held at its end when no key
        /// span covers the frame.
        /// </summary>
        [XmlIgnore]
        private AnimationClip lastAnim;
        /// <summary>
        /// Outcome of the previous lookup; while true, frames at or before a key do not select that
        /// key at 0 s.
        /// </summary>
        [XmlIgnore]
        bool bBaseAnim = false;
        [XmlIgnore]
        string obserName = "baseTposAnim";
        /// <summary>
        /// Animator layer whose current state is restarted or scrubbed.
        /// </summary>
        [XmlIgnore]
        private int layerIndex = 0;
        [XmlIgnore]
        Character character;
        [XmlIgnore]
        private bool bInitOk = false;
        [XmlIgnore]
        public bool bfirst = false;
        [XmlIgnore]
        private AnimatorOverrideController ovController;
        [XmlIgnore]
        private Animator m_Animator; // 角色动画
        [XmlIgnore]
        private AnimationClip faceAnim; // 最终展示的动画
        /// <summary>
        /// Clip currently placed in the override slot, compared by name so the slot is reassigned
        /// only when the clip changes.
        /// </summary>
        [XmlIgnore]
        private AnimationClip bodyAnim; // 最终展示的动画

        public override void Init()
        {
            base.Init();
            // The base clip is loaded before InitData, which ends by sampling it at 0 s.
            if (SequenceControl.singleton.SequenceDataAssets != null)
            {
                baseBodyAnim = SequenceControl.singleton.SequenceDataAssets.LoadAsset<AnimationClip>(obserName);
            }
            else
            {
                baseBodyAnim = Resources.Load<AnimationClip>("SequenceEditorPlugin/" + obserName);
            }
            InitData();
        }

        public override bool SampleFrame(int frame)
        {
            base.SampleFrame(frame);

            // In edit mode, a key found for this exact frame starts live playback of its clip,
            // which is loaded by guid.
            if (SequenceControl.singleton.curEditScene.bEditMode)
            {
                Track_KeyFrame_PlayRoleAnimation mKeyFrame = GetFrameValue(frame) as Track_KeyFrame_PlayRoleAnimation;
                if (mKeyFrame != null)
                {
                     var tuple = new System.Collections.Generic.List<object>();
                     tuple.Add(mKeyFrame.guid);
                     tuple.Add(mKeyFrame.animClip);
                     tuple.Add(mKeyFrame.animName);

                    PlayAnimation(mKeyFrame.guid);
                }
            }
            else
            {
                int nKeyFrame = 0;
                // With fixedDeltaTime 0.02 and one 2 s key at frame 10, frame 5 or 10 selects the
                // key at 0 s unless the previous call chose the base pose. Frame 60 samples 1 s,
                // frame 110 samples the full 2 s, and frame 120 holds lastAnim at its end.
                float animSec = GetAnimationSamplePercent(frame, out nKeyFrame);
                // -1 for both means no key span holds the frame; bBaseAnim picks the base pose at
                // 0 s or the last passed clip at its end.
                if (nKeyFrame == -1 && animSec == -1)
                {
                    if (bBaseAnim)
                    {
                        if (baseBodyAnim == null)
                        {
                            return false;
                        }
                        SampleAnimationClip(baseBodyAnim, 0);
                        return true;
                    }
                    else
                    {
                        if (lastAnim == null)
                        {
                            return false;
                        }
                        SampleAnimationClip(lastAnim, lastAnim.length);
                        return true;
                    }
                }
                Track_KeyFrame_PlayRoleAnimation keyFrame = GetFrameValue(nKeyFrame) as Track_KeyFrame_PlayRoleAnimation;
                if (keyFrame != null)
                {
                    SampleAnimationClip(keyFrame.animClip, animSec);
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// A key spans length / fixedDeltaTime frames from its start, and the time into it is
        /// (frame - start) * fixedDeltaTime. Later keys in listKeyFrame overwrite earlier results,
        /// and the method also updates bBaseAnim and lastAnim.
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
                if (NowFrame <= key.keyframe)
                {
                    // Before or at a keyframe the frame samples that key at 0 s, unless the
                    // previous call chose the base pose.
                    if (!bBaseAnim && !bSet)
                    {
                        bSet = true;
                        animationSec = 0;
                        FramePre = key.keyframe;
                    }
                }



                var keyFrame = key as Track_KeyFrame_PlayRoleAnimation;
                // Truncated end frame of the key; a key without a clip has length 0, so its end
                // equals its start.
                int nTimeToNextFrame = (int)(keyFrame.length / Time.fixedDeltaTime) + keyFrame.keyframe;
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
                    ///summary:
                    ///增加当前时间超过最后一个动画是，将最后一个动画赋值给播放完毕的状态

                    else
                    {
                        // Passing a key's end records its clip without a start frame; on its own,
                        // this makes the caller hold lastAnim.
                        bSet = true;
                        if (lastAnim != keyFrame.animClip)
                            lastAnim = keyFrame.animClip;
                    }
                }
            }
            // Nothing matched: the method reports -1 and flags the base pose, which also stops the
            // next call from selecting a key ahead of the frame.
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
        public override void PlaykeyFrame(Track_KeyFrame_PlayRoleAnimation key)
        {
            base.PlaykeyFrame(key);

            // Starts live playback on the Animator instead of sampling a fixed pose.
            PlayAnimation(key.guid);


        }

        /// <summary>
        /// Binds the owner's Character and its AvatarRole Animator to an override controller. It
        /// returns early with bInitOk still false when the Character is missing or no controller
        /// asset loads, so later calls try again.
        /// </summary>
        public void InitData()
        {
            // Character is looked for on the owner object itself, not on its children.
            character = Owner?.gObj.GetComponent<Character>();
            if (character == null)
            {
                Debug.Log("Character not find");
                return;
            }

            if (m_Animator == null)
            {
                m_Animator = character.AvatarRole.GetComponent<Animator>();
            }
            // Without a controller, HDEditorController from the bundle or Resources is wrapped; an
            // existing plain controller is wrapped in place so its baseTposAnim slot can be
            // overridden.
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
                ovController = m_Animator.runtimeAnimatorController as AnimatorOverrideController;
                if (ovController == null)
                {
                    ovController = new AnimatorOverrideController(m_Animator.runtimeAnimatorController);
                    m_Animator.runtimeAnimatorController = ovController;
                }
            }

            // Set before sampling, because SampleAnimationClip calls InitData again while bInitOk
            // is false.
            bInitOk = true;
            SampleAnimationClip(baseBodyAnim, 0);
        }

        /// <summary>
        /// Swaps clip into the slot and restarts the current layer-0 state from normalized time 0
        /// with the Animator enabled, so it then plays on by itself.
        /// </summary>
        public void PlayAnimationClip(AnimationClip clip)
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
            // Clearing bodyAnim makes the next SampleAnimationClip reassign the slot, even for a
            // clip with the same name.
            bodyAnim = null;
            ChangeAnim(clip);

            AnimatorStateInfo animatorState = m_Animator.GetCurrentAnimatorStateInfo(layerIndex);
            m_Animator.Play(animatorState.shortNameHash, layerIndex, 0);
        }

        /// <summary>
        /// Fetches the asset file for resId, then loads it as an AnimationClip; playback starts in
        /// the inner ResFactory callback.
        /// </summary>
        public void PlayAnimation(string resId)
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
                    PlayAnimationClip(clip);

                }, null);
            }, null);
        }

        private void ChangeAnim(AnimationClip clip)
        {
            ovController[obserName] = clip;
        }

        /// <summary>
        /// Freezes the avatar at time seconds into clip; a null clip is logged and ignored.
        /// </summary>
        public void SampleAnimationClip(AnimationClip clip, float time)
        {
            if (clip == null)
            {
                Debug.LogError("clip is null");
                return;
            }
            if (!bInitOk)
            {
                InitData();
            }

            if (character == null)
            {
                Debug.Log("Character not find");
                return;
            }

            // The override slot is reassigned only when the clip name changes, so scrubbing within
            // one clip keeps the same assignment.
            if (bodyAnim == null)
            {
                bodyAnim = clip;
                ChangeAnim(bodyAnim);
            }
            else
            {
                if (bodyAnim.name != clip.name)
                {
                    bodyAnim = clip;
                    ChangeAnim(bodyAnim);
                }
            }

            AnimatorStateInfo animatorState = m_Animator.GetCurrentAnimatorStateInfo(layerIndex);
            // Animator.Play takes normalized time, so time is divided by the clip length: 0.5 s
            // into a 2 s clip gives 0.25. The Animator is then disabled, and Update(0f) evaluates
            // that pose once without advancing it.
            m_Animator.Play(animatorState.shortNameHash, layerIndex, time / clip.length);
            m_Animator.enabled = false;
            m_Animator.Update(0f);
        }

        /// <summary>
        /// No per-tick work: live playback runs on the enabled Animator itself.
        /// </summary>
        public override void OnUpdate(double DeltaTime)
        {
            base.OnUpdate(DeltaTime);
        }

        public override bool TrackCheck(GameObject go)
        {
            // Only components directly on go are checked; a match on the assembly name or on any
            // referenced assembly name returns true at once.
            Component[] components = go.GetComponents(typeof(MonoBehaviour));
            foreach (var component in components)
            {
                // 如果在脚本直接是 HDAvatar 返回 true
                if (component.GetType().Assembly.FullName.Contains("HDAvatar"))
                {
                    return true;
                }

                // 脚本引用包含 HDAvatar 返回 true
                System.Reflection.AssemblyName[] refes = component.GetType().Assembly.GetReferencedAssemblies();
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
    }
}
