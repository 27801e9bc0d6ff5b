namespace RalvoRo
{
    public static class VLabApplication
    {
        public static IApplicationImpl ApplicationImpl = null;

        /// <summary>
        /// 获取三个阶段的实例
        /// </summary>
        public static IGameStage GameStage = null;

        //系统的临时文件夹，在系统初始化的时候更新
        public static string SystemTempPath = string.Empty;
    
        /// <summary>
        /// RaldeDor unpacks labs here on PS4. It is empty until set.
        /// </summary>
        public static string PersistentDataPath = string.Empty;
    }
}
