using System;
using System.Collections.Generic;
using System.Linq;
using PriviZo.MediaComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example001 VIDEO AUDIO [LOGDIR]
    //   001's media module (the slide editor's part): initializes it with its bundle
    //   (StreamingAssets/PriviZo/3dppt_media.ab), adds a video item (VIDEO: .mp4/.avi) and an audio item (AUDIO: .wav/.ogg)
    //   (480x270) to the page Slide/Page, and prints what changes once a second: each item's state and the times its
    //   panel shows.
    //   The host's keys: `key P` plays both, `key Space` pauses both, `key S` stops both, `key E` enters edit mode,
    //   `key G` goes back to the slideshow (play mode), `key V` sets the audio's volume to 5 (of 10), `key U` unloads.
    //   The panels' own buttons: `click UIFollow/MediaPlayerCtrlPanel_UI(Clone)/Left/BtnPlay`, `.../Right/BtnFullScreen`,
    //   `click UIFollow/AudioControlPanel(Clone)/BtnPlayAudio` (a panel shows while the pointer is over its item).
    //   The editor's selection: `click Slide/Page/Audio` (or `.../Video`) selects that item, whose panel then stays
    //   while the pointer is elsewhere; `click Slide/Page` selects nothing, which hides every panel.
    // Does the host's part: the main camera, the page, the item data, the selection and the editor's mode changes.
    public class Example001 : MonoBehaviour
    {
        private GameObject _video;
        private GameObject _audio;
        private string _last;
        private readonly List<GameObject> _selected = new List<GameObject>();

        private void Start()
        {
            var args = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example001")).Skip(1).ToArray();
            if (args.Length < 2)
            {
                Debug.Log("usage: --start Examples.Example001 VIDEO AUDIO [LOGDIR]");
                return;
            }

            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            EventSystem.EnsureCurrent();
            var slide = new GameObject("Slide", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            var page = new GameObject("Page", typeof(RectTransform));
            page.transform.SetParent(slide.transform, false);

            var module = MediaModule.Instance;
            module.Initialize(Application.streamingAssetsPath + "/PriviZo/3dppt_media.ab");
            if (args.Length > 2) module.SetMediaModuleLogDirPath(args[2]);
            module.OnItemEnterFullScreenPlayEvent.AddListener(v => Debug.Log("full screen: " + v.Root.name));
            module.OnItemExitFullScreenPlayEvent.AddListener(v => Debug.Log("window: " + v.Root.name));
            module.GetCurrentSelectedObjListAction = () => _selected;
            module.GetMainCamFullRectAction = () => new Rect(0, 0, 1, 1);

            _video = module.CreateVideo(new ItemDataVideo { VideoPath = args[0], Width = 480, Height = 270 }, page, () => Debug.Log("video created"), "Video");
            _audio = module.CreateAudio(new ItemDataAudio { AudioFile = args[1], FileTitle = System.IO.Path.GetFileName(args[1]) }, page,
                () => Debug.Log("audio created"), "Audio");
            PriviZo.UIEventListen.Get(_video).onClick = e => Select(_video);
            PriviZo.UIEventListen.Get(_audio).onClick = e => Select(_audio);
            PriviZo.UIEventListen.Get(page).onClick = e => Select(null);
        }

        private void Select(GameObject item)
        {
            _selected.Clear();
            if (item != null) _selected.Add(item);
            Debug.Log("selected: " + (item == null ? "none" : item.name));
            MediaModule.Instance.OnSelectedObjListChangeEvent.Invoke(_selected);
        }

        private void Update()
        {
            if (_video == null) return;
            var module = MediaModule.Instance;
            var video = module.GetVideo(_video);
            var audio = module.GetAudio(_audio);
            if (Input.GetKeyDown(KeyCode.P)) { video.VideoPlayer.Play(); audio.Play(); }
            if (Input.GetKeyDown(KeyCode.Space)) { video.VideoPlayer.Pause(); audio.Pause(); }
            if (Input.GetKeyDown(KeyCode.S)) { video.VideoPlayer.Stop(); audio.Stop(); }
            if (Input.GetKeyDown(KeyCode.V)) audio.SetMediaVolume(5);
            if (Input.GetKeyDown(KeyCode.E))
            {
                module.OnEnterEditEvent.Invoke();
                video.EnterEditMode();
                Debug.Log("edit mode");
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                module.OnEnterPlayEvent.Invoke();
                video.LeaveEditMode();
                Debug.Log("play mode");
            }
            if (Input.GetKeyDown(KeyCode.U))
            {
                module.UnLoad();
                _video = null;
                Debug.Log("unloaded");
                return;
            }
            if (Time.frameCount % 60 != 0) return;
            var panel = GameObject.Find("UIFollow/MediaPlayerCtrlPanel_UI(Clone)");
            var line = string.Format("video {0} {1}/{2} ({3}x{4}) panel {5}; audio {6} {7}/{8} volume {9:0.00} panel {10}",
                Active(panel, "Left/BtnPause") ? "playing" : "not playing", Text(panel, "Middle/ProgressText/CurTime"), Text(panel, "Middle/ProgressText/TotalTime"),
                video.VideoPlayer.GetVideoSize().x, video.VideoPlayer.GetVideoSize().y, panel != null && panel.activeSelf ? "shown" : "hidden",
                audio == null ? "-" : audio.GetPlayState().ToString(), audio == null ? "" : audio.GetCurrentTimeString(),
                audio == null ? "" : audio.GetTotalTimeString(), audio == null ? 0 : audio.GetVolume(),
                audio != null && audio.AudioController.gameObject.activeSelf ? "shown" : "hidden");
            if (line != _last) Debug.Log(line);
            _last = line;
        }

        private static bool Active(GameObject root, string path)
        {
            var t = root == null ? null : root.transform.Find(path);
            return t != null && t.gameObject.activeSelf;
        }

        private static string Text(GameObject root, string path)
        {
            var t = root == null ? null : root.transform.Find(path);
            return t == null ? "" : t.GetComponent<Text>().text;
        }
    }
}
