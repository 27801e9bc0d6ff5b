using System;
using UnityEngine;
using System.Collections.Generic;
using ResTransfer;
using ResTransfer.Common.HttpClient;

namespace ResTransfer{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum FileFormatType
    {
        NONE = 0,               //没有
        MESH = 1,               //Mesh 网格文件
        EFFECT = 2,             //Effect 效果文件
        MOVIE = 3,              //movie 视频文件
        AUDIO = 4,              //audio 音频文件
        MATERIAL = 5,           //材质文件
        TEXTURE = 6,            //贴图文件
        IMAGE = 7,              //图片文件
        MOVIE_360 = 8,          //360视频
        TEXTURE_360 = 9,        //360贴图
        SKELETAL = 10,          //Skeletal mesh 骨架网格体
        SKELETAL_ANIMATION = 11,//Skeletal animation 骨架动画
        FONT = 12,              //字体文件
        SHADER = 13,            //shader文件
        ANIMATION = 14,         // 动画文件
        UnityScene = 15,        //Unity场景文件
        SkyBox = 16,            //DEPRECATED     //天空盒文件
        UnityTerrain = 17,      //Unity地形文件
        PREFAB = 18,            //预制体
        CONFIG = 19,            //配置文件
        PPT = 20,               //PPT文件
        TTF_FILE = 21,          //ttf字体文件
        BIN = 22,               //二进制文件bin
        /// <summary>
        /// Upper bound for range checks: valid categories are greater than NONE and less than END
        /// (22 + 1 = 23).
        /// </summary>
        END,                    //结束  超过 22  就是大于 22 
    }

    /// <summary>
    /// 各平台资源文件,各平台自有的文件
    /// </summary>
    public enum ResFileType:int{
        PLATFORM_FILE = 1,//平台资源文件  型号文件
        UNITY_PACKAGE = 2,//Unity包      平台 Unity 包  unitypackage
        CONFIG = 3,       //配置文件      资源的配置文件
        SOURCE = 4,       //源文件        资源的源文件  大文件
        RES_FILE_TYPE_SOURCE = SOURCE, // 154's name
        PACK_FILE = PLATFORM_FILE, // 045's name for a book's package
    }

    /// <summary>
    /// 资源平台
    /// </summary>
    public enum ResPlatform{
        PC = 1,
        ANDROID = 2,
        IOS = 3,
        WEB = 4,
        PSVR = 5,
        CROSS = 6, //支持跨平台
        UITYPE = 7, // 073's scene (.ui) files
        // 154's names
        RES_PLATFORM_PC = PC,
        RES_PLATFORM_ANDROID = ANDROID,
        RES_PLATFORM_IOS = IOS,
        WIN64 = 0, // 045's books (0: the names ToString gives the other values, which go into tags, stay as they were)
    }
    /// <summary>
    /// 预览图尺寸
    /// </summary>
    public enum PreviewSize{
        SIZE_Default = 0,//默认大小
        SIZE_80 = 80,
        SIZE_120 = 120,
        SIZE_160 = 160,
        SIZE_240 = 240,
        SIZE_320 = 320,
        SIZE_480 = 480,
        SIZE_640 = 640,
        SIZE_960 = 960,
        SIZE_1080 = 1080,
        SIZE_1200 = 1200,
    }

    /// <summary>
    /// Values after NONE are implicit, so inserting a member renumbers every one after it; append
    /// new styles at the end to keep stored values stable.
    /// </summary>
    public enum ResStyle:int
    {
        NONE = 0,
        TwiceElement,//2.5次元风格
        Pixar,//皮克斯风格
        InkPaintingStyle,//水墨风格
        Poto,//照片风格
        Realistic,//照片级真实
        Realistic2019,
        Caricature,//48904, 漫画风格
        WaterColour, //水彩 bright 亮丽的
        OilPainting, //油画
        Sketch,//素描
        BlackAndWhitePrints,//黑白版画
        Inkpainting,//水墨画--不是水墨风格
        AmericanNostalgia, //美式怀旧
        QHandDrawn,//Q版手绘
        RealisticLOD0,//照片级真实模型lod0
        NewTwiceElement, //new 2.5次元
        NewPixar,//new 皮克斯
        Art, // the style 045 publishes books in
        RES_STYLE_NONE = NONE, // 154's name
        Male, // the style 075 asks for a role template's parts in (CharacterFactory.GetRolePartsIds)
    }

    /// <summary>
    /// 资源Logo类型
    /// </summary>
    public enum LogoType
    {
        PartResPreview = 0, //部件图
        Thumb = 1, //缩略图
        Preview = 2, //预览图
        GIF = 3,//gif
        KEY_FRAME = GIF + 1, // 045's book cover, a thumbnail (LogoInfoItem tags it as one)
    }

    /// <summary>
    /// Log的尺寸
    /// </summary>
    public enum LogoSize
    {
        NONE = 0,
        Size0 = 1,
        Size1 = 2,
        Size2 = 3,
        Size3 = 4,
        Size4 = 5,
        NORMAL, // the size 045 gives a book's cover
    }

    /// <summary>
    /// NONE is -1 so that LOD0 can keep the value 0.
    /// </summary>
    public enum ResLod
    {
        NONE = -1,
        LOD0 = 0,
        LOD1 = 1,
        LOD2 = 2,
        LOD3 = 3,
        LOD4 = 4,
        LOD5 = 5,
        LOD6 = 6,
        RES_LOD_NONE = NONE, // 154's name
        HIGH_LOD = LOD6 + 1, // 045's books (a value of its own: the names ToString gives the others, which go into tags, stay as they were)
    }

    /// <summary>
    /// 相机的位置属性
    /// </summary>
    public enum CamPosition
    {
        NONE = 0,   // 无视角，关卡元素，UI等
        Camera0 = 1, // bodyTracker Camera 身体上半身追踪相机
        Camera1 = 2, // playerView Camera  玩家视角相机
        Camera2 = 3, // thirdView Camera   第三视角相机
        UP_LEFT, // the view 045 gives a book's cover
    }

    //环境变量
    public enum EnvType
    {
        PRODUCT = 0,        //线上环境
        PRE_PRODUCT = 1,    //预发布环境
    }

    /// <summary>
    /// strErrorMsg carries the failure text for a failed init.
    /// </summary>
    public delegate void CompoentInitFinished(string strUserID,string strErrorMsg);
    /// <summary>
    /// 获取资源列表回调  无法满足微软模块三种情况需求
    /// </summary>
    /// <param name="resListInfor"></param>
    public delegate void GetResListFinished(ResListInfoData resListInfor);
    /// <summary>
    /// 获取资源标签
    /// </summary>
    /// <param name="dicTags"></param>
    public delegate void GetTagsFinished(Dictionary<string, List<string>> dicTags);
    /// <summary>
    /// 获取资源详情
    /// </summary>
    /// <param name="resInfor"></param>
    public delegate void GetResourceDetailFinished(ResourceInfoData resInfor);
    /// <summary>
    /// 创建资源回调
    /// </summary>
    /// <param name="resInfor"></param>
    public delegate void CreateResourceFinished(ResourceInfoData resInfor);
    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="result"></param>
    public delegate void UploadFileFinished(UploadResult result);
    /// <summary>
    /// 获取上传进度回调
    /// </summary>
    /// <returns></returns>
    public delegate float UploadProgress();
    /// <summary>
    /// 上传进度回调
    /// </summary>
    /// <param name="progressActions"></param>
    public delegate void UploadProgressActions(Dictionary<string, float> progressActions);

    /// <summary>
    /// 删除资源
    /// </summary>
    /// <param name="bSuccess"></param>
    /// <param name="strErrorMsg"></param>
    public delegate void DeleteResourceFinished(bool bSuccess, string strErrorMsg);

    public delegate void ChangeLifeCycleFinished(bool bSuccess,string errMsg);
    public delegate void UploadFilesFinished(List<UploadResult> result);
    /// <summary>
    /// 获取uniqueName是否重复
    /// </summary>
    /// <param name="resName"></param>
    /// <param name="errMsg"></param>
    public delegate void GetUniqueName(string resName,string errMsg);
    public delegate void GetResLogoInfoFinished(bool isExit, string strPath);
    public delegate void GetResourceDetailsFinished(List<ResourceInfoData> resInfors);

    /// <summary>
    /// 获取本地下载资源结果
    /// </summary>
    /// <param name="result"></param>
    public delegate void GetResFileFinished(DownloadResult result);
    /// <summary>
    /// 获取资源的多个下载文件
    /// </summary>
    /// <param name="result"></param>
    public delegate void GetResFilesFinished(List<DownloadResult> result);
    /// <summary>
    /// 获取资源的下载文件
    /// </summary>
    /// <param name="result"></param>
    public delegate void GetLocalResFilesFinished(List<DownloadResult> result);

    public delegate void GetResCategoryInfoFinished(CategoryInfoData  categoryData);
    public delegate void UpdateResourceFinished(ResourceInfoData resInfor);
    /// <summary>
    /// 下载进度回调
    /// </summary>
    /// <returns></returns>
    public delegate double DownloadProgress();
    public delegate void GetHostFinished(String host);

    public delegate void UpdateResourceLogoFinished(bool bSuccess,string ErrorMsg);
    public delegate void GetResRelationIDsFinished(List<string> listIDs);
    public delegate void ChangeLifeCyclePhasesFinished(ResLifeCycleUpdateInfoData Updatebody);
    public delegate void GetResLifeCycleRecordFinished(ResLifeCycleRecordData record);
    public delegate void GetCountFinished(int nCount);

    public enum TagRelation{ 
        AND = 0,
        OR = 1,
    }
    public enum Operator {
        Equal = 0,
        Like = 1,
    }

    /// <summary>
    /// Hosts for the services each environment points at, plus the project alias.
    /// </summary>
    public struct EnvInfo {
        public String NDRHost;
        public string CSHost;
        public string BSHost;
        public string ProjAlias;
    }

    /// <summary>
    /// Values are implicit ordinals in declaration order; reordering changes what every stored or
    /// sent number means.
    /// </summary>
    public enum ResLifeCycleStatus
    {
        CREATING,
        CREATED,
        EDITING,
        EDITED,
        TRANSCODE_WAITING,
        TRANSCODING,
        TRANSCODED,
        TRANSCODE_ERROR,
        AUDIT_WAITING,
        AUDITING,
        AUDITED,
        PUBLISH_WAITING,
        PUBLISHING,
        PUBLISHED,
        ONLINE,
        OFFLINE,
        AUDIT_REJECT,
        REMOVED,
        // 154's name for resources released to the cloud coverage (online).
        RESOURCE_STATUS_RELEASE_TO_CLOUD_COVERAGE = ONLINE,
        NORMAL = REMOVED + 1, // the status 045 publishes a book in
    }

    public delegate void GetCoverageFinished(List<CoverageInfoBody> listcoverageinfobody);
}
