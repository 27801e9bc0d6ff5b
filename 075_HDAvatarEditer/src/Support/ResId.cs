using System;

namespace HDAvatarEditer
{
    /// <summary>Kinds of files a role's resources come in (the third part of a ResId).</summary>
    public enum RESTYPE
    {
        assetbundle,
        XmlFile,
        txt,
        json,
        ByteFile,
    }

    /// <summary>
    /// Names one resource of a role: its id on the resource platform (Netguid), its local name (the asset or file
    /// name under the style's local folder) and its file type. Either name may be empty.
    /// </summary>
    public struct ResId
    {
        public string Netguid;
        public string LocalResName;
        public string ResType;
        /// <summary>Where the resource was referred from (e.g. the folder of the part that names it).</summary>
        public string Referer;
        /// <summary>Whether the resource goes with the role when it is exported.</summary>
        public bool InExport;

        public ResId(string netguid, string localResName, string resType)
        {
            Netguid = netguid ?? "";
            LocalResName = localResName ?? "";
            ResType = resType ?? "";
            Referer = "";
            InExport = true;
        }

        public bool isEmpty()
        {
            return string.IsNullOrEmpty(Netguid) && string.IsNullOrEmpty(LocalResName);
        }

        /// <summary>Same resource: the same net id when both have one, else the same local name.</summary>
        public bool Equal(ResId other)
        {
            if (!string.IsNullOrEmpty(Netguid) && !string.IsNullOrEmpty(other.Netguid))
                return Netguid == other.Netguid;
            return (LocalResName ?? "") == (other.LocalResName ?? "") && (Netguid ?? "") == (other.Netguid ?? "");
        }

        /// <summary>A local name of an asset, or that of a file path.</summary>
        public bool Equal(string localResName)
        {
            return !string.IsNullOrEmpty(localResName) && LocalResName == localResName;
        }

        public string GetLocalOrNetGuid()
        {
            return string.IsNullOrEmpty(LocalResName) ? Netguid : LocalResName;
        }

        public string GetidInfoforPrint()
        {
            return string.Format("[netguid: {0}, localname: {1}, type: {2}]", Netguid, LocalResName, ResType);
        }

        public override string ToString()
        {
            return GetidInfoforPrint();
        }
    }
}
