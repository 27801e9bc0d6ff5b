using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 设备部件管理器
    /// </summary>
    public interface IMinoLixPartsManager
    {
        /// <summary>
        /// Registers an already created part under type T.
        /// </summary>
        void AddDevicePart<T>(IMinoLixPart part) where T : IMinoLixPart;

        /// <summary>The same, with T taken from the part's own type (AddDevicePart(pad)).</summary>
        void AddDevicePart<T>(T part) where T : IMinoLixPart;

        /// <summary>
        /// 添加设备部件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        T AddDevicePart<T>(string key = null) where T : IMinoLixPart;

        /// <summary>
        /// 得到设备部件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        List<IMinoLixPart> GetDevicePartsByType<T>() where T : IMinoLixPart;

        /// <summary>
        /// Returns a single part of type T, while GetDevicePartsByType returns every match.
        /// </summary>
        T GetDevicePartByType<T>() where T : IMinoLixPart;

        List<IMinoLixPart> GetAllDeviceParts();

        /// <summary>
        /// 移除某个设备部件
        /// </summary>
        /// <param name="devicePart"></param>
        void RemoveDevicePart(IMinoLixPart devicePart);

        /// <summary>
        /// 清除所有的设备部件
        /// </summary>
        void ClearDevicePartList();

        /// <summary>
        /// Key codes available from the registered parts.
        /// </summary>
        VLKeyCode[] GetVLKeyCode();
    }
}
