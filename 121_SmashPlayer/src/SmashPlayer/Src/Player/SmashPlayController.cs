/*
 * Builds a clickable playlist. PlayList takes every entry except .meta files from the MediaTests
 * folder under StreamingAssets and creates one PlayFile for each. Choosing an entry loads its path
 * into the controller. PlayFile shows the file name and raises onPlayFile with the full path when
 * its toggle turns on. ProgressChangedEvent is a float UnityEvent type.
 */
using System;
using System.Collections.Generic;
using SmashPlayer.Src.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.IO;
using SmashPlayer.Src.UnityComponent;

namespace SmashPlayer.Src.Player
{
    public class PlayList : MonoBehaviour
    {
        public SmashPlayController player;
        public GameObject prefabPlayFile;

        void Start()
        {
            string folder = Path.Combine(Application.streamingAssetsPath, "MediaTests");
            var files = GetFiles(folder);
            CreatePlayList(files);
        }

        void CreatePlayListItem(string filePath)
        {
            var go = GameObject.Instantiate(prefabPlayFile);
            go.transform.SetParent(transform);
            go.SetActive(true);
            var item = go.GetComponent<PlayFile>();
            item.Init(filePath);
            item.onPlayFile.AddListener(OnPlayItem);
        }
        List<FileSystemInfo> GetFiles(string dir)
        {
            List<FileSystemInfo> files = new List<FileSystemInfo>();
            try
            {
                DirectoryInfo info = new DirectoryInfo(dir);
                // GetFileSystemInfos returns subfolders as well as files, so folders become items
                // too; a missing folder throws, and after the warning the list comes back empty.
                var infos = info.GetFileSystemInfos();
                for (int i = 0; i < infos.Length; i++)
                {
                    var item = infos[i];
                    // Unity writes a .meta file beside each asset, and these are left out.
                    if (!item.FullName.EndsWith(".meta"))
                        files.Add(item);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("GetFiles Error:" + e + "," + e.StackTrace);
            }
            return files;
        }
        void CreatePlayList(List<FileSystemInfo> files)
        {
            for (int i = 0; i < files.Count; i++)
            {
                var file = files[i];
                CreatePlayListItem(file.FullName);
            }
        }
        void OnPlayItem(string filePath)
        {
            // With no player assigned, the selection is ignored.
            if (player != null)
            player.Load(filePath);
        }
    }

    public class PlayFile : MonoBehaviour
    {
        public UnityEvent<string> onPlayFile = new PlayFileEvent();
        public Toggle toggle;
        public Text txtFile;
        private string filePath = string.Empty;
        public class PlayFileEvent : UnityEvent<string> { }
        void Start()
        {
            toggle.onValueChanged.AddListener(OnClick);
        }
        public void Init(string filePath)
        {
            this.filePath = filePath;
            txtFile.text = Path.GetFileName(filePath);
        }
        void OnClick(bool value)
        {
            // Only the switch to on fires, so turning a toggle off does not load anything; turning
            // it on again loads the file again.
            if (value)
                onPlayFile.Invoke(this.filePath);
        }
    }

    public class ProgressChangedEvent : UnityEvent<float> { }
}
