namespace PlayerShellCommon.Data
{
    /// <summary>
    /// Format tags compared as exact strings; changing a value breaks matching with the data that
    /// uses it.
    /// </summary>
    public struct VrFormat
    {
        /// <summary>
        /// InitModelControlPanel receives the literal "MODEL" for local bundles, which equals this
        /// constant.
        /// </summary>
        public const string ModelFiled = "MODEL";
        public const string SkeletalRole = "SKELETAL_MODEL_ROLE";
        public const string SkeletalAnimal = "SKELETAL_MODEL_ANIMAL";
        public const string SkeletalProp = "SKELETAL_MODEL_PROP";
        public const string SkeletalModel = "SKELETAL_MODEL";
        public const string Effect = "EFFECT";

        //地球仪地表
        public const string EarthSurfaceFiled = "EARTH_SURFACE";
        //由3dp中装配的角色文件
        public const string RoleConfigFileFiled = "ROLE_CONFIG_FILE";
        //由3dp中装配的动物文件
        public const string AnimalConfigFileFiled = "ANIMAL_CONFIG_FILE";

        //电子书
        public const string EbookPage = "EBOOK_PAGE";
        //知识卡片
        public const string KnowledgfCardCell = "KNOWLEDGE_CARD_CELL";
        //知识卡片模板
        public const string KnowledgeCardTemolate = "KNOWLEDGE_CARD_TEMPLATE";
        //3dp数据
        public const string _3DP = "_3DP";


        public const string LannerexMaterial = "LANNEREX_MATERIAL";

        //Panorama
		public const string Panorama = "Panorama";
		public const string PanoramaMove360 = "MOVIE_360";
		public const string PanoramaPic360 = "TEXTURE_360";
		public const string PanoramaMove = "MOVIE";
		public const string PanoramaPic = "TEXTURE_IMAGE";

        //地形
        public const string VoxelTerrain = "VOXEL";
    }

    /// <summary>
    /// 客户端平台类型
    /// </summary>
    public enum PlatformType
    {
        //Ppt101
        PPT101,
        VRSTORE //VR商店
    }

    /// <summary>
    /// 媒体类型
    /// </summary>
    public enum MEDIA_TYPE
    {
        UNSUPPORT = 0, //未知类型
        PICTURE = 10, //全景图片
        VIDEO = 20, //全景视频
        _3DP = 40, //3DP场景
        KTV = 90, //全景KTV类型
        VIDEO_LIST = 100, //视频列表
    }

    /// <summary>
    /// 媒体布局类型
    /// </summary>
    public enum MEDIA_LAYOUT_TYPE
    {
        NORMAL = 1, //普通
        LIGUANG = 2, //立光3D
        LEFT_RIGHT = 3, //左右3D格式
        TOP_BOTTOM = 4, //上下3D格式
        PLANE = 19 //3D平面360
    }

    /// <summary>
    /// Drives setup: Normal gets touch input and camera control, and OpenVr starts the headset.
    /// </summary>
    public enum VR_DEVICE
    {
        //一体机
        Normal,
        // The name 101's panorama controls give the normal (PC) display.
        PC = Normal,

        //3D—EYES 裸眼3眼 
        ThreeGlasses,

        //VR眼睛 
        OpenVr
    }

    //播放器窗体类型
    public enum PlayerWindowState
    {
        //未初始化状态值
        None = -1,

        //编辑窗口
        EditorWindow,

        //独立窗口,全屏禁用
        FullScreen,

        //嵌入窗口
        InsetWindow,

        //启动后全屏窗口 (Launcher closes the player when one is closed)
        FullWindowAfterStart
    }

    public enum PLAY_MODE
    {
        UNSUPPORT = 0, // 不支持
        Normal = 1, //普通播放器
        VR = 2, //VR播放器
    }

    /// <summary>
    /// Values are fixed codes, and the gaps between them are part of the numbering.
    /// </summary>
    public enum OperaType
    {
        None,
        //目标
        VoiceRotationTaget = 1, //递质数据对目标旋转
        //相机
        VoiceRotationCamera = 2,

        GestureRotation = 101, //手势旋转
        GesturePinch = 102, //手势焦距

        //视频

        GestureVolumeSize = 104, // 音量大小
        GesturePlayOrPause = 105, //手势方式播放暂停
        GesturePlayProgress = 106, // 手势方式调节进度
    }
}

namespace PlayerShellPlugin
{
    public enum EPlayDevice
    {
        None = -1,
        Pc, //电脑端
        Whiteboard //一体机端
    }
}
