using UnityEngine.Events;
namespace RalvoRo.RunningControl
{
	/// <summary>
	/// Optics display switches stored in the shared setting model, with change notifications sent
	/// on the LabAction channel.
	/// </summary>
	public interface IRunningSettingControl
	{
		/// <summary>
		/// 放缩速度
		/// </summary>
		int RetrunSpeedValue(int speed);
		/// <summary>
		/// 改变路径方向
		/// </summary>
		void ChangeDirectionPath(bool showState);
		/// <summary>
		/// 改变角度标识
		/// </summary>
		void ChangeDisplayAngle(bool showState);
		/// <summary>
		/// 改变成像
		/// </summary>
		void ChangeDisplayImage(bool showState);
		/// <summary>
		/// 改变反射光
		/// </summary>
		void ChangeReflectedLight(bool showState);
		/// <summary>
		/// 获取路径方向
		/// </summary>
		bool GetDirectionPath();
		/// <summary>
		/// 获取角度
		/// </summary>
		bool GetDisplayAngle();
		/// <summary>
		/// 获取图片标识
		/// </summary>
		bool GetDisplayImage();
		/// <summary>
		/// 获取反射光线
		/// </summary>
		bool GetReflectedLight();
		/// <summary>
		/// 添加监听事件改变路径方向
		/// </summary>
		void AddListenerOnChangeDirectionPath(LabEvent.IMsgReceiver iMsgReceiver,UnityAction<string, object> callback);
		/// <summary>
		/// 添加监听事件改变角度标识
		/// </summary>
		void AddListenerOnChangeDisplayAngle(LabEvent.IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
		/// <summary>
		/// 添加监听事件改变成像
		/// </summary>
		void AddListenerOnChangeDisplayImage(LabEvent.IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
		/// <summary>
		/// 添加监听事件改变反射光
		/// </summary>
		void AddListenerOnChangeReflectedLight(LabEvent.IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
        /// <summary>
        /// 移除监听事件改变路径方向
        /// </summary>
        void RemoveListenerOnChangeDirectionPath(LabEvent.IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
		/// <summary>
		/// 移除监听事件改变角度标识
		/// </summary>
		void RemoveListenerOnChangeDisplayAngle(LabEvent.IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
		/// <summary>
		/// 移除监听事件改变成像
		/// </summary>
		void RemoveListenerOnChangeDisplayImage(LabEvent.IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
		/// <summary>
		/// 移除监听事件改变反射光
		/// </summary>
		void RemoveListenerOnChangeReflectedLight(LabEvent.IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
	}

}
