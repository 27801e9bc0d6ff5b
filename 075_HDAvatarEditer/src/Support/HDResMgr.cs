using System;
using System.Collections.Generic;
using System.IO;
using GarreLor;
using HDAvatarEditer;

namespace HDAvatarEditer
{
    /// <summary>Several fetched resources, in the order asked (each 151 DownloadData: LocalPath, Error).</summary>
    public struct RequestCharacterInfo
    {
        public List<DownloadData> downLoadList;
    }
}

namespace HDAvartarModule
{
    /// <summary>A fetched resource of a role: its cached file, or the error.</summary>
    public struct DownLoadResultData
    {
        public string error;
        public string CachePath;
        public string Netguid;
        public string ResName;
    }

    /// <summary>
    /// The resource manager of the HD avatar (HDModuleHandle.ResMgr): one RoleStyle a style name (its local folder
    /// LocRes_PLATFORM/STYLE/ and its config), and role resources fetched by id: a local name found in the style's
    /// folder (or a path) is used from there, a net id is fetched through 151's ResFactory into its cache (and found
    /// there afterwards).
    /// </summary>
    public class HDResMgr
    {
        readonly Dictionary<string, RoleStyle> m_Styles = new Dictionary<string, RoleStyle>();
        readonly Dictionary<string, string> m_Fetched = new Dictionary<string, string>();

        /// <summary>The environment whose common resources the styles read (StreamingAssets/HDAvatarEditer/ENV_STYLE_CommonRes.json).</summary>
        public NDREnv Env;

        /// <summary>The config of the style last asked for.</summary>
        public RoleStyleConfig StyleConfig { get; private set; }

        public List<InitResultInfo> Init()
        {
            return new List<InitResultInfo> { new InitResultInfo { Name = "ResMgr", IsSuccess = true } };
        }

        /// <summary>The style of that name, made on first use.</summary>
        public RoleStyle GetRoleStyle(string style)
        {
            RoleStyle roleStyle;
            if (!m_Styles.TryGetValue(style ?? "", out roleStyle))
                m_Styles[style ?? ""] = roleStyle = new RoleStyle(style, Env);
            return roleStyle;
        }

        public RoleStyleConfig GetRoleStyleConfig(string style)
        {
            StyleConfig = GetRoleStyle(style).GetRoleStyleConfig();
            return StyleConfig;
        }

        /// <summary>The local file of a resource: its local name under the style's folder, else null.</summary>
        public string GetResLocalPath(ResId id, string style, int lod)
        {
            string fetched;
            if (!string.IsNullOrEmpty(id.Netguid) && m_Fetched.TryGetValue(id.Netguid, out fetched) && File.Exists(fetched))
                return fetched;
            if (string.IsNullOrEmpty(id.LocalResName))
                return null;
            if (File.Exists(id.LocalResName))
                return id.LocalResName;
            string path = Path.Combine(GetRoleStyle(style).LocalCategoryPath, id.LocalResName);
            return File.Exists(path) ? path : null;
        }

        public void LoadResByGuid(ResId id, string style, int lod, Action<DownLoadResultData> finished)
        {
            string local = GetResLocalPath(id, style, lod);
            if (local != null || string.IsNullOrEmpty(id.Netguid))
            {
                finished(new DownLoadResultData
                {
                    CachePath = local,
                    Netguid = id.Netguid,
                    ResName = id.LocalResName,
                    error = local == null ? "cannot find resource " + id.GetidInfoforPrint() : null
                });
                return;
            }
            ResFactory.Instance.GetAssetFile(id.Netguid, data =>
            {
                if (string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                    m_Fetched[id.Netguid] = data.LocalPath;
                finished(new DownLoadResultData
            {
                CachePath = data.LocalPath,
                Netguid = id.Netguid,
                ResName = string.IsNullOrEmpty(id.LocalResName) ? Path.GetFileNameWithoutExtension(data.LocalPath ?? "") : id.LocalResName,
                error = data.Error
            });
            });
        }

        /// <summary>Fetches each resource in turn; the list holds one DownloadData a resource, in order.</summary>
        public void LoadResByGuidList(List<ResId> ids, string style, int lod, Action<RequestCharacterInfo> finished)
        {
            var list = new List<DownloadData>();
            Action<int> next = null;
            next = i =>
            {
                if (i >= ids.Count)
                {
                    finished(new RequestCharacterInfo { downLoadList = list });
                    return;
                }
                LoadResByGuid(ids[i], style, lod, r =>
                {
                    list.Add(new DownloadData { ResourceId = ids[i].Netguid, LocalPath = r.CachePath, Error = r.error });
                    next(i + 1);
                });
            };
            next(0);
        }

        /// <summary>Reads a role description file; the error text, or null.</summary>
        public string DeserializeCharacterData(string xmlPath, ref CharacterInfo info)
        {
            return CharacterInfo.DeserializeCharacterInfo(xmlPath, ref info);
        }
    }
}
