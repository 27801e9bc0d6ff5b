/*
 * Bundles an input device with a name taken from its runtime type, an asset key, and a parts
 * manager resolved from the Autofac container at construction, and exposes all four through
 * read-only properties.
 */
using System;
using Autofac;

namespace SRInputDeviceLib
{
    public class MinoLixActor
    {
        private IMinoLixInputBase m_deviceBase;
        private string m_strDevInputName;
        private String assetLoaderName;
        private IMinoLixPartsManager m_devicePartsManager;

        public MinoLixActor(IMinoLixInputBase device, String assetKey)
        {
            m_deviceBase = device;
            m_strDevInputName = m_deviceBase.GetType().ToString();

            // The + binds tighter than ??, so a null key becomes "Default" followed by the full
            // type name; for a device of type N.Foo this gives "DefaultN.Foo".
            assetLoaderName = assetKey ?? "Default" + m_strDevInputName;

            m_devicePartsManager = DependencyInjection.Container.Resolve<IMinoLixPartsManager>();
        }

        public IMinoLixInputBase DeviceBase { get { return m_deviceBase; } }
        public string DeviceName { get { return m_strDevInputName; } }
        public String AssetLoadName { get { return assetLoaderName; } }
        public IMinoLixPartsManager DevicePartsManager { get { return m_devicePartsManager; } }
    }
}
