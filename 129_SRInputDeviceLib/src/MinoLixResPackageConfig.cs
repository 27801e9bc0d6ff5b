/*
 * Maps the device resource-package JSON table onto objects. The table holds a version string, an
 * enable flag and a list of packages, and each package carries a name, a guid and a version.
 */
using LitJson;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    [DataTable("SRInputDeviceLib/Config/Input/DeviceResPackage.json", FileFormat.JSON, Key = typeof(IMinoLixResPackageConfig))]
    public class MinoLixResPackageConfig : IMinoLixResPackageConfig
    {
        [DataMember("version")]
        public string version { get; set; }

        /// <summary>
        /// The JSON key here is capitalised as "Enable", unlike "enable" in the default-device
        /// table.
        /// </summary>
        [DataMember("Enable")]
        public bool Enable { get; set; }
        
        /// <summary>
        /// Each element becomes an MinoLixProductItem behind the interface type.
        /// </summary>
        [DataMember("packages",InstanceType =typeof(MinoLixProductItem))]
        public List<IMinoLixResPackageItem> packages { get; set; }
    }

    public class MinoLixProductItem : IMinoLixResPackageItem
    {
        [DataMember("packageName")]
        public string packageName { get; set; }

        [DataMember("guid")]
        public string guid { get; set; }

        [DataMember("version")]
        public string version { get; set; }
    }
}
