/*
 * Keeps a table of weights that say how much of the overall loading bar each named sub-progress
 * covers. The shared instance starts with loadBookProgress at 0.98 and InitPluginAndDlg at 0.02,
 * which together make 1.0. Add changes or extends the table, and Get returns 0 for any key it does
 * not hold.
 */
using System.Collections.Generic;

namespace EBookPlugin.Scripts.Loading
{
    public class LoadPercent
    {
        /// <summary>
        /// key是进度条的key，value是总进度条的百分比，注意value必须大于0，否则Add方法会拒绝
        /// </summary>
        private Dictionary<string, float> percent = new Dictionary<string, float>();

        /// <summary>
        /// 初始化设置一些固定值
        /// </summary>
        private LoadPercent()
        {
            Add("loadBookProgress", 0.98f);
            Add("InitPluginAndDlg", 0.02f);
        }

        private static LoadPercent instance = new LoadPercent();
        public static LoadPercent Instance()
        {
            return instance;
        }

        /// <summary>
        /// 注册子进度条配置信息
        /// </summary>
        public void Add(string key, float value)
        {
            if (percent == null) //不正常逻辑后续用不到了
                return;
            if (string.IsNullOrEmpty(key) || value <= 0) // 无效不予存储
                return;
            // A key that is already present is overwritten, so adding InitPluginAndDlg with 0.05
            // replaces 0.02 and the weights then sum to 1.03.
            if (percent.ContainsKey(key))
                percent[key] = value;
            else
                percent.Add(key, value);
        }

        /// <summary>
        /// 获取子进度条控制总进度条百分比
        /// </summary>
        public float Get(string key)
        {
            if (percent == null) //不正常逻辑后续用不到了
                return 0;
            if (string.IsNullOrEmpty(key))
                return 0;
            float value;
            return percent.TryGetValue(key, out value) ? value : 0;
        }
    }
}
