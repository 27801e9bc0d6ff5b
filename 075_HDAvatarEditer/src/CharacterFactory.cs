/*
 * Builds character GameObjects and answers questions about a character's parts. Each LoadRole
 * overload (resource id, XML path, or parsed CharacterInfo) creates and names a new GameObject,
 * adds a Character component and starts CreateCharacterRole. It wraps the caller's callback so
 * that a failure destroys the object and a success can record load time on the shared
 * StopWatchTimer.swTimer.GlobalSW. The part helpers read a character description to list unique
 * part ids or to check which parts exist locally. Template recovery fetches a template by id or
 * path, parses it, and builds a second Character at the original role's lod and edit setting.
 */
using System;
using System.Collections.Generic;
using HDAvartarModule;
using UnityEngine;
using System.IO;

namespace HDAvatarEditer
{
    /// <summary>
    /// 全局配置
    /// </summary>
    public static class GlobalConfig
    {
        /// <summary>
        /// 是否启用使用合并人物的shader
        /// </summary>
        public static bool isEnableComputeShader = false;
    }

    public static class CharacterFactory
    {
        public static Dictionary<string, List<string>> TaskGuids = new Dictionary<string, List<string>>();

        /// <summary>
        /// For every SkinnedMeshRenderer under go, looks up each shared material's shader again by
        /// name through Shader.Find and keeps the old shader when the lookup yields nothing.
        /// Because sharedMaterials are edited in place, every renderer sharing those materials sees
        /// the change.
        /// </summary>
        private static void SetShader(GameObject go)
        {
            SkinnedMeshRenderer[] skins = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (skins == null)
                return;
            foreach (var p in skins)
            {
                // The bool cast uses Unity's object check, so renderers that have already been
                // destroyed are skipped.
                if ((bool)p)
                {
                    var materials = p.sharedMaterials;
                    foreach (var m in materials)
                    {
                        Shader newShader = Shader.Find(m.shader.name);

                        if ((bool)newShader)
                        {
                            m.shader = newShader;
                        }
                    }
                    // Assigns the edited array back to the renderer's sharedMaterials property.
                    p.sharedMaterials = materials;
                }
            }
        }

        /// <summary>
        /// 加载人物
        /// </summary>
        /// <param name="fileguid"></param>
        /// <returns></returns>
        public static Progress LoadRole(ResId fileguid, int lod, bool isSupportEdit, OnCreateCharacterFinished callback = null)
        {
            // A network guid takes precedence over the local name. For example, Netguid "" with
            // LocalResName "girl01" gives "girl01", while any non-empty Netguid is used as is.
            string RoleName = string.IsNullOrEmpty(fileguid.Netguid) ? fileguid.LocalResName : fileguid.Netguid;

            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                // Starts the global stopwatch for this role. Only the success branch of the
                // callback stops it, writes the elapsed milliseconds into the role's TotalTime,
                // and resets it.
                StopWatchTimer.swTimer.InitGlobalSW();
                HDAvartarModule.HDModuleHandle.ModuleTime.CreateCurRoleTime(RoleName);
            }

            GameObject characterobj = new GameObject();
            characterobj.name = RoleName;

            // The Progress returned by CreateCharacterRole is handed straight back, so the caller
            // can track the asynchronous creation.
            var component = characterobj.AddComponent<Character>();
            component.CharacterSerializedata.RoleName = RoleName;/// 人物名字： 默认 m_nameguid;
            // The callback is invoked on either path only when it is set, since its
            // parameter defaults to null.
            return component.CreateCharacterRole(fileguid, lod, isSupportEdit, (bool isSuccess, CharacterBase r, List<string> errorMsg) =>
            {
                // On failure, the half-built GameObject is destroyed and the callback receives a
                // null role together with the error list.
                if (!isSuccess)
                {
                    GameObject.Destroy(characterobj);
                    if (callback != null)
                        callback(isSuccess, null, errorMsg);
                }
                else
                {
                    if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                    {
                        StopWatchTimer.swTimer.GlobalSW.Stop();
                        long x = StopWatchTimer.swTimer.GlobalSW.ElapsedMilliseconds;
                        StopWatchTimer.swTimer.GlobalSW.Reset();
                        LoadRoleTime loadRoleTime = HDAvartarModule.HDModuleHandle.ModuleTime.GetCurRole(RoleName);
                        loadRoleTime.TotalTime = x;
                        HDAvartarModule.HDModuleHandle.ModuleTime.PrintModuleInitTime_NextFrame(RoleName);
                    }

                    if (callback != null)
                        callback(isSuccess, r, errorMsg);
                }
            });
        }

        /// <summary>
        /// 从本地的xml文件进行加载人物
        /// </summary>
        /// <param name="XMlPath"></param>
        /// <returns></returns>
        public static Progress LoadRole(string XMlPath, int lod, bool isSupportEdit, OnCreateCharacterFinished Callback = null)
        {
            // An empty or null path is reported through the callback, and the method returns a
            // null Progress, so callers must handle null.
            if (string.IsNullOrEmpty(XMlPath))
            {
                List<string> ErrorMsg = new List<string>();

                ErrorMsg.Add("XMlPath is null!!");
                if (Callback != null)
                    Callback(false, null, ErrorMsg);
                return null;
            }

            // The role name is the XML file name without its extension. For example,
            // "roles/abc123.xml" gives "abc123".
            string res_name_or_guid = Path.GetFileNameWithoutExtension(XMlPath);
            string nameguid = string.IsNullOrEmpty(res_name_or_guid) ? "" : res_name_or_guid;

            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                StopWatchTimer.swTimer.InitGlobalSW();

                HDAvartarModule.HDModuleHandle.ModuleTime.CreateCurRoleTime(nameguid);
            }

            GameObject characterobj = new GameObject();
            characterobj.name = nameguid;

            var component = characterobj.AddComponent<Character>();
            component.CharacterSerializedata.RoleName = nameguid;/// 人物名字： 默认 m_nameguid;
            return component.CreateCharacterRole(XMlPath, lod, isSupportEdit, (bool isSuccess, CharacterBase r, List<string> errorMsg) =>
            {
                if (!isSuccess)
                {
                    GameObject.Destroy(characterobj);
                    if (Callback != null)
                        Callback(isSuccess, null, errorMsg);

                }
                else
                {
                    // The name is assigned again after creation, so the object ends up named after
                    // the file even if creation renamed it.
                    characterobj.name = nameguid;

                    if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                    {
                        StopWatchTimer.swTimer.GlobalSW.Stop();
                        long x = StopWatchTimer.swTimer.GlobalSW.ElapsedMilliseconds;
                        StopWatchTimer.swTimer.GlobalSW.Reset();

                        LoadRoleTime loadRoleTime = HDAvartarModule.HDModuleHandle.ModuleTime.GetCurRole(nameguid);
                        loadRoleTime.TotalTime = x;
                        HDAvartarModule.HDModuleHandle.ModuleTime.PrintModuleInitTime_NextFrame(nameguid);
                    }

                    if (Callback != null)
                        Callback(isSuccess, r, errorMsg);
                }
            });
        }

        /// <summary>
        /// 加载人物的时候请用该方法替换
        /// </summary>
        public static void ReplaceBaseRoleFileWhenDeserialize(string XMLPath, string style, string sex)
        {
            // Copies the XML into StreamingAssets/BaseRoleFile as "{style}_{sex}BaseRole.xml",
            // overwriting any existing file. With style "Asia" and sex "Male", the target is
            // ".../BaseRoleFile/Asia_MaleBaseRole.xml". The copy is skipped when the source path
            // already contains the folder path as a substring, and exceptions from
            // File.ReadAllBytes or File.WriteAllBytes propagate to the caller.
            string basePath = string.Format("{0}/BaseRoleFile", Application.streamingAssetsPath);

            if (!XMLPath.Contains(basePath))
            {
                string destPath = string.Format("{0}/{1}_{2}BaseRole.xml", basePath, style, sex);

                byte[] buffer = File.ReadAllBytes(XMLPath);
                File.WriteAllBytes(destPath, buffer);
            }
        }

        /// <summary>
        /// 加载人物
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static Progress LoadRole(CharacterInfo info, int lod, bool isSupportEdit, OnCreateCharacterFinished Callback = null)
        {
            // A null info is reported through the callback, and the method returns a null
            // Progress.
            if (info == null)
            {
                List<string> ErrorMsg = new List<string>();

                ErrorMsg.Add("CharacterInfo is null!!");
                if (Callback != null)
                    Callback(false, null, ErrorMsg);

                return null;
            }

            // A null RoleName becomes "", which then serves as both the object name and the timing
            // key.
            string nameguid = string.IsNullOrEmpty(info.RoleName) ? "" : info.RoleName;

            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                StopWatchTimer.swTimer.InitGlobalSW();
                HDAvartarModule.HDModuleHandle.ModuleTime.CreateCurRoleTime(nameguid);
            }

            GameObject characterobj = new GameObject();
            characterobj.name = nameguid;
            var component = characterobj.AddComponent<Character>();

            return component.CreateCharacterRole(info, lod, isSupportEdit, (bool isSuccess, CharacterBase r, List<string> errorMsg) =>
            {
                if (!isSuccess)
                {
                    GameObject.Destroy(characterobj);
                    if (Callback != null)
                        Callback(isSuccess, null, errorMsg);
                }
                else
                {
                    characterobj.name = nameguid;
                    if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                    {
                        StopWatchTimer.swTimer.GlobalSW.Stop();
                        long x = StopWatchTimer.swTimer.GlobalSW.ElapsedMilliseconds;
                        StopWatchTimer.swTimer.GlobalSW.Reset();

                        LoadRoleTime loadRoleTime = HDAvartarModule.HDModuleHandle.ModuleTime.GetCurRole(nameguid);
                        loadRoleTime.TotalTime = x;
                        HDAvartarModule.HDModuleHandle.ModuleTime.PrintModuleInitTime_NextFrame(nameguid);
                    }
                    if (Callback != null)
                        Callback(isSuccess, r, errorMsg);
                }
            });
        }

        /// <summary>
        /// 得到当前人物身上的部件数据id
        /// </summary>
        /// <param name="id">人物ID</param>
        ///  <returns></returns>
        public static List<ResId> GetRolePartsIds(string XmlFilePath, int lod)
        {
            // Returns null when the path is empty, the file does not exist, or the description has
            // no resource entries (the older format). Otherwise it returns each part id once.
            List<ResId> Resids = new List<ResId>();

            if (string.IsNullOrEmpty(XmlFilePath))
            {
                Debug.Log("XmlFilePath is nullor empty!!");
                return null;
            }

            if (!File.Exists(XmlFilePath))
            {
                Debug.Log("找不到当前路径下的xml文件！！Path:" + XmlFilePath);
                return null;
            }
            CharacterInfo info = new CharacterInfo();
            CharacterInfo.DeserializeCharacterInfo(XmlFilePath, ref info);
            var details = info.GetResInfoList();

            if (details != null && details.Count > 0)
            {
                foreach (var item in details)
                {
                    // Duplicates are detected with ResId.Equal by a linear search, so the ids A,
                    // B, A yield [A, B], keeping first-seen order.
                    if (Resids.Exists(id => id.Equal(item.resid)))
                    {
                        continue;
                    }

                    Resids.Add(item.resid);
                }
            }
            else
            {
                Debug.Log("这是旧版本资源，不支持当前的功能！！");
                return null;
            }

            return Resids;
        }

        /// <summary>
        /// 得到没有下载的人物部件的
        /// </summary>
        /// <param name="characterGuid"></param>
        /// <param name="Style"></param>
        /// <returns></returns>
        public static List<ResDownloadInfo> GetFinishedCharacterDownloadInfo(ResId characterGuid, string Style, int lod)
        {
            ResId xmlres = characterGuid;
            // Resolves the character's own XML locally for the given style and lod; null means the
            // description itself is not available locally.
            string xmlPath = HDAvartarModule.HDModuleHandle.ResMgr.GetResLocalPath(xmlres, Style, lod);

            if (xmlPath == null)
            {
                Debug.Log("本地获取不到" + characterGuid + "该人物成品资源的XML");
                return null;
            }
            CharacterInfo info = new CharacterInfo();
            HDAvartarModule.HDModuleHandle.ResMgr.DeserializeCharacterData(xmlPath, ref info);
            var details = info.GetResInfoList();

            // An empty resource list marks the older format, which this method does not handle.
            if (details == null || details.Count == 0)
            {
                Debug.Log("这是旧版本资源，不支持当前的接口！！，请使用旧版本的接口");
                return null;
            }
            List<ResDownloadInfo> res = new List<ResDownloadInfo>();
            foreach (var value in details)
            {
                ResDownloadInfo info2 = new ResDownloadInfo();

                // A null or empty local path marks the part as not downloaded. Both branches store
                // the same id and path, and only isDownLoad differs, so downloadPath is null or
                // empty exactly when isDownLoad is false.
                string partPath = HDAvartarModule.HDModuleHandle.ResMgr.GetResLocalPath(value.resid, Style, lod);
                if (partPath == "" || partPath == null)
                {
                    info2.resGuid = value.resid;
                    info2.isDownLoad = false;
                    info2.downloadPath = partPath;
                }
                else
                {
                    info2.resGuid = value.resid;
                    info2.isDownLoad = true;
                    info2.downloadPath = partPath;
                }
                res.Add(info2);
            }
            return res;
        }

        /// <summary>
        /// Asynchronous variant: downloads or locates the character XML by id, then delegates to
        /// the path overload. The callback receives null on an empty id, a load error, or any null
        /// case of that overload.
        /// </summary>
        public static void GetRolePartsIds(ResId id, int lod, System.Action<List<ResId>> Callback)
        {
            List<ResId> Resids = new List<ResId>();

            if (id.isEmpty())
            {
                Debug.LogFormat(" GetRolePartsIds() error: the id is empty!!!");
                if (Callback != null)
                    Callback(null);
                return;
            }

            // The style passed to the resource manager is always Male here, regardless of the
            // character.
            HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(id, ResTransfer.ResStyle.Male.ToString(), lod, (DownLoadResultData result) =>
            {
                if (!string.IsNullOrEmpty(result.error))
                {
                    Debug.LogFormat(" GetRolePartsIds() error: {0}!!!", result.error);
                    if (Callback != null)
                        Callback(null);
                }
                else
                {
                    // CachePath is the local file the resource manager produced, which the
                    // synchronous overload parses again from disk.
                    Resids = GetRolePartsIds(result.CachePath, lod);

                    if (Callback != null)
                        Callback(Resids);
                }
            });
        }

        /// <summary>
        /// 当前的模板恢复
        /// </summary>
        /// <param name="characterobj"></param>
        /// <param name="info"></param>
        public static void RoleTempalteRecover(CharacterBase OrginRole, ResId templateinfoid, bool isRecover, OnCreateCharacterFinished Callback = null)
        {
            // Callback is invoked here only when it is set.
            if (templateinfoid.isEmpty())
            {
                // An empty template id fails immediately with a single error message and no role.
                if (Callback != null)
                    Callback(false, null, new List<string>() { "templateinfo id  is empty!!" });
                return;
            }

            // The template is fetched with the original role's style and lod, and the path
            // overload continues once the file is cached.
            HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(templateinfoid, OrginRole.CharacterStyle, OrginRole.CharacterLodLevel, (DownLoadResultData result) =>
            {
                if (!string.IsNullOrEmpty(result.error))
                {
                    if (Callback != null)
                        Callback(false, null, new List<string>() { result.error });
                }
                else
                {
                    RoleTempalteRecover(OrginRole, result.CachePath, isRecover, Callback);
                }
            });
        }

        /// <summary>
        /// 当前的模板恢复
        /// </summary>
        /// <param name="characterobj"></param>
        /// <param name="info"></param>
        public static void RoleTempalteRecover(CharacterBase OrginRole, string templateinfofilePath, bool isRecover, OnCreateCharacterFinished Callback = null)
        {
            CharacterInfo info = new CharacterInfo();
            // A non-empty return string is the parse error, which is forwarded as the only error
            // message.
            string XMLErr = CharacterInfo.DeserializeCharacterInfo(templateinfofilePath, ref info);

            if (!string.IsNullOrEmpty(XMLErr))
            {
                if (Callback != null)
                    Callback(false, null, new List<string>() { XMLErr });
                return;
            }

            RoleTemplateRecover(OrginRole, info, isRecover, Callback);
        }

        /// <summary>
        /// 当前的模板恢复
        /// </summary>
        /// <param name="characterobj"></param>
        /// <param name="info"></param>
        public static void RoleTemplateRecover(CharacterBase OrginRole, CharacterInfo Templateinfo, bool isRecover, OnCreateCharacterFinished Callback = null)
        {
            // GetTemplateRecoverInfo fills info from the original role and the template, with
            // isRecover passed through. The new role is built from that info, not from the
            // template directly.
            CharacterInfo info = new CharacterInfo();
            OrginRole.GetTemplateRecoverInfo(Templateinfo, isRecover, ref info);
            string res_name_or_guid = OrginRole.gameObject.name;
            string nameguid = string.IsNullOrEmpty(res_name_or_guid) ? "" : res_name_or_guid;
            // Sets the guid on the timing record for this name. The same record receives TotalTime
            // when creation succeeds.
            HDAvartarModule.HDModuleHandle.ModuleTime.GetCurRole(nameguid).guid = nameguid;

            // A separate GameObject is created for the recovered role, and the original role is
            // not destroyed here.
            GameObject characterobj = new GameObject();
            characterobj.name = nameguid;

            var role = characterobj.AddComponent<Character>();

            role.CharacterSerializedata.RoleName = nameguid;/// 人物名字： 默认 m_nameguid;
            ///当前人物的层级，是为了和原人物的层级一致
            role.CreateCharacterRole(info, OrginRole.CharacterLodLevel, OrginRole.IsSupportEdit, (isSuccess, r, errorMsg) =>
            {
                if (!isSuccess)
                {
                    GameObject.Destroy(characterobj);

                    if (Callback != null)
                        Callback(isSuccess, null, errorMsg);
                }
                else
                {
                    // Unlike LoadRole, this branch stops, reads and resets the global stopwatch
                    // and records TotalTime whether or not IsDebugRoleTime is set. Only printing
                    // is gated by that flag.
                    StopWatchTimer.swTimer.GlobalSW.Stop();
                    long x = StopWatchTimer.swTimer.GlobalSW.ElapsedMilliseconds;
                    StopWatchTimer.swTimer.GlobalSW.Reset();
                    characterobj.name = nameguid;

                    LoadRoleTime loadRoleTime = HDAvartarModule.HDModuleHandle.ModuleTime.GetCurRole(nameguid);
                    loadRoleTime.TotalTime = x;
                    if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                        HDAvartarModule.HDModuleHandle.ModuleTime.PrintModuleInitTime_NextFrame(nameguid);

                    // The callback receives the new role r, while the original OrginRole remains
                    // for the caller to keep or remove.
                    if (Callback != null)
                        Callback(isSuccess, r, errorMsg);
                }
            });
        }

    }
}
