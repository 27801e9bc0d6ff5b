/*
 * Keeps one list of master-controller components, creating each type on demand through the Autofac
 * container, and combines their down, press and up answers. A query walks the list in creation
 * order and stops at the first component that reports true. It then applies the responder filter
 * used by the key queries: any responChainID other than -1 must equal
 * SRVLInputManager.GetActiveResponID(). InitConfig reads a JSON config and, when its Version
 * matches, hands it to the component resolved for ISRMastarControllerBase.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Autofac;
using UnityEngine;
namespace SRInputDeviceLib
{
    /// <summary>
    /// 遍历所有动作，若有一处动作依然有效，则返回true
    /// 帮助主系统通过一个接口，对内部有输入生效的组件进行处理
    /// 如果core中有对。GetAxisName相关接口进行判定相应按键，caller在收到axesName的同时需要提供设备类型参数，如通过axesName检索出来的MasterControllerConfig表
    /// </summary>
    [RegisterAttribute(Singleton = true)]
    public class SRMasterControllerInput : ISRMasterControllerInput
    {
        /// <summary>
        /// Components in creation order; queries walk them in this order.
        /// </summary>
        private List<ISRMastarControllerBase> masterControllerList = new List<ISRMastarControllerBase>();
        /// <summary>
        /// Load compares the config's Version string with this value exactly; any other value
        /// aborts loading.
        /// </summary>
        private string Vresion
        {
            get
            {
                return "2.0.1";
            }
        }
        /// <summary>
        /// A listed component assignable to T is returned even if it was created for another type;
        /// only when none matches is a new one resolved and appended.
        /// </summary>
        public T CreatMasterControllerComponent<T>() where T : ISRMastarControllerBase
        {
            //先查找
            foreach (ISRMastarControllerBase item in masterControllerList)
            {
                if (item is T)
                {
                    return (T)item;
                }
            }
            var retisc = Autofac.DependencyInjection.Container.Resolve<T>();

            // Keeps an instance from being listed twice when the container returns one that is
            // already in the list.
            if (!masterControllerList.Contains(retisc))
                masterControllerList.Add(retisc);

            return retisc;
        }
        /// <summary>
        /// Only the first component of type T is asked; null when none exists.
        /// </summary>
        public List<MasterControllerConfig> GetAxesNameByHand<T>(int deviceID) where T : ISRMastarControllerBase
        {
            foreach (var item in masterControllerList)
            {
                if (item is T)
                {
                    return item.MasterControllerConfig(deviceID);
                }
            }
            return null;
        }
        public bool GetMasterControllerDown(string mastercontrollerName, int handID = -1, int responChainID = -1)
        {
            bool igetKeys = false;
            foreach (ISRMastarControllerBase item in masterControllerList)
            {
                igetKeys |= item.GetMasterControllerDowm(mastercontrollerName, handID);
                // Stops at the first component reporting true, so later components are not queried
                // for this call.
                if (igetKeys)
                {
                    break;
                }
            }
            if (responChainID == -1)
            {
                return igetKeys;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return igetKeys;
            }
        }

        public bool GetMasterControllerPress(string mastercontrollerName, int handID = -1, int responChainID = -1)
        {
            bool igetKeys = false;
            foreach (ISRMastarControllerBase item in masterControllerList)
            {
                igetKeys |= item.GetMasterControllerPress(mastercontrollerName, handID);
                if (igetKeys)
                {
                    break;
                }
            }
            if (responChainID == -1)
            {
                return igetKeys;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return igetKeys;
            }
        }


        /// <summary>
        /// 松开指定键时触发，当松开，则false，当未松开其他指定key，则也返回false 
        /// 此时如果想松开其中某个key不返回false，使用GetKeyDown返回对应key的状态，若想全部检测则判断index长度，为0时执行检测，不为零此时还有键处于按下状态
        /// 同样包含对应AxisName输入的去除，同GetMasterControllerDown
        /// </summary>
        /// <param name="responChainID"></param>
        public bool GetMasterControllerUp(string mastercontrollerName, int handID = -1, int responChainID = -1)
        {

            bool igetKeys = false;
            foreach (ISRMastarControllerBase item in masterControllerList)
            {
                igetKeys |= item.GetMasterControllerUp(mastercontrollerName, handID);
                if (igetKeys)
                {
                    break;
                }
            }
            if (responChainID == -1)
            {
                return igetKeys;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return igetKeys;
            }
        }

        public bool InitConfig(string fileName)
        {
            SRConfigLoader loader = new SRConfigLoader(fileName);
            if (loader.OpenConfigFile())
            {
                Load(loader.GetContext());
            }
            // Reports true even if the file did not open or Load rejected its content.
            return true;
        }
        private void Load(JsonData json)
        {
            if (json == null)
            {
                Debug.LogError("json 为空，请检查");
                return;
            }
            // A missing Version field or any other string logs an error and leaves every component
            // unchanged.
            if (json["Version"] == null || !json["Version"].AsString.Equals(Vresion))
            {
                Debug.LogError("json 版本不一致，请检查");
                return;
            }

            // Asking for the base interface matches whichever component is first in the list,
            // creating one only when the list is empty, and that component receives the bindings.
            this.CreatMasterControllerComponent<ISRMastarControllerBase>().UnSerialization(json);


        }
    }

    public enum BlockingObjects
    {
        None = 0,
        TwoD = 1,
        ThreeD = 2,
        /// <summary>
        /// All equals TwoD and ThreeD combined as bits (1 | 2 = 3).
        /// </summary>
        All = 3
    }

    [Flags]
    public enum DataMemberFlags
    {
        Localized = 1,
    }
}
