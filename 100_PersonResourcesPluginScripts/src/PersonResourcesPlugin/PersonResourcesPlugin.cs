namespace PersonResourcesPlugin
{
    /// <summary>
    /// The shelf plug-in's process-wide entry, as 031's EBookMain calls it: Initialize before the shelf opens, and
    /// isInitFinish cleared on logout so the next user's shelf starts afresh. The shelf's dialog sets up ResFactory
    /// and ResClassify itself when it opens (DlgPersonResuorcesPanel.InitThirdPlugin), so Initialize only marks the
    /// plug-in ready.
    /// </summary>
    public class PersonResourcesPlugin
    {
        private static readonly PersonResourcesPlugin Instance = new PersonResourcesPlugin();

        //用于外部确认整个插件初始化是否结束
        public bool isInitFinish = false;

        public static PersonResourcesPlugin GetInstance()
        {
            return Instance;
        }

        /// <summary>插件的入口初始化函数</summary>
        public void Initialize()
        {
            isInitFinish = true;
        }
    }
}
