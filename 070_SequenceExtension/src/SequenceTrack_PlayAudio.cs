/*
 * A sequence track that plays audio clips on an AudioSource found under, or added to, the track's
 * agent object gObj. Its keyframes carry a resource id and a loop flag. SampleFrame and
 * PlaykeyFrame both go through PlayAudio, which loads the clip asynchronously via ResFactory and
 * then hands it to PlayAudioClip. A request counter lets StopAudio invalidate loads still in
 * flight. OnUpdate watches isPlaying to fire the single stored end callback when playback stops.
 */
using UnityEngine;
using System;
using GarreLor;
using System.Linq;
using NS_Sequence;

namespace SequenceExtension
{
    /// <summary>
    /// 播放音频的Track
    /// </summary>
    public class SequenceTrack_PlayAudio : SequenceTrack<Track_KeyFrame_PlayAudio>
    {
        /// <summary>
        /// Reused from gObj or its children when present, otherwise added to gObj itself by Init.
        /// </summary>
        AudioSource m_Audio;
        bool bInitOk = false;
        /// <summary>
        /// The isPlaying value seen on the previous OnUpdate, used to detect the change from
        /// playing to stopped.
        /// </summary>
        bool _lastPlayState = false;
        /// <summary>
        /// Only one end callback is held; a new play or Destroy invokes the pending one before
        /// replacing or clearing it.
        /// </summary>
        Action PlayEndEvent;
        /// <summary>
        /// Incremented by StopAudio; a load that completes with an older captured id is discarded.
        /// </summary>
        int _playRequestId = 0;


        public override bool SampleFrame(int frame)
        {
            base.SampleFrame(frame);

            // Only keyframe-typed values start playback; any other value at this frame makes the
            // method report false.
            object o = GetFrameValue(frame);

            Track_KeyFrame_PlayAudio keyFa = o as Track_KeyFrame_PlayAudio;
            if (keyFa != null) 
            {
                PlayAudio(keyFa.guid, keyFa.isLoop, null);
                return true;
            }

            return false;   
        }


        public override void PlaykeyFrame(Track_KeyFrame_PlayAudio key)
        {
            base.PlaykeyFrame(key);
            PlayAudio(key.guid,key.isLoop);
        }

        public override void Stop()
        {
            base.Stop();
            StopAudio();
        }

        public override void Init()
        {
            if (gObj == null) 
            {
                Debug.Log("PlayAudio agent obj not find");
                return;
            }

            // GetComponentInChildren also checks gObj itself, so a new source is added only when
            // none exists anywhere in the hierarchy.
            if (gObj.GetComponentInChildren<AudioSource>() == null)
            {
                m_Audio = gObj.AddComponent<AudioSource>();
            }
            else
            {
                m_Audio = gObj.GetComponentInChildren<AudioSource>();
            }
          

            bInitOk = true;
        }

        public void PlayAudioClip(AudioClip audioClip, bool isLoop, Action PlayEndCallBack = null)
        {
            if (gObj == null)
            {
                Debug.Log("Animation agent obj not find");
                PlayEndCallBack?.Invoke();
                return;
            }
            if (!bInitOk) 
            {
                Init();
            }

            // Init is run again when the stored source is null, even after initialization.
            if (m_Audio == null)
            {
                Init();
                bInitOk = true;
            }

            // 上个回调立即执行
            PlayEndEvent?.Invoke();

            PlayEndEvent = PlayEndCallBack;

            m_Audio.clip = audioClip;
            m_Audio.loop = isLoop;
            // Cleared so the source does not start by itself when its object is enabled again.
            m_Audio.playOnAwake = false;
            m_Audio.Play();
        }

        public void StopAudio()
        {
            // Pending loads started before this stop will not play.
            _playRequestId++;
            if (gObj == null || !gObj.activeSelf)
            {
                Debug.Log("Animation agent obj not find");
                return;
            }
            if (!bInitOk) 
            {
                Init();
            }

            if (m_Audio == null)
            {
                // Falls back to a lookup without adding a component; with no source present there
                // is nothing to stop.
                m_Audio = gObj.GetComponentInChildren<AudioSource>();
                if (m_Audio == null)
                {
                    return;
                }
            }

          m_Audio.Stop();
          
        }

        public  void SetVolume(float volume, float time, Action callback)
        {
            if (gObj == null)
            {
                Debug.Log("Animation agent obj not find");
                callback?.Invoke();
                return;

            }
            if (!bInitOk)
            {
                Init();
            }
        }

        public void PlayAudio(string resId,bool isLoop, Action PlayEndCallBack = null)
        {
            if (gObj == null || !gObj.activeSelf)
            {
                Debug.Log("Audio agent obj not find");
                PlayEndCallBack?.Invoke();
                return;
            }

           
            if (!bInitOk)
            {
                Init();
            }

            // Captured before the two asynchronous steps. For example, id 3 is captured, StopAudio
            // raises the counter to 4, and the load callback then sees 3 != 4 and only invokes
            // PlayEndCallBack.
            int requestId = _playRequestId;
            // First fetches the asset file, then loads it as an Audio_Extend resource in the Media
            // category; playback starts only in the inner callback.
            ResFactory.Instance.GetAssetFile(resId, (DownloadData x ) =>
             {
                 ResFactory.Instance.LoadRes(LoaderResType.Audio_Extend, resId, (baseData)=> {

                     if (requestId != _playRequestId)
                     {
                         PlayEndCallBack?.Invoke();
                         return;
                     }

                     object obj = baseData.Get();

                     AudioClip clip = obj as AudioClip;
                     // A failed or non-clip load still invokes the callback, so the caller is not
                     // left waiting.
                     if (clip == null)
                     {
                         Debug.LogWarning("return Audio Source is unvalird: res:" + resId);
                         PlayEndCallBack?.Invoke();
                     }
                     else
                     {
                         PlayAudioClip(clip, isLoop, PlayEndCallBack);
                     }
                 }, null, false, FileCategory.Media.ToString());
             }, null, false, FileCategory.Media.ToString());
         
        }

       // 音频是否播放完
        public override void OnUpdate(double DeltaTime)
        {
            base.OnUpdate(DeltaTime);

            if (m_Audio != null) 
            {
                // The rising edge only records that playback started; a later falling edge fires
                // and clears PlayEndEvent. A looping clip keeps isPlaying true, so it fires only
                // once stopped.
                if (!_lastPlayState && m_Audio.isPlaying) 
                {
                    _lastPlayState = true;
                }
                else if (_lastPlayState && !m_Audio.isPlaying) 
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
            base.Destroy();
            // The pending callback is fired and cleared before stopping, so OnUpdate cannot fire
            // it a second time.
            PlayEndEvent?.Invoke();
            PlayEndEvent = null;
            StopAudio();
        }

        /// <summary>
        /// 获取补帧默认Eased数据
        /// </summary>
        /// <returns></returns>
        public override Track_KeyFrame GetDefaultKeyData()
        {
            // The default keyframe is non-looping and has no guid set.
            Track_KeyFrame_PlayAudio key = new Track_KeyFrame_PlayAudio();
            key.isLoop = false;
            return key;
        }

        /// <summary>
        /// 验证动作是否符合当前Track
        /// </summary>
        /// <param name="go"></param>
        /// <returns>true  代表验证通过</returns>
        public override bool TrackCheck(GameObject go)
        {
            // Rejects the object if any MonoBehaviour on it comes from an assembly whose full name
            // contains "HDAvatar", or from one that references such an assembly.
            Component[] components = go.GetComponents(typeof(MonoBehaviour));
            foreach (Component comp in components)
            {

                if (comp.GetType().Assembly.FullName.Contains("HDAvatar"))
                {
                    return false;
                }

                System.Reflection.AssemblyName[] ReferencedAssemblies = comp.GetType().Assembly.GetReferencedAssemblies();
                for (int i = 0; i < ReferencedAssemblies.Length; i++)
                {
                    if (ReferencedAssemblies[i].Name.Contains("HDAvatar"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


    }



}
