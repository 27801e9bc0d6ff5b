/*
 * Plays voice clips on a sequence owner's avatar and drives its lip sync, either from keyframes on
 * the timeline or from calls by resource id. Setup is lazy: InitData gives the avatar's Animator
 * an override controller and a default lip-sync entry, and it is retried from Init or ChangeAudio
 * until a character is found. Each clip is loaded into the avatar's first child AudioSource and
 * sent to every part that accepts lip sync. One end callback is held at a time; OnUpdate fires it
 * when the source goes from playing to stopped, and a new clip or Destroy fires the pending one
 * first.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using NS_Sequence;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using GarreLor;

namespace SequenceExtension
{
    /// <summary>
    /// 播放录音
    /// </summary>
    public class SequenceTrack_PlayRoleAudio : SequenceTrack<Track_KeyFrame_PlayRoleAudio>
    {
        /// <summary>
        /// Cached by the m_AudioSource getter; while no source is found it stays null and the
        /// search runs again on every access.
        /// </summary>
        private AudioSource _AudioSource;
        /// <summary>
        /// Only one pending end callback exists; starting another clip invokes the old one before
        /// replacing it.
        /// </summary>
        private System.Action PlayEndEvent;

        /// <summary>
        /// Stays false when no character was found, so InitData runs again on the next Init or
        /// ChangeAudio.
        /// </summary>
        [XmlIgnore]
        private bool bInitOk = false;

        public override void Init()
        {
            base.Init();
            if (!bInitOk)
            {
                InitData();
            }
        }

        private void InitData()
        {
            // Owner may be null here; the lookup covers the whole child hierarchy, not only the
            // root object.
            var character = Owner?.gObj.GetComponentInChildren<HDAvatarEditer.Character>();
            if (character == null)
            {
                Debug.Log("Character not find");
                return;
            }

            var animator = character.AvatarRole.GetComponent<Animator>();
            // An Animator with no controller gets a new override controller, from the sequence
            // asset bundle when one is loaded, otherwise from Resources; an existing controller is
            // kept and cast, which yields null if it is not an override controller.
            AnimatorOverrideController aoc = null;
            // 当前有控制器就不重设了
            if (animator.runtimeAnimatorController == null)
            {
                if (SequenceControl.singleton.SequenceDataAssets != null)
                    aoc = new AnimatorOverrideController(SequenceControl.singleton.SequenceDataAssets.LoadAsset<RuntimeAnimatorController>("HDEditorController"));
                else
                    aoc = new AnimatorOverrideController(Resources.Load("SequenceMasterMain/HDEditorController") as RuntimeAnimatorController);
                if (aoc == null)
                {
                    Debug.LogError("error this");
                    return;
                }
                animator.runtimeAnimatorController = aoc;
            }
            else
            {
                aoc = animator.runtimeAnimatorController as AnimatorOverrideController;
            }
            // 初始化默认clip
            character.AddLipSyc(0, null);

            // Set only after every step succeeds; both early returns leave it false.
            bInitOk = true;
        }

        public override bool SampleFrame(int frame)
        {
            base.SampleFrame(frame);
            // A keyframe of this track's type at the sampled frame starts its clip, and the method
            // returns true; otherwise it returns false and plays nothing.
            Track_KeyFrame_PlayRoleAudio data = GetFrameValue(frame) as Track_KeyFrame_PlayRoleAudio;
            if (data != null)
            {
                PlayAudioClip(data.clip, data.isLoop);
                return true;
            }
            return false;
        }

        public override void PlaykeyFrame(Track_KeyFrame_PlayRoleAudio key)
        {
            base.PlaykeyFrame(key);
            PlayAudioClip(key.clip, key.isLoop);
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            StopAudio();
        }

        /// <summary>
        /// 动作的Avatar挂载audio
        /// </summary>
        private AudioSource m_AudioSource
        {
            // The first AudioSource found has playOnAwake turned off and is stopped, so nothing
            // plays until a clip is assigned.
            get
            {
                if (_AudioSource == null)
                {
                    if (Owner != null && Owner.gObj != null)
                    {
                        _AudioSource = Owner.gObj.GetComponentInChildren<AudioSource>();
                        if (_AudioSource != null)
                        {
                            _AudioSource.playOnAwake = false;
                            _AudioSource.Stop();
                        }
                    }
                }
                return _AudioSource;
            }
        }

        /// <summary>
        /// 播放audioclip
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="isLoop"></param>
        /// <param name="PlayEndCallBack"></param>
        public void PlayAudioClip(AudioClip clip, bool isLoop, System.Action PlayEndCallBack = null)
        {
            // Unlike InitData, this needs the Character on the owner object itself; a caller's
            // callback is invoked at once if it is missing, so waiters are not left pending.
            if (Owner.gObj == null || Owner.gObj.GetComponent<HDAvatarEditer.Character>() == null)
            {
                Debug.Log("PlayAudio angetObj null");
                PlayEndCallBack?.Invoke();
                return;
            }

            // The loop flag is set even when no source exists yet; in that case it is skipped and
            // only the lip-sync parts receive the clip.
            if (m_AudioSource != null)
            {
                m_AudioSource.loop = isLoop;
            }

            Owner.gObj.GetComponent<HDAvatarEditer.Character>()?.AddLipSyc(0, clip);
            ChangeAudio(clip);

            // The previous clip's callback fires here as interrupted, then the new callback waits
            // for OnUpdate to see playback end.
            PlayEndEvent?.Invoke();
            PlayEndEvent = PlayEndCallBack;
        }

        /// <summary>
        /// 根据资源ID加载并播放配音
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="loop"></param>
        /// <param name="PlayEndCallBack"></param>
        public void PlayAudio(string resId, bool loop, System.Action PlayEndCallBack)
        {
            // Stricter than PlayAudioClip: an inactive owner object also ends the request at once.
            if (Owner.gObj == null || !Owner.gObj.activeSelf || Owner.gObj.GetComponent<HDAvatarEditer.Character>() == null)
            {
                Debug.Log("PlayAudio angetObj null");
                PlayEndCallBack?.Invoke();
                return;
            }

            // Two asynchronous steps: the asset file is fetched first, then loaded as audio; the
            // callback runs in both the failure and success branches.
            GarreLor.ResFactory.Instance.GetAssetFile(resId, (GarreLor.DownloadData data) =>
            {
                GarreLor.ResFactory.Instance.LoadRes(GarreLor.LoaderResType.Audio, resId, (baseData) =>
                {
                    AudioClip clip = null;
                    var abData = baseData.Get();

                    clip = abData as AudioClip;
                    if (clip == null)
                    {
                        Debug.LogWarning("return Audio Source is unvalird: res:" + resId);
                        PlayEndCallBack?.Invoke();
                    }
                    else
                    {
                        PlayAudioClip(clip, loop, PlayEndCallBack);
                    }

                });
            });
        }

        /// <summary>
        /// Only the missing-owner case is handled; on that path the callback is invoked at once.
        /// </summary>
        public void SetVolume(float vol, float time, System.Action callback)
        {
            if (Owner.gObj == null)
            {
                Debug.Log("Animation agent obj not find");
                callback?.Invoke();
                return;
            }
        }

        /// <summary>
        /// 停止音频
        /// </summary>
        public void StopAudio()
        {
            // A null Owner returns before gObj is touched.
            if (Owner == null)
            {
                Debug.Log("Sequence is removed!");
                return;
            }

            if (Owner.gObj == null || !Owner.gObj.activeSelf)
            {
                Debug.Log("agent obj not find");
            }
            else if (m_AudioSource != null)
            {
                m_AudioSource.Stop();
            }
        }

        /// <summary>
        /// Remembers whether the source was playing on the previous update, so that the end of
        /// playback is seen as one transition.
        /// </summary>
        private bool _lastPlayState = false;

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="DeltaTime"></param>
        public override void OnUpdate(double DeltaTime)
        {
            base.OnUpdate(DeltaTime);
            if (m_AudioSource != null)
            {
                // Example: a frame where isPlaying is true sets the flag; the first later frame
                // where it is false clears it and fires the callback once. A looping clip never
                // reaches that second frame unless it is stopped.
                if (!_lastPlayState && m_AudioSource.isPlaying)  // 播放前的状态
                {
                    _lastPlayState = true;
                }
                else if (_lastPlayState && !m_AudioSource.isPlaying)  // 播完的前一帧
                {
                    _lastPlayState = false;
                    PlayEndEvent?.Invoke();
                    PlayEndEvent = null;
                }
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public override void Destroy()
        {
            // Both Owner and gObj are checked before the lookup.
            var character = (Owner != null && Owner.gObj != null) ? Owner.gObj.GetComponentInChildren<HDAvatarEditer.Character>() : null;
            if (character != null)
            {
                Debug.Log("Character not find");
                try
                {
                    // Exceptions from pausing are logged and swallowed so base.Destroy and the
                    // callback below still run.
                    character.PauseAudio();
                }
                catch(Exception e)
                {
                    Debug.Log(e);
                }
            }

            base.Destroy();

            // Fired after teardown so a caller waiting on the current clip still receives its end
            // callback.
            PlayEndEvent?.Invoke();
            PlayEndEvent = null;
        }

        /// <summary>
        /// 检查，Obj下有没有需要的Component
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public override bool TrackCheck(GameObject go)
        {
            // Accepts the object if any MonoBehaviour on it comes from an assembly whose full name
            // contains "HDAvatar", or from one that references such an assembly.
            var coms = go.GetComponents(typeof(MonoBehaviour));

            foreach (var com in coms)
            {
                if (com.GetType().Assembly.FullName.Contains("HDAvatar"))
                {
                    return true;
                }
                var refs = com.GetType().Assembly.GetReferencedAssemblies();
                for (int i = 0; i < refs.Length; i++)
                {
                    if (refs[i].Name.Contains("HDAvatar"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 得到默认数据
        /// </summary>
        /// <returns></returns>
        public override Track_KeyFrame GetDefaultKeyData()
        {
            // New keyframes default to a single, non-looping play.
            Track_KeyFrame_PlayRoleAudio res = new Track_KeyFrame_PlayRoleAudio();
            res.isLoop = false;
            return res;
        }

        public void ChangeAudio(AudioClip clip)
        {
            if (!bInitOk)
            {
                InitData();
            }

            // Only parts whose descriptor accepts lip sync receive the clip; each is expected to
            // carry a LipSynInterface in its children.
            var partGos = Owner.gObj.GetComponentInChildren<HDAvatarEditer.CharacterBase>().AvatarRole.QueryParts(desc =>
                    desc.isAcceptLipSync
                );

            for (int i = 0; i < partGos.Length; i++)
            {
                var part = partGos[i];
                var lipsync = part.GetComponentInChildren<HDAvatarEditer.LipSynInterface>();
                lipsync.ChanghAudioSource(clip);
            }
        }
    }
}
