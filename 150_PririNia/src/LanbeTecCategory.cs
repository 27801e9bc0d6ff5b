namespace PririNia
{
    //LanbeTecV3.0资源大类
    enum LanbeTecCategory
    {
        /// <summary>
        /// Implicit values follow order; NONE is 0.
        /// </summary>
        NONE,
        //SDK文件
        PLATFORM_FILE,
        //模型文件
        UNITY_PACKAGE,
        //配置文件(工程、场景等)
        CONFIG_FILE,
        //源文件（FBX、AB等）
        SOURCE_FILE,
        //介绍图
        INTRODUCTION_IMAGE
    }

    
}
