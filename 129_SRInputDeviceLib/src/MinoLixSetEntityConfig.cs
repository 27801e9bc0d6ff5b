/*
 * Maps a set-entity JSON document into three nested levels. The set holds a version, a main
 * package name and its packages. Each package holds a version and its device parts. Each part
 * carries an active flag, a type string and a device parameter string. Unlike the other tables,
 * its DataTable path is an empty string.
 */
using LitJson;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    [DataTable("", FileFormat.JSON, Key = typeof(IMinoLixSetEntityConfig))]
    public class MinoLixSetEntityConfig : IMinoLixSetEntityConfig
    {
        [DataMember("version")]
        public string version { get; set; }

        [DataMember("mainpackage")]
        public string mainpackage { get; set; }

        /// <summary>
        /// Entries are declared as the interface. InstanceType names MinoLixPackageItem as the
        /// class each JSON element becomes.
        /// </summary>
        [DataMember("packages", InstanceType = typeof(MinoLixPackageItem))]
        public List<IMinoLixSetEntityItem> packages { get; set; }
    }

    public class MinoLixPackageItem : IMinoLixSetEntityItem
    {
        [DataMember("packageName")]
        public string packageName { get; set; }

        /// <summary>
        /// Likewise, each deviceParts element becomes an MinoLixPackageItemPart.
        /// </summary>
        [DataMember("deviceParts",InstanceType =typeof(MinoLixPackageItemPart))]
        public List<IMinoLixSetEntityItemPart> deviceParts { get; set; }
        
        [DataMember("version")]
        public string version { get; set; }
    }

    public class MinoLixPackageItemPart : IMinoLixSetEntityItemPart
    {
        /// <summary>
        /// The JSON key is "IsActive" in this exact capitalisation, while the sibling keys in this
        /// class are lower-case.
        /// </summary>
        [DataMember("IsActive")]
        public bool IsActive { get; set; }

        [DataMember("type")]
        public string type { get; set; }
        
        /// <summary>
        /// deviceParam is kept as a raw string, and nothing in this class parses it.
        /// </summary>
        [DataMember("deviceParam")]
        public string deviceParam { get; set; }
    }
}
