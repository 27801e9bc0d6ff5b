/*
 * Builds the list of per-video mark items from a map of file names to tag info, and relays clicks
 * and playback time between them and the owner. InitData rebuilds the list by cloning a hidden
 * template row under its own parent and attaching a MarkVideoItem to each clone, keyed by file
 * name. Time updates reach only the item whose key matches the name last passed to
 * UpdateVideoName. Until then the name is empty and nothing is forwarded.
 */
using PlayerShellCommon.EventDispatcher;
using PlayerShellCommon.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VideoTag;

namespace PlayerShellPlugin.Scripts.Widget.MarkUIs
{
    public class MarkPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject chapterItemTemplate;

        /// <summary>
        /// Rows keyed by the file name each was created for.
        /// </summary>
        private Dictionary<string, MarkVideoItem> chapterItemDic = new Dictionary<string, MarkVideoItem>();

        private string curVideoName = "";

        private UnityAction<string, int> callback;

        private Dictionary<string, VideoTagInfo> tagInfoDic;

        private void Awake()
        {
            chapterItemTemplate = transform.Find("Scroll View/Viewport/Content/ChapterItem").gameObject;
            chapterItemTemplate.gameObject.SetActive(false);
        }

        public void InitData(Dictionary<string,VideoTagInfo> info,UnityAction<string, int> _callback)
        {
            callback = _callback;
            tagInfoDic = info;
            // Destroys the rows of a previous InitData before the new set is built.
            foreach(var item in chapterItemDic)
            {
                Destroy(item.Value.gameObject);
            }
            chapterItemDic.Clear();
            // The template is active only while cloning so each clone starts active; it is hidden
            // again afterwards.
            chapterItemTemplate.gameObject.SetActive(true);
            foreach (var item in tagInfoDic)
            {
                var itemObj = Instantiate(chapterItemTemplate, chapterItemTemplate.transform.parent).AddComponent<MarkVideoItem>();
                itemObj.InitData(item.Key, item.Value, OnClickPlayBtn);
                // Keys come from a dictionary, so each is unique here and Add does not throw.
                chapterItemDic.Add(item.Key, itemObj);
            }
            chapterItemTemplate.gameObject.SetActive(false);
        }

        /// <summary>
        /// Passes a click from any row straight to the owner; does nothing when no callback was
        /// given.
        /// </summary>
        public void OnClickPlayBtn(string fileName, int time)
        {
            if(callback != null)
            {
                callback(fileName, time);
            }
        }

        public void SetTotalTime(float totalTime)
        {
            // Silent when no row matches the current video name.
            if(chapterItemDic.ContainsKey(curVideoName))
            {
                chapterItemDic[curVideoName].SetTotalTime(totalTime);
            }
        }

        public void UpdateTime(float curTime)
        {
            if(chapterItemDic.ContainsKey(curVideoName))
            {
                chapterItemDic[curVideoName].UpdateTime(curTime);
            }
        }

        public void UpdateVideoName(string name)
        {
            curVideoName = name;
        }

    }
}
