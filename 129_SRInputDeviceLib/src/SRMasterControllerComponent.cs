/*
 * Holds master-controller bindings, each tying an axes name to a VLKeyCode and a paramData number,
 * and answers down, press and up queries by OR-ing SRVLInputManager key states over every matching
 * binding. Bindings come from SetMasterControllerInfo, which UnSerialization calls for each entry
 * of the JSON MasterController array. Each binding gets a running id and, when paramData is 0 to
 * 3, is also filed into the matching per-device list returned by MasterControllerConfig.
 */
using System;
using System.Collections.Generic;
using Autofac;
using LitJson;
using UnityEngine;

namespace SRInputDeviceLib
{
    [RegisterAttribute(Singleton = false)]
    public class SRMasterControllerComponent : ISRMasterControllerComponent
    {
        /// <summary>
        /// 存储需要收集的按钮信息
        /// </summary>
        private List<MasterControllerConfig> masterInfos = new List<MasterControllerConfig>();

        /// <summary>
        /// Bindings split by paramData 0 to 3; a binding with any other paramData is kept only in
        /// masterInfos.
        /// </summary>
        private List<MasterControllerConfig> masterControllerConfig0 = new List<MasterControllerConfig>();
        private List<MasterControllerConfig> masterControllerConfig1 = new List<MasterControllerConfig>();
        private List<MasterControllerConfig> masterControllerConfig2 = new List<MasterControllerConfig>();
        private List<MasterControllerConfig> masterControllerConfig3 = new List<MasterControllerConfig>();

        /// <summary>
        /// Next id to assign; it only grows, so ids follow insertion order across all four lists.
        /// </summary>
        private uint index = 0;
        //通过serialization获取所有axes信息
        public List<MasterControllerConfig> MasterControllerConfigInfo
        {
            get
            {
                return masterInfos;
            }
        }
        /// <summary>
        /// 添加对应的输入响应
        /// listener可以提前处理
        /// 当同时按下所有key的时候激活，之后返回true
        /// 此时如果想松开其中某个key不返回false，使用GetKeyDown返回对应key的状态，若想全部检测则判断index长度，为0时执行估计你，不为零此时还有键处于按下状态
        /// 指定键下，起有效作用，且包含对应AxisName输入的去除，给同一个AxisName添加对应的handID即可
        /// </summary>
        /// <param name="mastercontrollerName"></param>
        /// <param name="handId"></param>
        public bool GetMasterControllerDowm(string mastercontrollerName, int handId = -1)
        {
            bool igetKeys = false;
            foreach (var masterController in masterInfos)
            {
                // handId -1 matches every binding with the name; any other value also needs
                // paramData to equal it. For example, with "Grab" bound at paramData 0 and 1,
                // handId 1 checks only the second, and -1 checks both.
                if (handId == -1)
                {
                    if (masterController.AxesName == mastercontrollerName)
                    {
                        // OR without a break, so every matching binding is queried and one
                        // first-frame press among them is enough for true.
                        igetKeys |= SRVLInputManager.GetKeyDown(masterController.buttonKey);
                    }
                }
                else
                {
                    if (masterController.AxesName == mastercontrollerName && handId == masterController.paramData)
                    {
                        igetKeys |= SRVLInputManager.GetKeyDown(masterController.buttonKey);
                    }
                }
            }
            return igetKeys;
        }
        public bool GetMasterControllerPress(string mastercontrollerName, int handId = -1)
        {
            bool igetKeys = false;
            foreach (var masterController in masterInfos)
            {
                if (handId == -1)
                {
                    if (masterController.AxesName == mastercontrollerName)
                    {
                        // Held state, with the same name and hand matching as the down query.
                        igetKeys |= SRVLInputManager.GetKey(masterController.buttonKey);
                    }
                }
                else
                {
                    if (masterController.AxesName == mastercontrollerName && handId == masterController.paramData)
                    {
                        igetKeys |= SRVLInputManager.GetKey(masterController.buttonKey);
                    }
                }
            }
            return igetKeys;
        }

        public bool GetMasterControllerUp(string mastercontrollerName, int handId = -1)
        {
            bool igetKeys = false;
            foreach (var masterController in masterInfos)
            {
                if (handId == -1)
                {
                    if (masterController.AxesName == mastercontrollerName)
                    {
                        // Release state, with the same name and hand matching as the down query.
                        igetKeys |= SRVLInputManager.GetKeyUp(masterController.buttonKey);
                    }
                }
                else
                {
                    if (masterController.AxesName == mastercontrollerName && handId == masterController.paramData)
                    {
                        igetKeys |= SRVLInputManager.GetKeyUp(masterController.buttonKey);
                    }
                }
            }
            return igetKeys;
        }
        public void SetMasterControllerInfo(string AxisName, VLKeyCode buttonKey, bool isVR, uint paramData)
        {
            var temp = new MasterControllerConfig(AxisName, buttonKey, isVR, paramData);
            // The constructor leaves id at 0; it is numbered here, after construction.
            temp.id = index;
            masterInfos.Add(temp);
            index++;
            if (paramData == 0)
            {
                masterControllerConfig0.Add(temp);
            }
            else if (temp.paramData == 1)
            {
                masterControllerConfig1.Add(temp);
            }
            else if (temp.paramData == 2)
            {
                masterControllerConfig2.Add(temp);
            }
            else if (temp.paramData == 3)
            {
                masterControllerConfig3.Add(temp);
            }
        }
        /// <summary>
        /// Returns the live list, so later additions show up in it; any other deviceID logs an
        /// error and returns null.
        /// </summary>
        public List<MasterControllerConfig> MasterControllerConfig(int deviceID)
        {

            switch (deviceID)
            {
                case 0:
                    return masterControllerConfig0;
                case 1:
                    return masterControllerConfig1;
                case 2:
                    return masterControllerConfig2;
                case 3:
                    return masterControllerConfig3;
                default:
                    Debug.LogError("请检查设备类型");
                    return null;
            }

        }

        public bool UnSerialization(JsonData jdata)
        {
            var axesData = jdata["MasterController"];
            foreach (JsonData temp in axesData)
            {
                // Each entry needs axesName, buttonKey, bisVR and paramData; paramData is cast to
                // uint, so -1 becomes 4294967295 and that binding lands only in masterInfos.
                this.SetMasterControllerInfo(temp["axesName"].AsString, StringToKeyCode(temp["buttonKey"].AsString), temp["bisVR"].AsBool, (uint)temp["paramData"].AsInt);
            }
            // Entries are appended, so deserialising the same data twice duplicates every binding.
            return true;
        }

        protected VLKeyCode StringToKeyCode(string key)
        {
            // Null or empty key text maps to VLKeyCode.None without parsing.
            if (string.IsNullOrEmpty(key))
            {
                return VLKeyCode.None;
            }
            VLKeyCode keyCode;
            try
            {
                // Parsing ignores case; text that names no VLKeyCode member throws and is mapped
                // to VLKeyCode.None in the catch.
                keyCode = (VLKeyCode)Enum.Parse(typeof(VLKeyCode), key, true);
            }
            catch (Exception e)
            {
                return VLKeyCode.None;
            }
            return keyCode;
        }
    }
    /// <summary>
    /// Plain record for one binding; id stays 0 until SetMasterControllerInfo numbers it.
    /// </summary>
    public class MasterControllerConfig
    {
        /// <summary>
        /// AxesName,需要指明哪只手生效的，指定键的初始化，如果中途改变的话，需要先把GetKey注销掉
        /// 初始化在Awake中进行
        /// /// </summary>
        public string AxesName;
        public VLKeyCode buttonKey;
        public bool bisVR;
        /// <summary>
        /// Compared with handId in the queries and used to pick one of the four per-device lists.
        /// </summary>
        public uint paramData;
        public uint id;
        public MasterControllerConfig(string name, VLKeyCode key, bool isVR, uint paramData)
        {
            AxesName = name;
            buttonKey = key;
            bisVR = isVR;
            this.paramData = paramData;
            this.id = 0;
        }


    }
}
