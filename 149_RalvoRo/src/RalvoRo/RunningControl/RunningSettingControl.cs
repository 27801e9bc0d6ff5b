/*
 * Implements the run-time display switches. Each Change method writes a flag into the shared
 * settingModelInstance of the LabModelInstance singleton and then sends a message carrying the new
 * bool, and each Get method reads the same flag back. The listener methods register or unregister
 * on a supplied receiver under the same four names, "DirectionPath", "DisplayAngle",
 * "DisplayImage" and "ReflectedLight", so these strings must match between sender and receivers.
 * Because the flag is written before the message goes out, a callback that calls the matching Get
 * method already sees the new state.
 */
using RalvoRo.LabEvent;
using UnityEngine.Events;

namespace RalvoRo.RunningControl
{
    public class RunningSettingControl : IRunningSettingControl,IMsgSender
    {
        /// <summary>
        /// 更改光线方向
        /// </summary>
        public void ChangeDirectionPath(bool showState)
        {
            Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiGuangLuFangXiang = showState;
            // Sent through IMsgSender; callbacks added with AddListenerOnChangeDirectionPath
            // receive the name and the boxed bool.
            this.SendMsgLabAction("DirectionPath", showState);
        }
        /// <summary>
        /// 改变角度标识
        /// </summary>
        public void ChangeDisplayAngle(bool showState)
        {
            Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiJiaoDu = showState;
            this.SendMsgLabAction("DisplayAngle", showState);
        }
        /// <summary>
        /// 改变图片
        /// </summary>
        public void ChangeDisplayImage(bool showState)
        {
            Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiChengXiang = showState;
            this.SendMsgLabAction("DisplayImage", showState);
        }
        /// <summary>
        /// 改变反射光线
        /// </summary>
        public void ChangeReflectedLight(bool showState)
        {
            Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiFanSheGuangXian = showState;
            this.SendMsgLabAction("ReflectedLight", showState);
        }
        /// <summary>
        /// 放缩速度
        /// </summary>
        public int RetrunSpeedValue(int speed)
        {
            // The result is speed minus 10, except that 0 and -1 become 1; for example 15 gives 5,
            // 11, 10 and 9 all give 1, and 8 gives -2, so the result is never 0 or -1.
            int s = 1;
            s = speed - 10;
            if (s == 0 || s == -1)
            {
                s = 1;
            }
            return s;
        }
        /// <summary>
        /// 获取方向
        /// </summary>
        public bool GetDirectionPath()
        {
            return Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiGuangLuFangXiang;
        }
        /// <summary>
        /// 获取角度
        /// </summary>
        public bool GetDisplayAngle()
        {
            return Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiJiaoDu;
        }
        /// <summary>
        /// 获取图片显示状态
        /// </summary>
        public bool GetDisplayImage()
        {
            return Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiChengXiang;
        }
        /// <summary>
        /// 获取反射光线
        /// </summary>
        public bool GetReflectedLight()
        {
            return Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiFanSheGuangXian;
        }
        /// <summary>
        /// 添加监听事件改变路径方向
        /// </summary>
        public void AddListenerOnChangeDirectionPath(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            // ChangeDirectionPath sends under this same name, which is what links the two.
            iMsgReceiver.RegisterMsgLabAction("DirectionPath", callback);
        }
        /// <summary>
        /// 添加监听事件改变角度标识
        /// </summary>
        public void AddListenerOnChangeDisplayAngle(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            iMsgReceiver.RegisterMsgLabAction("DisplayAngle", callback);
        }
        /// <summary>
        /// 添加监听事件改变成像
        /// </summary>
        public void AddListenerOnChangeDisplayImage(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            iMsgReceiver.RegisterMsgLabAction("DisplayImage", callback);
        }
        /// <summary>
        /// 添加监听事件改变反射光
        /// </summary>
        public void AddListenerOnChangeReflectedLight(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            iMsgReceiver.RegisterMsgLabAction("ReflectedLight", callback);
        }
        /// <summary>
        /// 移除监听事件改变路径方向
        /// </summary>
        public void RemoveListenerOnChangeDirectionPath(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            // Asks the receiver to drop its "DirectionPath" registration; only the message name is
            // handed over.
            iMsgReceiver.UnRegisterMsgLabAction("DirectionPath");
        }
        /// <summary>
        /// 移除监听事件改变角度标识
        /// </summary>
        public void RemoveListenerOnChangeDisplayAngle(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            iMsgReceiver.UnRegisterMsgLabAction("DisplayAngle");
        }
        /// <summary>
        /// 移除监听事件改变成像
        /// </summary>
        public void RemoveListenerOnChangeDisplayImage(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            iMsgReceiver.UnRegisterMsgLabAction("DisplayImage");
        }
        /// <summary>
        /// 移除监听事件改变反射光
        /// </summary>
        public void RemoveListenerOnChangeReflectedLight(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            iMsgReceiver.UnRegisterMsgLabAction("ReflectedLight");

        }
   }
}
