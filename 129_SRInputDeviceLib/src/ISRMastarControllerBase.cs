using LitJson;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 手柄功能管理器
    /// </summary>
    public interface ISRMastarControllerBase
    {

        /// <summary>
        /// Parsed button mapping entries used by the Down, Press and Up queries.
        /// </summary>
        List<MasterControllerConfig> MasterControllerConfigInfo { get; }

        /// <summary>
        /// MasterController按下
        /// </summary>
        /// <returns></returns>
        bool GetMasterControllerDowm(string mastercontrollerName, int handId = -1);

        /// <summary>
        /// MasterController按住
        /// </summary>
        /// <returns></returns>
        bool GetMasterControllerPress(string mastercontrollerName, int handId = -1);

        /// <summary>
        /// MasterController松开
        /// </summary>
        /// <returns></returns>
        bool GetMasterControllerUp(string mastercontrollerName, int handId = -1);

        /// <summary>
        /// mastercontroller功能
        /// </summary>
        /// <returns></returns>
        List<MasterControllerConfig> MasterControllerConfig(int deviceID);

        /// <summary>
        /// 数据解析
        /// </summary>
        /// <param name="jdata"></param>
        /// <returns></returns>
        bool UnSerialization(JsonData jdata);
    }
}
