/*
 * Wraps an AmtController component to play clips on a target object, looked up by name or id,
 * along with clip-linked audio layers and standalone audio clips. The constructor sets up the
 * Animator, a set of fully 3D AudioSources and the lookup tables, then hands the clips to
 * AmtController. Play calls resolve a clip, record it as current and start the real playback one
 * frame later through a coroutine. Pause, time and length calls go straight to AmtController. When
 * it reports a finished animation, the name of whichever clip is current at that moment goes to
 * OnAnimationFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    internal class ClipInfo
    {
        public string guid;
        public AnimationClip clip;
        public List<ClipAudioLayerInfo> audioLayers;
    }

    // 以下是内部类提供给外部类处理 Animator 播放
    public class AnimatorController : IAnimationController
    {
        private Animator _animator;
        private AudioSource _audioSource;

        private readonly ClipInfo[] _clipInfos;

        private readonly Dictionary<string, ClipInfo> _clipDictById = new Dictionary<string, ClipInfo>();
        private readonly Dictionary<string, ClipInfo> _clipDictByName = new Dictionary<string, ClipInfo>();
        private readonly Dictionary<string, ClipAudioInfo> _independentAudioClipDictByName = new Dictionary<string, ClipAudioInfo>();

        private readonly AmtController amtController;

        private ClipInfo _currentClipInfo;
        private ClipInfo _previousClipInfo;

        public bool IsPlaying => amtController.IsPlaying;

        internal Action<string> OnAnimationFinish;

        internal AnimatorController(GameObject target, ClipInfo[] clipInfos, ClipAudioInfo[] independentClipAudioInfos)
        {
            // Reuses an Animator already on the target and adds one only when none exists.
            if (!_animator)
            {
                _animator = target.GetComponent<Animator>();
            }
            if (!_animator)
            {
                _animator = target.AddComponent<Animator>();
            }
            _audioSource = target.AddComponent<AudioSource>();
            _audioSource.spatialBlend = 1;

            _animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

            var layerCount = 0;
            var clipsCount = clipInfos.Length;
            if (clipsCount > 0)
            {
                // The extra source count is the largest audioLayers count among clips, ignoring
                // clips whose layers are null, plus one when a standalone array is given. For
                // example, clips with 2 and 3 layers plus a standalone array give 4 extra
                // AudioSources, on top of the one added above. None of these are kept in fields
                // here.
                layerCount = clipInfos.Where(ci => ci.audioLayers != null).Select(ci => ci.audioLayers.Count).DefaultIfEmpty(0).Max();
            }
            if (independentClipAudioInfos != null)
            {
                layerCount += 1;
            }
            if (layerCount > 0)
            {
                for (var i = 0; i < layerCount; i++)
                {
                    var audioSource = target.AddComponent<AudioSource>();
                    audioSource.spatialBlend = 1;
                }
            }
            amtController = target.AddComponent<AmtController>();

            _clipInfos = clipInfos;
            foreach (var clipInfo in clipInfos)
            {
                // Every clip is set to loop here, whatever its imported wrap mode.
                clipInfo.clip.wrapMode = WrapMode.Loop;
                // With duplicate clip names only the first clip is reachable by name, while ids
                // must be unique because Dictionary.Add throws on a repeated guid.
                if (!_clipDictByName.ContainsKey(clipInfo.clip.name))
                {
                    _clipDictByName.Add(clipInfo.clip.name, clipInfo);
                }
                _clipDictById.Add(clipInfo.guid, clipInfo);
            }
            amtController.SetClips(clipInfos);

            if (independentClipAudioInfos != null)
            {
                amtController.SetIndepentAudioClip(independentClipAudioInfos);
                foreach (var independentClipAudioInfo in independentClipAudioInfos)
                {
                    // Indexer assignment lets a later standalone clip with the same name replace
                    // an earlier one.
                    _independentAudioClipDictByName[independentClipAudioInfo.name] = independentClipAudioInfo;
                }
            }

            // 设置动画结束回调
            amtController.OnAnimationFinish = () => { OnAnimationFinish?.Invoke(_currentClipInfo?.clip.name); };
        }

        /// <summary>
        /// Waits one frame before running the action, so playback requested by a call starts on the
        /// next frame rather than immediately.
        /// </summary>
        private IEnumerator DelayZeroFrame(Action action)
        {
            yield return null;
            action();
        }

        /// <summary>
        /// Falls back to the first clip, looping with a 0.5 blend, and returns its name; with no
        /// clips it returns null and plays nothing.
        /// </summary>
        private string PlayDefault()
        {
            if (_clipInfos.Length > 0)
            {
                _currentClipInfo = _clipInfos[0];
                _previousClipInfo = _currentClipInfo;
                CoroutineHelper.Instance.StartCoroutine(DelayZeroFrame(delegate
                {
                    amtController.PlayAnimation(_currentClipInfo.clip, 0.5f, false);
                }));
                return _clipInfos[0].clip.name;
            }
            return null;
        }

        public bool Play(string clipName, bool once = false, bool blend = true)
        {
            // A null or empty name plays the default clip, returning true only if a default
            // exists.
            if (string.IsNullOrEmpty(clipName))
            {
                return !string.IsNullOrEmpty(PlayDefault());
            }
            if (_clipDictByName.ContainsKey(clipName))
            {
                _previousClipInfo = _currentClipInfo;
                _currentClipInfo = _clipDictByName[clipName];
                // The clip is copied to a local so the delayed callback plays this clip even if
                // the current clip changes before the next frame; true is returned before playback
                // actually starts.
                var clip = _currentClipInfo.clip;
                CoroutineHelper.Instance.StartCoroutine(DelayZeroFrame(delegate
                {
                    amtController.PlayAnimation(clip, blend ? 0.5f : 0.0f, once);
                }));
                return true;
            }
            return false;
        }

        public string PlayWithId(string id, bool once = false, bool blend = true)
        {
            if (string.IsNullOrEmpty(id))
            {
                // Returns the default clip's name, or null when there are no clips, matching the
                // null returned for an unknown id.
                return PlayDefault();
            }
            if (_clipDictById.ContainsKey(id))
            {
                _currentClipInfo = _clipDictById[id];
                var clip = _currentClipInfo.clip;
                CoroutineHelper.Instance.StartCoroutine(DelayZeroFrame(delegate
                {
                    amtController.PlayAnimation(clip, blend ? 0.5f : 0.0f, once);
                }));
                return clip.name;
            }
            return null;
        }

        public bool PlayIndependentAudioByName(string name)
        {
            // Names not registered from the constructor's standalone audio array return false
            // without playing anything.
            if (_independentAudioClipDictByName.ContainsKey(name))
            {
                var audioInfo = _independentAudioClipDictByName[name];
                amtController.PlayIndependentAudio(audioInfo);
                return true;
            }
            return false;
        }

        public void Pause()
        {
            amtController.Pause();
        }

        public void Resume()
        {
            amtController.Resume();
        }

        public void SetTime(float time)
        {
            amtController.SetTime(time);
        }

        public float GetTime()
        {
            return amtController.GetTime();
        }

        public void FixedTime(float time)
        {
            // Times outside 0 to the current length fall back to 0; for example, time 3 on a 2
            // second clip freezes at 0. Playback is then paused at that point.
            var fixTime = (time >= 0 && (time <= CurrentAnimationLength)) ? time : 0;
            amtController.SetTime(fixTime);
            amtController.Pause();
        }

        public void FixedTimeNormalized(float t)
        {
            // Maps a 0 to 1 fraction onto the current length: t 0.25 on a 2 second clip pauses at
            // 0.5 seconds, and any t outside 0 to 1 pauses at 0.
            var fixT = (t >= 0 && t <= 1) ? t : 0;
            amtController.SetTime(CurrentAnimationLength * fixT);
            amtController.Pause();
        }

        public float CurrentAnimationLength => amtController.CurrentAnimationLength;

        public AudioSource GetIndepentAudioSource()
        {
            return amtController.IndepentAudioSource;
        }

        public List<AudioSource> GetActionAudioSources()
        {
            return amtController.AudioSources;
        }

        private class PlayInfo
        {
            private AnimationClip _clip;
            private double _time;
            private bool _isLoop;

            public AnimationClip Clip => _clip;

            public PlayInfo(AnimationClip clip, bool isLoop)
            {
                _clip = clip;
                _time = 0;
                _isLoop = isLoop;
            }

            public bool Tick(float deltaTime)
            {
                if (_time > 0)
                {
                    _time -= deltaTime;
                    return false;
                }
                else
                {
                    _time = _clip.length;
                    return _isLoop;
                }
            }
        }
    }
}
