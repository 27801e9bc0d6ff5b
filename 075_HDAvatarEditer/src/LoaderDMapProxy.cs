/*
 * Loads a dmap modifier for a character in two parts: bone adjustments read from a downloaded XML
 * table, and per-vertex offset and normal arrays for each body part that accepts dmaps. LoadInfo
 * drives a promise chain. The first step downloads the collected resources. The next parses the
 * bone table into adjustments scaled by the input value. The last fills each part's vertex data,
 * either from bytes the part already holds or through LoadDmapBytesInfo, which downloads and
 * decodes them. GetDmapDeltaVertices and GetSubpartInfo put the deltas of combined subparts ahead
 * of a part's own data. One DMapLoadResult is filled across these callbacks and passed to Finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Linq;
using LoadRes;
using GarreLor;
using System.IO;

namespace HDAvatarEditer
{
    /// <summary>
    /// Owner, InputData and Finish are used here but not declared in this class. Finish receives
    /// the DMapLoadResult built by LoadInfo.
    /// </summary>
    public class LoaderDmapProxy : LoaderProxyBase<ModifierDataDmap, DMapLoadResult>, ILoaderProxy
    {
        public LoaderDmapProxy(CharacterBase InOwner, ModifierDataDmap inputData, System.Action OnLoadFinish) : base(InOwner, inputData, OnLoadFinish)
        {
        }

        public LoaderDmapProxy() { }

        /// <summary>
        /// Resolves the table's local path from the owner's style and LOD level. A null result
        /// means "no table", and LoadInfo treats it the same as an empty one.
        /// </summary>
        public List<RangeValue> LoadDmapBoneInfo(ResId dmapboneditname)
        {
            string ConfigPath = HDAvartarModule.HDModuleHandle.ResMgr.GetResLocalPath(dmapboneditname, Owner.CharacterStyle, Owner.CharacterLodLevel);
            // With no local path nothing is parsed, and the caller gets null instead of an empty
            // list.
            if (string.IsNullOrEmpty(ConfigPath))
            {
                return null;
            }

            XmlDocument doc = new XmlDocument();
            // Reads the file synchronously. XmlDocument.Load throws if the file is missing or
            // malformed, so the path must point to a finished download.
            doc.Load(ConfigPath);

            return GetDmapBoneInfo(doc);
        }

        /// <summary>
        /// Expects a root element named BoneEdit, whose children each describe one bone range. Only
        /// ranges whose bounds both differ from the neutral value of their adjust type are
        /// returned.
        /// </summary>
        public static List<RangeValue> GetDmapBoneInfo(XmlDocument doc)
        {
            XmlNode root = doc.SelectSingleNode("BoneEdit");
            List<RangeValue> boneranges = new List<RangeValue>();

            foreach (XmlNode node in root.ChildNodes)
            {
                if (node != null)
                {
                    XmlElement element = node as XmlElement;

                    // Each child node is turned into a RangeValue; the element's contents decide
                    // its type, bone name and bounds.
                    RangeValue range = new RangeValue(element);
                    // Since && binds tighter than ||, each line is one complete case. Position and
                    // Rotation entries need both max and min to differ from the zero vector. Scale
                    // entries need both to differ from the one vector. Any other type is dropped.
                    // Example: a Scale entry with max (1.2,1,1) and min (1,1,1) is discarded
                    // because its min equals Vector3.one.
                    if (range.type == Ajust_Type.Position && range.maxValue != Vector3.zero && range.minValue != Vector3.zero || 
                        range.type == Ajust_Type.Rotation && range.maxValue != Vector3.zero && range.minValue != Vector3.zero ||
                        range.type == Ajust_Type.Scale && range.maxValue != Vector3.one && range.minValue != Vector3.one)
                    {
                        boneranges.Add(range);
                    }
                }
            }

            doc = null;
            return boneranges;
        }

        /// <summary>
        /// Load data form file~
        /// </summary>
        void LoadDmapBytesInfo(string Bodyparttype, string dmapName, string normalName, Action<DmapVerticesInfo?> callback)
        {
            // Collects the resource ids for the two byte-file names. The first promise downloads
            // them all as a batch before any single file is read.
            List<ResId> Resguids = InputData.CollectDmapBytesResources(Owner.CharacterSerializedata, new List<string> { dmapName, normalName });
            Promise<object> loadPromise = new Promise<object>((promise, data) =>
            {
                List<ResId> resguids = (List<ResId>)data;
                // Passes the download result (a RequestCharacterInfo) on to the next stage.
                HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuidList(Resguids, Owner.CharacterStyle, Owner.CharacterLodLevel, result =>
                {
                    promise.Resolve(result);
                });
            });
            loadPromise.Start(Resguids);
            loadPromise.then((promise, data) =>
            {
                RequestCharacterInfo downloadresult = (RequestCharacterInfo)data;
            
                // An empty download list ends the load with null, which LoadInfo logs as a missing
                // dmap file.
                if (downloadresult.downLoadList == null || downloadresult.downLoadList.Count == 0)
                {                
                    promise.Resolve(null);
                    callback(null);
                        
                }
                else
                {
                    // btslist ends up with zero, one or two promises, depending on which of the
                    // two names are non-empty.
                    List<IPromise> plist = new List<IPromise>();
                    List<IPromise> btslist = new List<IPromise>();

                    DmapVerticesInfo info = new DmapVerticesInfo();

                    // An empty dmapName skips the vertex load completely, so no entry for it is
                    // added to btslist.
                    if (dmapName != "")
                    {
                        Promise<Vector3[]> fromDmapPromise = new Promise<Vector3[]>((p, di) =>
                        {
                            // Matches the downloaded entry by its Id against the file name. If it
                            // is absent, the promise resolves null and the vertex array stays
                            // unset.
                            int dmapIndex = downloadresult.downLoadList.FindIndex(lid => lid.Id == dmapName);
                            if (dmapIndex == -1)
                            {
                                p.Resolve(null);
                                return;
                            }

                            ResId dmapResId = new ResId(downloadresult.downLoadList[dmapIndex].ResourceId, downloadresult.downLoadList[dmapIndex].Id, RESTYPE.ByteFile.ToString());
                            // Loads the downloaded bytes as a ByteFile asset. objs[0] holds the
                            // raw byte array.
                            ResourceFactory.LoadAsset(dmapResId, (guid, style, lod, objs) =>
                            {
                                byte[] dmapbytes = null;
                                Vector3[] dmapvectices = null;
                                    List<Vector3> FinalDmapVectices = new List<Vector3>();
                                    List<Vector3> FinalDmapNormals = new List<Vector3>();
                                if (objs != null)
                                {
                                    dmapbytes = (byte[])objs[0];
                                    if (dmapbytes != null)
                                    {
                                        // Decodes the bytes into vertex offsets.
                                        // GetDmapDeltaVertices then puts any subpart deltas in
                                        // front, with null normals so only the vertex list is
                                        // filled.
                                        dmapvectices = RetargetAvatar.BytesToVector3List(dmapbytes);
                                        GetDmapDeltaVertices(Bodyparttype, dmapName, dmapvectices, null, out FinalDmapVectices, out FinalDmapNormals);                                        
                                    }
                                }
                                else
                                {
                                    Debug.Log("dmap bytes 数据为空： " + dmapName);
                                }

                                // Resolves with an array even when no bytes arrived. In that case
                                // the array is empty rather than null.
                                p.Resolve(FinalDmapVectices.ToArray());
                            }, HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
                        });
                        fromDmapPromise.Start(dmapName);
                        btslist.Add(fromDmapPromise);
                    }

                    if (normalName != "")
                    {
                        Promise<Vector3[]> fromNormalPromise = new Promise<Vector3[]>((p, ni) =>
                        {
                            int normalIndex = downloadresult.downLoadList.FindIndex(lid => lid.Id == normalName);
                            if (normalIndex == -1)
                            {
                                p.Resolve(null);
                                return;
                            }

                            ResId normalResId = new ResId(downloadresult.downLoadList[normalIndex].ResourceId, downloadresult.downLoadList[normalIndex].Id, RESTYPE.ByteFile.ToString());
                            ResourceFactory.LoadAsset(normalResId, (guid, style, lod, objs) =>
                            {
                                byte[] normalbytes = null;
                                Vector3[] normalvectices = null;
                                List<Vector3> FinalDmapVectices = new List<Vector3>();
                                List<Vector3> FinalDmapNormals = new List<Vector3>();
                                if (objs != null)
                                {
                                    normalbytes = (byte[])objs[0];
                                    if (normalbytes != null)
                                    {
                                        normalvectices = RetargetAvatar.BytesToVector3List(normalbytes);
                                        // Mirrors the vertex path with null vertices, so only the
                                        // normal list comes back.
                                        GetDmapDeltaVertices(Bodyparttype, dmapName,null,normalvectices, out FinalDmapVectices,out FinalDmapNormals);                                        
                                    }
                                }
                                else
                                {
                                    Debug.Log("dmap bytes 数据为空： " + normalName);
                                }
                                // An empty normal list resolves null, which leaves info.normals
                                // unset and not an empty array.
                                if (FinalDmapNormals.Count == 0)
                                    p.Resolve(null);
                                else
                                    p.Resolve(FinalDmapNormals.ToArray());
                            }, HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
                        });
                        fromNormalPromise.Start(null);
                        btslist.Add(fromNormalPromise);
                    }

                    // Promise.all hands back results in btslist order. With two results, index 0
                    // is the vertex array and index 1 the normal array.
                    Promise<DmapVerticesInfo> finalp = Promise.all<DmapVerticesInfo>(btslist.ToArray(), (p, d) =>
                    {
                        if (d != null)
                        {
                            object[] vectices = d as object[];
                            if (vectices.Length == 2)
                            {
                                Vector3[] fromdmap = vectices[0] as Vector3[];
                                Vector3[] fromnormal = vectices[1] as Vector3[];
                                info.vertices = fromdmap;
                                info.normals = fromnormal;

                            }
                            else
                            {
                                // A single result is stored as the vertex array.
                                Vector3[] fromdmap = vectices[0] as Vector3[];
                                info.vertices = fromdmap;

                            }
                        }
                        p.Resolve(info);
                        // The callback receives info whenever this stage runs, even if both arrays
                        // are null.
                        callback(info);
                    });
                }
            });
        }

        /// <summary>
        /// Timings go to two records: the download step to loadRoleTime.DownloadTime, and the
        /// read-and-apply step to loadDmapTime. The local Stopwatch sw is reused for both and reset
        /// between them.
        /// </summary>
        public void LoadInfo()
        {
            LoadDmapTime loadDmapTime = new LoadDmapTime();
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            // This result object is filled by the later callbacks and is the value finally given
            // to Finish.
            DMapLoadResult dmapresult = new DMapLoadResult(InputData.DmapId, InputData.value, "");
            
            // Looks up the dmap definition by the owner's style and physique. Its name labels the
            // timing records and its DmapBoneEditName selects the bone table.
            DmapInfo Dmapinfo = InputData.GetDmapInfoByID(Owner.CharacterStyle, Owner.RolePhysique.ToString());

            DMapTexInfo? texinfo = InputData.GetDmapTexInfoByID(Dmapinfo);
            /*备案日志时的任务名*/
            loadDmapTime.taskname = "load_" + Dmapinfo.name;
            // Without texture info nothing is downloaded, and the load finishes at once with an
            // empty result.
            if (!texinfo.HasValue)
            {
                Finish(new DMapLoadResult());
                return;
            }

            int index = texinfo.Value.index;
            int normalIndex = texinfo.Value.normalIndex;
            // The same list is downloaded in the first promise. The bone table and any other files
            // are then picked from the result by Id.
            List<ResId> Resguids = InputData.CollectResources(Owner.CharacterStyle, Owner.CharacterSerializedata);

            /*下载dmap资源*/
            Promise<object> downloadPromise = new Promise<object>((p, data) =>
            {
                // An empty resource list resolves null. The next stage then adds no bone
                // adjustments, and the chain still moves on to the per-part stage.
                if (Resguids == null || Resguids.Count == 0)
                {
                    Debug.LogWarningFormat("dmap 骨骼调节表为空！！！！ 请检查！");
                    p.Resolve(null);
                    return;
                }

                /*备案日志——当前角色time*/
                LoadRoleTime loadRoleTime = HDAvartarModule.HDModuleHandle.ModuleTime.GetCurRole(Owner.CharacterSerializedata.Roleguid);
                CommonTime downloadTime = new CommonTime();
                /*备案日志的任务名*/
                downloadTime.taskname = "download_" + Dmapinfo.name;
                // The shared stopwatch is stopped only to read a steady elapsed value and is
                // started again at once. beginTime is therefore an offset on that shared clock.
                StopWatchTimer.swTimer.startSW.Stop();
                downloadTime.beginTime = StopWatchTimer.swTimer.startSW.ElapsedMilliseconds;
                StopWatchTimer.swTimer.startSW.Start();

                sw.Start();
                HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuidList(Resguids, Owner.CharacterStyle, Owner.CharacterLodLevel, result =>
                {
                    // Failure is judged from the first entry only: an empty list, or a non-empty
                    // Error on entry 0, resolves null.
                    if (result.downLoadList == null || result.downLoadList.Count == 0 || (result.downLoadList[0].Error != null && result.downLoadList[0].Error.Length > 0))
                    {
                        p.Resolve(null);
                    }
                    else
                    {
                        // sw is stopped and reset here so it can time the read stage, which starts
                        // it again.
                        sw.Stop();
                        downloadTime.loadTime = sw.ElapsedMilliseconds;
                        sw.Reset();
                        // endTime is derived rather than read. For example, beginTime 1200 ms plus
                        // loadTime 300 ms gives 1500 ms.
                        downloadTime.endTime = downloadTime.beginTime + downloadTime.loadTime;
                        // The size recorded for both timing records is the file length of the
                        // first downloaded entry.
                        if (!string.IsNullOrEmpty(result.downLoadList[0].LocalPath))
                        {
                            FileInfo file = new FileInfo(result.downLoadList[0].LocalPath);
                            downloadTime.size = file.Length;
                            loadDmapTime.size = file.Length;
                        }
                        loadRoleTime.DownloadTime.Add(downloadTime);

                        p.Resolve(result);
                    }
                });
            });
            /*下载完成之后读取文件并加载资源*/
            downloadPromise.Start(null);
            // Every branch here resolves with null. The final stage reads dmapresult directly, not
            // the value this promise resolves with.
            downloadPromise.then((thenp, data) =>
            {
                
                StopWatchTimer.swTimer.startSW.Stop();
                loadDmapTime.beginTime = StopWatchTimer.swTimer.startSW.ElapsedMilliseconds;
                StopWatchTimer.swTimer.startSW.Start();

                sw.Start();
                // A failed or empty download skips bone adjustments but still reaches the per-part
                // stage.
                if (data == null)
                {
                    thenp.Resolve(null);
                }
                else
                {
                    RequestCharacterInfo result = (RequestCharacterInfo)data;
                    if (result.downLoadList == null || result.downLoadList.Count == 0)
                    {
                        thenp.Resolve(null);
                    }
                    else
                    {
                        // Finds the bone table in the downloaded list by Id. If it is not there,
                        // no bone adjustments are added.
                        int configIndex = result.downLoadList.FindIndex(lid => lid.Id == Dmapinfo.DmapBoneEditName);

                        if (configIndex == -1)
                        {
                            thenp.Resolve(null);
                            return;
                        }

                        // Builds an XmlFile id from the downloaded entry so LoadDmapBoneInfo can
                        // resolve its local path.
                        ResId resId = new ResId(result.downLoadList[configIndex].ResourceId, result.downLoadList[configIndex].Id, RESTYPE.XmlFile.ToString());
                        List<RangeValue> rangeboneinfo = LoadDmapBoneInfo(resId);
                        Debug.LogFormat("dmap ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ boneconfig {0} ", resId.LocalResName);
                        if (rangeboneinfo != null && resId.LocalResName.Contains("33"))
                        {
                            Debug.LogFormat("dmap boneconfig {0} ", resId.LocalResName);
                            for (int i = 0; i < rangeboneinfo.Count; i++)
                            {
                                var rb = rangeboneinfo[i];
                                rb.maxValue = Vector3.zero;
                                rb.minValue = Vector3.zero;
                            }
                        }

                        /*该骨骼修改表为空*/
                        if (rangeboneinfo == null || rangeboneinfo.Count == 0)
                        {
                            thenp.Resolve(null);
                        }
                        else
                        {
                            // One ModifierDataAdjustBone is built per filtered range, and
                            // AdjustBonesInDmap is replaced with a new list first.
                            List<IPromise> vecplist = new List<IPromise>();
                            dmapresult.AdjustBonesInDmap = new List<ModifierDataAdjustBone>();
                            foreach (var rangeValue in rangeboneinfo)
                            {
                                ModifierDataAdjustBone boneinfo = new ModifierDataAdjustBone();

                                boneinfo.BoneName = rangeValue.boneName;

                                Vector3 modifyParam = new Vector3();
                                // isfatty equal to 1 interpolates toward maxValue, and any other
                                // value toward minValue. Vector3.Lerp clamps t to [0,1]. Example:
                                // value 0.5 with maxValue (0,0.2,0) gives modifyParam (0,0.1,0).
                                if (InputData.isfatty == 1)
                                {
                                    modifyParam = Vector3.Lerp(Vector3.zero, rangeValue.maxValue, InputData.value);
                                }
                                else
                                {
                                    modifyParam = Vector3.Lerp(Vector3.zero, rangeValue.minValue, InputData.value);
                                }
                                boneinfo.modifyParam = modifyParam;
                                // Both bounds and the adjust type are copied along with
                                // modifyParam, so the receiving side can recompute the offset for
                                // another value.
                                boneinfo.isChangeBindPos = true;
                                boneinfo.maxValue = rangeValue.maxValue;
                                boneinfo.minValue = rangeValue.minValue;
                                boneinfo.modifyType = (int)rangeValue.type;
                                dmapresult.AdjustBonesInDmap.Add(boneinfo);
                            }
                            thenp.Resolve(null);
                        }
                    }
                }
            })
             .then((finalp, data) =>
             {
                 // mblist holds one promise per part that needs a download. Parts served from
                 // bytes they already hold are added to the result synchronously.
                 List<IPromise> mblist = new List<IPromise>();
                 foreach (var item in Owner.Data.BodyPartDatas.Datas)
                 {
                     // Parts missing from the style config, or not marked to accept dmaps, are
                     // logged and skipped.
                     RolePartDescriptor? bodyparttype = HDAvartarModule.HDModuleHandle.ResMgr.StyleConfig.QueryPartDescriptor(item.Value.part.PartName);

                     if (!bodyparttype.HasValue)
                     {
                         Debug.LogFormat("can not find desc in rolestyleconfig part name:" + item.Value.part.PartName);
                         continue;
                     }

                     if (!bodyparttype.Value.isAcceptDMap)
                     {
                         Debug.LogFormat("the part {0} is not acceptdmap check the stylconfig!!", item.Value.part.PartName);
                         continue;
                     }

                     // check set to true means this part's bytes must be fetched through
                     // LoadDmapBytesInfo, not decoded from the part's own DmapFiles.
                     List<IPromise> vecplist = new List<IPromise>();
                     bool check = false;
                     DmapVerticesInfo verticesinfo = new DmapVerticesInfo();
                     verticesinfo.BodyName = item.Value.part.model.name;
                     verticesinfo.BodypartCate = item.Value.part.PartName;

                     // A part with no model name in the serialized role data is skipped, because
                     // both file names are built from that name.
                     string ModelName = Owner.CharacterSerializedata.GetRolePartName(item.Value.part.PartName);

                     if (string.IsNullOrEmpty(ModelName))
                     {
                         Debug.LogWarningFormat("[ModifierInfoDmap] modelName is null! Please Check! {0} ", item.Value.part.PartName);
                         continue;
                     }

                     // File names follow a fixed pattern. Example: model "Body01", DmapId 5,
                     // fattyDmap true and normalIndex 2 give "Body01_5_Positive.bytes" and
                     // "Body01_normal_2.bytes".
                     string fatty = texinfo.Value.fattyDmap ? "_Positive" : "_Negative";

                     string dmapName = ModelName + "_" + InputData.DmapId + fatty + ".bytes";
                     string normalName = ModelName + "_normal_" + texinfo.Value.normalIndex + ".bytes";
                     // A part with no embedded dmap files always falls back to downloading.
                     if (item.Value.part.DmapFiles == null || item.Value.part.DmapFiles.Count == 0)
                     {
                         check = true;
                     }
                     else
                     {
                         // Looks for both file names among the byte files the part already
                         // carries.
                         int dmaplistindex = item.Value.part.DmapFiles.FindIndex(dmap => dmap.DmapFileName == dmapName);
                         int normalindex = item.Value.part.DmapFiles.FindIndex(dmap => dmap.DmapFileName == normalName);

                         if (dmaplistindex == -1 && normalIndex == -1)
                         {
                             check = true;
                         }

                         if (!check)
                         {
                             if (dmaplistindex != -1)
                             {
                                 DmapByteInfo dmapInfo = item.Value.part.DmapFiles[dmaplistindex];
                                 // Decodes the embedded bytes. The normal file is decoded only if
                                 // it was found too; otherwise null normals are passed on.
                                 Vector3[] dmapVectices = RetargetAvatar.BytesToVector3List(dmapInfo.Bytes);
                                 List<Vector3> FinalDmapVectices = new List<Vector3>();
                                 List<Vector3> FinalDmapNormals = new List<Vector3>();
                                 Vector3[] NormalVectices = null;
                                 if (normalindex != -1)
                                 {
                                     NormalVectices = RetargetAvatar.BytesToVector3List(item.Value.part.DmapFiles[normalindex].Bytes);
                                 }

                                 GetDmapDeltaVertices(item.Value.part.PartName, dmapName, dmapVectices, NormalVectices, out FinalDmapVectices, out FinalDmapNormals);
                                 verticesinfo.vertices = FinalDmapVectices.ToArray();
                                 // An empty normal list is stored as null, matching what the
                                 // download path produces.
                                 verticesinfo.normals = FinalDmapNormals.Count == 0 ? null : FinalDmapNormals.ToArray();
                             }
                             else
                                 check = true;
                         }
                     }

                     if (check)
                     {
                         Promise<object> btsPromise = new Promise<object>((p, pdata) =>
                         {
                             // Runs the download path for this part. The result's name fields are
                             // overwritten below because LoadDmapBytesInfo leaves them unset.
                             LoadDmapBytesInfo(item.Value.part.PartName, dmapName, normalName, LoadResult =>
                             {
                                 if (LoadResult != null)
                                 {
                                     verticesinfo = LoadResult.Value;

                                     verticesinfo.BodyName = item.Value.part.model.name;
                                     verticesinfo.BodypartCate = item.Value.part.PartName;

                                     // The finished vertex info is added to DmapInfos and also
                                     // passed to UpdateDmapVerticesInfo, the same as on the
                                     // embedded-bytes path.
                                     dmapresult.DmapInfos.Add(verticesinfo);
                                     dmapresult.UpdateDmapVerticesInfo(verticesinfo);
                                     p.Resolve(null);
                                 }
                                 else
                                 {
                                     // A null result still resolves the promise, so one missing
                                     // file does not stop the whole dmap from finishing.
                                     Debug.LogWarningFormat("no dmap file! {0} {1}",dmapName,normalName);
                                     p.Resolve(null);
                                 }
                             });
                         });
                         btsPromise.Start(null);
                         vecplist.Add(btsPromise);

                         /*需要所有dmap和normal加载完毕后才开始应用*/
                         Promise<object> partpromise = Promise.all<object>(vecplist.ToArray(), (vecthenp, vecdata) =>
                         {
                             vecthenp.Resolve(null);
                         });
                         // Each part contributes one wrapper promise, which settles after that
                         // part's single download promise.
                         mblist.Add(partpromise);
                     }
                     else
                     {
                         // On this path the part's data is already complete, so it is recorded
                         // without any promise.
                         dmapresult.DmapInfos.Add(verticesinfo);
                         dmapresult.UpdateDmapVerticesInfo(verticesinfo);
                     }
                 }
                 /*只有当所有部位加载完毕后则整个dmap才加载完毕*/
                 if (mblist.Count == 0)
                 {
                     // When no part needed a download, the load finishes here, and loadDmapTime is
                     // not added to the role's records.
                     finalp.Resolve(null);
                     dmapresult.Value = InputData.value;                    
                     Finish(dmapresult);
                 }
                 else
                 {
                     // Waits for every part's download to settle. It then records the read-stage
                     // time on the current role and calls Finish with the filled result.
                     Promise<object> lastp = Promise.all<object>(mblist.ToArray(), (p, d) =>
                     {
                         p.Resolve(null);
                         finalp.Resolve(null);
                         dmapresult.Value = InputData.value;
                       
                         sw.Stop();
                         loadDmapTime.loadTime = sw.ElapsedMilliseconds;
                         sw.Reset();

                         loadDmapTime.endTime = loadDmapTime.beginTime + loadDmapTime.loadTime;
                         LoadRoleTime loadRoleTime = HDAvartarModule.HDModuleHandle.ModuleTime.GetCurRole(Owner.CharacterSerializedata.Roleguid);
                         loadRoleTime.LoadDmaps.Add(loadDmapTime);

                         Finish(dmapresult);
                     });
                 }
              
             });
          
        }

        /// <summary>
        /// Returns the role parts that have no stored dmap vertex data. A part matches when its
        /// RolepartPath file name, without extension, equals a stored BodyName. Example:
        /// "Body01.prefab" matches BodyName "Body01". If nothing is stored under InputData.Name,
        /// every part is returned.
        /// </summary>
        protected RolePartInfo[] GetRolePartToUpate(CharacterBase C)
        {
            List<RolePartInfo> retdmapinfo = new List<RolePartInfo>();
            List<RolePartInfo> allInfo = C.CharacterSerializedata.RoleParts;
            var dmapInfo = Owner.Data.DMapDatas.GetData(InputData.Name);
            if (!dmapInfo.HasValue || dmapInfo.Value.DmapInfos == null)
            {
                return allInfo.ToArray();
            }
            List<DmapVerticesInfo> dmapinfos = new List<DmapVerticesInfo>(dmapInfo.Value.DmapInfos);

            retdmapinfo = allInfo.FindAll(part =>
            {
                return !dmapinfos.Exists(d =>
                {
                    // Only the file name is compared, so parts with the same file name in
                    // different folders count as the same part.
                    string dmapname = Path.GetFileNameWithoutExtension(part.RolepartPath);
                    return d.BodyName == dmapname;
                });
            });
            return retdmapinfo.ToArray();
        }

        /// <summary>
        /// Builds the full offset arrays for a part. Without combinable subparts the outputs are
        /// plain copies of the inputs, and null inputs add nothing. Otherwise each subpart's deltas
        /// come first, in SubPartsForCombine order, followed by the source data.
        /// </summary>
        protected void GetDmapDeltaVertices(string BodyPartType, string dmapname, Vector3[] DmapVectices, Vector3[] DmapNormals, out List<Vector3> FinalDmapVectices, out List<Vector3> FinalDmapNormals)
        {
            FinalDmapVectices = new List<Vector3>();
            FinalDmapNormals = new List<Vector3>();

            //找不到组合类部位   直接返回源dmap数据
            List<LoadSubpartResult?> allsubpartinfos = GetSubpartInfo(BodyPartType);
            if (allsubpartinfos == null || allsubpartinfos.Count == 0)
            {
                if(DmapVectices != null) FinalDmapVectices.AddRange(DmapVectices);
                if(DmapNormals != null)FinalDmapNormals.AddRange(DmapNormals);
            }
            else
            {
                foreach (var subpart in allsubpartinfos)
                {
                    // Subpart slots without a value are logged and skipped.
                    if (!subpart.HasValue || !subpart.HasValue)
                    {
                        Debug.Log("subpart in subparinfos is empty!!:");
                        continue;
                    }
                    // Finds the delta set for this dmap by matching ByteName against the file name
                    // passed in.
                    int index = subpart.Value.bsinfos.FindIndex(si => si.ByteName == dmapname);
                    if (index == -1)
                    {
                        Debug.Log("cannnot find dmap info in subpartinfo! BodyPartType:" + BodyPartType + "dmapid: " + dmapname + " subpartname: " + subpart.Value.PartName);
                        if (subpart.Value.SubpartModel != null)
                        {
                            SkinnedMeshRenderer skinrender = subpart.Value.SubpartModel.GetComponentInChildren<SkinnedMeshRenderer>();
                            if (skinrender != null)
                            {
                                // A subpart without a matching delta set is padded with zero
                                // vectors, one per mesh vertex, so the later offsets stay aligned.
                                // Example: subpart A with 100 vertices and no match, subpart B
                                // with 50 deltas, and 200 source vertices give 350 entries, of
                                // which the first 100 are zero. Normals are padded only once the
                                // normal list already has entries.
                                FinalDmapVectices.AddRange(new Vector3[skinrender.sharedMesh.vertexCount]);
                                if (FinalDmapNormals.Count > 0) FinalDmapNormals.AddRange(new Vector3[skinrender.sharedMesh.vertexCount]);
                            }
                            else
                            {
                                Debug.Log("subpart model has no skinrmeshrender！！！");
                            }
                        }
                        // A subpart with no model adds no padding at all.
                        continue;
                    }
                    // A matched subpart adds its delta vertices and delta normals.
                    FinalDmapVectices.AddRange(subpart.Value.bsinfos[index].DeltaVertices);
                    FinalDmapNormals.AddRange(subpart.Value.bsinfos[index].DeltaNormals);
                }
                /*源dmap数据放在最后*/
                if (DmapVectices != null) FinalDmapVectices.AddRange(DmapVectices);
                if (DmapNormals != null)FinalDmapNormals.AddRange(DmapNormals);
            }            
        }

        /// <summary>
        /// 获取角色部位的subpart集合
        /// </summary>
        public List<LoadSubpartResult?> GetSubpartInfo(string bodyparttype)
        {
            // Returns null in three cases: the part has no style descriptor, the descriptor lists
            // no subparts to combine, or the owner has no subpart data.
            RolePartDescriptor? desc = HDAvartarModule.HDModuleHandle.ResMgr.StyleConfig.QueryPartDescriptor(bodyparttype);
            if (!desc.HasValue ) return null;//找不到对应部位的信息

            if (desc.Value.SubPartsForCombine == null || desc.Value.SubPartsForCombine.Length == 0)
            {
                Debug.Log("the partname: " + desc.Value.PartName + " can not find subparts in styleconfig!!");
                return null;// 找不到对应部位的subparts
            }

            if (Owner.Data.Subparts  == null || Owner.Data.Subparts.Datas == null)
            {
                Debug.Log("cannot find subparts in partname: " + desc.Value.PartName);
                return null;//找不到任何subparts
            }
            List<LoadSubpartResult?> subpartinfo = new List<LoadSubpartResult?>();

            // Works on a copy of the owner's subpart data, so the search does not touch
            // Owner.Data.Subparts.
            List<LoadSubpartResult?> allsubpartinfos = new List<LoadSubpartResult?>(Owner.Data.Subparts.Datas);
           
            foreach(var subpart in desc.Value.SubPartsForCombine)
            {
                // Find returns the first entry with a value whose PartName matches. If several
                // share a name, only the first is used.
                LoadSubpartResult? info = allsubpartinfos.Find(info_ =>
                {
                    return info_.HasValue && info_.Value.PartName == subpart;
                });

                // Names with no loaded subpart are left out. The list can therefore be shorter
                // than SubPartsForCombine, or empty, while its order still follows the descriptor.
                if (info.HasValue || info.HasValue)
                {
                    subpartinfo.Add(info);                    
                }              
            }
            return subpartinfo;

        }
    }
}
