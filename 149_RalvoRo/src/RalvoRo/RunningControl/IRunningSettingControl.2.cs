/*
 * Declares a contract for four on/off display settings: angle display, reflected light, direction
 * path and image display. Each setting has a getter, a setter that takes the new show state, and a
 * pair of methods that register or unregister a message receiver together with a callback taking a
 * string and an object.
 */
using RalvoRo.LabEvent;
using UnityEngine.Events;

namespace RalvoRo.RunningControl
{
    public interface IRunningSettingControl
    {
        bool GetDisplayAngle();
        bool GetReflectedLight();
        bool GetDirectionPath();
        bool GetDisplayImage();

        void ChangeDisplayAngle(bool showState);
        void ChangeReflectedLight(bool showState);
        void ChangeDirectionPath(bool showState);
        void ChangeDisplayImage(bool showState);

        /// <summary>
        /// Each Add method has a Remove counterpart with the same receiver and callback parameters,
        /// so a listener can be removed by passing the same pair.
        /// </summary>
        void AddListenerOnChangeDisplayAngle(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
        void AddListenerOnChangeReflectedLight(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
        void AddListenerOnChangeDirectionPath(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
        void AddListenerOnChangeDisplayImage(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);

        void RemoveListenerOnChangeDisplayAngle(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
        void RemoveListenerOnChangeReflectedLight(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
        void RemoveListenerOnChangeDirectionPath(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
        void RemoveListenerOnChangeDisplayImage(IMsgReceiver iMsgReceiver, UnityAction<string, object> callback);
    }

}
