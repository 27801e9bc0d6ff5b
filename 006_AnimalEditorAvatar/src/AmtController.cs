/*
 * Plays animation clips on an Animator through a PlayableGraph that runs on unscaled game time,
 * cross-fading between clips through a two-input mixer and keeping a set of AudioSource layers in
 * step with the clip's time. SetClips must run before PlayAnimation, because PlayAnimation looks
 * up the clip's playable and ClipInfo in the maps SetClips fills. PlayAnimation rewires the mixer
 * and calls ApplyAudioLayers, which picks one random sound per layer. Each frame, Update advances
 * the blend weights, loops a finished clip or returns to the clip that ran before a play-once
 * call, then starts and fades the layer sources from the clip time. SetIndepentAudioClip moves the
 * last AudioSource off the layer list so PlayIndependentAudio can use it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Audio;
using UnityEngine.Playables;
using Random = UnityEngine.Random;

namespace AnimalEditor.Avatar
{
    public class AmtController : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake with every AudioSource on this object; audio layer i of a clip plays on
        /// element i, so a clip needs at least as many sources as it has audio layers.
        /// </summary>
        private List<AudioSource> _audioSources = new List<AudioSource>();
        /// <summary>
        /// Parallel to _nowAudioClips and _nowAudioSourceIndices: entry k is the sound chosen for
        /// one non-empty layer and the index of the source playing it; empty layers are skipped, so
        /// k can differ from the layer index.
        /// </summary>
        private List<ClipAudioInfo> _nowAudioInfos = new List<ClipAudioInfo>();
        private List<AudioClip> _nowAudioClips = new List<AudioClip>();
        private List<AudioClipPlayable> _nowAudioPlayables = new List<AudioClipPlayable>();
        private List<int> _nowAudioSourceIndices = new List<int>();
        private Animator _animator;
        private AudioSource _audioSource;
        /// <summary>
        /// Null until SetIndepentAudioClip runs with a non-null array, so PlayIndependentAudio
        /// needs that call first.
        /// </summary>
        private AudioSource _indepentAudioSource;
        private PlayableGraph _playableGraph;
        /// <summary>
        /// Has one input while a clip plays alone; during a cross-fade, input 0 is the outgoing
        /// clip and input 1 the incoming one.
        /// </summary>
        private AnimationMixerPlayable _animMixerPlayerable;
        private AudioMixerPlayable _audioMixerPlayable;
        /// <summary>
        /// One playable per distinct clip, reused on every play, so replaying a clip rewinds the
        /// same playable instead of creating a new one.
        /// </summary>
        private Dictionary<AnimationClip,AnimationClipPlayable> _animationClipPlayableDic = new Dictionary<AnimationClip, AnimationClipPlayable>();
        private Dictionary<AudioClip, AudioClipPlayable> _audioClipPlayableDic = new Dictionary<AudioClip, AudioClipPlayable>();
        private Dictionary<AnimationClip, ClipInfo> _clipInfoDict = new Dictionary<AnimationClip, ClipInfo>();
        /// <summary>
        /// The clip that was current before the latest PlayAnimation call; it is the source of a
        /// cross-fade.
        /// </summary>
        private AnimationClipPlayable? _prevPlayable;
        /// <summary>
        /// Null until the first PlayAnimation call; until then Update does nothing with clips,
        /// SetTime does nothing and GetTime returns 0.
        /// </summary>
        private AnimationClipPlayable? _nowPlayable;
        /// <summary>
        /// Clip to return to when a play-once clip ends; any PlayAnimation call without playOnce
        /// clears it.
        /// </summary>
        private AnimationClipPlayable? _historyPlayable;
        private float _historyBlendTime;
        /// <summary>
        /// Nonzero only while a cross-fade runs; Update sets it back to 0 when the fade completes.
        /// </summary>
        private float _blendTime;
        private float _blendElapsed;

        public bool IsPlaying => _playableGraph.IsPlaying();
        public float CurrentAnimationLength => _nowPlayable?.GetAnimationClip().length ?? 0;
        public AudioSource IndepentAudioSource => _indepentAudioSource;
        public List<AudioSource> AudioSources => _audioSources;
        /// <summary>
        /// Raised at the end of Update in the frame the current clip reaches its length, after the
        /// clip has already looped or switched back to the history clip.
        /// </summary>
        internal Action OnAnimationFinish;
        
        public void Awake()
        {
            _animator = GetComponent<Animator>();
            _audioSource = GetComponent<AudioSource>();
            GetComponents(_audioSources);
            _playableGraph = PlayableGraph.Create();
            // Unscaled time keeps animation running when Time.timeScale is 0, matching Update's
            // use of unscaledDeltaTime for blending.
            _playableGraph.SetTimeUpdateMode(DirectorUpdateMode.UnscaledGameTime);
            var animOutput = AnimationPlayableOutput.Create(_playableGraph, "Animation", _animator);
            _animMixerPlayerable = AnimationMixerPlayable.Create(_playableGraph, 1);
            animOutput.SetSourcePlayable(_animMixerPlayerable);
            _animMixerPlayerable.SetInputCount(2);
        }

        /// <summary>
        /// Destroying the graph also destroys every playable created in it; Unity's OnDestroy
        /// message calls this method.
        /// </summary>
        public void OnDestory()
        {
            _playableGraph.Destroy();
        }

        private void OnDestroy()
        {
            OnDestory();
        }

        /// <summary>
        /// The steps run in a fixed order: blend first, then the end-of-clip check, then audio,
        /// then the finish event, so event handlers already see the restarted or switched clip.
        /// </summary>
        public void Update()
        {
            var stop = false;
            if (_blendTime != 0)
            {
                _blendElapsed += Time.unscaledDeltaTime;
                // Example: with _blendTime 0.5, after 0.2 s the weights are 0.6 and 0.4; once 0.5
                // s has passed the ratio clamps to 1 and the weights end at 0 and 1.
                var blendPer = Mathf.Clamp01(_blendElapsed / _blendTime);
                _animMixerPlayerable.SetInputWeight(0, 1 - blendPer);
                _animMixerPlayerable.SetInputWeight(1, blendPer);
                // The exact comparison works because Clamp01 returns exactly 1 for any ratio of 1
                // or more.
                if (blendPer == 1)
                {
                    _blendTime = 0;
                }
            }

            if (_nowPlayable.HasValue)
            {
                // The check runs once per frame, so the clip time can overshoot the clip length by
                // up to one frame's delta before the clip is handled.
                if (_nowPlayable.Value.GetTime() >= _nowPlayable.Value.GetAnimationClip().length)
                {
                    stop = true;
                    if (_historyPlayable.HasValue)
                    {
                        // PlayAnimation with playOnce false clears the history, so the return
                        // happens only once, and it cross-fades from the finished one-shot using
                        // the stored blend time.
                        PlayAnimation(_historyPlayable.Value.GetAnimationClip(), _historyBlendTime);
                    }
                    else
                    {
                        _nowPlayable.Value.SetTime(0);
                        // Rewinding also picks the random sounds again, so each loop can play
                        // different audio.
                        ApplyAudioLayers(_clipInfoDict[_nowPlayable.Value.GetAnimationClip()].audioLayers);
                    }
                }
            }

            //AudioPlay
            if (_nowPlayable.HasValue && _nowAudioInfos.Count > 0 && IsPlaying)
            {
                // Sound timing follows the clip's own time, so it restarts whenever the clip loops
                // or is scrubbed.
                var length = (float)_nowPlayable.Value.GetTime();
                for (var i = 0; i < _nowAudioInfos.Count; i++)
                {
                    var audioClip = _nowAudioInfos[i];
                    var audioSource = _audioSources[_nowAudioSourceIndices[i]];
                    
                    // A stopped or paused source starts once its computed position is nonzero.
                    // Example: delay 0.3, cutIn 0.1, sound length 2, cutOut 0.2; at clip time 1.0
                    // it starts 0.8 s into the sound.
                    if (CalcAudioTime(length, audioClip) != 0 && !audioSource.isPlaying) 
                    {
                        audioSource.time = CalcAudioTime(length, audioClip);
                        audioSource.Play();
                    }

                    // Volume is set every frame, even for sources that are not playing, so fade
                    // envelopes follow the clip time.
                    audioSource.volume = CalcAudioVolume(length, audioClip);
                }
            }

            if (stop)
            {
                OnAnimationFinish?.Invoke();
            }
        }

        /// <summary>
        /// The clip playable map and the clip info map are cleared before the clips are added.
        /// </summary>
        internal void SetClips(ClipInfo[] clipInfos)
        {
            _animationClipPlayableDic.Clear();
            _clipInfoDict.Clear();
            foreach (var clipInfo in clipInfos)
            {
                // If the array holds the same clip more than once, only its first ClipInfo is
                // kept.
                if (!_animationClipPlayableDic.ContainsKey(clipInfo.clip))
                {
                    _animationClipPlayableDic.Add(clipInfo.clip,
                        AnimationClipPlayable.Create(_playableGraph, clipInfo.clip));
                    _clipInfoDict.Add(clipInfo.clip, clipInfo);
                    if (clipInfo.audioLayers == null)
                    {
                        continue;
                    }

                    foreach (var t in clipInfo.audioLayers)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Only the null check reads the array; each call with a non-null array takes one more
        /// source off the layer list, and with no sources left the index is -1 and the call throws.
        /// </summary>
        internal void SetIndepentAudioClip(ClipAudioInfo[] indepentClipAudioInfos)
        {
            if (indepentClipAudioInfos == null)
            {
                return;
            }

            
            _indepentAudioSource = _audioSources[_audioSources.Count - 1];
            _audioSources.RemoveAt(_audioSources.Count -1);
        }
        /// <summary>
        /// The clip must have been passed to SetClips, or the dictionary lookup throws; the clip
        /// always restarts from time 0, even if it was already playing.
        /// </summary>
        public void PlayAnimation(AnimationClip clip, float blendInTime = 0f, bool playOnce = false)
        {
            var playable = _animationClipPlayableDic[clip];
            playable.SetTime(0);
            _prevPlayable = _nowPlayable;
            _nowPlayable = playable;
            // With nested one-shots, the history keeps the clip that was looping before the first
            // one-shot and that call's blend time, so the last one-shot returns there.
            if (playOnce)
            {
                //只有在不是从history播放的情况下才设置history
                if (!_historyPlayable.HasValue)
                {
                    // A play-once call with nothing playing before it keeps no history, since
                    // _prevPlayable has no value.
                    _historyPlayable = _prevPlayable;
                    _historyBlendTime = blendInTime;
                }
            }
            else
            {
                _historyPlayable = null;
            }
            
            // All inputs are cleared before reconnecting, since the same playable may already be
            // attached to another input, such as a clip that was fading in.
            for (var i = 0; i < _animMixerPlayerable.GetInputCount(); i++)
            {
                _playableGraph.Disconnect(_animMixerPlayerable, i);
            }
            //如果当前clip已经是正在播放的clip, 不重新计算混合时间
            if (!_prevPlayable.HasValue || _nowPlayable.Value.GetAnimationClip() == _prevPlayable.Value.GetAnimationClip() || blendInTime == 0)
            {
                // Cuts straight to the clip when nothing played before, when the same clip
                // restarts, or when the blend time is 0; the single input takes full weight.
                _animMixerPlayerable.SetInputCount(1);
                _playableGraph.Connect(_nowPlayable.Value, 0, _animMixerPlayerable, 0);
                _animMixerPlayerable.SetInputWeight(0, 1);
                _blendTime = 0;
            }
            else
            {
                _animMixerPlayerable.SetInputCount(2);
                _playableGraph.Connect(_prevPlayable ?? playable, 0, _animMixerPlayerable, 0);
                _playableGraph.Connect(_nowPlayable.Value, 0, _animMixerPlayerable, 1);
                _blendTime = blendInTime;
                // The fade starts fully on the outgoing clip, which is not rewound and keeps
                // advancing while Update shifts the weights.
                _animMixerPlayerable.SetInputWeight(0, 1);
                _animMixerPlayerable.SetInputWeight(1, 0);
            }

            var infos = _clipInfoDict[clip].audioLayers;
            ApplyAudioLayers(infos);
            // Reset on every call, even without a blend, so the next fade always counts from zero.
            _blendElapsed = 0;
            _playableGraph.Play();
        }

        /// <summary>
        /// Copies every setting onto the independent source and plays it from the start; unlike the
        /// layer sources, it does not use the delay, cut or fade values, and its volume is not
        /// updated afterwards.
        /// </summary>
        internal void PlayIndependentAudio(ClipAudioInfo clipAudioInfo)
        {
            _indepentAudioSource.clip = clipAudioInfo.audioClip;
            _indepentAudioSource.time = 0;
            _indepentAudioSource.mute = clipAudioInfo.mute;
            _indepentAudioSource.bypassEffects = clipAudioInfo.byPassEffects;
            _indepentAudioSource.bypassListenerEffects = clipAudioInfo.byPassListenerEffects;
            _indepentAudioSource.bypassReverbZones = clipAudioInfo.byPassReverbZones;
            _indepentAudioSource.playOnAwake = clipAudioInfo.playOnAwake;
            _indepentAudioSource.loop = clipAudioInfo.loop;
            _indepentAudioSource.priority = clipAudioInfo.priority;
            _indepentAudioSource.volume = clipAudioInfo.volume;
            _indepentAudioSource.pitch = clipAudioInfo.pitch;
            _indepentAudioSource.panStereo = clipAudioInfo.stereoPan;
            _indepentAudioSource.spatialBlend = clipAudioInfo.spatialBlend;
            _indepentAudioSource.reverbZoneMix = clipAudioInfo.reverbZoneMix;
            _indepentAudioSource.dopplerLevel = clipAudioInfo.dopplerLevel;
            _indepentAudioSource.spread = clipAudioInfo.spread;
            _indepentAudioSource.rolloffMode = clipAudioInfo.volumeRolloff;
            _indepentAudioSource.minDistance = clipAudioInfo.minDistance;
            _indepentAudioSource.maxDistance = clipAudioInfo.maxDistance;
            _indepentAudioSource.Play();
        }
        /// <summary>
        /// Cuts any running blend so that only the current clip drives the pose. Evaluate then
        /// applies the pose at the new time right away, even while the graph is stopped.
        /// </summary>
        public void SetTime(float time)
        {
            if (_nowPlayable.HasValue)
            {
                for (var i = 0; i < _animMixerPlayerable.GetInputCount(); i++)
                {
                    _playableGraph.Disconnect(_animMixerPlayerable, i);
                }

                _animMixerPlayerable.SetInputCount(1);
                _playableGraph.Connect(_nowPlayable.Value, 0, _animMixerPlayerable, 0);
                _animMixerPlayerable.SetInputWeight(0, 1);
                _blendTime = 0;
                _nowPlayable.Value.SetTime(time);
                _playableGraph.Evaluate();
            }
        }

        public float GetTime()
        {
            if (_nowPlayable.HasValue)
            {
                return (float) _nowPlayable.Value.GetTime();
            }

            return 0;
        }

        /// <summary>
        /// Playing the graph again makes Update's audio step run again, because that step requires
        /// IsPlaying.
        /// </summary>
        public void Resume()
        {
            // Update starts the paused layer sources again, each from the clip's time.
            _playableGraph.Play();
        }

        /// <summary>
        /// Only the layer sources are paused; _indepentAudioSource is not in that list once it has
        /// been taken, so it keeps playing.
        /// </summary>
        public void Pause()
        {
            _playableGraph.Stop();
            foreach (var audioSource in _audioSources)
            {
                audioSource.Pause();
            }
        }

        private void ApplyAudioLayers(List<ClipAudioLayerInfo> audioLayers)
        {
            // All chosen entries and source clips are cleared first, so layers left empty keep no
            // clip from the previous animation.
            _nowAudioInfos.Clear();
            _nowAudioClips.Clear();
            _nowAudioSourceIndices.Clear();
            foreach (var audioSource in _audioSources)
            {
                audioSource.clip = null;   
            }
            if (audioLayers == null || audioLayers.Count == 0)
            {
                return;
            }

            for (var i = 0; i < audioLayers.Count; i++)
            {
                var layerInfo = audioLayers[i];
                // An empty layer is skipped, but the source index stays i, so layer i always maps
                // to source i.
                if (layerInfo.audioInfos.Count == 0)
                {
                    continue;
                }

                // The integer Random.Range excludes its maximum, so any candidate in the layer can
                // be picked.
                var audioInfo = layerInfo.audioInfos[Random.Range(0, layerInfo.audioInfos.Count)];

                
                
                _nowAudioInfos.Add(audioInfo);
                _nowAudioClips.Add(audioInfo.audioClip);
                _nowAudioSourceIndices.Add(i);
                _audioSources[i].clip = audioInfo.audioClip;
                //计算播放开始时间
                var startTime = CalcAudioTime(0, audioInfo);
                _audioSources[i].time = startTime;
                // A start time of 0 means either the very start of the sound or that the sound
                // lies in the future; probing at 0.05 s tells these apart. With delay 0 and cutIn
                // 0 the probe gives 0.05, so the source plays; with delay 1 both give 0, so it
                // stops and Update starts it later.
                if (startTime == 0 && CalcAudioTime(0.05f, audioInfo) == 0)
                {
                    _audioSources[i].Stop();
                }
                else
                {
                    _audioSources[i].Play();
                }
                _audioSources[i].volume = CalcAudioVolume(0, audioInfo);
                
                //设置AudioSource属性
                _audioSources[i].mute = audioInfo.mute;
                _audioSources[i].bypassEffects = audioInfo.byPassEffects;
                _audioSources[i].bypassListenerEffects = audioInfo.byPassListenerEffects;
                _audioSources[i].bypassReverbZones = audioInfo.byPassReverbZones;
                _audioSources[i].playOnAwake = audioInfo.playOnAwake;
                _audioSources[i].loop = audioInfo.loop;
                _audioSources[i].priority = audioInfo.priority;
                _audioSources[i].pitch = audioInfo.pitch;
                _audioSources[i].panStereo = audioInfo.stereoPan;
                _audioSources[i].spatialBlend = audioInfo.spatialBlend;
                _audioSources[i].reverbZoneMix = audioInfo.reverbZoneMix;
                _audioSources[i].dopplerLevel = audioInfo.dopplerLevel;
                _audioSources[i].spread = audioInfo.spread;
                _audioSources[i].rolloffMode = audioInfo.volumeRolloff;
                _audioSources[i].minDistance = audioInfo.minDistance;
                _audioSources[i].maxDistance = audioInfo.maxDistance;
            }
        }

        /// <summary>
        /// Maps clip time to a position in the sound: the sound begins delay seconds into the clip,
        /// starts at cutIn and ends cutOut before its end. Example: length 3, delay 0.5, cutIn 0.2,
        /// cutOut 0.8; clip time 1.0 gives 0.7, and clip time 2.5 gives 0, because 2.2 reaches the
        /// end at 2.2.
        /// </summary>
        private float CalcAudioTime(float playTime, ClipAudioInfo audioInfo)
        {
            var clipLength = audioInfo.audioClip.length;
            var offsetTime = playTime - audioInfo.delay;
            if (offsetTime < 0 || offsetTime + audioInfo.cutIn >= clipLength - audioInfo.cutOut)
            {
                // A result of 0 covers both the time outside the audible window and the exact
                // start of a sound with no cutIn.
                return 0;
            }

            return Mathf.Min(offsetTime + audioInfo.cutIn, clipLength);
        }

        /// <summary>
        /// Builds a linear envelope over the audible window from delay to delay plus length minus
        /// cutIn and cutOut. Example: length 3, delay 0.5, cutIn 0.2, cutOut 0.8, fadeIn 0.5,
        /// fadeOut 1 and volume 0.8 give 0.4 at 0.75, 0.8 at 1.2, and 0.4 at 2.0.
        /// </summary>
        private float CalcAudioVolume(float playTime, ClipAudioInfo audioInfo)
        {
            var clipLength = audioInfo.audioClip.length;
            var ratio = 1f;
            if (playTime < audioInfo.delay || playTime > audioInfo.delay + clipLength - audioInfo.cutIn - audioInfo.cutOut)
            {
                ratio = 0f;
            } else if (audioInfo.fadeIn != 0 && playTime >= audioInfo.delay &&
                       playTime <= audioInfo.delay + audioInfo.fadeIn)
            {
                // Because the branches are chained with else-if, the fade-in wins wherever it
                // overlaps the fade-out.
                ratio = (playTime - audioInfo.delay) / audioInfo.fadeIn;
            } else if (audioInfo.fadeOut != 0 && playTime >= audioInfo.delay + clipLength - audioInfo.cutIn - audioInfo.cutOut - audioInfo.fadeOut &&
                       playTime <= audioInfo.delay + clipLength  - audioInfo.cutIn - audioInfo.cutOut)
            {
                ratio = (audioInfo.delay + clipLength - audioInfo.cutIn - audioInfo.cutOut - playTime) / audioInfo.fadeOut;
            }
            return ratio *  audioInfo.volume;
        }
    }
}
