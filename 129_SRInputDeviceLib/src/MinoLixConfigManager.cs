/*
 * Loads the input-device configuration from JSON files under StreamPath and keeps each loaded
 * object in a dictionary keyed by its interface type. InitDevicePartsConfig must run first: it
 * loads the default config, then the resource-package config, then the set-entity config for the
 * requested device or, when none is given, for the default config's defaultDevice.
 * ChangeDeviceParts later reloads only the set-entity config. LoadData finds the file through the
 * class's DataTable attribute or an explicit path, converts it with ToObject and stores it through
 * SetData. The getters and GUID queries then read the stored configs and expect them to be loaded.
 */
using Autofac;
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SRInputDeviceLib
{
    [RegisterAttribute(Singleton = true)]
    public class MinoLixConfigManager : IMinoLixConfigManager
    {
        public string CurrentDeviceName => currentDeviceName;
        public string StreamPath
        {
            get
            {
                return SRVLInputManager.ResFileManager.ConfigRootPath;

            }
        }
        public bool InitSucceed => _initSucceed;
        public IMinoLixResPackageConfig GetDeviceResPackage => deviceResPackageConfig;
        public IMinoLixSetEntityConfig GetDeviceSetEntity => deviceSetEntityConfig;
        public IMinoLixDefaultConfig GetDefaultDevice => deviceDefaultConfig;

        private bool _initSucceed = false;

        /// <summary>
        /// Keyed by the dataType passed to LoadData, normally an interface Type; SetData keeps at
        /// most one value per key.
        /// </summary>
        Dictionary<object, object> _dataMap = new Dictionary<object, object>();
        /// <summary>
        /// StreamPath, this folder, the device name and ".json" together form each device's
        /// set-entity file path.
        /// </summary>
        private string departConfigPath = "/SRInputDeviceLib/Config/Input/";

        IMinoLixDefaultConfig deviceDefaultConfig;

        IMinoLixSetEntityConfig deviceSetEntityConfig;
        IMinoLixResPackageConfig deviceResPackageConfig;

        string currentDeviceName;

        /// <summary>
        /// Returns the parts of the first package whose name matches exactly, or null when none
        /// does.
        /// </summary>
        public List<IMinoLixSetEntityItemPart> GetDevicerSetEntityDeparts(string deviceName)
        {
            foreach (var item in deviceSetEntityConfig.packages)
            {
                if (item.packageName == deviceName)
                {
                    return item.deviceParts;
                }
            }
            return null;
        }

        /// <summary>
        /// Both lists are reused: each GUID query clears and refills the same instance, so a list
        /// returned earlier changes on the next call.
        /// </summary>
        List<string> versionguid = new List<string>();
        List<string> resguid = new List<string>(); 
        /// <summary>
        /// For each set-entity package, only the first resource package with the same name is
        /// checked, and its GUID is collected when the versions differ and it is non-empty. E.g.
        /// entity A at version 2 against resource A at version 1 with GUID g adds g.
        /// </summary>
        public List<string> GetDiffVersionGuid()
        {
            versionguid.Clear();
            if (deviceResPackageConfig.Enable)
            {
                foreach (var entity in deviceSetEntityConfig.packages)
                {
                    foreach (var resitem in deviceResPackageConfig.packages)
                    {
                        if (entity.packageName == resitem.packageName)
                        {
                            if (entity.version == resitem.version||string.IsNullOrEmpty(resitem.guid))
                            {
                                break;
                            }
                            versionguid.Add(resitem.guid);
                            break;
                        }
                    }
                }
            }
            return versionguid;
        }

        /// <summary>
        /// Collects, for each set-entity package, the GUID of the first same-named resource package
        /// with a non-empty GUID, whatever the versions.
        /// </summary>
        public List<string> GetResGuid()
        {
            resguid.Clear();
            if (deviceResPackageConfig.Enable)
            {
                foreach (var entity in deviceSetEntityConfig.packages)
                {
                    foreach (var resitem in deviceResPackageConfig.packages)
                    {
                        if (entity.packageName == resitem.packageName&&!string.IsNullOrEmpty(resitem.guid))
                        {
                            resguid.Add(resitem.guid);
                            break;
                        }
                    }
                }
            }
            return resguid;
        }

        public void InitDevicePartsConfig(string currentDevice = null)
        {
            // The default config is loaded first because its defaultDevice picks the set-entity
            // file when currentDevice is empty.
            LoadData<MinoLixDefaultConfig, IMinoLixDefaultConfig>();
            deviceDefaultConfig = GetData<IMinoLixDefaultConfig>(typeof(IMinoLixDefaultConfig));

            LoadData<MinoLixResPackageConfig, IMinoLixResPackageConfig>();
            deviceResPackageConfig = GetData<IMinoLixResPackageConfig>(typeof(IMinoLixResPackageConfig));
            string path;
            if (!string.IsNullOrEmpty(currentDevice))
            {
                path = string.Format(StreamPath + departConfigPath + "{0}.json", currentDevice);
                currentDeviceName = currentDevice;
            }
            else
            {
                path = string.Format(StreamPath + departConfigPath + "{0}.json", deviceDefaultConfig.defaultDevice);
                currentDeviceName = deviceDefaultConfig.defaultDevice;
            }
            LoadData<MinoLixSetEntityConfig, IMinoLixSetEntityConfig>(typeof(IMinoLixSetEntityConfig), path);
            deviceSetEntityConfig = GetData<IMinoLixSetEntityConfig>(typeof(IMinoLixSetEntityConfig));
            // Set only when every config was loaded.
            _initSucceed = deviceDefaultConfig != null && deviceResPackageConfig != null && deviceSetEntityConfig != null;
        }

        public void ChangeDeviceParts(string deviceName)
        {
            // Asking for the current device again does nothing. If the new file is missing,
            // LoadData stores nothing and GetData yields the config that was stored before.
            if (currentDeviceName == deviceName)return;
            string path = string.Format(StreamPath + departConfigPath + "{0}.json", deviceName);
            LoadData<MinoLixSetEntityConfig, IMinoLixSetEntityConfig>(typeof(IMinoLixSetEntityConfig), path);
            deviceSetEntityConfig = GetData<IMinoLixSetEntityConfig>(typeof(IMinoLixSetEntityConfig));
            currentDeviceName = deviceName;
        }

        /// <summary>
        /// dataType defaults to typeof(T), and an absent key gives default(T), which is null for
        /// the config interfaces.
        /// </summary>
        public T GetData<T>(object dataType = null)
        {
            dataType = dataType ?? typeof(T);
            object obj = null;
            if (_dataMap.TryGetValue(dataType, out obj))
            {
                return (T)obj;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Replaces any value stored under the key; passing null only removes it, so the key reads
        /// as absent afterwards.
        /// </summary>
        public void SetData<T>(object dataType, T data)
        {
            dataType = dataType ?? typeof(T);
            object dataInMap = null;
            if (_dataMap.TryGetValue(dataType, out dataInMap))
            {
                _dataMap.Remove(dataType);
            }
            if (data != null)
            {
                _dataMap.Add(dataType, data);
            }
        }

        private string ReadAllText(string filePath)
        {
            return File.ReadAllText(filePath, Encoding.UTF8);
        }

        /// <summary>
        /// T is the concrete class to build and TItem the type it is stored under. A DataTable
        /// attribute on T matches when its Key is the same object as dataType or dataType is T
        /// itself. With the default dataType of typeof(TItem), only a Key equal to that Type can
        /// match.
        /// </summary>
        public void LoadData<T, TItem>(object dataType = null, string filePath = null) where T : TItem, new()
        {
            dataType = dataType ?? typeof(TItem);
            GetData<TItem>(dataType);
            DataTableAttribute[] attrs =
           (DataTableAttribute[])typeof(T).GetCustomAttributes(typeof(DataTableAttribute), false);
            foreach (var attr in attrs)
            {
                if (attr == null) continue;
                if (attr.Key == dataType&&attr.Key!=null||typeof(T)==dataType)
                {
                    if (attr.FileFormat == FileFormat.Json)
                    {
                        // Without filePath, the attribute's FilePath is taken relative to
                        // StreamPath. A missing file logs and ends the whole call, skipping any
                        // remaining attributes.
                        if (string.IsNullOrEmpty(filePath))
                        {
                            if (!File.Exists(StreamPath + "/" + attr.FilePath))
                            {
                                Debug.Log("json path is null");
                                return;
                            }
                        }
                        else if (!File.Exists(filePath))
                        {
                            Debug.Log("json path is null");
                            return;
                        }
                        JsonData jsonData = LitJson.JsonMapper.ToObject(ReadAllText(filePath ?? StreamPath + "/" + attr.FilePath));
                        if (jsonData != null && !LitJson.JsonData.IsNullOrEmpty(jsonData))
                        {
                            if (jsonData.IsArray)
                            {
                                // Each array record is converted and stored under the same key, so
                                // only the last one survives: for [a, b] the map holds b.
                                foreach (JsonData record in jsonData)
                                {
                                    var member = record.ToObject<T>();
                                    SetData<TItem>(dataType, member);
                                }
                            }
                            else
                            {
                                var member = jsonData.ToObject<T>();
                                SetData<TItem>(dataType, member);
                            }
                        }
                    }
                }
            }
        }
    }
}
