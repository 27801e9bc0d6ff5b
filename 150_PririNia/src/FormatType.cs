namespace PririNia
{
    //资源格式类型
    public enum FormatType
    {
        /// <summary>
        /// Members are numbered implicitly by their order, so inserting one shifts every later
        /// value; add new kinds just before END.
        /// </summary>
        NONE,
        UNKNOWN,
        //相机
        CAMERA,
        //场景
        COPYMAP,
        //模型文件
        MODEL,
        //地面环境
        EARTH_SURFACE,
        //天空盒环境
        SKY,
        //角色部件
        AVATAR_PART_ROLE,
        //动物部件
        AVATAR_PART_ANIMAL,
        //道具部件
        AVATAR_PART_PROP,
        //角色配置文件
        AVATAR_ROLE_CONFIG_FILE,
        //动物配置文件
        AVATAR_ANIMAL_CONFIG_FILE,
        //道具配置文件
        AVATAR_PROP_CONFIG_FILE,
        //EFFECT资源
        EFFECT,
        //视频资源
        MOVIE,
        //音频资源
        AUDIO,
        //全景球纹理
        TEXTURE_BALL,
        //全景奔月纹理
        TEXTURE,
        //图片
        TEXTURE_IMAGE,
        //可360°观看的全景球视频
        MOVIE_360,
        //360度全景图
        TEXTURE_360,

        //骨骼编辑时用的模型
        SKELETAL_MODEL_ROLE,
        //动物骨骼编辑时用的模型
        SKELETAL_MODEL_ANIMAL,
        //道具骨骼编辑时用的模型
        SKELETAL_MODEL_PROP,
        //骨骼编辑
        SKELETAL_EDIT,
        //骨骼动画
        SKELETAL_ANIMATION,
        //骨骼动画配置文件
        SKELETAL_CONFIG_FILE,
        //皮肤贴图配置文件
        SKIN_CONFIG_FILE,
        //资源配置
        ASSETS_SETTING,
        //PPT资源
        PPT,
        //闲时行为模板
        IDLE_BEHAVIOUR_TEMPLATE_FILE,
        //箭头文件
        ARROW,
        //对话背景
        SAYWORDS_BGIMG,
        //举手背景
        RAISEQUESTION_BGIMG,
        //相机文字背景
        CAMERATEXT_BGIMG,
        //浇铸体字体
        FONT,
        SHADER,
        TRUE_TYPE_FONT_FILE,//字体资源文件
        CAMERA_EFFECT_CONFIG_FILE,//原相机滤镜配置文件
        NEW_CAMERA_EFFECT_CONFIG_FILE,//新相机滤镜配置文件
        SKIN_MATERIA,//肤色材质球文件
        VL_PREFAB,//VR预制体
        LOCAL_DEVICE,//设备资源路径
        WEATHER_CONFIG_FILE, // 云的配置文件

        FOLLOW_OBJ_SHOOT,// 跟拍动画
        SURROUND_SHOOT, // 环绕动画

        VOX_TERRAIN, //  VOX 地形
        NEW_VOXEL_TERRA,//素材贴图对应体素地图
        TEXTURE_2D,//全景纹理 2D

        SCENE_CONFIG_FILE,//Json scene
        ANIMATION, // 动画
        LYRIC,
        EFFECT_CONFIG_FILE,
        CLOTH_CHANGE,
        POINT_LIGHT, //点光相关类型
        DIR_LIGHT, // 平行光相关类型
        SPOT_LIGHT, //聚焦灯相关类型

        TEXT_3D, //三维文本类型
        UIELEMENT, //UIElement,
        /// <summary>
        /// END marks the end of the list for range checks, not a real format.
        /// </summary>
        END
    }
}
