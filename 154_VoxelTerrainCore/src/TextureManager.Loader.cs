/*
 * Turns material descriptions into loaded terrain textures. The MaterialConfigInfo path first
 * loads textures locally through TextureManager, returning the entries that failed so a second
 * call can fetch them through the NDR loader. It also records how config-file texture ids were
 * renumbered. MaterialInfo is then handled according to one of three id schemes (Guid, JsonGuid or
 * TextureID), and the work is handed to MaterialMgr. Ids of the TextureID scheme are passed
 * through the recorded renumbering first, so the config load must run before LoadMaterialInfo for
 * those ids to be remapped. Clear drops the renumbering.
 */
using System;
using System.Collections.Generic;

namespace VoxelTerrainCore
{
    /// <summary>
    /// The only state is the id remap table. It is filled by LoadMaterialConfigInfoFromLocal, read
    /// by LoadMaterialInfo, and emptied by Clear.
    /// </summary>
    internal class TextureLoader
    {

        /// <summary>
        /// configFile中用来替换idType为TextureID的数据中textureID的映射表。
        /// config文件使用的id是存在Texture数据结构中的，
        /// 但这在加载时会和graphicConfig中用编辑器构建的Texture有可能会重复。
        /// 因此如果需要，必须从config文件导入的Texture数据结构中挪到另外一个id区域，防止重复。
        /// </summary>
        readonly Dictionary<uint, uint> m_dicConfigFileOld2NewTextureID = new Dictionary<uint, uint>();

        /// <summary>
        /// 通过一个materialConfigInfo，依次加载其中每个materialConfigData中的图片。
        /// </summary>
        /// <param name="materialConfigInfo"></param>
        /// <returns> 返回加载失败的id，外部需要通过n2rload加载并存储之 </returns>
        /// 
        internal List<Tuple<string, string, uint>> LoadMaterialConfigInfoFromLocal(MaterialConfigInfo materialConfigInfo)
        {
            // The list is created up front so that every early return hands back a non-null, empty
            // list.
            List<Tuple<string, string, uint>> failedList = new List<Tuple<string, string, uint>>();

            if (materialConfigInfo == null)
            {
                return failedList;
            }

            List<MaterialConfigData> listMaterialConfigData = materialConfigInfo.listMaterialConfigData;
            if (listMaterialConfigData == null || listMaterialConfigData.Count == 0)
            {
                return failedList;
            }

            // TextureManager appends failures to failedList and returns old-to-new id pairs.
            var dict = TextureManager.Instance.AddLocalTextureDataByMaterialConfigDataList(listMaterialConfigData, failedList);
            foreach (var pair in dict)
            {
                // Pairs are merged by key. A later load that maps the same old id replaces the
                // earlier new id, and ids from earlier loads are kept.
                m_dicConfigFileOld2NewTextureID[pair.Key] = pair.Value;
            }

            return failedList;
        }

        /// <summary>
        /// 加载本地加载失败的剩余图片
        /// </summary>
        /// <param name="remainList"></param>
        /// <param name="onFinishedCallback"></param>
        internal void LoadMaterialConfigInfo(List<Tuple<string, string, uint>> remainList, Action onFinishedCallback)
        {
            // The callback is forwarded as is. When it runs is up to TextureManager.
            TextureManager.Instance.AddNDRTextureDataByMaterialConfigDataList(remainList, onFinishedCallback);
        }

        /// <summary>
        /// 加载MaterialInfo信息
        /// </summary>
        /// <param name="matInfo"></param>
        /// <returns>返回贴图信息列表</returns>
        internal List<TextureInfo> LoadMaterialInfo(MaterialInfo matInfo)
        {
            // The result collects only the TextureInfo lists that MaterialMgr returns. Blend data
            // is registered with MaterialMgr but adds nothing here.
            List<TextureInfo> result = new List<TextureInfo>();

            switch (matInfo.nTextureIDType)
            {
                case MaterialInfo.TextureIDType.Guid:
                {
                    // In the Guid scheme, textureGuidList is used directly and no remapping
                    // applies.
                    if (matInfo.textureGuidList != null && matInfo.textureGuidList.Count > 0)
                    {
                        result.AddRange(MaterialMgr.Instance.AddTextureInfosByTextureGuidList(matInfo.textureGuidList));
                    }

                    break;
                }
                case MaterialInfo.TextureIDType.JsonGuid:
                {
                    if (matInfo.textureGuidList != null && matInfo.textureGuidList.Count > 0)
                    {
                        // In the JsonGuid scheme, GUIDs and blend data are passed to MaterialMgr
                        // without going through the remap table.
                        result.AddRange(MaterialMgr.Instance.AddTextureInfoByJsonGuidList(matInfo.textureGuidList));
                    }

                    if (matInfo.listBlendTextureData != null && matInfo.listBlendTextureData.Count > 0)
                    {
                        MaterialMgr.Instance.AddBlendTextureDataList(matInfo.listBlendTextureData);
                    }

                    break;
                }
                case MaterialInfo.TextureIDType.TextureID:
                {
                    if (matInfo.listRepeatTextureData != null && matInfo.listRepeatTextureData.Count > 0)
                    {
                        // For each repeat entry, the lambda replaces uBaseID with the remapped id
                        // when the table has one. Ids the table lacks are left unchanged.
                        matInfo.listRepeatTextureData.ConvertAll(repeatTextureData =>
                        {
                            if (m_dicConfigFileOld2NewTextureID.ContainsKey(repeatTextureData.uBaseID))
                            {
                                repeatTextureData.uBaseID = m_dicConfigFileOld2NewTextureID[repeatTextureData.uBaseID];
                            }

                            return repeatTextureData;
                        });

                        // The repeat entries are added before the plain ids, which fixes the order
                        // of the returned list.
                        result.AddRange(MaterialMgr.Instance.AddTextureInfoByRepeatTextureDataList(matInfo.listRepeatTextureData));
                    }

                    if (matInfo.listTextureID != null && matInfo.listTextureID.Count > 0)
                    {
                        // A new list of ids is built with each id remapped where possible. For
                        // example, with a table of {5→1005}, the list [5, 7] becomes [1005, 7].
                        List<uint> textureIDs = matInfo.listTextureID.ConvertAll(uID =>
                        {
                            return m_dicConfigFileOld2NewTextureID.ContainsKey(uID) ? m_dicConfigFileOld2NewTextureID[uID] : uID;
                        });
                        result.AddRange(MaterialMgr.Instance.AddTextureInfoByTextureIdList(textureIDs));
                    }
                    
                    if (matInfo.listBlendTextureData != null && matInfo.listBlendTextureData.Count > 0)
                    {
                        for(int i = 0; i < matInfo.listBlendTextureData.Count; i++)
                        {
                            BlendTextureData blendTextureData = matInfo.listBlendTextureData[i];
                            // The blend entry's own id and its surface and sideface ids are each
                            // looked up separately, so any mix of them may be renumbered.
                            if (m_dicConfigFileOld2NewTextureID.ContainsKey(blendTextureData.uID))
                            {
                                blendTextureData.uID = m_dicConfigFileOld2NewTextureID[blendTextureData.uID];
                            }

                            if (m_dicConfigFileOld2NewTextureID.ContainsKey(blendTextureData.dataSurface.uID))
                            {
                                blendTextureData.dataSurface.uID = m_dicConfigFileOld2NewTextureID[blendTextureData.dataSurface.uID];
                            }

                            if (m_dicConfigFileOld2NewTextureID.ContainsKey(blendTextureData.dataSideface.uID))
                            {
                                blendTextureData.dataSideface.uID = m_dicConfigFileOld2NewTextureID[blendTextureData.dataSideface.uID];
                            }

                            // Each blend entry is registered only after all three of its ids have
                            // been remapped.
                            MaterialMgr.Instance.AddBlendTextureData(blendTextureData);
                        }
                    }

                    break;
                }
            }

            return result;
        }

        // 收集某个matinfo中所有的图片资源，以及其头结点资源
        internal HashSet<string> CollectResourceId(MaterialInfo matInfo, HashSet<string> remainIdSet)
        {
            // totalIdSet gets every id this material refers to. remainIdSet belongs to the caller
            // and only gains ids, which accumulate across calls.
            var totalIdSet = new HashSet<string>();
            switch (matInfo.nTextureIDType)
            {
                case MaterialInfo.TextureIDType.Guid:
                {
                    if (matInfo.textureGuidList != null && matInfo.textureGuidList.Count > 0)
                    {
                        // In the Guid scheme, ids go only into the returned set. remainIdSet is
                        // left untouched.
                        totalIdSet.UnionWith(matInfo.textureGuidList);
                    }

                    break;
                }
                case MaterialInfo.TextureIDType.JsonGuid:
                {
                    if (matInfo.textureGuidList != null && matInfo.textureGuidList.Count > 0)
                    {
                        totalIdSet.UnionWith(matInfo.textureGuidList);
                        // In the JsonGuid scheme, the plain GUID list goes into both sets without
                        // a StringUtils.IsGuid check.
                        remainIdSet.UnionWith(matInfo.textureGuidList);
                    }

                    if (matInfo.listBlendTextureData != null && matInfo.listBlendTextureData.Count > 0)
                    {
                        foreach (var blendTextureData in matInfo.listBlendTextureData)
                        {
                            var guids = new List<string>();
                            // Both the surface and sideface JSON ids of each blend entry are
                            // checked. The blend entry's own JSON id is not collected here.
                            guids.Add(blendTextureData.dataSurface.strJsonGuid);
                            guids.Add(blendTextureData.dataSideface.strJsonGuid);
                            foreach (var guid in guids)
                            {
                                totalIdSet.Add(guid);
                                // Ids that StringUtils.IsGuid accepts are added to remainIdSet.
                                // Any other id is expanded through TextureManager into its local
                                // sub-texture paths, which go into the returned set only.
                                if (StringUtils.IsGuid(guid))
                                {
                                    remainIdSet.Add(guid);
                                }
                                else
                                {
                                    totalIdSet.UnionWith(TextureManager.Instance.GetSubLocalTexturePathSet(guid));
                                }
                            }
                        }
                    }

                    break;
                }
                case MaterialInfo.TextureIDType.TextureID:
                {
                    // In the TextureID scheme, only listRepeatTextureData is collected.
                    // listTextureID and listBlendTextureData are not examined.
                    if (matInfo.listRepeatTextureData != null && matInfo.listRepeatTextureData.Count > 0)
                    {
                        foreach (var repeatTextureData in matInfo.listRepeatTextureData)
                        {
                            totalIdSet.Add(repeatTextureData.strJsonGuid);
                            if (StringUtils.IsGuid(repeatTextureData.strJsonGuid))
                            {
                                remainIdSet.Add(repeatTextureData.strJsonGuid);
                            }
                            else
                            {
                                totalIdSet.UnionWith(TextureManager.Instance.GetSubLocalTexturePathSet(repeatTextureData.strJsonGuid));
                            }
                        }
                    }

                    break;
                }
            }

            return totalIdSet;
        }

        internal List<string> LoadMaterialListIDInfo(MaterialInfo matInfo)
        {
            // Entries are added by MaterialMgr's callbacks. The returned list holds whatever those
            // callbacks have appended by the time this method returns.
            List<string> textureList = new List<string>();

            MaterialInfo.TextureIDType nTextureIDType = matInfo.nTextureIDType;
            switch (nTextureIDType)
            {
                case MaterialInfo.TextureIDType.Guid:
                {
                    if (matInfo.textureGuidList != null && matInfo.textureGuidList.Count > 0)
                    {
                        foreach (string textureGuid in matInfo.textureGuidList)
                        {
                            textureList.Add(textureGuid);
                        }
                    }

                    break;
                }
                case MaterialInfo.TextureIDType.JsonGuid:
                {
                    if (matInfo.textureGuidList != null && matInfo.textureGuidList.Count > 0)
                    {
                        foreach (string textureGuid in matInfo.textureGuidList)
                        {
                            // Each GUID's texture list is appended in order. GUIDs that resolve to
                            // the same textures are not deduplicated.
                            MaterialMgr.Instance.GetTextureListByJsonGuid(textureGuid, delegate(List<string> list) { textureList.AddRange(list); });
                        }
                    }

                    if (matInfo.listBlendTextureData != null && matInfo.listBlendTextureData.Count > 0)
                    {
                        foreach (BlendTextureData blendTextureData in matInfo.listBlendTextureData)
                        {
                            MaterialMgr.Instance.GetTextureListByJsonGuid(blendTextureData.strJsonGuid, delegate(List<string> list) { textureList.AddRange(list); });
                        }
                    }

                    break;
                }
                case MaterialInfo.TextureIDType.TextureID:
                {
                    if (matInfo.listRepeatTextureData != null && matInfo.listRepeatTextureData.Count > 0)
                    {
                        for (int i = 0; i < matInfo.listRepeatTextureData.Count; i++)
                        {
                            // Repeat entries are looked up by uBaseID as it is currently stored,
                            // which includes any value LoadMaterialInfo has written into it.
                            MaterialMgr.Instance.GetTextureListByID(matInfo.listRepeatTextureData[i].uBaseID, delegate(List<string> list) { textureList.AddRange(list); });
                        }
                    }

                    if (matInfo.listTextureID != null && matInfo.listTextureID.Count > 0)
                    {
                        for (int i = 0; i < matInfo.listTextureID.Count; i++)
                        {
                            // Plain ids are looked up as they are, without the remap table.
                            MaterialMgr.Instance.GetTextureListByID(matInfo.listTextureID[i], delegate(List<string> list) { textureList.AddRange(list); });
                        }
                    }
                    
                    if (matInfo.listBlendTextureData != null && matInfo.listBlendTextureData.Count > 0)
                    {
                        for (int i = 0; i < matInfo.listBlendTextureData.Count; i++)
                        {
                            // Blend entries are looked up by their own uID only. Their surface and
                            // sideface ids are not queried.
                            MaterialMgr.Instance.GetTextureListByID(matInfo.listBlendTextureData[i].uID, delegate(List<string> list) { textureList.AddRange(list); });
                        }
                    }

                    break;
                }
            }

            return textureList;
        }

        internal void Clear()
        {
            // After this call, later TextureID-scheme loads use ids unchanged until another config
            // load refills the table.
            m_dicConfigFileOld2NewTextureID.Clear();
        }
    }
}
