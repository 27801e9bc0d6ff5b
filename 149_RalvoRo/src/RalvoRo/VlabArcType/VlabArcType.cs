/*
 * Relays arc camera slider changes through the lab message system under the "ArcSlider" key.
 * Receivers register a callback, ChangeArcSlider sends a list of VlabArcData to them, and
 * receivers unregister by the same key.
 */
using System.Collections.Generic;
using UnityEngine;
using RalvoRo.LabEvent;
using RalvoRo;
using UnityEngine.Events;
using RalvoRo.VlabArcType;




namespace RalvoRo.VlabArcType
{
    public class VlabArcType : IMsgSender
    {

        private static VlabArcType _instance;
        public static VlabArcType Instance
        {
            get
            {
                // Created on first access and reused on later calls.
                if (_instance == null)
                {
                    _instance = new VlabArcType();
                }
                return _instance;
            }
        }


        /// <summary>
        /// 加入圆弧摄影头响应
        /// </summary>
        public void AddListenerOnChangeArcSlider(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback)
        {
            iMsgReceiver.RegisterMsgLabAction("ArcSlider", callback);
        }


        /// <summary>
        /// 圆弧摄影机改变参数
        /// </summary>
        public void ChangeArcSlider(List<VlabArcData> VlabArcDatas)
        {
            // The list reaches callbacks registered under "ArcSlider" as their object argument.
            this.SendMsgLabAction("ArcSlider", VlabArcDatas);

        }

        /// <summary>
        /// 移除圆弧摄影机改变参数
        /// </summary>
        public void RemoveOnChangeArcSlider(IMsgReceiver iMsgReceiver)
        {
            // Removal names only the key, matching the registration.
            iMsgReceiver.UnRegisterMsgLabAction("ArcSlider");

        }
    }
}
