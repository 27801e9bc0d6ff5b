using System;
using System.IO;
using System.Linq;
using ResTransfer.SQL;

namespace ResTransfer.FileCache
{
    /// <summary>
    /// The cache of downloaded files (ResTransferCompontent.Init opens it in the cache folder): one FileCacheData row a
    /// resource file (by resource id and file tag) or logo, with the local path, size, md5 and, as its create time,
    /// the resource's last update at download. DownloadMgr compares that time with the server's to reuse a file.
    /// A row whose file is gone counts as no row.
    /// </summary>
    public class FileCacheMgr
    {
        private static readonly FileCacheMgr s_Instance = new FileCacheMgr();
        public static FileCacheMgr Instance { get { return s_Instance; } }

        private bool m_Open;

        public void Init(string cacheFolder)
        {
            SqlClient.Instance.Init(cacheFolder, "ResTransferCache");
            SqlClient.Instance.CreateTable<FileCacheData>();
            m_Open = true;
        }

        /// <summary>Keeps the file downloaded for the resource's file tag (or its logo), replacing an earlier row.</summary>
        public void SaveFileCache(string resourceId, string fileTag, string filePath, string size, string md5, string lastUpdateTime, bool isLogo)
        {
            if (!m_Open) return;
            SqlClient.Instance.ExecuteCommand("DELETE FROM " + Table + " WHERE resource_id = @p0 AND filetag = @p1 AND islogo = @p2", resourceId, fileTag ?? "", isLogo);
            SqlClient.Instance.Insert(new FileCacheData
            {
                Id = Guid.NewGuid().ToString(), ResourceId = resourceId, FileTag = fileTag ?? "", FilePath = filePath,
                size = size, md5 = md5, CreateTime = lastUpdateTime, IsLogo = isLogo,
            });
        }

        public string GetFilePathByResourceId(string resourceId, string fileTag, bool isLogo)
        {
            var row = Find(resourceId, fileTag, isLogo, "", "");
            return row == null ? "" : row.FilePath;
        }

        /// <summary>The resource's last update when its file of that tag (and that size and md5, when given) was kept; "" when none.</summary>
        public string GetLastTimeByResourceId(string resourceId, string fileTag = "", string filesize = "", string md5code = "")
        {
            var row = Find(resourceId, fileTag, false, filesize, md5code);
            return row == null ? "" : row.CreateTime;
        }

        public string GetMD5ByResourceId(string resourceId, string fileTag = "", string filesize = "", string md5code = "")
        {
            var row = Find(resourceId, fileTag, false, filesize, md5code);
            return row == null ? "" : row.md5;
        }

        public string GetLogoLastTimeResourceId(string resourceId)
        {
            var row = Find(resourceId, null, true, "", "");
            return row == null ? "" : row.CreateTime;
        }

        private static string Table { get { return SqlClient.TableName(typeof(FileCacheData)); } }

        /// <summary>The newest kept row (a logo: of any tag) whose file still exists.</summary>
        private FileCacheData Find(string resourceId, string fileTag, bool isLogo, string size, string md5)
        {
            if (!m_Open || string.IsNullOrEmpty(resourceId)) return null;
            var rows = isLogo
                ? SqlClient.Instance.Read<FileCacheData>("SELECT * FROM " + Table + " WHERE resource_id = @p0 AND islogo = 1", resourceId)
                : SqlClient.Instance.Read<FileCacheData>("SELECT * FROM " + Table + " WHERE resource_id = @p0 AND filetag = @p1 AND islogo = 0", resourceId, fileTag ?? "");
            return rows.LastOrDefault(r => File.Exists(r.FilePath)
                && (string.IsNullOrEmpty(size) || r.size == size) && (string.IsNullOrEmpty(md5) || r.md5 == md5));
        }
    }
}
