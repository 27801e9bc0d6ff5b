/*
 * These progress bar accessors all go through GetProgressbar. When it returns true, a method stops
 * early, returning nothing or 0. Otherwise the method uses the control that GetProgressbar handed
 * back through its out parameter. Values go straight to the control, so any clamping is left to
 * it.
 */
using AgentAttributeInCSharp;

namespace AgentSystemExtension
{
    public partial class AgentComponent_GUI
    {
        /// <summary>
        /// 进度值改变的回调
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="callback"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddProgressbarValueChangeListener(string guid, UnityEngine.Events.UnityAction<float> callback)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            if (GetProgressbar(guid, out progressBar)) return;
            // The listener is appended on every call, so registering the same callback twice makes
            // it run twice.
            progressBar.OnProgressValueChanged.AddListener(callback);
        }

        /// <summary>
        /// 设置进度值
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="val"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetProgressbarValue(string guid, float val)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            if (GetProgressbar(guid, out progressBar)) return;
            // The value is not limited to MinValue or MaxValue here.
            progressBar.Value = val;
        }

        /// <summary>
        /// 获取进度值
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float GetProgressbarValue(string guid)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            // A progress bar that is not found reads as 0, which cannot be told apart from a real
            // value of 0.
            if (GetProgressbar(guid, out progressBar)) return 0;
            return progressBar.Value;
        }

        /// <summary>
        /// 设置最小值
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float SetProgressbarMinValue(string guid, float value)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            if (GetProgressbar(guid, out progressBar)) return 0;
            // The result is the assignment expression, which evaluates to value itself rather than
            // a fresh read of MinValue. For example, passing 5 returns 5 whatever the control
            // stores, and 0 comes back only when the lookup fails.
            return progressBar.MinValue = value;
        }

        /// <summary>
        /// 设置最大值
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float SetProgressbarMaxValue(string guid, float value)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            if (GetProgressbar(guid, out progressBar)) return 0;
            // As with the minimum, this returns the argument, not the stored maximum.
            return progressBar.MaxValue = value;
        }

        /// <summary>
        /// 设置进度条方向
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="direction"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetProgressbarDirection(string guid, int direction)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            // The int is cast to MeldeLor.UI.Direction with no range check.
            if (GetProgressbar(guid, out progressBar)) return;
            // Raw int cast to MeldeLor.UI.Direction.
            progressBar.Direction = (MeldeLor.UI.Direction)direction;
        }

        /// <summary>
        /// 设置进度条文本
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="text"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetProgressbarText(string guid, string text)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            if (GetProgressbar(guid, out progressBar)) return;
            // This writes the text of the control's Text object directly.
            progressBar.Text.text = text;
        }

        /// <summary>
        /// 设置进度条文本颜色
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetProgressbarTextColor(string guid, float r, float g, float b, float a)
        {
            ProgressBarControl.ProgressBarControl progressBar;
            if (GetProgressbar(guid, out progressBar)) return;
            // The four floats go into the color unchanged, with no range check, so a channel
            // outside 0 to 1 is stored as given.
            progressBar.Text.color = new UnityEngine.Color(r, g, b, a);
        }
    }
}
