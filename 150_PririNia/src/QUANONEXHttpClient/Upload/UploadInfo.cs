/*
 * Holds plain data for uploads: ResInfo tracks one file's resource fields with its progress and
 * per-file status, CsResInfo pairs a dentryId with a name, and UploadInfo keeps the session values
 * of an upload. UploadInfoBuilder gathers the inputs for starting an upload through setters that
 * each assign one field and return the same builder. Its formatType starts as "MODEL" and its
 * platformType as PlatformType.QUANONEX_SDK, so these only need setting for other values. Every
 * other builder field stays null until set.
 */
namespace PririNia.QUANONEXHttpClient.Upload
{
    /// <summary>
    /// 资源信息类
    /// </summary>
    public class ResInfo
    {
        /// <summary>
        /// -1解析失败,或者空白文件
        /// </summary>
        public string resId;
        
        /// <summary>
        /// 目录ID
        /// </summary>
        public string  folderId;

        /// <summary>
        /// 节目名字
        /// </summary>
        public string name;
        
        /// <summary>
        /// 格式类型
        /// </summary>
        public string formatType;

        /// <summary>
        /// 简介
        /// </summary>
        public string description;

        /// <summary>
        /// 用户Id
        /// </summary>
        public string userId;

        /// <summary>
        /// 上传进度
        /// </summary>
        public float uploadProgress;

        /// <summary>
        /// 上传状态（单个文件不是整个上传任务的上传状态）
        /// </summary>
        public UploadStatus uploadStatus;
    }

    /// <summary>
    /// CS上传信息类
    /// </summary>
    public class CsResInfo
    {
        /// <summary>
        /// 项ID
        /// </summary>
        public string  dentryId;

        /// <summary>
        /// 项名字
        /// </summary>
        public string name;
    }

    /// <summary>
    /// 上传信息类
    /// </summary>
    public class UploadInfo
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string resId;

        /// <summary>
        /// 会话ID
        /// </summary>
        public string sessionId;
        
        /// <summary>
        /// 分发地址
        /// </summary>
        public string distPath;
        
        /// <summary>
        /// 分片上传URL
        /// </summary>
        public string upLoadUrl;
    }
    
    /// <summary>
    /// 上传信息构造器
    /// </summary>
    public class UploadInfoBuilder
    {
        /// <summary>
        /// 资源本地文件路径
        /// </summary>
        public string filePath;
        
        /// <summary>
        /// 父级ID(只有利用工具上传的资源有该字段)
        /// </summary>
        public string parentId;

        /// <summary>
        /// 资源格式类型
        /// </summary>
        public string formatType = "MODEL";
        
        /// <summary>
        /// 设备类型
        /// </summary>
        public PlatformType platformType = PlatformType.QUANONEX_SDK;
        
        /// <summary>
        /// 目录ID
        /// </summary>
        public string catalogId;
        
        /// <summary>
        /// 设置本地文件路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public UploadInfoBuilder SetFilePath(string filePath)
        {
            // The path is stored as given; nothing here checks that the file exists.
            this.filePath = filePath;
            return this;
        }
        
        /// <summary>
        /// 设置父级ID
        /// </summary>
        /// <param name="parentId"></param>
        /// /// <returns></returns>
        public UploadInfoBuilder SetParentId(string parentId)
        {
            // Leaving it unset keeps parentId null, which per its note fits any resource not
            // uploaded with the tool.
            this.parentId = parentId;
            return this;
        }
        
        /// <summary>
        /// 设置资源格式类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public UploadInfoBuilder SetFormataType(string type)
        {
            // This replaces the "MODEL" default; passing null stores null rather than bringing the
            // default back.
            formatType = type;
            return this;
        }
        
        /// <summary>
        /// 设置设备类型
        /// </summary>
        /// <param name="platformType"></param>
        /// <returns></returns>
        public UploadInfoBuilder SetPlatformType(PlatformType platformType)
        {
            // Likewise overrides the QUANONEX_SDK default, for this builder only.
            this.platformType = platformType;
            return this;
        }
        
        /// <summary>
        /// 设置目录ID
        /// </summary>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        public UploadInfoBuilder SetCatalogId(string catalogId)
        {
            // Overwrites any earlier catalog id; the last call wins.
            this.catalogId = catalogId;
            return this;
        }
        
        /// <summary>
        /// 源资源ID
        /// </summary>
        public string sourceResId;

        /// <summary>
        /// 设置源资源ID
        /// </summary>
        /// <param name="sourceResId"></param>
        /// <returns></returns>
        public UploadInfoBuilder SetSourceResId(string sourceResId)
        {
            // sourceResId is declared after the setters but is a field like the rest; it stays
            // null unless set here.
            this.sourceResId = sourceResId;
            // Returning this lets calls chain. For example, new
            // UploadInfoBuilder().SetFilePath(path).SetCatalogId(id) leaves formatType "MODEL" and
            // sourceResId null.
            return this;
        }
        
    }
}
