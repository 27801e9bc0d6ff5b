/*
 * Connects a VoiceRecorder on the same object to buttons, a play toggle and labels found by fixed
 * child paths. Awake finds the parts and hooks up the handlers: the buttons start or stop, save or
 * clear a recording, and the toggle starts or stops playback through an AudioSource. Each frame,
 * Update shows the recorded or played time as mm:ss, stops playback at the end of the recording
 * and shows the input level. Recording and playback exclude each other: starting a recording stops
 * playback, and play is refused while recording.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The voice recorder's buttons and texts: "Record" starts and stops a recording, "Confirm" ends it, the "Play"
    /// toggle plays it back (and goes off at its end), "Save" writes it as FileName.wav into SaveAsPath (or the
    /// recorder's StoragePath), "Delete" drops it. The time texts show the seconds recorded or played, the tips what
    /// happened, the microphone slider the input level while recording.
    /// </summary>
    public class VoiceFunc : MonoBehaviour
    {
        private VoiceRecorder _recorder;
        private AudioSource _audio;
        private Toggle _play;
        private Text[] _times;
        private Text[] _tips;
        private Slider _level;

        public string FileName = "Clip";
        public string SaveAsPath;

        /// <summary>The file the last Save wrote.</summary>
        public string SavedFile { get; private set; }

        public void Save()
        {
            // Stops any recording still running, so the saved samples are complete.
            _recorder.StopRecord();
            // With no samples, only the tip changes; no file is written and SavedFile keeps its
            // earlier value.
            if (_recorder.Samples.Length == 0)
            {
                SetTips("没有录音");
                return;
            }
            // A null or empty SaveAsPath falls back to StoragePath. For example, FileName "Clip"
            // gives StoragePath/Clip.wav, and every Save targets that same name.
            var folder = string.IsNullOrEmpty(SaveAsPath) ? _recorder.StoragePath : SaveAsPath;
            SavedFile = _recorder.Save(Path.Combine(folder, FileName + ".wav"));
            SetTips("已保存 " + SavedFile);
            Debug.Log("VoiceRecord saved " + SavedFile + " (" + _recorder.RecordLength.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s)");
        }

        private void Awake()
        {
            _recorder = GetComponent<VoiceRecorder>();
            // Adds an AudioSource if there is none. With playOnAwake off, it only plays when
            // StartPlay calls Play.
            _audio = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
            _audio.playOnAwake = false;
            // The bottom and pure-mode layouts each have a time text and a tip text, updated
            // together. Missing ones come back null from Find and are skipped later.
            _times = new[] { Find<Text>("Bottom/BottomTime/Time"), Find<Text>("Bottom/PureModeTime/Time") };
            _tips = new[] { Find<Text>("Bottom/BottomTips/Tips"), Find<Text>("Bottom/PureModeMic/Tips/Tips") };
            _level = Find<Slider>("Bottom/PureModeMic/Mic/voiceSlider");
            _play = Find<Toggle>("Bottom/BottomOperate/Play");
            Find<Button>("Bottom/BottomOperate/Record").onClick.AddListener(ToggleRecord);
            Find<Button>("Bottom/BottomOperate/Confirm").onClick.AddListener(() => { _recorder.StopRecord(); SetTips("录音完成"); });
            Find<Button>("Bottom/BottomOperate/Save").onClick.AddListener(Save);
            Find<Button>("Bottom/BottomOperate/Delete").onClick.AddListener(() => { StopPlay(); _recorder.Clear(); SetTips("录音已删除"); });
            // Set before the listener is added, so it does not trigger StartPlay.
            _play.isOn = false;
            _play.onValueChanged.AddListener(on => { if (on) StartPlay(); else StopPlay(); });
            SetTips("点击开始录音");
        }

        private void ToggleRecord()
        {
            if (_recorder.IsRecording)
            {
                _recorder.StopRecord();
                SetTips("录音完成");
                return;
            }
            StopPlay();
            _recorder.StartRecord();
            SetTips("正在录音...");
        }

        private void StartPlay()
        {
            if (_recorder.IsRecording || _recorder.Clip == null)
            {
                // Resetting the toggle raises onValueChanged(false) and so StopPlay, which returns
                // at once because nothing is playing.
                _play.isOn = false;
                return;
            }
            _audio.clip = _recorder.Clip;
            _audio.time = 0;
            _audio.Play();
            SetTips("正在播放");
        }

        private void StopPlay()
        {
            // Setting isOn false below re-enters StopPlay through the toggle listener; that call
            // finds audio stopped and returns, so there is no loop.
            if (!_audio.isPlaying) return;
            _audio.Stop();
            _play.isOn = false;
        }

        private void Update()
        {
            var seconds = _recorder.RecordLength;
            if (_audio.isPlaying)
            {
                seconds = _audio.time;
                // Playback ends when the audio time reaches RecordLength, and the shown time is
                // then held at RecordLength.
                if (seconds >= _recorder.RecordLength)
                {
                    StopPlay();
                    SetTips("播放结束");
                    seconds = _recorder.RecordLength;
                }
            }
            // Seconds are floored before formatting: 75.8 s gives "01:15". The mm field is only
            // the minutes part, so 3700 s shows "01:40".
            var time = TimeSpan.FromSeconds(Math.Floor(seconds)).ToString(@"mm\:ss");
            foreach (var text in _times) if (text != null) text.text = time;
            // The level is read every frame, whether or not a recording is running.
            if (_level != null) _level.value = _recorder.Level();
        }

        private void SetTips(string tips)
        {
            foreach (var text in _tips) if (text != null) text.text = tips;
        }

        private T Find<T>(string path) where T : Component
        {
            var part = transform.Find(path);
            return part != null ? part.GetComponent<T>() : null;
        }
    }
}
