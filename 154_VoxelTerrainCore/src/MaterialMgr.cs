/*
 * Keeps the texture slots of one terrain material and works out which slot a surface normal should
 * draw from. Each applied texture becomes a TextureInfo appended to the MatInfo list with the next
 * slot index, and its image is requested through host-supplied load delegates whose completion
 * updates the ground material set. Blend textures pair a surface and a side-face texture in two
 * slots, picked or reweighted by comparing the normal's upward dot product with cosine thresholds.
 * Repeat textures reuse a base texture's image with their own tiling, offset and rotation. ID
 * checks, temp ID allocation, texture types and GUID lookups are all delegated to callback fields
 * the host must assign, and CreateInstance then InitMatInfo must run before any texture is
 * applied.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using TerrainFactoryPlugin;

namespace VoxelTerrainCore
{
    public class MaterialMgr
    {
        public delegate TextureDataType GetTextureDataTypeCallback(uint uTextureID);
        public delegate string GetTextureJsonGuidCallback(uint uTextureID);
        public delegate uint GetTextureIDByJsonGuidCallback(string strJsonGuid);
        public delegate void LoadBlendTextureFinishedCallback(uint uID, string strName, uint uSurfaceID, uint uSidefaceID);
        /// <summary>
        /// The finished callback carries the blend ID, name and the surface and side-face texture
        /// IDs; ApplyTextureByID passes ApplyBlendTextureFromNDR, whose signature matches it.
        /// </summary>
        public delegate void LoadBlendTexture(uint uID, LoadBlendTextureFinishedCallback onLoadBlendTextureFinished);
        public delegate bool ChangeBlendTextureDataJsonGuid2IDCallback(ref BlendTextureData data);
        public delegate void AddTextureCallback(string strErrorTips, uint uNewTextureID);
        /// <summary>
        /// AddTexture forwards to this delegate; the host is expected to invoke onFinishedCallback
        /// with an error text and the ID of the texture it created.
        /// </summary>
        public delegate void AddTextureDelegate(uint uTextureID, string strName, string strJsonGuid, Vector2 tilling, Vector2 offset, float rotation = 0, AddTextureCallback onFinishedCallback = null);
        public delegate bool IsLocalIDCallback(uint uID);
        public delegate SimpleRepeatTextureData LoadRepeatTexture(uint uID);
        public delegate List<string> GetTextureList(uint uTextureID);
        public delegate uint CallBackForTextureID(string strTextureGuid);
        public delegate uint GetInvalidIDCallback();
        public delegate bool IsValidIDCallback(uint uID);
        public delegate uint GetNewTempBlendIDCallback();
        public delegate bool IsTempBlendIDCallback(uint uID);
        public delegate uint GetNewTempRepeatIDCallback();
        public delegate bool IsRepeatIDCallback(uint uID);


        /// <summary>
        /// These delegate fields are called without null checks in most methods, so the host must
        /// assign them before any apply, lookup or used-texture call.
        /// </summary>
        public LoadBlendTexture loadBlendTextureEvent;
        public ChangeBlendTextureDataJsonGuid2IDCallback m_funcChangeBlendTextureDataJsonGuid2ID;
        public CallBackForTextureID CallBackForTextureIDEvent = null;
        public GetInvalidIDCallback m_funcGetInvalidID;
        public IsValidIDCallback m_funcIsValidID;
        public GetNewTempBlendIDCallback m_funcGetNewTempBlendID;
        public IsTempBlendIDCallback m_funcIsTempBlendID;
        public LoadRepeatTexture loadRepeatTextureEvent;
        public GetNewTempRepeatIDCallback m_funcGetNewTempRepeatID;
        public IsRepeatIDCallback m_funcIsRepeatID;


        /// <summary>
        /// Slot count per draw; CalculateMaxBlendCount rounds the slot total up to a multiple of
        /// this value.
        /// </summary>
        static public int TexturePerDraw = 4;


        /// <summary>
        /// Set only by CreateInstance and cleared by DestroyInstance; the constructor is private,
        /// so this is the single instance.
        /// </summary>
        static public MaterialMgr Instance = null;

        public const int INVALID_TEXTURE_INDEX = -1;

        /// <summary>
        /// Defaults of cos 15° ≈ 0.966 and cos 50° ≈ 0.643, replaced by InitBlendMaterialThreshold
        /// from config. A normal whose dot with up exceeds the surface value is within the surface
        /// angle of vertical; one at or below the side-face value is treated as pure side face.
        /// </summary>
        float m_fThresholdSurface = Mathf.Cos(15 * Mathf.Deg2Rad);
        float m_fThresholdSideface = Mathf.Cos(50 * Mathf.Deg2Rad);


        /// <summary>
        /// Blend records pair a surface and a side-face sub-texture, each with its own slot index;
        /// repeat records hold a base ID plus tiling, offset and rotation and the slot they were
        /// given.
        /// </summary>
        List<BlendTextureData> m_listBlendData = new List<BlendTextureData>();
        List<RepeatTextureData> m_listRepeatData = new List<RepeatTextureData>();

        public TextureInfo PickUpTextureInfo = null;
        public bool isSelectUsed = false;
        public bool m_isClickPickUpTex = false;
        public uint m_nCurTextureID = 0;
        public int m_fromIndex = -1;

        //cache
        public int m_nCurTextureIndex = INVALID_TEXTURE_INDEX;
        string blendUIDPrefix = "uID:";    //禁止改动，替换草图中此前缀前，需要检查已使用图集guid列表中已添加的此前缀


        /// <summary>
        /// Config values are angles in degrees; both are turned into cosines so later code compares
        /// a dot product directly instead of taking an arc cosine. For example, 30 gives
        /// Mathf.Cos(PI * 30 / 180) ≈ 0.866.
        /// </summary>
        void InitBlendMaterialThreshold()
        {
            FactoryConfig config = App.Resolve<FactoryConfig>();
            float fBlendMaterialThresholdSurface = config.BlendMaterialThresholdSurface;
            m_fThresholdSurface = Mathf.Cos(Mathf.PI * (fBlendMaterialThresholdSurface / 180));

            float fBlendMaterialThresholdSideface = config.BlendMaterialThresholdSideface;
            m_fThresholdSideface = Mathf.Cos(Mathf.PI * (fBlendMaterialThresholdSideface / 180));
        }

        /// <summary>
        /// True when some blend record uses this exact (ID, slot) pair as its surface or side-face
        /// sub-texture. Lookups by ID use it to skip slots that belong to a blend, so a plain copy
        /// of the same texture in another slot is still found.
        /// </summary>
        public bool IsBlendSubTexture(int nTextureIndex, uint uTextureID)
        {
            if (m_listBlendData == null || m_listBlendData.Count <= 0)
            {
                return false;
            }
            bool ret = false;
            foreach (BlendTextureData data in m_listBlendData)
            {
                BlendTextureData temp = data;
                if (temp.dataSurface.uID == uTextureID && temp.dataSurface.nTextureIndex == nTextureIndex)
                {
                    ret = true;
                    break;
                }
                if (temp.dataSideface.uID == uTextureID && temp.dataSideface.nTextureIndex == nTextureIndex)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes by the caller affect every later blend
        /// lookup.
        /// </summary>
        public List<BlendTextureData> GetAllBlendData()
        {
            return m_listBlendData;
        }

        /// <summary>
        /// Linear scan returning the first record whose blend ID matches; data is left untouched
        /// when nothing matches.
        /// </summary>
        public bool GetBlendDataByID(uint uID, ref BlendTextureData data)
        {
            foreach (BlendTextureData item in m_listBlendData)
            {
                if (item.uID == uID)
                {
                    data = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on slot index alone, against either sub-texture, and returns the first record
        /// found.
        /// </summary>
        public bool GetBlendDataByTextureID(int nIndex, ref BlendTextureData data)
        {
            foreach (BlendTextureData temp in m_listBlendData)
            {
                BlendTextureData item = temp;
                if (item.dataSideface.nTextureIndex == nIndex || item.dataSurface.nTextureIndex == nIndex)
                {
                    data = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The caller fills in only the two sub-texture IDs; on a match data is overwritten with
        /// the stored record, including its blend ID and slot indices.
        /// </summary>
        public bool GetBlendData(ref BlendTextureData data)
        {
            foreach (BlendTextureData temp in m_listBlendData)
            {
                BlendTextureData item = temp;
                if (data.dataSurface.uID == item.dataSurface.uID && data.dataSideface.uID == item.dataSideface.uID)
                {
                    data = item;
                    return true;
                }
            }
            return false;
        }

        //Temp
        public uint ApplyBlendTextureFromTemp(string strName, uint uSurfaceID, uint uSidefaceID)
        {
            // Both sub-textures must be valid IDs before anything is allocated; otherwise the
            // invalid ID from the host is returned.
            if (!m_funcIsValidID(uSurfaceID) || !m_funcIsValidID(uSidefaceID))
            {
                Debug.LogError("ApplyBlendTextureFromTemp strName = " + strName + "  uSurfaceID = " + uSurfaceID + " uSidefaceID = " + uSidefaceID +" is Error");
                return m_funcGetInvalidID();
            }
            // An existing temp blend with the same surface/side pair is reused, so applying the
            // same pair twice does not allocate a second ID or new slots.
            uint uID = GetBlendTextureLoadedFromTemp(uSurfaceID, uSidefaceID);
            if (m_funcIsValidID(uID))
            {
                return uID;
            }
            uID = m_funcGetNewTempBlendID();
            ApplyBlendTextureReal(uID, strName, uSurfaceID, uSidefaceID);
            return uID;
        }
        //Private
        int ApplyBlendSubTexture(uint uID)
        {
            // Appends a fresh slot for the texture and returns its index. The slot is appended
            // without checking whether the texture already has one, so a blend always owns its own
            // two slots.
            if (!m_funcIsValidID(uID))
            {
                Debug.LogError("ApplyBlendSubTexture  uID is invalid  !");
                return INVALID_TEXTURE_INDEX;
            }
            MatInfo temp = GetMatInfo();
            ApplyTextureUnCheckLoaded(uID, Vector2.one, Vector2.zero, 0, true);
            // ApplyTextureUnCheckLoaded has just post-incremented NextTextureIndex, so the slot it
            // used is one less: with NextTextureIndex at 6 before the call, the slot is 6 and this
            // returns 7 - 1.
            return temp.NextTextureIndex - 1;
        }

        uint GetBlendTextureLoadedFromTemp(uint uSurfaceID, uint uSidefaceID)
        {
            if (m_listBlendData == null || m_listBlendData.Count <= 0)
            {
                return m_funcGetInvalidID();
            }
            foreach (BlendTextureData temp in m_listBlendData)
            {
                BlendTextureData item = temp;
                // Only temp blend IDs qualify, so blends loaded under a persistent ID are not
                // reused here.
                if (m_funcIsTempBlendID(item.uID) && item.dataSurface.uID == uSurfaceID && item.dataSideface.uID == uSidefaceID)
                {
                    int nIndex = item.dataSurface.nTextureIndex;
                    if (!m_funcIsValidID(uSurfaceID) || nIndex == -1)
                    {
                        Debug.LogError("IsBlendTextureLoadedFromTemp uSurfaceID = " + uSurfaceID + " nTextureIndex = " + nIndex + " is Error");
                        return m_funcGetInvalidID();
                    }
                    // On a hit the current slot is set to the surface sub-texture, matching what
                    // ApplyBlendTextureReal leaves after a fresh apply.
                    m_nCurTextureIndex = nIndex;
                    return item.uID;
                }
            }
            return m_funcGetInvalidID();
        }

        /// <summary>
        /// Temp IDs go through the dedup path and may be replaced by an existing or newly allocated
        /// temp ID; other IDs keep their value. The final lookup returns false when the ID is
        /// invalid or no record was stored, for example when the sub-texture IDs failed validation.
        /// </summary>
        public bool ApplyBlendTextureByTemplate(uint uBlendID, string strName, uint uSurfaceID, uint uSidefaceID, ref BlendTextureData data)
        {
            if (m_funcIsTempBlendID(uBlendID))
            {
                uBlendID = ApplyBlendTextureFromTemp(strName, uSurfaceID, uSidefaceID);
            }
            else
            {
                ApplyBlendTextureFromNDR(uBlendID, strName, uSurfaceID, uSidefaceID);
            }
            if (!m_funcIsValidID(uBlendID))
            {
                return false;
            }
            return GetBlendDataByID(uBlendID, ref data);
        }

        //NDR
        public void ApplyBlendTextureFromNDR(uint uBlendID, string strName, uint uSurfaceID, uint uSidefaceID)
        {
            // Unlike the temp path, the caller supplies the blend ID, and an already loaded ID is
            // left as is without re-applying its sub-textures.
            if (!m_funcIsValidID(uSurfaceID) || !m_funcIsValidID(uSidefaceID))
            {
                Debug.LogError("ApplyBlendTextureFromNDR strName = " + strName + "  uSurfaceID = " + uSurfaceID + " uSidefaceID = " + uSidefaceID + " is Error");
                return;
            }
            if (IsBlendTextureLoaded(uBlendID))
            {
                return;
            }
            ApplyBlendTextureReal(uBlendID, strName, uSurfaceID, uSidefaceID);
        }

        private void ApplyBlendTextureReal(uint uBlendID, string strName, uint uSurfaceID, uint uSidefaceID)
        {
            BlendTextureData data = new BlendTextureData();
            data.strName = strName;
            data.uID = uBlendID;
            BlendTextureSubData dataSideface = new BlendTextureSubData();
            // The side face is applied first, so from NextTextureIndex n it gets slot n and the
            // surface gets n + 1, and m_nCurTextureIndex ends on the surface slot.
            int nSSKey = ApplyBlendSubTexture(uSidefaceID);
            dataSideface.uID = uSidefaceID;
            dataSideface.nTextureIndex = nSSKey;
            data.dataSideface = dataSideface;
            BlendTextureSubData dataSurface = new BlendTextureSubData();
            int nSFKey = ApplyBlendSubTexture(uSurfaceID);
            dataSurface.uID = uSurfaceID;
            dataSurface.nTextureIndex = nSFKey;
            data.dataSurface = dataSurface;
            // The record is added only after both sub-slots exist; IsBlendSubTexture depends on it
            // to hide those slots from plain-texture lookups.
            m_listBlendData.Add(data);
        }

        bool IsBlendTextureLoaded(uint uID)
        {
            if (m_listBlendData == null || m_listBlendData.Count <= 0)
            {
                return false;
            }
            foreach (BlendTextureData temp in m_listBlendData)
            {
                BlendTextureData item = temp;
                if (item.uID == uID)
                {
                    uint uSFID = item.dataSurface.uID;
                    // A record whose surface ID is no longer valid counts as not loaded, so the
                    // caller will apply it again.
                    if (!m_funcIsValidID(uSFID))
                    {
                        Debug.LogError("BlendTexture uSurfaceID = " + uSFID + " is Error");
                        return false;
                    }
                    m_nCurTextureIndex = item.dataSurface.nTextureIndex;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Above the side-face threshold, including the whole transition band, the surface slot is
        /// chosen; at or below it the side-face slot is. The normal is compared as given, so it
        /// should be unit length for the cosine thresholds to mean angles.
        /// </summary>
        public int ComputeBlendTexureId(Vector3 normal, BlendTextureData blendTexureData)
        {
            float fDot = Vector3.Dot(Vector3.up, normal);
            if (fDot > m_fThresholdSurface)
            {
                return blendTexureData.dataSurface.nTextureIndex;
            }
            else if (fDot <= m_fThresholdSurface && fDot > m_fThresholdSideface)
            {
                return blendTexureData.dataSurface.nTextureIndex;
            }
            else
            {
                return blendTexureData.dataSideface.nTextureIndex;
            }
        }

        /// <summary>
        /// Rewrites the per-slot weights in place, pair by pair, so the total weight of each
        /// surface/side pair is kept and only its split changes with slope.
        /// </summary>
        public void ComputeBlendFactors(Vector3 normal, ref float[] blendFactors)
        {
            if (m_listBlendData == null || m_listBlendData.Count < 1)
            {
                return;
            }
            Vector3 topVector = Vector3.up;
            int count = m_listBlendData.Count;
            for (int i = 0; i < count; i++)
            {
                BlendTextureData blendTextureData = m_listBlendData[i];
                
                int nSurfaceIndex = blendTextureData.dataSurface.nTextureIndex;
                int nSideIndex = blendTextureData.dataSideface.nTextureIndex;
                // Records whose slots are unset or fall outside the weight array are skipped
                // rather than indexed.
                if (nSurfaceIndex == INVALID_TEXTURE_INDEX || nSurfaceIndex >= blendFactors.Length)
                {
                    continue;
                }
                if (nSideIndex == INVALID_TEXTURE_INDEX || nSideIndex >= blendFactors.Length)
                {
                    continue;
                }
                float fTotal = blendFactors[nSurfaceIndex] + blendFactors[nSideIndex];
                // A pair carrying almost no weight at this vertex is left as is.
                if (fTotal <= 0.001f)
                {
                    continue;
                }
                // Vector3 is a value type, so this normalizes the local copy only; repeating it on
                // each pass gives the same vector.
                normal.Normalize();//归一化，去除法线拉伸影响
                float fDot = Vector3.Dot(topVector, normal);
                // Flat enough to be pure surface: weights stay as they came in.
                if (fDot > m_fThresholdSurface)
                {
                    continue;
                }
                else if (fDot <= m_fThresholdSurface && fDot > m_fThresholdSideface)
                {
                    // Linear ramp across the transition band, 0 at the surface threshold and 1 at
                    // the side-face threshold. With the default cosines and dot 0.8: (0.966 - 0.8)
                    // / (0.966 - 0.643) ≈ 0.51, so a total of 1 gives the side face ≈ 0.51 and the
                    // surface ≈ 0.49.
                    float fValue = (m_fThresholdSurface - fDot) / (m_fThresholdSurface - m_fThresholdSideface);
                    blendFactors[nSideIndex] = fTotal * fValue;
                    blendFactors[nSurfaceIndex] = fTotal * (1 - fValue);
                }
                else
                {
                    // The two weights swap: the surface takes the old side weight, then the side
                    // gets total minus that same old side weight, which is the old surface weight.
                    // Surface 0.7 and side 0.3 become surface 0.3 and side 0.7.
                    blendFactors[nSurfaceIndex] = blendFactors[nSideIndex];
                    blendFactors[nSideIndex] = fTotal - blendFactors[nSideIndex];
                }
            }
        }

        [System.Obsolete("历史遗留接口，仅用于兼容老版地形文件。建议使用 AddBlendTextureData")]
        public void AddBlendTextureDataList(List<BlendTextureData> blendTextureDataList)
        {
            int count = blendTextureDataList.Count;
            for (int i = 0; i < count; i++)
            {
                BlendTextureData data = blendTextureDataList[i];
                // The host converts the record's stored GUIDs into IDs; records it rejects are
                // dropped rather than added.
                if (m_funcChangeBlendTextureDataJsonGuid2ID(ref data))
                {
                    m_listBlendData.Add(data);
                }
            }
        }

        /// <summary>
        /// Added as given, with no ID validation or duplicate check.
        /// </summary>
        public void AddBlendTextureData(BlendTextureData data)
        {
            m_listBlendData.Add(data);
        }

        // 同 repeatData 相同边框，直接供其使用
        public bool IsTheSameRepeatTextureData(uint uBaseID, Vector2 tilling, Vector2 offset, float rotation, ref RepeatTextureData data)
        {
            // Each of the five components must lie within 0.01 of the stored value; tilling 2.004
            // matches a stored 2.0, but 2.02 does not.
            float fErrorValue = 0.01f;
            foreach (RepeatTextureData temp in m_listRepeatData)
            {
                if (temp.uBaseID == uBaseID)
                {

                    if (Mathf.Abs(temp.tillingX- tilling.x )< fErrorValue
                        && Mathf.Abs(temp.tillingY- tilling.y )< fErrorValue
                        && Mathf.Abs(temp.offsetX- offset.x )< fErrorValue
                        && Mathf.Abs(temp.offsetY- offset.y )< fErrorValue
                        && Mathf.Abs(temp.rotation- rotation )< fErrorValue )
                    {
                        data = temp;
                        return true;
                    }
                }
            }
            return false;
        }

        uint GetRepeatTextureLoadedFromTemp(uint uRepeatID, Vector2 tilling, Vector2 offset, float rotation)
        {
            // The slot loop only gates the search: once a slot holding a repeat ID is reached, the
            // match comes from m_listRepeatData, and the first match is returned on that slot.
            foreach (TextureInfo item in m_MatInfo.texInfoList)
            {
                RepeatTextureData data = new RepeatTextureData();
                // Matching is done against the repeat records for uRepeatID, which here is the
                // base ID passed by ApplyRepeatTextureFromTemp. The returned ID is that of the
                // matched repeat record.
                if (m_funcIsRepeatID(item.uTextureID) && IsTheSameRepeatTextureData(uRepeatID, tilling, offset, rotation, ref data))
                {
                    int nIndex = data.nTextureIndex;
                    // The validity check is on the base ID that was passed in, not on the matched
                    // record's ID.
                    if (!m_funcIsValidID(uRepeatID) || nIndex == INVALID_TEXTURE_INDEX)
                    {
                        Debug.LogError("IsBlendTextureLoadedFromTemp uSurfaceID = " + uRepeatID + " nTextureIndex = " + nIndex + " is Error");
                        return m_funcGetInvalidID();
                    }
                    // A reused repeat texture becomes the current slot, the same as a freshly
                    // applied one.
                    m_nCurTextureIndex = nIndex;
                    return data.uID;
                }
            }
            return m_funcGetInvalidID();
        }

        public uint ApplyRepeatTextureFromTemp(string strName, uint uBaseID, Vector2 tilling, Vector2 offset, float rotation, AddTextureCallback onFinishedCallback = null)
        {
            // The base must be a valid ID before a match is looked for or a new temp ID allocated.
            if (!m_funcIsValidID(uBaseID))
            {
                Debug.LogError("ApplyBlendTextureFromTemp strName = " + strName + "  uBaseID = " + uBaseID + " is Error");
                return m_funcGetInvalidID();
            }
            // An existing repeat with the same base and parameters is returned instead of creating
            // another one.
            uint uID = GetRepeatTextureLoadedFromTemp(uBaseID, tilling, offset, rotation);
            if (m_funcIsValidID(uID))
            {
                return uID;
            }
            // A new temp ID is returned at once; the record and slot are created only when
            // AddTexture's callback runs, which the host may do later.
            uID = m_funcGetNewTempRepeatID();
            ApplyRepeatTextureReal(uID, strName, uBaseID, tilling, offset, rotation, onFinishedCallback);
            return uID;
        }
        //NDR
        void ApplyRepeatTextureReal(uint uRepeatID, string strName, uint uBaseID, Vector2 tilling, Vector2 offset, float rotation, AddTextureCallback onFinishedCallback = null)
        {
            //Base
            if (!IsValidID(uBaseID))
            {
                return;
            }
            // The new texture is registered under the base texture's JSON GUID, so it shares the
            // base image and differs only in tiling, offset and rotation.
            string strBaseJsonGuid = GetTextureJsonGuid(uBaseID);
            if (strBaseJsonGuid == "")
            {
                return;
            }
            // The callback runs for failures too: when m_funcAddTexture is missing, AddTexture
            // calls it with an error text and the invalid ID.
            AddTexture(uRepeatID, strName, strBaseJsonGuid, uBaseID, tilling, offset, rotation, (string strErrorTips, uint uNewTextureID) =>
            {
                RepeatTextureData data = new RepeatTextureData();
                data.strName = strName;
                data.uID = uNewTextureID;
                data.uBaseID = uBaseID;
                MatInfo matInfo = GetMatInfo();
                data.tillingX = tilling.x;
                data.tillingY = tilling.y;
                data.offsetX = offset.x;
                data.offsetY = offset.y;
                data.rotation = rotation;
                // ApplyRepeatTexture appends the slot and post-increments NextTextureIndex, so the
                // index stored on the next lines is one below the counter.
                ApplyRepeatTexture(uNewTextureID, uBaseID, tilling, offset, rotation);
                data.nTextureIndex = matInfo.NextTextureIndex - 1;
                m_listRepeatData.Add(data);
                if (onFinishedCallback != null)
                {
                    onFinishedCallback(strErrorTips, uNewTextureID);
                }
            });
        }

        bool IsRepeatTextureLoaded(uint uID)
        {
            // Same role as IsBlendTextureLoaded for repeat records: a hit sets the current slot,
            // and a record with an invalid base ID counts as not loaded.
            if (m_listRepeatData == null || m_listRepeatData.Count <= 0)
            {
                return false;
            }
            foreach (RepeatTextureData temp in m_listRepeatData)
            {
                RepeatTextureData item = temp;
                if (item.uID == uID)
                {
                    uint uBaseID = item.uBaseID;
                    if (!m_funcIsValidID(uBaseID))
                    {
                        Debug.LogError("RepeatTexture uBaseID = " + uBaseID + " is Error");
                        return false;
                    }
                    m_nCurTextureIndex = item.nTextureIndex;
                    return true;
                }
            }
            return false;
        }

        public void ApplyRepeatTexture(SimpleRepeatTextureData repeatTextureData, bool bAddBlock = true)
        {
            ApplyRepeatTexture(repeatTextureData.textureId, repeatTextureData.baseTextureId, repeatTextureData.tilling, repeatTextureData.offset, repeatTextureData.rotation, bAddBlock);
        }

        public void ApplyRepeatTexture(uint uID, uint uBaseTextureID, Vector2 tilling, Vector2 offset, float rotation, bool bAddBlock = true)
        {
            // A repeat that names itself as its base is refused, with no slot added.
            if (uID == uBaseTextureID)
            {
                Debug.Log("uID == uBaseTextureID");
                return;
            }
            // The slot is appended first and then numbered from the post-incremented counter, so
            // the list position and nTextureIndex stay equal as long as every slot is added this
            // way.
            TextureInfo info = new TextureInfo { uTextureID = uID, uBaseTextureID = uBaseTextureID, diffuse = DefaultTexture, tillingX = tilling.x, tillingY = tilling.y, offsetX = offset.x, offsetY = offset.y, rotation = rotation };
            MatInfo matInfo = GetMatInfo();
            matInfo.texInfoList.Add(info);
            info.nTextureIndex = matInfo.NextTextureIndex++;
            if (loadTextureEvent != null)
            {
                // The base ID is what gets loaded, so the repeat shows the base image; the tiling,
                // offset and rotation travel in info.
                loadTextureEvent(uBaseTextureID, info.nTextureIndex, info, OnLoadTextureFinishedCallback);
            }
            if (bAddBlock)
            {
                AddBlock(info);
            }
        }

        internal static void CreateInstance()
        {
            if (Instance == null)
            {
                Instance = new MaterialMgr();
                // Thresholds are read from config only once, when the singleton is created.
                Instance.InitBlendMaterialThreshold();
            }
        }

        public static void DestroyInstance()
        {
            if (Instance != null)
            {
                // Releases the default normal texture before the reference is dropped; the MatInfo
                // and the delegates are not touched.
                Instance.DestorySelf();
                Instance = null;
            }
        }

        public Texture2D defaultNormal = null;
        private MaterialMgr()
        {
            // A 2×2 RGBA32 texture with no mipmaps, created with the linear flag set.
            defaultNormal = new Texture2D(2, 2, TextureFormat.RGBA32, false, true);
            // RGB (128, 128, 255) is the usual encoding of a flat tangent-space normal pointing
            // straight out of the surface.
            defaultNormal.SetPixels32(0, 0, 2, 2, new Color32[4]
            {
            new Color32(128, 128, 255, 25),
            new Color32(128, 128, 255, 25),
            new Color32(128, 128, 255, 25),
            new Color32(128, 128, 255, 25)
            });
            defaultNormal.Apply();
        }

        void DestorySelf()
        {
            if (defaultNormal != null)
            {
                UnityEngine.Object.Destroy(defaultNormal);
            }
        }

        MatInfo m_MatInfo;
        Texture DefaultTexture;

        internal void InitMatInfo(List<MatInfo> matInfoList, Texture defaultTex)
        {
            // A wrong list count is only logged; the loop still runs and only the first MatInfo is
            // kept.
            if (matInfoList == null || matInfoList.Count != 1)
            {
                Debug.LogError("InitMatInfo is Error !");
            }
            for (int i = 0; i < matInfoList.Count; i++)
            {
                if (matInfoList[i].baseLayerTemplate != null)
                {
                    // Every normal slot of each template material that exists gets the flat
                    // default normal bound.
                    for (int j = 0; j < matInfoList[i].normalSlots.Length; j++)
                        matInfoList[i].baseLayerTemplate.SetTexture(matInfoList[i].normalSlots[j], defaultNormal);
                }

                if (matInfoList[i].addLayerTemplate != null)
                {
                    for (int j = 0; j < matInfoList[i].normalSlots.Length; j++)
                        matInfoList[i].addLayerTemplate.SetTexture(matInfoList[i].normalSlots[j], defaultNormal);
                }

                if (matInfoList[i].HeightMapTemlate != null)
                {
                    for (int j = 0; j < matInfoList[i].normalSlots.Length; j++)
                        matInfoList[i].HeightMapTemlate.SetTexture(matInfoList[i].normalSlots[j], defaultNormal);
                }

                if (matInfoList[i].farMeshTemplate != null)
                {
                    for (int j = 0; j < matInfoList[i].normalSlots.Length; j++)
                        matInfoList[i].farMeshTemplate.SetTexture(matInfoList[i].normalSlots[j], defaultNormal);
                }

            }
            // The material set is built from this MatInfo, so InitMatInfo must come before any
            // slot or material method; calling it again replaces both.
            m_MatInfo = matInfoList[0];
            DefaultTexture = defaultTex;
            m_nCurTextureID = 0;
            groundMaterialSet = new ChunkRenderObjectMaterialSet(GetMatInfo());
        }




        /// <summary>
        /// Plain textures use unit tiling, zero offset and no rotation.
        /// </summary>
        public void AddTexture(uint uTextureID, string strName, string strJsonGuid, uint uBaseTextureID = 0, AddTextureCallback onFinishedCallback = null)
        {
            AddTexture(uTextureID, strName, strJsonGuid, uBaseTextureID, Vector2.one, Vector2.zero, 0, onFinishedCallback);
        }

        public void AddTexture(uint uTextureID, string strName, string strJsonGuid, uint uBaseTextureID, Vector2 tilling, Vector2 offset, float rotation = 0, AddTextureCallback onFinishedCallback = null)
        {
            if (m_funcAddTexture != null)
            {
                m_funcAddTexture(uTextureID, strName, strJsonGuid, tilling, offset, rotation, onFinishedCallback);
            }
            else
            {
                string strErrorTips = "m_funcAddTexture is null uTextureID = " + uTextureID + "  strName = " + strName + "  strJsonGuid = " + strJsonGuid;
                // Without an invalid-ID getter the callback receives 0.
                uint uInvalidID = 0; 
                if (m_funcGetInvalidID != null)
                {
                    uInvalidID = m_funcGetInvalidID();
                }
                if (onFinishedCallback != null)
                {
                    onFinishedCallback(strErrorTips, uInvalidID);
                }
            }
            // The GUID is recorded as used even when no add delegate was set and the callback
            // reported an error; duplicates are ignored.
            AddUsedTexture(strJsonGuid);
        }

        public MatInfo GetMatInfo()
        {
            return m_MatInfo;
        }

        /// <summary>
        /// True when at least one slot holds an ID the host calls local; an unset MatInfo or an
        /// empty slot list gives false.
        /// </summary>
        public bool IsLocalMatInfo()
        {
            MatInfo ret = m_MatInfo;
            if (ret == null)
            {
                return false;
            }

            List<TextureInfo> texInfoList = ret.texInfoList;
            if (texInfoList == null || texInfoList.Count <= 0)
            {
                return false;
            }

            foreach (TextureInfo info in texInfoList)
            {
                uint uTextureID = info.uTextureID;
                if (m_funcIsLocalID(uTextureID))
                {
                    return true;
                }
            }
            return false;
        }

        public string GetTextureJsonGuid(uint uID)
        {
            // An empty string means "no GUID"; ApplyRepeatTextureReal checks for it and stops.
            if (m_fucGetTextureJsonGuid == null)
            {
                Debug.LogError("m_fucGetTextureJsonGuid = null");
                return "";
            }
            return m_fucGetTextureJsonGuid(uID);
        }

        /// <summary>
        /// The index is used as a list position, which holds because slots are appended in index
        /// order.
        /// </summary>
        public TextureInfo GetTextureInfoByIndex(int nTextureIndex)
        {
            if (nTextureIndex < 0)
            {
                return null;
            }
            MatInfo matInfo = m_MatInfo;
            if (matInfo == null || matInfo.texInfoList == null || matInfo.texInfoList.Count <= nTextureIndex)
            {
                return null;
            }
            return matInfo.texInfoList[nTextureIndex];
        }

        /// <summary>
        /// Sends an existing slot back through the load delegate so its image is fetched again into
        /// the same slot index.
        /// </summary>
        private void ReApplyTexture(uint uID, int nTextureIndex)
        {
            TextureInfo info = GetTextureInfoByIndex(nTextureIndex);
            if (info == null)
            {
                return;
            }
            if (loadTextureEvent != null)
            {
                loadTextureEvent(uID, nTextureIndex, info, OnLoadTextureFinishedCallback);
            }
        }

        //无意义ID也返回
        TextureInfo GetTextureInfoByID(uint uID)
        {
            // Returns the first slot with this ID that is not a blend sub-slot, or null.
            MatInfo matInfo = m_MatInfo;
            if (matInfo == null || matInfo.texInfoList == null || matInfo.texInfoList.Count <= 0)
            {
                return null;
            }
            for (int i = 0; i < matInfo.texInfoList.Count; i++)
            {
                if (matInfo.texInfoList[i].uTextureID == uID)
                {
                    if (!IsBlendSubTexture(i, uID))
                    {
                        return matInfo.texInfoList[i];
                    }
                }
            }
            return null;
        }

        public void ReApplyTextureByID(uint uID)
        {
            BlendTextureData blendData = new BlendTextureData();
            // A blend ID owns no slot of its own, so both of its sub-texture slots are reloaded
            // instead.
            if (GetBlendDataByID(uID, ref blendData))
            {
                uint uSurfaceID = blendData.dataSurface.uID;
                int nSurfaceIndex = blendData.dataSurface.nTextureIndex;
                ReApplyTexture(uSurfaceID, nSurfaceIndex);
                uint uSideID = blendData.dataSideface.uID;
                int nSideIndex = blendData.dataSideface.nTextureIndex;
                ReApplyTexture(uSideID, nSideIndex);
            }
            else
            {
                TextureInfo info = GetTextureInfoByID(uID);
                if (info == null)
                {
                    return;
                }
                ReApplyTexture(info.uTextureID, info.nTextureIndex);
            }
        }

        /// <summary>
        /// Entry point for applying any texture by ID: already loaded blends and repeats return
        /// early after setting the current slot, and the texture type from the host selects the
        /// apply path.
        /// </summary>
        public void ApplyTextureByID(uint uID)
        {
            if (!m_funcIsValidID(uID))
            {
                return;
            }
            if (m_fucGetTextureDataType == null)
            {
                Debug.LogError("m_fucGetTextureDataType is null");
            }
            // Blend and repeat records are checked before the type lookup, so an ID already loaded
            // as either never asks the host for its type.
            if (IsBlendTextureLoaded(uID))
            {
                return;
            }
            if (IsRepeatTextureLoaded(uID))
            {
                return;
            }
            TextureDataType nTextureDataType = m_fucGetTextureDataType(uID);
            if (nTextureDataType == TextureDataType.None)
            {
                Debug.LogError("nTextureDataType is None  uID = " + uID);
                return;
            }
            switch (nTextureDataType)
            {
                case TextureDataType.Common:
                    // Plain textures are appended only when no non-blend slot holds the ID;
                    // IsTextureLoaded otherwise sets the current slot.
                    if (!IsTextureLoaded(uID))
                    {
                        ApplyTextureUnCheckLoaded(uID, Vector2.one, Vector2.zero, 0);
                    }
                    break;
                case TextureDataType.Blend:
                    {
                        // The host loads the blend definition and then calls
                        // ApplyBlendTextureFromNDR with the blend ID and both sub-texture IDs.
                        loadBlendTextureEvent(uID, ApplyBlendTextureFromNDR);
                        break;
                    }
                case TextureDataType.Repeat:
                    {
                        if (!IsTextureLoaded(uID))
                        {
                            //三参贴图，从json读出分量
                            SimpleRepeatTextureData repeatTextureData = loadRepeatTextureEvent(uID);
                            // The host supplies the repeat's parameters; ApplyRepeatTexture
                            // appends the slot and loads the base image.
                            ApplyRepeatTexture(repeatTextureData, true);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Always appends a new slot, even if the ID already has one; the callers check for that
        /// first when they need to.
        /// </summary>
        public void ApplyTextureUnCheckLoaded(uint uID, Vector2 tilling, Vector2 offset, float rotation, bool bAddBlock = true)
        {
            // A plain texture is its own base, so the loader fetches its own image.
            TextureInfo info = new TextureInfo { uTextureID = uID, uBaseTextureID = uID, diffuse = DefaultTexture, tillingX = tilling.x, tillingY = tilling.y, offsetX = offset.x, offsetY = offset.y, rotation = rotation };
            MatInfo matInfo = GetMatInfo();
            matInfo.texInfoList.Add(info);
            info.nTextureIndex = matInfo.NextTextureIndex++;
            if (loadTextureEvent != null)
            {
                loadTextureEvent(uID, info.nTextureIndex, info, OnLoadTextureFinishedCallback);
            }
            if (bAddBlock)
            {
                AddBlock(info);
            }
        }

        public uint GetTextureIDByJsonGuid(string strJsonGuid)
        {
            return m_funcGetTextureIDByJsonGuid(strJsonGuid);
        }

        public bool IsValidID(uint uTextureID)
        {
            return m_funcIsValidID(uTextureID);
        }

        /// <summary>
        /// Only records the slot as current.
        /// </summary>
        private void AddBlock(TextureInfo needAddTexInfo)
        {
            m_nCurTextureIndex = needAddTexInfo.nTextureIndex;
        }

        /// <summary>
        /// Unlike IsTextureLoaded, this returns the slot's stored nTextureIndex and does not change
        /// the current slot; -1 means not found or only used inside a blend.
        /// </summary>
        public int GetTextureIndexByTextureID(uint uID)
        {
            MatInfo matInfo = m_MatInfo;
            if (matInfo == null || matInfo.texInfoList == null || matInfo.texInfoList.Count <= 0)
            {
                return -1;
            }
            for (int i = 0; i < matInfo.texInfoList.Count; i++)
            {
                TextureInfo info = matInfo.texInfoList[i];
                uint uTextureID = info.uTextureID;
                int nTextureIndex = info.nTextureIndex;
                if (uTextureID == uID)
                {
                    if (!IsBlendSubTexture(nTextureIndex, uID))
                    {
                        return nTextureIndex;
                    }
                }
            }
            return -1;
        }

        public bool IsTextureLoaded(uint uID)
        {
            MatInfo matInfo = m_MatInfo;
            if (matInfo == null || matInfo.texInfoList == null || matInfo.texInfoList.Count <= 0)
            {
                return false;
            }
            for (int i = 0; i < matInfo.texInfoList.Count; i++)
            {
                if (matInfo.texInfoList[i].uTextureID == uID && !IsBlendSubTexture(i, uID))
                {
                    // The list position is taken as the slot index here.
                    m_nCurTextureIndex = i;
                    return true;
                }
            }
            return false;
        }

        int _maxBlendCount = 0;
        public int MaxBlendCount
        {
            get { return _maxBlendCount; }
        }

        /// <summary>
        /// Rounds the slot count up to a whole number of draws of TexturePerDraw slots, counting at
        /// least one slot. With 5 slots and 4 per draw: ceil(5 / 4) * 4 = 8; with 0 slots the
        /// result is 4.
        /// </summary>
        public void CalculateMaxBlendCount()
        {
            _maxBlendCount = 0;
            // NextTextureIndex is the number of slots handed out so far.
            int nTextureCount = m_MatInfo.NextTextureIndex;
            _maxBlendCount = Mathf.Max(Mathf.CeilToInt((float)Mathf.Max(nTextureCount, 1) / MaterialMgr.TexturePerDraw) * MaterialMgr.TexturePerDraw, _maxBlendCount);
        }

        private ChunkRenderObjectMaterialSet groundMaterialSet = null;

        /// <summary>
        /// The material set maps the requested slot indices onto a material; mapListWithOld is
        /// filled by it.
        /// </summary>
        public Material GetGroundBaseLayerMaterial(List<int> textureIndexList, out List<int> mapListWithOld)
        {
            return groundMaterialSet.GetBaseLayerMaterial(textureIndexList, out mapListWithOld);
        }

        public Material GetGroundAddLayerMaterial(List<int> textureIndexList, out List<int> mapListWithOld)
        {
            return groundMaterialSet.GetAddLayerMaterial(textureIndexList, out mapListWithOld);
        }

        public Material GetFarMeshMaterial(List<int> textureIndexList, out List<int> mapListWithOld)
        {
            return groundMaterialSet.GetFarMeshMaterial(textureIndexList, out mapListWithOld);
        }

        public void UpdateHeightMapMeterial(List<int> textureIndexList, ref Material mat)
        {
            groundMaterialSet.UpdateHeightMapMeterial(textureIndexList, ref mat, true);
        }



        public delegate void LoadTextureFinishedCallback(int textureIndex, TextureInfo textureInfo);
        public delegate void LoadTexture(uint uTextureID, int textureIndex, TextureInfo textureInfo, LoadTextureFinishedCallback callback);

        /// 单张贴图下载完成即调用
        private void OnLoadTextureFinishedCallback(int textureIndex, TextureInfo textureInfo)
        {
            if (groundMaterialSet != null && textureInfo.bLoadSuccess)
            {
                groundMaterialSet.UpdateMaterialTexture(textureIndex, textureInfo);
            }
        }

        public LoadTexture loadTextureEvent;

        /// <summary>
        /// Bulk loader: receives a list of slots and the per-slot completion callback.
        /// </summary>
        public Action<List<TextureInfo>, LoadTextureFinishedCallback> multiLoadTexturesEvent;

        /// 多张贴图全部下载完成回调
        private void OnLoadTexturesFinishedCallback(List<TextureInfo> textureInfoList)
        {
            if (groundMaterialSet != null)
            {
                foreach (var textureInfo in textureInfoList)
                {
                    groundMaterialSet.UpdateMaterialTexture(textureInfo.nTextureIndex, textureInfo);
                }
            }
        }


        /// <summary>
        /// Clears blend and repeat records, the material set and the MatInfo's contents; delegates,
        /// thresholds and the default textures stay, so InitMatInfo must have run first.
        /// </summary>
        public void Clear()
        {
            m_listRepeatData.Clear();
            m_listBlendData.Clear();
            groundMaterialSet.Clear();
            m_MatInfo.Clear();
        }

        //UsedTextures
        public GetTextureDataTypeCallback m_fucGetTextureDataType;
        public GetTextureJsonGuidCallback m_fucGetTextureJsonGuid;
        public GetTextureIDByJsonGuidCallback m_funcGetTextureIDByJsonGuid;
        public AddTextureDelegate m_funcAddTexture;
        public IsLocalIDCallback m_funcIsLocalID;

        public GetTextureList m_getTextureListEvent;

        /// <summary>
        /// Entries are either a JSON GUID or the prefixed blend ID, so each entry is compared
        /// against both forms.
        /// </summary>
        public bool IsAllreadyInUsedTextures(uint uID)
        {
            
            MatInfo matInfo = GetMatInfo();
            if (matInfo != null && matInfo.usedTexInfoList != null)
            {
                for (int i = 0; i < matInfo.usedTexInfoList.Count; i++)
                {
                    if (IsEqualUsedTexture(matInfo.usedTexInfoList[i], uID))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the live list held by the MatInfo, or null when there is none.
        /// </summary>
        public List<string> GetUsedTextures()
        {
            MatInfo matInfo = GetMatInfo();
            if (matInfo != null && matInfo.usedTexInfoList != null)
            {
                return matInfo.usedTexInfoList;
            }
            return null;
        }

        void AddUsedTexture(string guid)
        {
            MatInfo matInfo = GetMatInfo();
            if (matInfo != null && matInfo.usedTexInfoList != null)
            {
                if (!matInfo.usedTexInfoList.Contains(guid))
                {
                    matInfo.usedTexInfoList.Add(guid);
                }
            }
        }

        /// <summary>
        /// Blend IDs have no GUID of their own and are stored as the prefixed ID; every other ID is
        /// stored by its JSON GUID.
        /// </summary>
        public void AddUsedTextureByID(uint uID)
        {
            if (IsAllreadyInUsedTextures(uID))
            {
                return;
            }
            BlendTextureData data = new BlendTextureData();
            if (GetBlendDataByID(uID, ref data))
            {
                // For example, blend ID 42 is stored as "uID:42".
                m_MatInfo.usedTexInfoList.Add(GetTextureBlendUIDWithPrefix(uID));
            }
            else
            {
                m_MatInfo.usedTexInfoList.Add(GetTextureJsonGuid(uID));
            }
        }

        public void RemoveUsedTextureByID(uint uID)
        {
            if (IsAllreadyInUsedTextures(uID))
            {
                for (int i = 0; i < m_MatInfo.usedTexInfoList.Count; i++)
                {
                    if (IsEqualUsedTexture(m_MatInfo.usedTexInfoList[i], uID))
                    {
                        m_MatInfo.usedTexInfoList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the host once for the GUID on each comparison.
        /// </summary>
        bool IsEqualUsedTexture(string usedUID, uint uID)
        {
            return usedUID == GetTextureJsonGuid(uID) || usedUID == GetTextureBlendUIDWithPrefix(uID);
        }

        public string GetTextureBlendUIDWithPrefix(uint uID)
        {

            // The prefix keeps blend entries distinct from GUID entries in the same list.
            return blendUIDPrefix + uID;
        }

        /// <summary>
        /// Moves a matching entry to the end of the used list, e.g. sticking "a" in [a, b, c] gives
        /// [b, c, a]; the scan runs backwards so the match closest to the end is moved.
        /// </summary>
        public bool StickUsedTextureByID(uint uID)
        {

            string strUID = "";
            for (int i = m_MatInfo.usedTexInfoList.Count - 1; i >= 0; i--)
            {
                // The last entry is skipped because it is already at the end; if only the last
                // entry matches, the method returns false.
                if (i == m_MatInfo.usedTexInfoList.Count - 1)
                { continue; }
                if (IsEqualUsedTexture(m_MatInfo.usedTexInfoList[i], uID))
                {
                    strUID = m_MatInfo.usedTexInfoList[i];
                    m_MatInfo.usedTexInfoList.RemoveAt(i);
                    m_MatInfo.usedTexInfoList.Add(strUID);
                    return true;
                }
            }
            return false;
        }

        public void GetTextureListByJsonGuid(string strJsonGuid, Action<List<string>> callback)
        {
            // An invalid ID is only logged; the list event is still called with it.
            uint uID = m_funcGetTextureIDByJsonGuid(strJsonGuid);
            if (!m_funcIsValidID(uID))
            {
                Debug.LogError("ApplyTextureEx is Error strJsonGuid = " + strJsonGuid);
            }
            if (m_getTextureListEvent != null)
            {
                List<string> list = m_getTextureListEvent(uID);
                if (callback != null)
                {
                    callback(list);
                }
            }
        }

        public void GetTextureListByID(uint uID, Action<List<string>> callback)
        {
            if (!m_funcIsValidID(uID))
            {
                Debug.LogError("ApplyTextureEx is Error uID = " + uID);
            }
            if (m_getTextureListEvent != null)
            {
                // The callback runs only when the list event is set; without it, the caller is
                // never called back.
                List<string> list = m_getTextureListEvent(uID);
                if (callback != null)
                {
                    callback(list);
                }
            }
        }

        [System.Obsolete("历史遗留接口，仅用于兼容老版地形文件。建议使用 ApplyTextureByID 等接口")]
        public List<TextureInfo> AddTextureInfosByTextureGuidList(List<string> textureGuidList)
        {
            MatInfo matInfo = GetMatInfo();
            List<TextureInfo> ret = new List<TextureInfo>();
            foreach (string item in textureGuidList)
            {
                // Invalid IDs are logged but still get a slot.
                uint uID = CallBackForTextureIDEvent(item);
                if (!m_funcIsValidID(uID))
                {
                    Debug.LogError("AddTextureInfosByTextureGuid failed, textureGuid = " + item);
                }
                // The bulk add methods only append slots and set the current one; none of them
                // requests images, which ApplyTextureInfoListByMultiLoad does afterwards.
                TextureInfo info = new TextureInfo { uTextureID = uID, diffuse = DefaultTexture, tillingX = 1.0f, tillingY = 1.0f, offsetX = 0.0f, offsetY = 0.0f, rotation = 0 };
                matInfo.texInfoList.Add(info);
                info.nTextureIndex = matInfo.NextTextureIndex++;
                ret.Add(info);
                AddBlock(info);
            }
            return ret;
        }

        [System.Obsolete("历史遗留接口，仅用于兼容老版地形文件。建议使用 ApplyTextureByID 等接口")]
        public List<TextureInfo> AddTextureInfoByJsonGuidList(List<string> jsonGuidList)
        {
            MatInfo matInfo = GetMatInfo();
            List<TextureInfo> ret = new List<TextureInfo>();
            foreach (string item in jsonGuidList)
            {
                uint uID = m_funcGetTextureIDByJsonGuid(item);
                if (!m_funcIsValidID(uID))
                {
                    Debug.LogError("AddTextureInfoByJsonGuid failed, jsonGuid = " + item);
                }
                TextureInfo info = new TextureInfo { uTextureID = uID, uBaseTextureID = uID, diffuse = DefaultTexture, tillingX = 1.0f, tillingY = 1.0f, offsetX = 0.0f, offsetY = 0.0f, rotation = 0 };
                matInfo.texInfoList.Add(info);
                info.nTextureIndex = matInfo.NextTextureIndex++;
                ret.Add(info);
                AddBlock(info);
            }
            return ret;
        }

        public List<TextureInfo> AddTextureInfoByTextureIdList(List<uint> textureIdList)
        {
            MatInfo matInfo = GetMatInfo();
            List<TextureInfo> ret = new List<TextureInfo>();
            foreach (uint item in textureIdList)
            {
                TextureInfo info = null;
                // Repeat IDs take their base and parameters from the host; plain IDs, or repeats
                // when no repeat loader is set, become their own base with default parameters.
                if (m_funcIsRepeatID(item) && loadRepeatTextureEvent != null)
                {
                    SimpleRepeatTextureData repeatTextureData = loadRepeatTextureEvent(item);
                    // A repeat that names itself as its base is skipped, so the returned list can
                    // be shorter than the input.
                    if (repeatTextureData.textureId == repeatTextureData.baseTextureId)
                    {
                        Debug.Log("textureId == baseTextureId");
                        continue;
                    }
                    info = new TextureInfo {
                        uTextureID = repeatTextureData.textureId,
                        uBaseTextureID = repeatTextureData.baseTextureId,
                        diffuse = DefaultTexture,
                        tillingX = repeatTextureData.tilling.x,
                        tillingY = repeatTextureData.tilling.y,
                        offsetX = repeatTextureData.offset.x,
                        offsetY = repeatTextureData.offset.y,
                        rotation = repeatTextureData.rotation
                    };
                }
                else
                {
                    info = new TextureInfo { uTextureID = item, uBaseTextureID = item, diffuse = DefaultTexture, tillingX = 1f, tillingY = 1f, offsetX = 0f, offsetY = 0f, rotation = 0f };
                }
                matInfo.texInfoList.Add(info);
                info.nTextureIndex = matInfo.NextTextureIndex++;
                ret.Add(info);
                AddBlock(info);
            }
            return ret;
        }

        public List<TextureInfo> AddTextureInfoByRepeatTextureDataList(List<RepeatTextureData> repeatTextureDataList)
        {
            MatInfo matInfo = GetMatInfo();
            List<TextureInfo> ret = new List<TextureInfo>();
            foreach(RepeatTextureData item in repeatTextureDataList)
            {
                // Records are turned straight into slots, numbered afresh; the index stored in
                // each record is not read, and m_listRepeatData is not updated.
                TextureInfo info = new TextureInfo
                {
                    uTextureID = item.uID,
                    uBaseTextureID = item.uBaseID,
                    diffuse = DefaultTexture,
                    tillingX = item.tillingX,
                    tillingY = item.tillingY,
                    offsetX = item.offsetX,
                    offsetY = item.offsetY,
                    rotation = item.rotation
                };
                matInfo.texInfoList.Add(info);
                info.nTextureIndex = matInfo.NextTextureIndex++;
                ret.Add(info);
                AddBlock(info);
            }
            return ret;
        }

        /// <summary>
        /// Passes the slots, usually those returned by the bulk add methods, to the host's bulk
        /// loader with the per-slot callback, so each slot's material texture is updated as its
        /// image arrives; nothing is loaded when no bulk loader is set.
        /// </summary>
        public void ApplyTextureInfoListByMultiLoad(List<TextureInfo> textureInfoList )
        {
            if (multiLoadTexturesEvent != null)
            {
                multiLoadTexturesEvent(textureInfoList, OnLoadTextureFinishedCallback);
            }
        }


    }
}
