/*
 * Turns polling-style input queries into broadcast messages. Each blueprint input method registers
 * a key (query name plus its argument) in one of three dictionaries, mapped to a message name
 * built from that key and the guid of the host GameObject; a key already present is not added
 * again. Update, called by Unity each frame, walks the dictionaries and broadcasts each message
 * whose input condition holds this frame, with axis messages carrying the current value. The
 * registering methods' own return values carry no input.
 */
using Welrazo.MessageHelper;
using System.Collections.Generic;
using UnityEngine;
using BluePrint;
using SRInputDeviceLib;
using SRInputEventSystemLib;

namespace BluePrintActionCommon
{
    public class DeviceInput:MonoBehaviour,IBluePrintCom,IBluePrintEvent
    {
        /// <summary>
        /// Keys for button-style queries, the prefix naming the query: "GetKeyDownSpace" maps to
        /// "GetKeyDownSpace" followed by the host object's guid.
        /// </summary>
        private Dictionary<string, string> keyMessages = new Dictionary<string, string>();
        /// <summary>
        /// Keys from GetAxis; Update sends their value whenever it is not near zero.
        /// </summary>
        private Dictionary<string, string> axisMessages = new Dictionary<string, string>();
        private Dictionary<string, string> axisRawMessages = new Dictionary<string, string>();
        /// <summary>
        /// Unity calls this once per frame while the component is enabled; with nothing registered
        /// it sends nothing.
        /// </summary>
        void Update()
        {
            // Every key in this dictionary runs through all nine checks below, each removing a
            // different prefix; only the check whose prefix the key carries receives the bare
            // input name, so "GetKeyUpA" reaches GetKeyUp as "A" and GetKey as "UpA".
            foreach (var keyItem in keyMessages)
            {
				if (SRVLInputManager.GetKeyDown(keyItem.Key.Replace("GetKeyDown", ""),-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				if (SRVLInputManager.GetKey(keyItem.Key.Replace("GetKey", ""),-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				if (SRVLInputManager.GetKeyUp(keyItem.Key.Replace("GetKeyUp", ""),-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				// "GetAxis" is contained in "GetAxisDown", "GetAxisUp" and "GetAxisPress".
				// Each lookup strips its own full prefix to get the plain axis name.
				if (SREventFacade.axisManager.GetAxisPress(keyItem.Key.Replace("GetAxisPress", ""),-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				if (SREventFacade.axisManager.GetAxisDown(keyItem.Key.Replace("GetAxisDown", ""),-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				if (SREventFacade.axisManager.GetAxisUp(keyItem.Key.Replace("GetAxisUp", ""),-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				if (SRVLInputManager.MasterControllerInput.GetMasterControllerDown(keyItem.Key.Replace("GetMasterControllerDown", ""),-1,-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				if (SRVLInputManager.MasterControllerInput.GetMasterControllerPress(keyItem.Key.Replace("GetMasterControllerPress", ""),-1,-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }
				if (SRVLInputManager.MasterControllerInput.GetMasterControllerUp(keyItem.Key.Replace("GetMasterControllerUp", ""),-1,-1))
                {
                    MessageHelper.BroadcastMsg(keyItem.Value);
                }

            }

			foreach (var keyItem in axisMessages)
			{
				// Mathf.Approximately treats values within a tiny tolerance of 0 as idle, so an
				// axis at rest sends nothing while any deflection sends its value every frame it
				// lasts.
				if(!Mathf.Approximately(SREventFacade.axisManager.GetAxis(keyItem.Key.Replace("GetAxis",""),-1), 0f))
				{
					MessageHelper.BroadcastMsg(keyItem.Value, SREventFacade.axisManager.GetAxis(keyItem.Key.Replace("GetAxis", ""),-1));
				}
			}
			// Entries from GetAxisRaw are kept in axisRawMessages and start with "GetAxisRaw".
			foreach (var keyItem in axisRawMessages)
			{
				// The raw value is read once and reused for both the test and the message.
				float raw = SREventFacade.axisManager.GetAxisRaw(keyItem.Key.Replace("GetAxisRaw", ""),-1);
				if(!Mathf.Approximately(raw, 0f))
				{
					MessageHelper.BroadcastMsg(keyItem.Value, raw);
				}
			}
		}

        /// <summary>
        /// 获取通过按键
        /// </summary>
        /// <param name="key">参数</param>
        [BluePrint("GetKeyDown", "GetKeyDown", true, "获取按键按下")]
        public void  GetKeyDown(string key )
        {
            // Calling the node again with the same key leaves the existing entry. The message name
            // appends the guid BPUtils.FindGuiByGo gives for this component's GameObject, so the
            // same key on two objects yields two message names.
            var msgType = "GetKeyDown" + key;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }
        /// <summary>
        /// 获取通过按键抬起
        /// </summary>
        /// <param name="key">参数</param>
        [BluePrint("GetKeyUp", "GetKeyUp", true, "获取按键抬起")]
        public void GetKeyUp(string key)
        {
            // The prefix decides which check in Update matches: "GetKeyUp" plus "A" becomes
            // "GetKeyUpA", which is answered by GetKeyUp("A").
            var msgType = "GetKeyUp" + key;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }

        /// <summary>
        /// 获取按键按
        /// </summary>
        /// <param name="key">参数</param>
        [BluePrint("GetKey", "GetKey", true, "获取按键按")]
        public void GetKey(string key)
        {
            var msgType = "GetKey" + key;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }

        /// <summary>
        /// 获得输入轴输入
        /// </summary>
        /// <param name="axisName">参数</param>
        [BluePrint("GetAxis", "GetAxis", true, "获取轴输入")]
        public float GetAxis(string axisName)
        {
            // Goes into axisMessages rather than keyMessages, so Update reads it with GetAxis and
            // sends the value; the returned 0 is not a reading.
            var msgType = "GetAxis" + axisName;
            if (!axisMessages.ContainsKey(msgType))
            {
                axisMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
            return 0.0f;
        }

        [BluePrint("GetAxisRaw", "GetAxisRaw", true, "获取轴输入原始值")]
        public float GetAxisRaw(string axisName)
        {
            var msgType = "GetAxisRaw" + axisName;
            if (!axisRawMessages.ContainsKey(msgType))
            {
                axisRawMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
            // The raw value reaches listeners only through the message Update sends, never through
            // this return.
            return 0.0f;
            
        }

        /// <summary>
        /// 获取轴按键长按状态
        /// </summary>
        /// <param name="buttonName">参数</param>
        [BluePrint("GetAxisPress", "GetAxisPress", true, "获取轴按键按")]
        public void GetAxisPress(string buttonName)
        {
            // Axis buttons share keyMessages with the keys, so Update's key loop handles them with
            // the same nine checks.
            var msgType = "GetAxisPress" + buttonName;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }

        /// <summary>
        /// 获取轴按键按下
        /// </summary>
        /// <param name="buttonName">参数</param>
        [BluePrint("GetAxisDown", "GetAxisDown", true, "获取轴按键按下")]
        public void GetAxisDown(string buttonName)
        {
            var msgType = "GetAxisDown" + buttonName;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }

        /// <summary>
        /// 获取轴按键抬起
        /// </summary>
        /// <param name="buttonName">参数</param>
        [BluePrint("GetAxisUp", "GetAxisUp", true, "获取轴按键抬起")]
        public void GetAxisUp(string buttonName)
        {
            var msgType = "GetAxisUp" + buttonName;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }

        /// <summary>
        /// 获取主控按键按下
        /// </summary>
        /// <param name="masterController">参数</param>
        [BluePrint("GetMasterControllerDown", "GetMasterControllerDown", true, "获取主控按键按下")]
		public void GetMasterControllerDown(string masterController)
		{
			// Registered in keyMessages; Update queries the master controller with whatever
			// follows this prefix.
			var msgType = "GetMasterControllerDown" + masterController;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }

        /// <summary>
        /// 获取主控按键长按
        /// </summary>
        /// <param name="masterController">参数</param>
        [BluePrint("GetMasterControllerPress", "GetMasterControllerPress", true, "获取主控按键长按")]
		public void GetMasterControllerPress(string masterController)
		{
			var msgType = "GetMasterControllerPress" + masterController;
            if (!keyMessages.ContainsKey(msgType))
            {
                keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
            }
        }

        /// <summary>
        /// 获取主控按键抬起
        /// </summary>
        /// <param name="masterController">参数</param>
        [BluePrint("GetMasterControllerUp", "GetMasterControllerUp", true, "获取主控按键按下")]
		public void GetMasterControllerUp(string masterController)
		{
			var msgType = "GetMasterControllerUp" + masterController;
			if (!keyMessages.ContainsKey(msgType))
			{
				keyMessages.Add(msgType, msgType + BPUtils.FindGuiByGo(gameObject));
			}
		}

    }
}
