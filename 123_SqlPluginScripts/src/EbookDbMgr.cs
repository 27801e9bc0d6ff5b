using System;
using SQLite;
using SqlPlugin.Scripts.Service;
using SqlPlugin.Scripts.SqlAdapter;
using SqlPlugin.Scripts.Table;
using UnityEngine;

namespace SqlPlugin.Scripts
{
    /// <summary>
    /// The e-book store's local database: Persistent/SqlPlugin/ebook.db (under Application.persistentDataPath) with the
    /// tables of the row classes; the services open it on first use.
    /// </summary>
    public class EbookDbMgr
    {
        private static readonly EbookDbMgr s_Instance = new EbookDbMgr();
        public static EbookDbMgr Instance { get { return s_Instance; } }

        public string DbFile { get { return Application.persistentDataPath + "/SqlPlugin/ebook.db"; } }

        /// <summary>Opens the database and makes its tables; online, also sends the changes made offline; then onInitFinish.</summary>
        public void Init(Action onInitFinish)
        {
            Open();
            if (!ResClassify.ResInfoConfig.Instance.IsOffLineMode()) EbookServiceMgr.Instance.SyncData();
            if (onInitFinish != null) onInitFinish();
        }

        /// <summary>Called when the network is back: sends the favourites changed offline to the server.</summary>
        public void SyncDataOnline()
        {
            Open();
            EbookOnlineService.Instance.SyncData();
        }

        /// <summary>Opens the database (once) and makes the tables that are missing.</summary>
        internal void Open()
        {
            lock (this)
            {
                if (SqliteMgr.Intance.IsOpen && SqliteMgr.Intance.DbFile == DbFile) return;
                SqliteMgr.Intance.Open(DbFile);
                new SDataBase<Book>().CreateTable();
                new SDataBase<BookShopClassify>().CreateTable();
                new SDataBase<CollectBookInfo>().CreateTable();
                new SDataBase<SyncDataInfo>().CreateTable();
                new SDataBase<ProjectInfo>().CreateTable();
            }
        }
    }
}
