using System;
using System.IO;
using System.Linq;
using SmashPlayer;
using SmashPlayer.Src.Player;
using SmashPlayer.Src.UnityComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example121 [FOLDER]
    //   121's demo play list (the PlayList prefab, SmashPlayer/PlayList) on a canvas: an item for each file of
    //   StreamingAssets/MediaTests, which FOLDER's files replace first. `click Canvas/PlayList/PlayFile(Clone)` loads the
    //   first item's file into the list's player, which plays it; `click Canvas/PlayList/Player/ProgressBar` seeks to the
    //   middle. Prints each file loaded (length, picture size) or its failure, the time each whole second with the
    //   progress bar's value, and the end.
    // Does the scene's part: the canvas, the event system and the list on it.
    public class Example121 : MonoBehaviour
    {
        private SmashPlayController _player;
        private Slider _bar;
        private int _second = -1;

        private void Start()
        {
            var args = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example121")).Skip(1).ToArray();
            var folder = Path.Combine(Application.streamingAssetsPath, "MediaTests");
            if (args.Length > 0 && Path.GetFullPath(args[0]).TrimEnd('/') != Path.GetFullPath(folder))
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                if (Directory.Exists(args[0]))
                {
                    Directory.CreateDirectory(folder);
                    foreach (var file in Directory.GetFiles(args[0])) File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                }
            }

            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            var list = Instantiate(Resources.Load<GameObject>("SmashPlayer/PlayList"), canvas.transform, false);
            list.name = "PlayList";
            _player = list.GetComponent<PlayList>().player;
            _bar = list.GetComponentInChildren<SmashPlayerProgressBar>().GetComponent<Slider>();
            _player.onInitialized.AddListener(() => Debug.Log(string.Format("loaded {0}: {1:0.00} s, {2}x{3}", Path.GetFileName(_player.url),
                _player.player.mediaInfo.durationS, _player.slave.Initialized ? _player.slave.texture.width : 0, _player.slave.Initialized ? _player.slave.texture.height : 0)));
            _player.onInitializeFailed.AddListener(() => Debug.Log("load failed: " + _player.exceptionInitializeFailed.Message));
            _player.onPlayEnd.AddListener(() => Debug.Log("end"));
        }

        private void Update()
        {
            if (_player == null || !_player.Initialized || (int) _player.player.playTimeS == _second) return;
            _second = (int) _player.player.playTimeS;
            Debug.Log(string.Format("time {0:0.00} s, progress bar {1:0.00}", _player.player.playTimeS, _bar.value));
        }
    }
}
