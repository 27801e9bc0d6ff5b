using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 手柄管理层
    /// </summary>
    public interface ISRMasterControllerInput
    {

        /// <summary>
        /// 添加手柄组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T CreatMasterControllerComponent<T>() where T : ISRMastarControllerBase;

        /// <summary>
        /// 通过手柄类型ID 得到当前手柄类型下所有的名称
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="hand"></param>
        /// <returns></returns>
        List<MasterControllerConfig> GetAxesNameByHand<T>(int hand) where T : ISRMastarControllerBase;


        /// <summary>
        /// handID and responChainID of -1 use the default for that argument; Down and Up are edge
        /// states, Press is held.
        /// </summary>
        bool GetMasterControllerDown(string mastercontrollerName, int handID = -1, int responChainID = -1);
        bool GetMasterControllerPress(string mastercontrollerName, int handID = -1, int responChainID = -1);
        bool GetMasterControllerUp(string mastercontrollerName, int handID = -1, int responChainID = -1);


        /// <summary>
        /// 初始化masterController配置json
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        bool InitConfig(String fileName);



    }
}
