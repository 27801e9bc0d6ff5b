using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using GarreLor;
using Mono.Data.Sqlite;
using HDAvatarEditer;

namespace HDAvatarEditer
{
    /// <summary>What a style's resource database says of a resource: its name, id, category (the part or subpart it is for) and type.</summary>
    public struct ResInfo
    {
        public string ResName;
        public string ResGuid;
        public string Category;
        public string ResType;
    }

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

        /// <summary>
        /// The config of the style: on first use the style's common files are read (their list from
        /// StreamingAssets/HDAvatarEditer/PublicAssets/STYLE/, named KIND_STYLE_VERSION.xml; the resource database from
        /// the environment's CommonRes JSON).
        /// </summary>
        public RoleStyleConfig GetRoleStyleConfig(string style)
        {
            var roleStyle = GetRoleStyle(style);
            if (!roleStyle.IsInitStyle)
                InitStyle(roleStyle);
            StyleConfig = roleStyle.GetRoleStyleConfig();
            return StyleConfig;
        }

        /// <summary>
        /// Fetches the resource database the environment's CommonRes JSON names for the style (by net id, as the role's
        /// resources are fetched) before the style's config is first read, then calls done; a style already read calls
        /// done at once.
        /// </summary>
        public void LoadRoleStyle(string style, Action done)
        {
            var roleStyle = GetRoleStyle(style);
            List<ResId> ids = null;
            if (!roleStyle.IsInitStyle)
            {
                roleStyle.InitCommonResGuidByLocalJson(Env);
                roleStyle.GetCommonResGuid().TryGetValue(CONFIGTYPE.SqliteData, out ids);
            }
            LoadResByGuidList(ids ?? new List<ResId>(), style, 0, r => done());
        }

        void InitStyle(RoleStyle roleStyle)
        {
            roleStyle.IsInitStyle = true;
            roleStyle.InitCommonResGuidByLocalJson(Env);
            string folder = Path.Combine(UnityEngine.Application.streamingAssetsPath, "HDAvatarEditer/PublicAssets/" + roleStyle.GetRolyStyleName());
            foreach (var pair in roleStyle.GetCommonResGuid())
            {
                foreach (var id in pair.Value)
                {
                    string path = pair.Key == CONFIGTYPE.SqliteData ? GetResLocalPath(id, roleStyle.GetRolyStyleName(), 0) : Path.Combine(folder, id.LocalResName);
                    if (path == null || !File.Exists(path))
                        continue;
                    if (pair.Key == CONFIGTYPE.SqliteData)
                    {
                        roleStyle.InitSQLDataConnect(path);
                        continue;
                    }
                    var doc = new XmlDocument();
                    doc.Load(path);
                    if (pair.Key == CONFIGTYPE.RoleDescriptor)
                        roleStyle.SetRoleStyleConfig(doc);
                    else if (pair.Key == CONFIGTYPE.HumanBoneMapping)
                        roleStyle.SetHumanBoneMappingConfig(doc);
                    else if (pair.Key == CONFIGTYPE.ShaderConfig)
                        roleStyle.SetShaderConfig(doc);
                }
            }
            if (roleStyle.GetRoleStyleConfig() == null)
                roleStyle.SetRoleStyleConfig(EmptyDescriptor());
        }

        static XmlDocument EmptyDescriptor()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<RoleStyle/>");
            return doc;
        }

        /// <summary>The texture properties the style's shader of that name takes.</summary>
        public List<string> GetShaderProptery(string style, string shaderName)
        {
            var config = GetRoleStyleConfig(style);
            var shader = config.Shaders.FirstOrDefault(s => s.ShaderName == shaderName);
            return shader.Properties == null ? new List<string>() : shader.Properties.ToList();
        }

        /// <summary>The style's shaders of a category (e.g. Cloth), each with its texture properties.</summary>
        public Dictionary<string, List<string>> GetShaderInfos(string style, string category)
        {
            var result = new Dictionary<string, List<string>>();
            foreach (var shader in GetRoleStyleConfig(style).Shaders.Where(s => s.Category == category))
                result[shader.ShaderName] = (shader.Properties ?? new string[0]).ToList();
            return result;
        }

        /// <summary>The displacement maps of a body type in the style.</summary>
        public DEFORMATIONCONFIG GetRoleConfig(string style, string physique)
        {
            GetRoleStyleConfig(style);
            return GetRoleStyle(style).GetRoleConfigByRoleType(physique);
        }

        public DmapInfo GetDmapInfoByID(string style, string physique, string id)
        {
            var config = GetRoleConfig(style, physique);
            if (config == null || config.AllDmapConfig == null)
                return null;
            return config.AllDmapConfig.FirstOrDefault(d => d.DmapID == id);
        }

        /// <summary>The database entry of the resource of that name in the style, or null.</summary>
        public HDAvatarEditer.ResInfo? GetResInfoByResName(string resName, string style)
        {
            var found = Query(style, "ResName", new[] { resName });
            return found.Count == 0 ? (HDAvatarEditer.ResInfo?)null : found[0];
        }

        /// <summary>The database entries of the resources (by net id, else by local name).</summary>
        public Dictionary<ResId, HDAvatarEditer.ResInfo> GetResInfoByGuid(List<ResId> ids, string style)
        {
            var result = new Dictionary<ResId, HDAvatarEditer.ResInfo>();
            foreach (var id in ids)
            {
                var found = string.IsNullOrEmpty(id.Netguid) ? Query(style, "ResName", new[] { id.LocalResName }) : Query(style, "ResGuid", new[] { id.Netguid });
                if (found.Count > 0)
                    result[id] = found[0];
            }
            return result;
        }

        /// <summary>Rows of the style's resource table ResInfo(ResName, ResGuid, Category, ResType) whose column holds the value.</summary>
        List<HDAvatarEditer.ResInfo> Query(string style, string column, string[] values)
        {
            var result = new List<HDAvatarEditer.ResInfo>();
            GetRoleStyleConfig(style);
            var connection = GetRoleStyle(style).GetSQLConnect();
            if (connection == null)
                return result;
            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT ResName, ResGuid, Category, ResType FROM ResInfo WHERE " + column + " = @value";
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@value";
                command.Parameters.Add(parameter);
                foreach (var value in values)
                {
                    parameter.Value = value ?? "";
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            result.Add(new HDAvatarEditer.ResInfo
                            {
                                ResName = reader.IsDBNull(0) ? "" : reader.GetString(0),
                                ResGuid = reader.IsDBNull(1) ? "" : reader.GetString(1),
                                Category = reader.IsDBNull(2) ? "" : reader.GetString(2),
                                ResType = reader.IsDBNull(3) ? "" : reader.GetString(3)
                            });
                }
            }
            return result;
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
