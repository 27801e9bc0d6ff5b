using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace note
{
    // 界面页面对应的笔记（只保存guid）
    public class PageNote
    {
        // 页面guid
        public string guidPage;

        // 记录当前页面对应的笔记guid，具体的笔记信息放在m_dictNoteInfo
        public List<string> listNoteGuid;
    }

    // 笔记存储
    public class NoteInfoMgr
    {
        // 存储界面对应的笔记数据（key是guidPage, value是guidNote）
        private Dictionary<string, PageNote> m_dictPageNote = new Dictionary<string, PageNote>();

        // 具体的笔记信息，笔记与页面关联是通过guid来的(key = guidNote)
        private Dictionary<string, NoteInfo> m_dictNoteInfo = new Dictionary<string, NoteInfo>();

        // 笔记信息的保存地
        private string NOTE_PATH = Application.streamingAssetsPath + "/Note.json";

        /// <summary>
        /// Returns null when the page has no notes. Listed guids with no stored note map to null
        /// values.
        /// </summary>
        public Dictionary<string, NoteInfo> GetPageNotes(string guidPage)
        {
            PageNote pageNoteInfo = null;
            m_dictPageNote.TryGetValue(guidPage, out pageNoteInfo);
            if (pageNoteInfo == null || pageNoteInfo.listNoteGuid == null)
            {
                return null;
            }

            Dictionary<string, NoteInfo> dictNoteInfo = new Dictionary<string, NoteInfo>();
            foreach (string guidNote in pageNoteInfo.listNoteGuid)
            {
                NoteInfo noteInfo = null;
                m_dictNoteInfo.TryGetValue(guidNote, out noteInfo);
                dictNoteInfo[guidNote] = noteInfo;
            }
            return dictNoteInfo;
        }

        public NoteInfo GetNoteInfo(string guidNote)
        {
            NoteInfo noteInfo = null;
            m_dictNoteInfo.TryGetValue(guidNote, out noteInfo);
            return noteInfo;
        }

        /// <summary>
        /// Overwrites any note already stored under the guid.
        /// </summary>
        public void AddNoteInfo(string guidNote, NoteInfo noteInfo)
        {
            m_dictNoteInfo[guidNote] = noteInfo;
        }

        /// <summary>
        /// Appends without checking, so adding the same guid twice lists it twice.
        /// </summary>
        public void AddPageNote(string guidPage, string guidNote)
        {
            PageNote pageNoteInfo = null;
            m_dictPageNote.TryGetValue(guidPage, out pageNoteInfo);
            if (pageNoteInfo == null)
            {
                pageNoteInfo = new PageNote();
                pageNoteInfo.guidPage = guidPage;
                pageNoteInfo.listNoteGuid = new List<string>();
            }
            pageNoteInfo.listNoteGuid.Add(guidNote);
            m_dictPageNote[guidPage] = pageNoteInfo;
        }

        // 加载所有的书本笔记
        public void LoadAllPageNotes()
        {
            JsonData root = null;
            if (File.Exists(NOTE_PATH))
            {
                string text = File.ReadAllText(NOTE_PATH);
                if (!string.IsNullOrEmpty(text))
                {
                    // Each array element is itself a JSON string holding one serialized object,
                    // matching Save.
                    root = JsonMapper.ToObject(text);
                }
            }

            // A missing, empty or non-object file leaves the tables as they are. Malformed JSON
            // makes JsonMapper throw.
            if (root == null || root.GetJsonType() != JsonType.Object)
            {
                return;
            }

            // 加载界面对应的笔记数据
            const string KeyPageNote = "dictPageNote";
            if (root.ContainsKey(KeyPageNote))
            {
                JsonData jdPageNote = root[KeyPageNote];
                if (jdPageNote.GetJsonType() == JsonType.Array)
                {
                    int n = jdPageNote.Count;
                    for (int i = 0; i < n; i++)
                    {
                        PageNote pageNote = JsonMapper.ToObject<PageNote>(jdPageNote[i].AsString);
                        // Later entries with the same guid replace earlier ones.
                        m_dictPageNote[pageNote.guidPage] = pageNote;
                    }
                }
            }

            // 加载具体的笔记数据
            const string KeyNoteInfo = "dictNoteInfo";
            if (root.ContainsKey(KeyNoteInfo))
            {
                JsonData jdNoteInfo = root[KeyNoteInfo];
                if (jdNoteInfo.GetJsonType() == JsonType.Array)
                {
                    int n = jdNoteInfo.Count;
                    for (int i = 0; i < n; i++)
                    {
                        NoteInfo noteInfo = JsonMapper.ToObject<NoteInfo>(jdNoteInfo[i].AsString);
                        m_dictNoteInfo[noteInfo.guidNote] = noteInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the whole store, replacing the file. Each record is serialized to a string first,
        /// so the file nests JSON inside strings; LoadAllPageNotes relies on this format.
        /// </summary>
        public void Save()
        {
            JsonData dictPageNote = new JsonData();
            dictPageNote.SetJsonType(JsonType.Array);
            foreach (var kv in m_dictPageNote)
            {
                string jsonData = JsonMapper.ToJson(kv.Value);
                dictPageNote.Add(jsonData);
            }

            JsonData dictNoteInfo = new JsonData();
            dictNoteInfo.SetJsonType(JsonType.Array);
            foreach (var kv in m_dictNoteInfo)
            {
                string jsonData = JsonMapper.ToJson(kv.Value);
                dictNoteInfo.Add(jsonData);
            }

            JsonData root = new JsonData();
            root.SetJsonType(JsonType.Object);
            const string KeyPageNote = "dictPageNote";
            const string KeyNoteInfo = "dictNoteInfo";
            root[KeyPageNote] = dictPageNote;
            root[KeyNoteInfo] = dictNoteInfo;
            // The file lives under streamingAssetsPath, which is not writable on every platform.
            File.WriteAllText(NOTE_PATH, root.ToJson());
        }

        public static readonly NoteInfoMgr Instance = new NoteInfoMgr();
    }
}
