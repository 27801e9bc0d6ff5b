using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Autofac;
using GarreLor;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// The input layer's files: the device configs under ConfigRootPath/SRInputDeviceLib/Config/Input/, the device
    /// resources under ResRootPath/SRInputDeviceLib/&lt;device&gt;/ (both StreamingAssets unless set), the device packages
    /// whose version differs from the device config (downloaded through 151's ResFactory by GUID and unzipped into
    /// ResRootPath), and the device assemblies, loaded from the folder this assembly runs from (out/) and registered
    /// into the container.
    /// </summary>
    [Register(Singleton = true)]
    public class SRResFileManager : ISRResFileManager
    {
        private const string ConfigFolder = "/SRInputDeviceLib/Config/Input/";

        public string ResRootPath { get; set; } = Application.streamingAssetsPath;

        public string ConfigRootPath { get; set; } = Application.streamingAssetsPath;

        /// <summary>Packages hold paths from the resource root (SRInputDeviceLib/...), so they unzip there.</summary>
        public string GetDepressZipPath { get { return ResRootPath; } }

        /// <summary>Where ResFactory keeps the downloaded packages.</summary>
        public string CachePath { get; set; } = Application.persistentDataPath + "/SRInputDeviceLib/ResCache/";

        private static IMinoLixConfigManager ConfigManager
        {
            get { return DependencyInjection.Container.Resolve<IMinoLixConfigManager>(); }
        }

        public string GetDeviceResDataPath(string deviceName)
        {
            return ResRootPath + "/SRInputDeviceLib/" + deviceName + "/";
        }

        /// <summary>Loads the configs for the device (its own part layout, the package list, the default device).</summary>
        public void Init(string strDeviceName)
        {
            ConfigManager.InitDevicePartsConfig(strDeviceName);
        }

        public void InitResFactory()
        {
            ResFactory.Instance.Init(CachePath);
        }

        /// <summary>The GUIDs of the packages to download; none without a package list or a device layout.</summary>
        public List<string> GetDownlownGUID()
        {
            var config = ConfigManager;
            if (config.GetDeviceResPackage == null || config.GetDeviceSetEntity == null)
                return new List<string>();
            return new List<string>(config.GetDiffVersionGuid());
        }

        /// <summary>
        /// Injects the device assemblies: every assembly beside this one (out/) that uses the input layer, loaded now
        /// if it is not yet, whose devices the container does not know, has its [Register] classes registered, so the
        /// device is found by its key.
        /// </summary>
        public void RInjectAssemblyByPath()
        {
            string self = typeof(SRResFileManager).Assembly.GetName().Name;
            var candidates = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.ReflectionOnly && UsesInputLayer(a, self)).ToList();
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            string folder = Path.GetDirectoryName(typeof(SRResFileManager).Assembly.Location);
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                if (loaded.Contains(Path.GetFileNameWithoutExtension(file)))
                    continue;
                try
                {
                    // Looked at without running it first, so unrelated assemblies are not loaded.
                    if (UsesInputLayer(Assembly.ReflectionOnlyLoadFrom(file), self))
                        candidates.Add(Assembly.LoadFrom(file));
                }
                catch (Exception)
                {
                    // not a managed assembly (native plug-in, resource file)
                }
            }
            var injected = candidates.Where(HasUnknownDevice).ToList();
            if (injected.Count == 0)
                return;
            var builder = new ContainerBuilder();
            DependencyInjection.RegisterAll(builder, injected);
            builder.Update(DependencyInjection.Container);
        }

        private static bool UsesInputLayer(Assembly assembly, string self)
        {
            return assembly.GetReferencedAssemblies().Any(r => r.Name == self);
        }

        /// <summary>Whether the assembly registers a device (IMinoLixInputBase) under a key the container does not know.</summary>
        private static bool HasUnknownDevice(Assembly assembly)
        {
            foreach (Type type in DependencyInjection.LoadableTypes(assembly))
            {
                foreach (RegisterAttribute attribute in type.GetCustomAttributes(typeof(RegisterAttribute), false))
                {
                    if (attribute.ServiceType == typeof(IMinoLixInputBase) && attribute.Key != null
                        && !DependencyInjection.Container.IsRegisteredWithKey<IMinoLixInputBase>(attribute.Key))
                        return true;
                }
            }
            return false;
        }

        /// <summary>Fetches each package through ResFactory and unzips it into depressPath; reports whether all did.</summary>
        public void ResourceDownLoadAndDepressZip(List<string> guid, string depressPath, Action<bool> finishCallBack = null, Action<float, string> downloadProgressCb = null)
        {
            int left = guid.Count;
            bool allDone = true;
            if (left == 0)
            {
                finishCallBack?.Invoke(true);
                return;
            }
            foreach (string id in guid)
            {
                string packageId = id;
                ResFactory.Instance.GetAssetFile(packageId, data =>
                {
                    bool done = data != null && string.IsNullOrEmpty(data.Error) && File.Exists(data.LocalPath) && Unzip(data.LocalPath, depressPath);
                    if (!done)
                        Debug.LogError("Device package " + packageId + " failed: " + (data == null ? "no answer" : data.Error));
                    allDone &= done;
                    downloadProgressCb?.Invoke(1f, packageId);
                    if (--left == 0)
                        finishCallBack?.Invoke(allDone);
                }, progress => downloadProgressCb?.Invoke((float)progress(), packageId));
            }
        }

        /// <summary>True when the active device has its own part layout (&lt;device&gt;.json), which is then loaded.</summary>
        public bool LoadPackageConfig()
        {
            string device = SRVLInputManager.GetActiveDeviceName();
            if (string.IsNullOrEmpty(device) || !File.Exists(ConfigRootPath + ConfigFolder + device + ".json"))
                return false;
            ConfigManager.InitDevicePartsConfig(device);
            return ConfigManager.GetDeviceSetEntity != null;
        }

        private static bool Unzip(string zipPath, string folder)
        {
            try
            {
                using (var zip = ZipFile.OpenRead(zipPath))
                {
                    foreach (var entry in zip.Entries)
                    {
                        string target = Path.Combine(folder, entry.FullName.Replace('\\', '/'));
                        if (entry.FullName.EndsWith("/"))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Cannot unzip " + zipPath + ": " + e.Message);
                return false;
            }
        }
    }
}
