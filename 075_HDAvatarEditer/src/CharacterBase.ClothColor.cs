/*
 * Recolors single mask areas of a character's clothing parts and puts the painted texture into the
 * part's renderer. ChangeClothAreaColor first waits for DownLoadClothChangeColor, which runs one
 * DownLoadColorMaskTexByPartName observable per part and joins them with Observable.WhenAll.
 * ChangeAreaPaint then turns the caller's ID into a material's ColorRangeInfo and a local area ID,
 * merges the new color into the per-material area list stored in CharacterSerializedata.RoleParts,
 * and repaints the whole list with AreaPaint. SetAreaColorTexToMat binds the result to _MainTex,
 * and ResetAreaColor clears the stored colors and binds each material's mainTex again. Successful
 * texture changes are reported through m_DelRoleModify with ROLEMODTYPE.Texture.
 */
using ResTransfer;
using Authority.Utility;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using HDAvartarModule;
using CommonUtility;
using System.Xml.Serialization;
using MultiLoader;
using UniRx;
using UnityEngine.UI;
using HDAvatarUtility;
using DevelopMentMode;

namespace HDAvatarEditer
{
    public partial class CharacterBase : MonoBehaviour
    {
        /// <summary>
        /// 取得合并部件中某个子部件对应的材质
        /// </summary>
        Material[] GetCombineSubPartMaterials(string partname)
        {
            // Finds the materials of a sub-part that has been merged into a combined part. The
            // style config's descriptors are searched for the first one that lists partname among
            // its sub-parts, and that descriptor's PartName is used to find the model in
            // AvatarRole.
            RoleStyleConfig styleConfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(CharacterStyle);
            if (styleConfig == null)
            {
                Debug.LogWarning("没有找到对应风格的风格配置表！！：" + CharacterStyle);
                return null;
            }
            // FirstOrDefault takes the first descriptor that claims partname, so if several
            // descriptors list the same sub-part, only the first one is used.
            RolePartDescriptor descriptor = styleConfig.AllPartDescriptor.FirstOrDefault(s => s.IsExitSubpartInfo(partname));
            GameObject model = AvatarRole.GetSkinModelByType(descriptor.PartName, 0);
            if (model == null)
            {
                Debug.LogWarningFormat("没有找到对应的parname: {0} 的部件", descriptor.PartName);
                return null;
            }
            SkinnedMeshRenderer skin = model.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skin == null)
            {
                Debug.LogWarningFormat("没有找到对应的SkinnedMeshRender: {0} 的部件", descriptor.PartName);
                return null;
            }
            Material[] mats = skin.sharedMaterials;
            if (mats == null || mats.Length == 0)
            {
                Debug.LogWarningFormat("没有找到对应的sharedMaterials: {0} 的部件", descriptor.PartName);
                return null;
            }
            string subpartName = descriptor.SubPartsForCombine.FirstOrDefault(s => s == partname);
            // Materials are matched by a case-insensitive substring of their name. For example,
            // the sub-part "coat" matches both "Coat_A" and "overcoat_01".
            List<Material> subMats = mats.ToList().FindAll(m => m.name.ToLower().Contains(subpartName.ToLower()));
            // List.FindAll returns an empty list rather than null, so when no material name
            // matches, the result is an empty array.
            if (subMats != null)
                return subMats.ToArray();
            return null;
        }

        #region 设置个体服装饰品等颜色

        /// <summary>
        /// 换色
        /// </summary>
        /// <param name="PartName"></param>
        /// <param name="ID"></param>
        /// <param name="areaColor"></param>
        /// <param name="callback"></param>
        public void ChangeClothAreaColor(string PartName, int ID, Color areaColor, Action<string> callback)
        {
            // A MatIndex of -1 makes ChangeAreaPaint treat ID as a global area number spanning all
            // materials and convert it through GetAreaColorID.
            ChangeClothAreaColor(PartName, ID, areaColor, callback, -1);
        }

        /// <summary>
        /// When MatIndex is given, ID is read as the area ID local to that material's mask, not as
        /// a global number.
        /// </summary>
        public void ChangeClothAreaColor(string PartName, int ID, Color areaColor, Action<string> callback, int MatIndex)
        {
            //先下载遮罩图
            List<string> partnames = new List<string>
            {
                PartName
            };
            // The callback runs once after every mask download for the part has finished. errs
            // holds the joined error strings, and any non-empty value stops the recolor before any
            // stored data or texture changes.
            DownLoadClothChangeColor(partnames, (errs) =>
            {
                if (!errs.IsNullOrEmpty())
                {
                    if (callback != null)
                        callback(string.Format(" {0} errs : {1} ", PartName, errs));
                    return;
                }

                // Painting runs only after the download step reports no errors.
                ChangeAreaPaint(PartName, ID, areaColor, callback, MatIndex);
            });
        }

        void ChangeAreaPaint(String PartName, int ID, Color areaColor, Action<string> callback, int MatIndex = -1)
        {
            // The loaded body-part data holds one ColorRangeInfo per recolorable material, with
            // its main texture, mask texture and mask area list.
            LoadBodyPartResult? part = Data.BodyPartDatas.GetData(PartName);
            if (part == null || !part.HasValue)
            {
                Debug.LogWarningFormat("the BodyPartData is null!!! {0} ", PartName);
                callback?.Invoke(string.Format("the BodyPartData is null!!! {0} ", PartName));
                return;
            }

            //通过ID取得部位材质索引和区域ID
            int finalID = -1;
            ColorRangeInfo curColorInfo = null;
            if (MatIndex == -1)
            {
                // Converts the global ID into the owning ColorRangeInfo and the local ID. When the
                // ID cannot be resolved, curColorInfo stays null and the check below stops the
                // call.
                finalID = GetAreaColorID(PartName, ID, out curColorInfo);
            }
            else
            {
                // Takes the first ColorRangeInfo whose MatIndex matches. ID is used unchanged as
                // the local area ID.
                curColorInfo = part.Value.colorInfos.Where(s => s.MatIndex == MatIndex).ToList().Select(s => s).FirstOrDefault();
                finalID = ID;
            }
            if (curColorInfo == null)
            {
                Debug.LogWarningFormat("the CurColorInfo is null!!! {0}", PartName);
                callback?.Invoke(string.Format("the CurColorInfo is null!!! {0}", PartName));
                return;
            }
            // The local ID must appear in that material's mask list, otherwise the call stops
            // before anything is stored or painted.
            int Maskindex = curColorInfo.maskInfo.MaskInfolist.FindIndex(p => p.ID == finalID);
            if (Maskindex == -1)
            {
                Debug.LogWarningFormat("传入的区域ID不存在！！ 请检查 ！PartName {0} ID ：{1} ", PartName, ID);
                callback?.Invoke(string.Format("传入的区域ID不存在！！ 请检查 ！PartName {0} ID ：{1} ", PartName, ID));
                return;
            }
            //根据中间颜色遮罩层数计算最后颜色的结果
            //先取得当前已经ID列表
            int index = CharacterSerializedata.RoleParts.FindIndex(p => p.type.Equals(PartName, StringComparison.OrdinalIgnoreCase));
            if (index == -1)
            {
                Debug.LogWarningFormat("传入的部件不存在！！ 请检查 ！PartName {0} ID ：{1} ", PartName, ID);
                callback?.Invoke(string.Format("传入的部件不存在！！ 请检查 ！PartName {0} ID ：{1} ", PartName, ID));
                return;
            }
            var curPart = CharacterSerializedata.RoleParts[index];
            // Existing area colors for this material are copied into a fresh list first, so the
            // merge below builds a new list that is then stored with SetRoleMatColorInfos.
            List<AreaIDColorInfo> oldInfos = curPart.GetRoleAreaInfo(curColorInfo.MatIndex);
            List<AreaIDColorInfo> allInfos = new List<AreaIDColorInfo>(); //合并后的值
            if (oldInfos != null)
                CombineList(ref allInfos, oldInfos);
            //遮罩层必须是顺序的
            //拿到遮罩底色
            Color maskcolor = curColorInfo.maskInfo.MaskInfolist.Where(p => p.ID == finalID).ToList().Select(s => s.mShieldColor).FirstOrDefault();
            AreaIDColorInfo curColorInfos = new AreaIDColorInfo(finalID, areaColor, maskcolor);
            List<AreaIDColorInfo> curInfos = new List<AreaIDColorInfo>();
            curInfos.Add(curColorInfos);
            // The merge replaces an earlier entry with the same area ID. For example, stored IDs
            // {0, 2} plus a new color for ID 2 become {0, new 2}, with the new entry appended
            // last.
            CombineList(ref allInfos, curInfos);
            curPart.SetRoleMatColorInfos(curColorInfo.MatIndex, allInfos);
            // RolePartInfo is a value type (it is used as RolePartInfo? below), so curPart is a
            // copy and has to be written back into the list for the change to stick.
            CharacterSerializedata.RoleParts[index] = curPart;
            AreaPaint paint = new AreaPaint(curColorInfo.maskInfo.MaskAreaCount, true);
            // Every stored area color for this material is painted onto the untouched mainTex each
            // time, so earlier recolors survive a new one. If painting yields nothing, the plain
            // mainTex is bound instead.
            Texture finaltex = paint.PaintArea(curColorInfo.mainTex, curColorInfo.colorMask, allInfos);
            if (finaltex == null)
                finaltex = curColorInfo.mainTex;
            // 设置材质
            string changedModelName = SetAreaColorTexToMat(PartName, curColorInfo.MatIndex, finaltex, callback);
            if (!string.IsNullOrEmpty(changedModelName))
            {
                if (m_DelRoleModify != null)
                    m_DelRoleModify(this, ROLEMODTYPE.Texture, new List<string>() { changedModelName });
            }
        }

        /// <summary>
        /// Every failure path logs, passes the message to callback if there is one, and returns
        /// null. Success calls callback(null) and returns the part model's name, which callers use
        /// for change notifications.
        /// </summary>
        String SetAreaColorTexToMat(String PartName, int MatIndex, Texture finaltex, Action<string> callback)
        {
            if (finaltex == null)
            {
                Debug.LogWarningFormat("[SetAreaColorTexToMat] finaltex ! return ! PartName {0}", PartName);
                if (callback == null)
                    return null;
                callback(string.Format("[SetAreaColorTexToMat] finaltex ! return ! PartName {0}", PartName));
                return null;
            }
            // The part model is found by a case-insensitive PartName match in
            // AvatarRole.ModelsInBody.
            RolePartObj? partModel = AvatarRole.ModelsInBody.Find(p => p.PartName.Equals(PartName, StringComparison.OrdinalIgnoreCase));
            if (partModel == null || !partModel.HasValue || partModel.Value.model == null)
            {
                Debug.LogWarningFormat("the partmodel is null!!!");
                if (callback == null)
                    return null;
                callback(string.Format("the partmodel is null!!!"));
                return null;
            }
            SkinnedMeshRenderer skin = partModel.Value.model.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skin == null)
            {
                Debug.LogWarningFormat("[SetAreaColorTexToMat] skin is null ! return ! PartName {0}", PartName);
                if (callback == null)
                    return null;
                callback(string.Format("[SetAreaColorTexToMat] skin is null ! return ! PartName {0}", PartName));
                return null;
            }
            Material[] mats = skin.sharedMaterials;
            if (mats == null || mats.Length == 0)
            {
                Debug.LogWarningFormat("[SetAreaColorTexToMat] sharedMaterials is null ! return ! PartName {0}", PartName);
                if (callback == null)
                    return null;
                callback(string.Format("[SetAreaColorTexToMat] sharedMaterials is null ! return ! PartName {0}", PartName));
                return null;
            }

            // Renderer.sharedMaterials gives back a copy of the array, so a new array is built and
            // assigned at the end. Every slot except MatIndex is copied over unchanged.
            Material[] newMats = new Material[mats.Length];

            for (int index = 0; index < mats.Length; index++)
            {
                if (index != MatIndex)
                    newMats[index] = mats[index];
            }

            //拿到色块原来的材质
            var curMat = mats[MatIndex];
            curMat.name = mats[MatIndex].name;
            String maintexname = "_MainTex";
            // The texture is swapped only when the material has a _MainTex property with a texture
            // already bound. Otherwise the material is put back as it was.
            if (curMat.HasProperty(maintexname) && curMat.GetTexture(maintexname) != null)
            {
                var oldtex = curMat.GetTexture(maintexname);
                // The new texture takes the old texture's name, so the bound texture keeps the
                // same name after each repaint.
                finaltex.name = oldtex.name;
                curMat.SetTexture(maintexname, finaltex);
                // Only RenderTexture instances are destroyed. Imported textures such as a
                // ColorRangeInfo's mainTex are kept, because ResetAreaColor binds those again.
                if (oldtex.GetType() == typeof(RenderTexture))
                    GameObject.Destroy(oldtex);
            }
            newMats[MatIndex] = curMat; //新的材质
            // Assigning the array back is what makes the renderer use the changed slot.
            skin.sharedMaterials = newMats.ToArray();
            if (callback != null)
                callback(null);
            return partModel.Value.model.name;
        }
        #endregion

        #region 重置某个部位的颜色数据
        /// <summary>
        /// Removes all stored area colors of a part and binds each recolorable material's original
        /// mainTex. Listeners are told about the models that changed.
        /// </summary>
        public void ResetAreaColor(string PartName, Action<string> callback)
        {
            Debug.LogWarningFormat("ResetAreaColor!!! {0} ", PartName);
            //取得换色区域总数
            LoadBodyPartResult? part = Data.BodyPartDatas.GetData(PartName);
            if (part == null || !part.HasValue)
            {
                Debug.LogWarningFormat("the BodyPartData is null!!! {0} ", PartName);
                callback(string.Format("the BodyPartData is null!!! {0} ", PartName));
                return;
            }
            // colorInfos gives the set of materials that need their original texture restored.
            List<ColorRangeInfo> colorInfos = part.Value.colorInfos;
            if (colorInfos == null)
            {
                Debug.LogWarningFormat("the ColorRangeInfo is null!!!{0} ", PartName);
                callback(string.Format("the ColorRangeInfo is null!!!{0} ", PartName));
                return;
            }
            //先取得当前已经ID列表
            int index = CharacterSerializedata.RoleParts.FindIndex(p => p.type.Equals(PartName, StringComparison.OrdinalIgnoreCase));
            if (index == -1)
            {
                Debug.LogWarningFormat("传入的部件不存在！！ 请检查 ！PartName {0}", PartName);
                callback(string.Format("传入的部件不存在！！ 请检查 ！PartName {0} ", PartName));
                return;
            }
            //清理换色数据
            var curPart = CharacterSerializedata.RoleParts[index];
            // ClearColorData runs on a value copy, and the next line writes it back into
            // RoleParts.
            curPart.ClearColorData();
            CharacterSerializedata.RoleParts[index] = curPart;
            //重置材质
            List<string> changedModelNames = new List<string>();
            for (int i = 0; i < colorInfos.Count; i++)
            {
                Texture finaltex = null;
                ColorRangeInfo colorMaskInfo = colorInfos[i];
                if (colorMaskInfo == null)
                {
                    Debug.LogWarningFormat("the CurColorInfo is null!!! {0}", PartName);
                    continue;
                }
                finaltex = colorMaskInfo.mainTex;
                // 设置材质
                string changedModelName = SetAreaColorTexToMat(PartName, colorMaskInfo.MatIndex, finaltex, (err) =>
                {
                    if (!err.IsNullOrEmpty()) Debug.LogWarningFormat("设置换色贴图 {0} 失败 MatIndex {1} ", PartName, colorMaskInfo.MatIndex);
                });
                if (!string.IsNullOrEmpty(changedModelName))
                    changedModelNames.AddIfNotExsit(changedModelName);
            }
            if (changedModelNames.Count != 0)
                m_DelRoleModify?.Invoke(this, ROLEMODTYPE.Texture, changedModelNames);
            if (callback == null)
                return;
            // callback(null) reports success even when some materials failed to restore, because
            // those failures were only logged.
            callback(null);
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// 根据当前ID换算出遮罩图层的相对ID
        /// </summary>
        int GetAreaColorID(string PartName, int ID, out ColorRangeInfo curColorInfo)
        {
            // Global area IDs run on through colorInfos in list order, each material adding its
            // MaskAreaCount. With counts 3, 4 and 2, IDs 0–2 belong to material 0, IDs 3–6 to
            // material 1 (local 0–3) and IDs 7–8 to material 2.
            curColorInfo = null;
            int newid = -1;
            LoadBodyPartResult? part2 = Data.BodyPartDatas.GetData(PartName);
            if (part2 == null || !part2.HasValue)
            {
                Debug.LogWarningFormat("the BodyPartData is null!!! {0} ID {1} retun id = 0", PartName, ID);
                // Without part data, the ID comes back unchanged with curColorInfo still null, so
                // ChangeAreaPaint stops at its null check.
                return ID;
            }

            List<ColorRangeInfo> colorInfos = part2.Value.colorInfos;
            if (colorInfos == null || colorInfos.Count == 0)
            {
                Debug.LogWarningFormat("the ColorRangeInfo is null!!!{0} ID {1} retun id = 0", PartName, ID);
                return ID;
            }
            // Fast path: an ID inside the first material's area count is already local. For
            // example, ID 1 with a first count of 3 returns 1 for colorInfos[0].
            if (ID <= colorInfos[0].maskInfo.MaskAreaCount - 1)
            {
                curColorInfo = colorInfos[0];
                return ID;
            }
            //计算每一层的ID
            int Tempid = 0;
            int _index = 0;
            int _curMaskInfoNums = 0;
            for (int i = 0; i < colorInfos.Count; i++)
            {
                ColorRangeInfo colorInfo = colorInfos[i];
                // Materials with a null mask list add nothing to the running total, so they take
                // no part in the numbering.
                if (colorInfo.maskInfo.MaskInfolist != null)
                {
                    Tempid += colorInfo.maskInfo.MaskAreaCount;
                    // Each layer whose cumulative end lies at or below ID moves _index past it and
                    // adds its count. Tracing ID 5 with counts 3, 4 and 2: after layer 0 the total
                    // is 3 and 5 > 2, so _index becomes 1 and the sum 3; after layer 1 the total
                    // is 7 and 5 > 6 is false, so the loop stops advancing.
                    if (ID > Tempid - 1)
                    {
                        _index = i + 1;
                        _curMaskInfoNums += colorInfo.maskInfo.MaskAreaCount;
                    }
                }
            }
            if (_index <= colorInfos.Count - 1)
            {
                curColorInfo = colorInfos[_index];
                // _curMaskInfoNums never exceeds ID here, so Abs leaves the value as it is. In the
                // trace above, 5 − 3 gives local ID 2 in colorInfos[1].
                newid = Mathf.Abs(ID - _curMaskInfoNums);
            }
            else
                Debug.LogWarningFormat("传入的区域id不存在！请检查！{0} ".ToRed(), ID);
            // Returns -1 when ID lies past the last layer. With counts 3, 4 and 2, ID 9 moves
            // _index to 3, which is out of range.
            return newid;
        }

        /// <summary>
        /// 合并List ( 服务 个体换色 )
        /// </summary>
        void CombineList(ref List<AreaIDColorInfo> sList, List<AreaIDColorInfo> dList)
        {
            // Entries from dList replace any entries in sList with the same ID and are appended at
            // the end. Entries already in sList keep their order.
            if (sList.Count == 0)
            {
                sList.AddRange(dList);
                return;
            }
            sList.RemoveAll(s => dList.Exists(d => d.ID == s.ID));
            sList.AddRange(dList);
        }
        #endregion

        #region 获取当前角色的个体颜色信息
        public RoleMatColorInfo? GetMatAreaColorInfo(string style, string PartName, int matIndex)
        {
            var colorInfos = CharacterSerializedata.GetRoleMatColorInfos(style, PartName);
            // Returns the first stored entry for matIndex. The result is null when the serialized
            // data has no color info for this style and part.
            return colorInfos?.Where(w => w.MatIndex == matIndex).ToList().Select(s => s).FirstOrDefault();
        }

        public Dictionary<int, List<AreaIDColorInfo>> GetRolePartColorInfos(string PartName)
        {
            // Returns the part's stored color dictionary, or null when the part type (matched
            // case-insensitively) is not in the serialized role parts.
            int index = CharacterSerializedata.RoleParts.FindIndex(p => p.type.Equals(PartName, StringComparison.OrdinalIgnoreCase));
            if (index == -1)
            {
                Debug.LogWarningFormat("传入的部件不存在！！ 请检查 ！PartName {0} ", PartName);
                return null;
            }
            RolePartInfo? PInfo = CharacterSerializedata.RoleParts[index];
            return PInfo?.ModifyColorDatas;
        }

        /// <summary>
        /// 根据化妆品的大类别取得对应小类别的遮罩材质id列表
        /// 要传大类别 单件不走这里
        /// </summary>
        /// <param name="PartNames"></param>
        /// <param name="callback"></param>
        public void GetColorIDInfosByPartNames(List<string> PartNames, Action<List<PartColorMaskInfo>> callback)
        {
            List<PartColorMaskInfo> maskinfos = new List<PartColorMaskInfo>();
            // Downloads the masks for all given part types and passes the resulting ID lists
            // straight to callback. A null result is logged and forwarded as null.
            GetClothChangeColor(PartNames, (maskids) =>
            {
                if (maskids == null)
                {
                    Debug.LogWarningFormat("下载服装遮罩图失败！");
                    if (callback == null)
                        return;
                    callback(null);
                }
                else
                {
                    if (callback == null)
                        return;
                    callback(maskids);
                }
            });
        }

        /// <summary>
        /// 下载换色遮罩图
        /// </summary>
        void DownLoadClothChangeColor(List<string> PartNames, Action<string> finished)
        {
            // Builds one download observable per part name. WhenAll waits for all of them before
            // finished runs.
            List<UniRx.IObservable<string>> tasks = new List<UniRx.IObservable<string>>();
            PartNames.ForEach(pname => tasks.Add(DownLoadColorMaskTexByPartName(pname)));
            Observable.WhenAll(tasks).Subscribe(a =>
            {
                string downloaderrs = null;
                if (a != null && a.Length > 0)
                {
                    for (int i = 0; i < a.Length; i++)
                        downloaderrs += a[i];
                }
                finished(downloaderrs);
            });
        }

        /// <summary>
        /// Runs the same mask downloads as DownLoadClothChangeColor, then builds the global mask ID
        /// lists without checking download errors.
        /// </summary>
        public void GetClothChangeColor(List<string> PartNames, Action<List<PartColorMaskInfo>> finished)
        {
            List<UniRx.IObservable<string>> tasks = new List<UniRx.IObservable<string>>();
            PartNames.ForEach(pname => tasks.Add(DownLoadColorMaskTexByPartName(pname)));
            Observable.WhenAll(tasks).Subscribe(a =>
            {
                var maskids = GetColorIDInfos(PartNames);
                finished(maskids);
            });
        }
        /// <summary>
        /// 得到部件的颜色遮罩图id列表
        /// </summary>
        List<PartColorMaskInfo> GetColorIDInfos(List<string> PartNames)
        {
            // Mask IDs are turned into one global numbering per part. For example, mask IDs {0, 1,
            // 2} on the first material and {0, 1} on the next become 0, 1, 2, 3, 4.
            List<PartColorMaskInfo> maskInfos = new List<PartColorMaskInfo>();
            foreach (String pname in PartNames)
            {
                LoadBodyPartResult? part = Data.BodyPartDatas.GetData(pname);
                // Parts without loaded data or color infos are left out, so the result can have
                // fewer entries than PartNames.
                if (part == null || !part.HasValue)
                    continue;
                if (part.Value.colorInfos == null)
                    continue;
                PartColorMaskInfo mapInfo = new PartColorMaskInfo();
                mapInfo.PartName = pname;
                List<int> MaskInfos = new List<int>();
                int tempid = 0;
                for (int i = 0; i < part.Value.colorInfos.Count; i++)
                {
                    ColorRangeInfo colorInfo = part.Value.colorInfos[i];
                    if (colorInfo == null)
                        continue;
                    if (colorInfo.maskInfo.MaskInfolist == null || colorInfo.maskInfo.MaskInfolist.Count == 0)
                        continue;
                    List<int> maskids = colorInfo.maskInfo.MaskInfolist?.Select(s => s.ID).ToList();
                    if (maskids == null || maskids.Count == 0)
                        continue;
                    for (int mi = 0; mi < maskids.Count; mi++)
                    {
                        int finalmaskid = maskids[mi] + tempid;
                        MaskInfos.Add(finalmaskid);
                    }
                    // The offset grows by the number of mask entries. A material with an empty or
                    // null mask list was skipped above and does not shift the later IDs.
                    tempid += maskids.Count;
                }
                mapInfo.maskIds = MaskInfos;
                maskInfos.Add(mapInfo);
            }
            return maskInfos;
        }

        /// <summary>
        /// 下载部件的遮罩贴图并进一步解析相关遮罩图的内容
        /// </summary>
        UniRx.IObservable<string> DownLoadColorMaskTexByPartName(string PartName)
        {
            // The subscription body runs the whole download. One TexMaskLoadRequest starts per
            // ColorRangeInfo, and the observable completes once every entry has been counted. When
            // the part has no recolor data, it completes at once.
            List<ResId> ColorMaskid = new List<ResId>();
            return Observable.CreateSafe<string>(observer =>
            {
                //取得部位的贴图遮罩图表
                LoadBodyPartResult? part = Data.BodyPartDatas.GetData(PartName);
                // count is shared by all load callbacks. An unresolved GUID, a finished load and a
                // failed load each add one. With three color infos, for example, one unresolved
                // GUID and two async loads reach 3 on the last load, and only then does
                // CompleteDownload run.
                int count = 0; //下载过的次数
                if (IsExitClothChangeColor(part) == false)
                {
                    if (observer != null)
                        observer.OnCompleted();
                    return null;
                }

                // 下载新的贴图
                foreach (var ColorMaskAssetInfo in part.Value.colorInfos)
                {

                    var ColorMaskGuid = ColorMaskAssetInfo.realColorMaskId;
                    // Resolves the mask's GUID to a resource reference. A null result means there
                    // is nothing to load for this entry, but it still counts toward completion.
                    var ColorMaskResId = Data.GetResReferenceComponent().GetGUIDResReference(ColorMaskGuid);

                    //检查服装材质定义数量和下载的遮罩贴图数量是否一致
                    if (ColorMaskResId == null)
                    {
                        ++count;
                        if (count == part.Value.colorInfos.Count)
                        {
                            CompleteDownload(part.Value.part, (err) =>
                            {
                                if (observer != null)
                                    observer.OnCompleted();
                            });
                        }
                    }
                    else
                    {
                        //遮罩图下载的同时解析遮罩图内容
                        string rootPath = part.Value.part.GetDownLoadPartRootPath();
                        // Without a download root path, the observable completes at once and
                        // CompleteDownload is not called.
                        if (CommonUtility.CommonUtility.IsNullOrEmpty(rootPath))
                        {
                            if (observer != null)
                                observer.OnCompleted();
                            return null;
                        }
                        ColorMaskResId.Referer = rootPath;
                        ColorMaskResId.InExport = false;
                        if (!ColorMaskid.Contains(ColorMaskResId))
                            ColorMaskid.Add(ColorMaskResId);
                        var LoadRequest = new TexMaskLoadRequest(
                            ColorMaskResId,
                            false,
                            (loadResult) =>
                            {
                                if (part.Value.part.model != null)
                                {
                                    // 记录装备遮罩Id列表
                                    string ResName = CharacterInfo.GetColorMaskTextureName(part.Value.part.model.name, ColorMaskAssetInfo.MatIndex);
                                    // The cache key is built from the model name and the material
                                    // index. If a mask with that name is already cached, the fresh
                                    // instance is destroyed and its asset-bundle reference
                                    // released, so the cache keeps one instance per name.
                                    var texResult = CacheData.TexMaskReses.FindData(info => info.HasValue && info.Value.Resid.LocalResName == ResName);
                                    if (texResult == null)
                                    {
                                        CacheData.TexMaskReses.AddData(loadResult);
                                    }
                                    else
                                    {
                                        Destroy(loadResult.texinst);
                                        // 释放创建期间的AB资源引用
                                        Data.GetAssbPacketTotal().ReleaseAssetBundleRef(loadResult.AssetBundleInstance, ResName);
                                    }
                                }
                                ++count;
                                // Only the callback that brings count up to the number of color
                                // infos triggers CompleteDownload and then OnCompleted.
                                if (count == part.Value.colorInfos.Count)//所有的遮罩图都下载并解析完了
                                    CompleteDownload(part.Value.part, (err) =>
                                    {
                                        if (observer != null)
                                            observer.OnCompleted();
                                    });
                            }
                            , (loadFailedInfo) =>
                            {
                                // Failed loads count too, so completion still fires when some
                                // masks cannot be loaded.
                                ++count;
                                if (count == part.Value.colorInfos.Count)
                                {
                                    CompleteDownload(part.Value.part, (err) =>
                                    {
                                        if (observer != null)
                                            observer.OnCompleted();
                                    });
                                }
                            }
                        );
                        LoadRequest.managetype = EMMagageDIctType.SceneItem;
                        MultiLoaderComponent.GetInstance().LoadAssetAsync(LoadRequest);
                    }
                }
                return null;
            });
        }
        #endregion

        /// <summary>
        /// Returns the shared materials of the first SkinnedMeshRenderer under the part's model. It
        /// returns null if the model, renderer or materials are missing.
        /// </summary>
        Material[] GetModelMaterialsByPartName(string PartName)
        {
            RolePartObj? partModel = AvatarRole.ModelsInBody.Find(p => p.PartName.Equals(PartName, StringComparison.OrdinalIgnoreCase));
            if (partModel == null || !partModel.HasValue || partModel.Value.model == null)
            {
                Debug.LogWarningFormat("the partmodel is null!!!");
                return null;
            }
            SkinnedMeshRenderer skin = partModel.Value.model.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skin == null)
            {
                Debug.LogWarningFormat("[SetClothTexIntoMaterial] skin is null ! return ! PartName {0}", PartName);
                return null;
            }
            Material[] mats = skin.sharedMaterials;
            if (mats == null || mats.Length == 0)
            {
                Debug.LogWarningFormat("[SetClothTexIntoMaterial] sharedMaterials is null ! return ! PartName {0}", PartName);
                return null;
            }
            return mats;
        }

        /// <summary>
        /// Builds one ColorRangeInfo for each material slot that has both a cached main texture and
        /// a cached mask texture, skipping skin materials. cinfos is null when the renderer or
        /// materials are missing, and an empty list when no slot qualifies.
        /// </summary>
        public void LoadClothColorInfo(LoadBodyPartResult part, out List<ColorRangeInfo> cinfos)
        {
            SkinnedMeshRenderer skin = part.part.model.GetComponentInChildren<SkinnedMeshRenderer>();
            cinfos = null;
            if (skin == null)
            {
                Debug.Log("the body skin is null!");
                return;
            }
            Material[] mats = skin.sharedMaterials;
            if (mats == null || mats.Length == 0)
            {
                Debug.Log("the body skin material is null!");
                return;
            }
            cinfos = new List<ColorRangeInfo>();
            RoleStyleConfig roleRes = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(CharacterStyle);
            for (int i = 0; i < mats.Length; i++)
            {
                Material mat = mats[i];
                if (mat == null)
                    continue;
                if (IsSkinMat(roleRes, mat.name, part.part.PartName))
                    continue;
                //拿到下载好的贴图结果
                string texname = CharacterInfo.GetClothTexResNameByShaderProperty(part.part.model.name, i, "_MainTex");
                var texCacheData = CacheData.TexReses.FindData(t => t.HasValue && t.Value.Resid.LocalResName == texname);
                if (texCacheData == null || texCacheData.Value.texinst == null)
                {
                    continue;
                }
                string MaskInfoTexname = CharacterInfo.GetColorMaskTextureName(part.part.model.name, i);
                var MaskInfoCacheData = CacheData.TexMaskReses.FindData(t => t.HasValue && t.Value.Resid.LocalResName == MaskInfoTexname);
                if (MaskInfoCacheData == null || MaskInfoCacheData.Value.texinst == null)
                {
                    continue;
                }
                ColorRangeInfo cinfo = new ColorRangeInfo(i, texCacheData.Value.texinst, MaskInfoCacheData.Value.texinst, MaskInfoCacheData.Value.MaskAreaInfo, MaskInfoCacheData.Value.Resid);
                // Duplicates are filtered through ColorRangeInfo equality before adding.
                if (!cinfos.Contains(cinfo))
                    cinfos.Add(cinfo);
            }
        }

        #region 获取模板恢复数据
        /// <summary>
        /// 根据模板数据生成恢复数据
        /// </summary>
        public void GetTemplateRecoverInfo(CharacterInfo Templateinfo, bool isRecover, ref CharacterInfo Recoverinfo)
        {
            Recoverinfo = new CharacterInfo();
            Recoverinfo.SkeltonGuid = Templateinfo.SkeltonGuid;
            Recoverinfo.RoleName = gameObject.name;
            Recoverinfo.roleShape = Templateinfo.roleShape;
            if (isRecover)
            {
                Recoverinfo = Templateinfo;
                return;
            }
            //找出模板中不是默认部件的部件
            List<RolePartInfo> changedParts = Templateinfo.RoleParts.FindAll(item =>
            {
                string partType = item.type;
                RoleStyleConfig styleConfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(CharacterStyle);
                if (styleConfig == null)
                {
                    Debug.LogFormat("StyleConfig is null ! :{0}", CharacterStyle);
                    return false;
                }
                RolePartDescriptor? descriptor = styleConfig.QueryPartDescriptor(partType);
                if (!descriptor.HasValue)
                    return false;
                // The default is looked up for CharacterSerializedata.roleShape, the current
                // role's shape, not for the template's shape.
                DefaultPartInfo? defaultPart = descriptor.Value.QueryDefaultPart(p => p.RoleType == CharacterSerializedata.roleShape);
                if (defaultPart.HasValue && defaultPart.Value.DefaultpartName == item.RolepartPath)
                    return false;
                return true;
            });
            if (changedParts != null && changedParts.Count > 0)
            {
                // The current parts and the changed template parts go to ApplyInputResult, and its
                // array becomes the result's part list.
                RolePartInfo[] resultParts = ApplyInputResult(CharacterSerializedata.RoleParts.ToArray(), changedParts.ToArray());
                if (resultParts != null)
                    Recoverinfo.RoleParts.AddRange(resultParts);
            }
            //保留模板中没有的修改数据
            List<IModifierData> modifiers = new List<IModifierData>();
            if (CharacterSerializedata.Modifierdatalist != null && CharacterSerializedata.Modifierdatalist.Count != 0)
            {
                // Current modifiers whose Name is not in the template are kept, and then all
                // template modifiers are appended, so the template wins on a name clash. For
                // example, current {A, B} and template {B', C} give {A, B', C}.
                List<IModifierData> keptModifiers = CharacterSerializedata.Modifierdatalist.FindAll(m => !Templateinfo.Modifierdatalist.Exists(tm => tm.Name == m.Name));
                modifiers.AddRange(keptModifiers);
            }
            modifiers.AddRange(Templateinfo.Modifierdatalist);
            Recoverinfo.Modifierdatalist.AddRange(modifiers);
        }
        #endregion
    }
}
