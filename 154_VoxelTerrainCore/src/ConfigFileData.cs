/*
 * Gathers a terrain scene's save settings into one object and moves them between the live scene, a
 * JSON config file and protobuf bytes. The save that takes a map file first calls
 * CollectConfigFileData, which rebuilds the material list, area water flags, ocean flags (only
 * when a shore mask exists), map path and terrain type from scene singletons. It then writes JSON
 * nested as body, then VoxelTerrainConfig. Load walks the same nesting back into the fields,
 * failing only when the envelope, Version or material list is absent. The fields are the shared
 * state between both directions, so the two-argument Save writes whatever the last collect or load
 * left behind.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using ProtoBuf;

namespace VoxelTerrainCore
{
    /// <summary>
    /// Wraps the material list so it travels as protobuf member 1 of ConfigFileData; both
    /// CollectMaterialConfigInfo and LoadMaterialConfigInfo replace the whole object rather than
    /// appending to it.
    /// </summary>
    [ProtoContract]
    internal class MaterialConfigInfo
    {
        [ProtoMember(1)]
        public List<MaterialConfigData> listMaterialConfigData;
    }

    //水对象配置数据
    internal class AreaWaterConfigData
    {
        public bool isWave;        //是否需要创建波浪
        public bool isReflection;    //是否需要创建反射效果
        public bool isUnderWater;    //是否需要创建水下效果
        public bool isBelowInscatter;  //是否需要创建障碍物散射效果
        public bool isRefraction;    //是否需要创建折射效果
    }

    /// <summary>
    /// Neither this class nor the ConfigFileData field holding it has protobuf attributes, so area
    /// water settings survive only through the JSON path; the list holds one entry per area water.
    /// </summary>
    internal class AreaWaterConfigInfo
    {
        public List<AreaWaterConfigData> listAreaWaterConfigData;
    }

    [ProtoContract]
    public class ConfigFileData
    {
        /// <summary>
        /// Must be non-null before either public Save writes JSON, because SaveMaterialConfigInfo
        /// reads its list without a null check; a collect, or a Load that got past the Material key
        /// check, sets it.
        /// </summary>
        [ProtoMember(1)]
        internal MaterialConfigInfo m_MaterialConfigInfo;

        /// <summary>
        /// After Load this is strRootPath joined to the stored relative path, and Save strips the
        /// root off again.
        /// </summary>
        [ProtoMember(2)]
        public string m_strMapFile;

        [ProtoMember(3)]
        public string m_strMapFileGuid;

        /// <summary>
        /// Left as it was when no shore mask exists at collect time, or when the JSON has no
        /// OceanConfigData node.
        /// </summary>
        [ProtoMember(4)]
        internal OceanConfigData m_oceanConfigData;

        internal AreaWaterConfigInfo m_AreaWaterConfigInfo;

        /// <summary>
        /// These two strings are the only values CollectConfigFileData assigns to m_terrainType:
        /// voxel for Voxel_Terrain and heightmap for every other terrain type. Load copies in
        /// whatever string it finds under strTerrainType.
        /// </summary>
        static public readonly string type_voxel = "voxel";
        static public readonly string type_heightmap = "heightmap";

        /// <summary>
        /// Written as the Version key inside VoxelTerrainConfig on every save; Load only requires
        /// that key to exist.
        /// </summary>
        private float m_fVersion = 1.0f;
        public string m_terrainType = type_voxel;

        /// <summary>
        /// Null until SetDependGuids runs or a Load finds a DependGuids key; SaveDependGuids adds
        /// no entries while it is null or empty.
        /// </summary>
        private List<string> m_lstDependGuids = null;
        /// <summary>
        /// Keeps the caller's list object itself, so later changes the caller makes to it show up
        /// in the next save.
        /// </summary>
        public void SetDependGuids(List<string> lstDependGuids)
        {
            m_lstDependGuids = lstDependGuids;
        }
        //获取依赖Guid文件列表
        public List<string> GetDependGuids()
        {
            return m_lstDependGuids;
        }

        public void SetMapFileGuid(string strMapFileGuid)
        {
            m_strMapFileGuid = strMapFileGuid;
        }

        /// <summary>
        /// Because it sets the map guid to null, a save that follows directly, as in the
        /// three-argument Save, writes strMapFileGuid as an empty string; call SetMapFileGuid after
        /// this and then the two-argument Save to keep a guid. Collection reads the TerrainMap,
        /// AreaWaterManager, MaterialMgr and TextureManager singletons, which must all be ready.
        /// </summary>
        public void CollectConfigFileData(string strMapFile)
        {
            CollectMaterialConfigInfo();
            CollectAreaWaterConfigInfo();
            // Skipping here leaves m_oceanConfigData from a previous load or collect; Save applies
            // the same shore mask test, so that old value is not written out either.
            if (TerrainMap.GetInstance().AutoShoreMask != null)
            {
                CollectOceanConfigInfo();
            }
            m_strMapFile = strMapFile;
            m_strMapFileGuid = null;
            if(TerrainMap.GetInstance().terrainType == TerrainType.Voxel_Terrain)
            {
                m_terrainType = type_voxel;
            }
            else
            {
                m_terrainType = type_heightmap;
            }
        }

        //保存水对象信息
        private void CollectAreaWaterConfigInfo()
        {
            // Built fresh on each call so repeated saves do not pile up entries from earlier
            // collections.
            m_AreaWaterConfigInfo = new AreaWaterConfigInfo();
            m_AreaWaterConfigInfo.listAreaWaterConfigData = new List<AreaWaterConfigData>();
            Dictionary<GameObject, AreaWater> m_dicWaters =AreaWaterManager._Instance._AreaWaters;
            // With no waters the list stays empty; Save tests the dictionary count as well, so no
            // AreaWaterConfig node is written then.
            if (m_dicWaters.Count > 0)
            {
                foreach (KeyValuePair<GameObject, AreaWater> kv in m_dicWaters)
                {
                    AreaWaterConfigData m_AreaWaterConfigData = new AreaWaterConfigData();
                    // Every water GameObject key must carry WaveSpectrum, PlanarReflection and
                    // UnderWater components; the wave flag is the inverse of disableDisplacements,
                    // and the scatter and refraction flags come from the AreaWater value rather
                    // than a component.
                    Ceto.WaveSpectrum m_waveSpectrum = kv.Key.GetComponent<Ceto.WaveSpectrum>();
                    m_AreaWaterConfigData.isWave = !m_waveSpectrum.disableDisplacements;
                    Ceto.PlanarReflection m_planarReflection = kv.Key.GetComponent<Ceto.PlanarReflection>();
                    m_AreaWaterConfigData.isReflection = m_planarReflection.enabled;
                    Ceto.UnderWater m_underWater = kv.Key.GetComponent<Ceto.UnderWater>();
                    m_AreaWaterConfigData.isUnderWater = m_underWater.enabled;
                    m_AreaWaterConfigData.isBelowInscatter = kv.Value.isWaterPostEffect;
                    m_AreaWaterConfigData.isRefraction = kv.Value.isWaterRefraction;
                    m_AreaWaterConfigInfo.listAreaWaterConfigData.Add(m_AreaWaterConfigData);
                }
            }
        }

        /// <summary>
        /// Returns false when the body, VoxelTerrainConfig or Version key is absent, or when the
        /// material or map step fails; depend guids, ocean and area water are optional and never
        /// fail the load. A false return from the material step can still leave
        /// m_MaterialConfigInfo filled, since it is replaced before the entries are checked.
        /// </summary>
        public bool Load(JsonData json, string strRootPath)
        {
            if (json.IsEmpty())
                return false;


            if (!json.ContainsKey("body"))
                return false;

            if (!json["body"].ContainsKey("VoxelTerrainConfig"))
                return false;

            JsonData jsonConfig = json["body"]["VoxelTerrainConfig"];
            if (!jsonConfig.ContainsKey("Version"))
                return false;

            float fVersion = jsonConfig["Version"].AsFloat;
            if (!LoadMaterialConfigInfo(jsonConfig))
            {
                return false;
            }
            if (!LoadMapFilegInfo(jsonConfig, strRootPath))
            {
                return false;
            }
            // These three run only after the required parts succeed, and each leaves its field
            // untouched when its key is absent.
            LoadMapFileDependGuids(jsonConfig);
            LoadOceanConfigInfo(jsonConfig);
            LoadAreaWaterConfigInfo(jsonConfig);
            return true;
        }

        /// <summary>
        /// A present DependGuids key replaces any list given through SetDependGuids; each element
        /// becomes a string through ToString.
        /// </summary>
        private void LoadMapFileDependGuids(JsonData jsonConfig)
        {
            if (jsonConfig.IsEmpty())
                return;

            if (!jsonConfig.ContainsKey("DependGuids"))
                return;

            m_lstDependGuids = new List<string>();
            JsonData jsonDependGuids = jsonConfig["DependGuids"];
            for (int i = 0; i < jsonDependGuids.Count; ++i)
            {
                string strGuid = jsonDependGuids[i].ToString();
                m_lstDependGuids.Add(strGuid);
            }
        }

        /// <summary>
        /// Returns true for any non-empty config, since all three keys are optional and absent ones
        /// keep the current values. The stored path gets the root in front: root "Assets/" with
        /// "Maps/a.map" gives "Assets/Maps/a.map", which Save cuts back to "Maps/a.map" when given
        /// the same root.
        /// </summary>
        private bool LoadMapFilegInfo(JsonData jsonConfig, string strRootPath)
        {
            if (jsonConfig.IsEmpty())
                return false;

            if (jsonConfig.ContainsKey("strMapFile"))
            {
                string strOringalMapFile = jsonConfig["strMapFile"].AsString;
                m_strMapFile = strRootPath + strOringalMapFile;
            }

            if (jsonConfig.ContainsKey("strMapFileGuid"))
            {
                m_strMapFileGuid = jsonConfig["strMapFileGuid"].AsString;
            }

            if (jsonConfig.ContainsKey("strTerrainType"))
            {
                m_terrainType = jsonConfig["strTerrainType"].AsString;
            }

            return true;
        }

        /// <summary>
        /// A present OceanConfigData node makes a new object, so flags missing from the node take
        /// the new object's defaults instead of the old values; an empty node written by
        /// SaveOceanConfigData loads this way.
        /// </summary>
        private void LoadOceanConfigInfo(JsonData jsonConfig)
        {
            if (jsonConfig.IsEmpty())
                return;

            if (!jsonConfig.ContainsKey("OceanConfigData"))
                return;

            m_oceanConfigData = new OceanConfigData();

            JsonData jsonOcean = jsonConfig["OceanConfigData"];

            if (jsonOcean.ContainsKey("isLoadFoam"))
            {
                m_oceanConfigData.isLoadFoam = jsonOcean["isLoadFoam"].AsBool;
            }

            if (jsonOcean.ContainsKey("isUnderOcean"))
            {
                m_oceanConfigData.isUnderOcean = jsonOcean["isUnderOcean"].AsBool;
            }

            if (jsonOcean.ContainsKey("isBelowInscatter"))
            {
                m_oceanConfigData.isBelowInscatter = jsonOcean["isBelowInscatter"].AsBool;
            }

            if (jsonOcean.ContainsKey("isRefraction"))
            {
                m_oceanConfigData.isRefraction = jsonOcean["isRefraction"].AsBool;
            }

            if (jsonOcean.ContainsKey("isCausticsRay"))
            {
                m_oceanConfigData.isCausticsRay = jsonOcean["isCausticsRay"].AsBool;
            }

            if (jsonOcean.ContainsKey("isWave"))
            {
                m_oceanConfigData.isWave = jsonOcean["isWave"].AsBool;
            }

            if (jsonOcean.ContainsKey("isReflection"))
            {
                m_oceanConfigData.isReflection = jsonOcean["isReflection"].AsBool;
            }
        }

        /// <summary>
        /// Both keys must exist or nothing is built. Each entry lacking uTextureID or strJsonGuid
        /// logs an error and makes the result false, yet it is still added and the loop goes on, so
        /// every entry is read before returning; the other keys are optional and keep the new
        /// entry's defaults.
        /// </summary>
        private bool LoadMaterialConfigInfo(JsonData jsonConfig)
        {
            if (jsonConfig.IsEmpty())
                return false;

            if (!jsonConfig.ContainsKey("Material")
                || !jsonConfig["Material"].ContainsKey("MaterialConfigData"))
                return false;

            bool isSuccess = true;

            m_MaterialConfigInfo = new MaterialConfigInfo();
            m_MaterialConfigInfo.listMaterialConfigData = new List<MaterialConfigData>();

            JsonData jsonMaterial = jsonConfig["Material"]["MaterialConfigData"];
            for (int i = 0; i < jsonMaterial.Count; ++i)
            {
                MaterialConfigData materialConfig = new MaterialConfigData();
                JsonData jsonMatConfigData = jsonMaterial[i];
                if (jsonMatConfigData.ContainsKey("uTextureID"))
                {
                    materialConfig.uTextureID = jsonMatConfigData["uTextureID"].AsUint;
                }
                else
                {
                    UnityEngine.Debug.LogError("LoadMaterialConfigInfo is error");
                    isSuccess = false;
                }

                if (jsonMatConfigData.ContainsKey("uBaseTextureID"))
                {
                    materialConfig.uBaseTextureID = jsonMatConfigData["uBaseTextureID"].AsUint;
                }

                if (jsonMatConfigData.ContainsKey("strName"))
                {
                    materialConfig.strName = jsonMatConfigData["strName"].AsString;
                }

                if (jsonMatConfigData.ContainsKey("strJsonGuid"))
                {
                    materialConfig.strJsonGuid = jsonMatConfigData["strJsonGuid"].AsString;
                }
                else
                {
                    UnityEngine.Debug.LogError("LoadMaterialConfigInfo is error");
                    isSuccess = false;
                }

                if (jsonMatConfigData.ContainsKey("tillingX"))
                {
                    materialConfig.tillingX = jsonMatConfigData["tillingX"].AsFloat;
                }

                if (jsonMatConfigData.ContainsKey("tillingY"))
                {
                    materialConfig.tillingY = jsonMatConfigData["tillingY"].AsFloat;
                }

                if (jsonMatConfigData.ContainsKey("offsetX"))
                {
                    materialConfig.offsetX = jsonMatConfigData["offsetX"].AsFloat;
                }

                if (jsonMatConfigData.ContainsKey("offsetY"))
                {
                    materialConfig.offsetY = jsonMatConfigData["offsetY"].AsFloat;
                }

                if (jsonMatConfigData.ContainsKey("rotation"))
                {
                    materialConfig.rotation = jsonMatConfigData["rotation"].AsFloat;
                }

                m_MaterialConfigInfo.listMaterialConfigData.Add(materialConfig);
            }

            return isSuccess;
        }

        /// <summary>
        /// Reads all five flags from each entry without presence checks, matching
        /// SavaAreaWaterConfigData, which always writes all five. With no AreaWaterConfig node the
        /// current m_AreaWaterConfigInfo is kept.
        /// </summary>
        private void LoadAreaWaterConfigInfo(JsonData jsonConfig)
        {
            if (jsonConfig.IsEmpty())
                return;

            if (!jsonConfig.ContainsKey("AreaWaterConfig")
                || !jsonConfig["AreaWaterConfig"].ContainsKey("AreaWaterConfigData"))
                return;
            m_AreaWaterConfigInfo = new AreaWaterConfigInfo();
            m_AreaWaterConfigInfo.listAreaWaterConfigData = new List<AreaWaterConfigData>();
            JsonData m_jsonAreaWater = jsonConfig["AreaWaterConfig"]["AreaWaterConfigData"];
            for (int i = 0; i < m_jsonAreaWater.Count; ++i)
            {
                AreaWaterConfigData materialConfig = new AreaWaterConfigData();
                JsonData jsonMatConfigData = m_jsonAreaWater[i];
                materialConfig.isWave = jsonMatConfigData["isWave"].AsBool;
                materialConfig.isReflection = jsonMatConfigData["isReflection"].AsBool;
                materialConfig.isUnderWater = jsonMatConfigData["isUnderWater"].AsBool;
                materialConfig.isBelowInscatter = jsonMatConfigData["isBelowInscatter"].AsBool;
                materialConfig.isRefraction = jsonMatConfigData["isRefraction"].AsBool;
                m_AreaWaterConfigInfo.listAreaWaterConfigData.Add(materialConfig);
            }
        }

        /// <summary>
        /// Before writing, this replaces the material list, area water list, map path, guid,
        /// terrain type and, when a shore mask exists, the ocean flags with values from the scene.
        /// Values set earlier through Load are therefore overwritten, apart from the depend guids.
        /// </summary>
        public void Save(string strFilePath, string strMapFile, string strRootPath)
        {
            CollectConfigFileData(strMapFile);
            Save(strFilePath, strRootPath);
        }

        /// <summary>
        /// Writes the JSON config. m_strMapFile must begin with strRootPath. Its first
        /// strRootPath.Length characters are cut off for the file; the field itself keeps the
        /// full path, so saving again with the same root writes the same relative path.
        /// </summary>
        public void Save(string strFilePath, string strRootPath)
        {
            //记录数据
            JsonData josnConfig = new JsonData();
            // An empty or null map file is written as an empty string and skips the root cut
            // entirely.
            if (!string.IsNullOrEmpty(m_strMapFile))
            {
                int nRootPathLen = strRootPath.Length;
                string strRelativePath = m_strMapFile.Substring(nRootPathLen);
                josnConfig["strMapFile"] = strRelativePath;
            }
            else
            {
                josnConfig["strMapFile"] = "";
            }

            if (!string.IsNullOrEmpty(m_strMapFileGuid))
            {
                josnConfig["strMapFileGuid"] = m_strMapFileGuid;
            }
            else
            {
                josnConfig["strMapFileGuid"] = "";
            }

            // Terrain type falls back to voxel when empty, so the key is always present.
            if (!string.IsNullOrEmpty(m_terrainType))
            {
                josnConfig["strTerrainType"] = m_terrainType;
            }
            else
            {
                josnConfig["strTerrainType"] = type_voxel;
            }

            JsonData jsonMatConfigData = SaveMaterialConfigInfo();
            josnConfig.Add("Material", jsonMatConfigData);

            // DependGuids is always added, whether or not it holds entries.
            JsonData jsonDependGuids = SaveDependGuids();
            josnConfig.Add("DependGuids", jsonDependGuids);

            //保存海岸配置信息
            if (TerrainMap.GetInstance().AutoShoreMask != null)
            {
                JsonData jsonOceanConfigData = SaveOceanConfigData();
                josnConfig.Add("OceanConfigData", jsonOceanConfigData);
            }
            //保存水对象信息
            if (AreaWaterManager._Instance._AreaWaters.Count > 0 && m_AreaWaterConfigInfo != null)
            {
                JsonData jsonAreaWaterData = SavaAreaWaterConfigData();
                josnConfig.Add("AreaWaterConfig", jsonAreaWaterData);
            }
            Save(strFilePath, josnConfig);
        }



        /// <summary>
        /// An existing file is read and then cleared, so none of its old keys survive. The written
        /// shape is always a root holding body, which holds VoxelTerrainConfig with Version added
        /// beside the other keys, the same nesting Load checks.
        /// </summary>
        private void Save(string strFilePath, JsonData josnConfig)
        {
            JsonData json = null;
            if (File.Exists(strFilePath)) //如果有存档就读取存档
            {
                json = JsonUtils.ReadFromFile(strFilePath);
                json.Clear();
            }
            else //如果是新建的存档直接初始化一个根节点
            {
                json = JsonData.CreateEmptyObj();
            }

            josnConfig["Version"] = m_fVersion;

            //添加Body节点
            JsonData jsonBody = new JsonData();
            jsonBody.Add("VoxelTerrainConfig", josnConfig);

            json.Add("body", jsonBody);

            JsonUtils.WriteToFile(json, strFilePath);
        }

        /// <summary>
        /// Returns a node with one string per guid in list order; with no guids nothing is added to
        /// it.
        /// </summary>
        private JsonData SaveDependGuids()
        {
            JsonData jsonGuid = new JsonData();
            if (m_lstDependGuids != null && m_lstDependGuids.Count > 0)
            {
                foreach (string strGuid in m_lstDependGuids)
                {
                    jsonGuid.Add(strGuid);
                }
            }
            return jsonGuid;
        }

        /// <summary>
        /// The AreaWaterConfigData array is added only for a non-empty list; otherwise the node is
        /// empty and LoadAreaWaterConfigInfo skips it because that key is missing.
        /// </summary>
        private JsonData SavaAreaWaterConfigData()
        {
            JsonData m_jsonAreaWater = new JsonData();
            List<AreaWaterConfigData> listMaterialConfigData = m_AreaWaterConfigInfo.listAreaWaterConfigData;
            if (listMaterialConfigData != null && listMaterialConfigData.Count > 0)
            {
                JsonData jsonMatConfigData = new JsonData();
                foreach (AreaWaterConfigData materialConfigData in listMaterialConfigData)
                {
                    JsonData jsonMatData = new JsonData();
                    jsonMatData["isWave"] = materialConfigData.isWave;
                    jsonMatData["isReflection"] = materialConfigData.isReflection;
                    jsonMatData["isUnderWater"] = materialConfigData.isUnderWater;
                    jsonMatData["isBelowInscatter"] = materialConfigData.isBelowInscatter;
                    jsonMatData["isRefraction"] = materialConfigData.isRefraction;
                    jsonMatConfigData.Add(jsonMatData);
                }
                m_jsonAreaWater.Add("AreaWaterConfigData", jsonMatConfigData);
            }
            return m_jsonAreaWater;
        }

        /// <summary>
        /// With no ocean data the node is written empty, and Load turns that into an
        /// OceanConfigData holding only default flags.
        /// </summary>
        private JsonData SaveOceanConfigData()
        {
            JsonData joOceanConfigData = new JsonData();
            if (m_oceanConfigData != null)
            {
                joOceanConfigData["isLoadFoam"] = m_oceanConfigData.isLoadFoam;
                joOceanConfigData["isUnderOcean"] = m_oceanConfigData.isUnderOcean;
                joOceanConfigData["isBelowInscatter"] = m_oceanConfigData.isBelowInscatter;
                joOceanConfigData["isRefraction"] = m_oceanConfigData.isRefraction;
                joOceanConfigData["isCausticsRay"] = m_oceanConfigData.isCausticsRay;
                joOceanConfigData["isWave"] = m_oceanConfigData.isWave;
                joOceanConfigData["isReflection"] = m_oceanConfigData.isReflection;
            }
            return joOceanConfigData;
        }

        /// <summary>
        /// With no materials the list is written empty; Load needs MaterialConfigData to be there.
        /// </summary>
        private JsonData SaveMaterialConfigInfo()
        {
            JsonData jsonMatConfigInfo = new JsonData();
            List<MaterialConfigData> listMaterialConfigData = m_MaterialConfigInfo.listMaterialConfigData;
            JsonData jsonMatConfigData = new JsonData();
            jsonMatConfigData.SetJsonType(JsonType.Array);
            if (listMaterialConfigData != null && listMaterialConfigData.Count > 0)
            {
                foreach (MaterialConfigData materialConfigData in listMaterialConfigData)
                {
                    JsonData jsonMatData = new JsonData();
                    jsonMatData["uTextureID"] = materialConfigData.uTextureID;

                    jsonMatData["uBaseTextureID"] = materialConfigData.uBaseTextureID;

                    // A null name is written as an empty string, while strJsonGuid below is
                    // written exactly as it is.
                    if (!string.IsNullOrEmpty(materialConfigData.strName))
                    {
                        jsonMatData["strName"] = materialConfigData.strName;
                    }
                    else
                    {
                        jsonMatData["strName"] = "";
                    }

                    jsonMatData["strJsonGuid"] = materialConfigData.strJsonGuid;

                    jsonMatData["tillingX"] = materialConfigData.tillingX;
                    jsonMatData["tillingY"] = materialConfigData.tillingY;
                    jsonMatData["offsetX"] = materialConfigData.offsetX;
                    jsonMatData["offsetY"] = materialConfigData.offsetY;
                    jsonMatData["rotation"] = materialConfigData.rotation;
                    jsonMatConfigData.Add(jsonMatData);
                }
            }
            jsonMatConfigInfo.Add("MaterialConfigData", jsonMatConfigData);
            return jsonMatConfigInfo;
        }

        /// <summary>
        /// Reads the ocean instance's UnderWater, WaveSpectrum and PlanarReflection components, the
        /// main camera's UnderWaterPostEffect and the caustics projector, all of which must exist.
        /// Refraction counts as on for any nonzero refractionDistortion: 0.0 gives false, while
        /// 0.25 or -0.1 gives true.
        /// </summary>
        private void CollectOceanConfigInfo()
        {
            m_oceanConfigData = new OceanConfigData();
            //海岸线边缘是否需要泡沫
            m_oceanConfigData.isLoadFoam = TerrainMap.GetInstance().AutoShoreMask.useEdgeFoam;
            //海洋屏障下面的海水是够激活
            m_oceanConfigData.isUnderOcean = Ceto.CetoWaterMannager.Instance.oceanInstance.gameObject.GetComponent<Ceto.UnderWater>().enabled;
            //水下折射颜色
            m_oceanConfigData.isBelowInscatter = TerrainMap.GetInstance().MainCamera.GetComponent<Ceto.UnderWaterPostEffect>().enabled;
            //是否设置折射参数
            if (Ceto.CetoWaterMannager.Instance.oceanInstance.gameObject.GetComponent<Ceto.UnderWater>().refractionDistortion == 0.0f)
            {
                m_oceanConfigData.isRefraction = false;
            }
            else
            {
                m_oceanConfigData.isRefraction = true;
            }
            //是否需要激活焦散效果
            m_oceanConfigData.isCausticsRay = TerrainMap.GetInstance().CausticsProjector.gameObject.activeSelf;
            //是否需要创建波浪数据
            Ceto.WaveSpectrum waveController = Ceto.CetoWaterMannager.Instance.oceanInstance.GetComponent<Ceto.WaveSpectrum>();
            m_oceanConfigData.isWave = !waveController.disableDisplacements;
            //是否需要创建反射数据
            Ceto.PlanarReflection reflection = Ceto.CetoWaterMannager.Instance.oceanInstance.GetComponent<Ceto.PlanarReflection>();
            m_oceanConfigData.isReflection = reflection.enabled;
        }


        /// <summary>
        /// Stores IDs after converting local IDs with TransLocalID2NDRId, and looks up the guid
        /// with the converted ID, not the local one. A null or empty texture list leaves an empty
        /// material list, which Save still writes as an empty array.
        /// </summary>
        private void CollectMaterialConfigInfo()
        {
            m_MaterialConfigInfo = new MaterialConfigInfo();
            m_MaterialConfigInfo.listMaterialConfigData = new List<MaterialConfigData>();
            List<TextureInfo> lstTextureInfo = MaterialMgr.Instance.GetMatInfo().texInfoList;
            if (lstTextureInfo == null || lstTextureInfo.Count == 0)
                return;

            foreach (TextureInfo subTextureInfo in lstTextureInfo)
            {
                //这里面主要是记录的世界的NDR资源id 和 json 里面的 guid
                uint uTextureID = TextureManager.Instance.TransLocalID2NDRId(subTextureInfo.uTextureID);

                uint uBaseTextureID = TextureManager.Instance.TransLocalID2NDRId(subTextureInfo.uBaseTextureID);

                string name = subTextureInfo.name;

                string strJsonGuid = MaterialMgr.Instance.GetTextureJsonGuid(uTextureID);

                MaterialConfigData materialConfig = new MaterialConfigData();
                materialConfig.uTextureID = uTextureID;
                materialConfig.uBaseTextureID = uBaseTextureID;
                materialConfig.strName = name;
                materialConfig.strJsonGuid = strJsonGuid;
                // If either tiling value is zero, both become 1: tiling (0, 4) is stored as (1,
                // 1), not (1, 4).
                if (subTextureInfo.tillingX == 0 || subTextureInfo.tillingY == 0)
                {
                    materialConfig.tillingX = 1;
                    materialConfig.tillingY = 1;
                }
                else
                {
                    materialConfig.tillingX = subTextureInfo.tillingX;
                    materialConfig.tillingY = subTextureInfo.tillingY;
                }

                materialConfig.offsetX = subTextureInfo.offsetX;
                materialConfig.offsetY = subTextureInfo.offsetY;
                materialConfig.rotation = subTextureInfo.rotation;

                m_MaterialConfigInfo.listMaterialConfigData.Add(materialConfig);
            }
        }

        /// <summary>
        /// Serializes into memory first so the length is known before anything is appended.
        /// </summary>
        private void ConfigFillByteArray<T>(Utils.ByteArrayWriter byteArray, T t)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize<T>(ms, t);
                AddMemStreamIntoByteArray(byteArray, ms);
            }
        }

        /// <summary>
        /// Rewinds the stream because serializing leaves its position at the end. It then appends
        /// the length as an Int32, followed by the bytes in reads of up to 32768: 70000 bytes go
        /// out as 32768, 32768 and 4464. With a null argument nothing is appended, not even the
        /// length.
        /// </summary>
        private void AddMemStreamIntoByteArray(Utils.ByteArrayWriter byteBuilder, MemoryStream ms)
        {
            if (ms == null || byteBuilder == null)
                return;
            ms.Position = 0;
            byteBuilder.Append((Int32)ms.Length);
            Int64 len = ms.Length;
            int WriteBufferSize = 32768;
            byte[] writeBuffer = new byte[WriteBufferSize];
            int bytesWritten;
            while (len > 0)
            {
                if (len > WriteBufferSize)
                    bytesWritten = ms.Read(writeBuffer, 0, WriteBufferSize);
                else
                    bytesWritten = ms.Read(writeBuffer, 0, (int)len);
                byteBuilder.Append(writeBuffer, bytesWritten);
                len -= bytesWritten;
            }
        }


        /// <summary>
        /// Treats the reader's entire byte array as one ConfigFileData message and reads no length
        /// prefix, so the array must hold only message bytes. Only protobuf members 1 to 4 are
        /// restored; area water info, terrain type, depend guids and version keep their initial
        /// values.
        /// </summary>
        public static ConfigFileData ParseConfigFileData(Utils.ByteArrayReader byteArrayBuilder)
        {

            return ProtoBuf.Serializer.Deserialize<ConfigFileData>(new MemoryStream(byteArrayBuilder.GetByteArray()));
        }
    }
}
