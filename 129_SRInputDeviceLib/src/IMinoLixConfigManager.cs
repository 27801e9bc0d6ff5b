/*
 * Contract for device configuration. An init call takes an optional default device name. Getters
 * then expose the resource-package, entity-set and default-device configs, plus two GUID lists.
 * ChangeDeviceParts switches to a named device, whose name CurrentDeviceName reports.
 */
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 设备配置管理
    /// </summary>
    public interface IMinoLixConfigManager
    {
        /// <summary>
        /// 设备部署key
        /// </summary>
        /// <param name="currentDevice">当前默认设备</param>
        void InitDevicePartsConfig(string currentDevice = null);

        IMinoLixResPackageConfig GetDeviceResPackage { get; }

        /// <summary>
        /// Returns the part entries listed for the named device, each an IMinoLixSetEntityItemPart
        /// record.
        /// </summary>
        List<IMinoLixSetEntityItemPart> GetDevicerSetEntityDeparts(string deviceName);

        IMinoLixSetEntityConfig GetDeviceSetEntity { get; }

        bool InitSucceed { get; }

        IMinoLixDefaultConfig GetDefaultDevice { get; }

        List<string> GetDiffVersionGuid();

        List<string> GetResGuid();

        /// <summary>
        /// 切换设备
        /// </summary>
        /// <param name="deviceName"></param>
        void ChangeDeviceParts(string deviceName);

        string CurrentDeviceName { get; }

    }
}
