/*
 * Describes an animal's resource set (skeleton, animation states, skin parts with their material
 * options, slot parts, decals, texture properties and population data) as an XML-serializable
 * record. A config comes either from saved XML through LoadXml, or from LoadByFinder, which builds
 * one by scanning the asset folders that an ILocalPathFinder maps for each asset type.
 * ToAnimalConfig turns it into a runtime AnimalConfig by loading the skeleton config and every
 * material config through an IAssetManager, then reports once through a callback. Combine, Append
 * and CombineSelf each build a new config from this one and another, or from this one alone,
 * merging lists through CombineSame or AppendSame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using AnimalEditor.Common.Utils;

namespace AnimalEditor.Common
{
    [Serializable]
    public class AnimalResourceConfig : IAppendableConfig<AnimalResourceConfig>
    {
        /// <summary>
        /// Starts at the current format version. XML deserialization overwrites it with the file's
        /// Version attribute when one is present, and LoadXml checks that attribute before
        /// deserializing.
        /// </summary>
        [XmlAttribute(AttributeName = "Version")] public string Version = Format.VersionStr;

        /// <summary>
        /// Name, tags and guid are XmlIgnore, so they never appear in XML. Callers set them, and
        /// Combine and Append merge them.
        /// </summary>
        [XmlIgnore] public string Name;

        [XmlIgnore] public string[] tags;

        [XmlIgnore, Guid] public string guid;

        /// <summary>
        ///     骨骼资源Guid
        /// </summary>
        [XmlElement(ElementName = "Skeleton"), Guid]
        public string skeletonGuid;

        /// <summary>
        /// When the SkeletonConfig element is absent or empty, LoadXml and Combine fill this from
        /// skeletonGuid.
        /// </summary>
        [XmlElement(ElementName = "SkeletonConfig"), Guid]
        public string skeletonConfigGuid;

        /// <summary>
        /// 部件列表
        /// </summary>
        [XmlArray(ElementName = "SkinPartList"), XmlArrayItem(ElementName = "SkinPart")]
        public ArcSkinPart[] skinPartResList;

        /// <summary>
        /// 动物动画信息
        /// </summary>
        [XmlArray(ElementName = "AmtStateList"), XmlArrayItem(ElementName = "AmtState")]
        public AmtState[] AmtStates;

        /// <summary>
        /// ToAnimalConfig copies this straight into the AnimalConfig. Combine concatenates both
        /// sides' arrays, while Append does not carry it over.
        /// </summary>
        [XmlArray(ElementName = "IndependentAudios"), XmlArrayItem(ElementName = "IndependentAudio")]
        public AudioInfo[] IndependentAudios;

        /// <summary>
        /// 插槽挂件配置粒表
        /// </summary>
        [XmlArray(ElementName = "SlotPartList"), XmlArrayItem(ElementName = "SlotPart")]
        public SlotPartResourceConfig[] slotPartList;

        /// <summary>
        /// DisCal资源列表
        /// </summary>
        [XmlArray(ElementName = "DecalResourceList"), XmlArrayItem(ElementName = "DecalResource")]
        public DecalPartResourceConfig[] decalPartResourceList;

        /// <summary>
        /// 贴图属性列表
        /// </summary>
        [XmlArray(ElementName = "ReplaceableTexturePropertieList"), XmlArrayItem(ElementName = "ReplaceableTextureProperty")]
        public ReplaceableTextureProperty[] replaceableTexturePropertyList;

        /// <summary>
        /// LoadByFinder fills this only when a population folder exists. In Combine and Append, the
        /// other config's value wins whenever it is non-null.
        /// </summary>
        [XmlElement(ElementName = "PopulationConfig")]
        public PopulationConfig populationCfg;

        /// <summary>
        /// Serializes the whole object, including the Version attribute, into a
        /// StringBuilder-backed writer. XmlIgnore fields are left out.
        /// </summary>
        public string ToXml()
        {
            var xs = new XmlSerializer(typeof(AnimalResourceConfig));
            var sb = new StringBuilder();
            xs.Serialize(new StringWriter(sb), this);
            return sb.ToString();
        }

        /// <summary>
        /// Parses the text twice: first as an XmlDocument only to read the root's Version
        /// attribute, then through XmlSerializer. Malformed XML throws from the first parse,
        /// outside the try block, so it surfaces as a plain XmlException. An incompatible version
        /// throws a plain Exception. Any failure during deserialization is wrapped in an
        /// XmlException that carries the inner message and the full XML text.
        /// </summary>
        public static AnimalResourceConfig LoadXml(string xml)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            string version = xmlDoc.DocumentElement.GetAttribute("Version");
            if (!Format.IsCompatible(version))
            {
                throw (new Exception(string.Format("AnimalResourceConfig Version incompatibility, By {0} or above! ", version)));
            }
            try
            {
                var xs = new XmlSerializer(typeof(AnimalResourceConfig));
                var config = xs.Deserialize(new StringReader(xml)) as AnimalResourceConfig;
                // Files without a SkeletonConfig element get the skeleton asset's guid as their
                // skeleton config guid.
                if (string.IsNullOrEmpty(config?.skeletonConfigGuid))
                {
                    config.skeletonConfigGuid = config.skeletonGuid;
                }
                return config;
            }
            catch (Exception e)
            {
                throw (new XmlException(String.Format("AnimalResourceConfig Parse Error: {0}\n XML: {1}",
                    e.Message, xml), e));
            }
        }

        /// <summary>
        /// Builds a config from the folder layout alone. Skeleton, animation and skin folders are
        /// required, and an empty one throws. Slot, decal and population folders are optional; when
        /// a folder is missing, its field stays null. SkinConfig, MaterialData, decal and
        /// population XML files are read synchronously with File.ReadAllText, so a missing file
        /// throws out of this method.
        /// </summary>
        public static AnimalResourceConfig LoadByFinder(ILocalPathFinder finder)
        {
            var cfg = new AnimalResourceConfig();
            #region Skeleton
            // 获取骨骼目录和文件名
            var skeletonDir = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.Skeleton));
            // Only the first .assetbundle file returned is used as the skeleton.
            var skeletonFiles = Directory.GetFiles(skeletonDir, "*.assetbundle");
            if (skeletonFiles.Length == 0)
            {
                throw new Exception("没有找到骨架文件! ");
            }

            // Strips the folder prefix and the extension. For skeletonDir "D/Skeleton" (length 10)
            // and file "D/Skeleton/wolf.assetbundle", the start is 11 and the last '.' is at 15,
            // so the length is 15 - 10 - 1 = 4, giving "wolf".
            cfg.skeletonGuid = skeletonFiles[0].Substring(skeletonDir.Length + 1,
                skeletonFiles[0].LastIndexOf('.') - skeletonDir.Length - 1);
            #endregion

            #region AmtStates
            var animationDir = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.AnimationClip));
            var amtStatess = new List<AmtState>();
            var animationDirs =
                Directory.GetDirectories(animationDir).Reverse().ToArray();
            if (animationDirs.Length == 0)
            {
                throw new Exception("没有找到动画文件! ");
            }
            foreach (var re in animationDirs)
            {
                // Each animation subfolder becomes one state whose Name and Guid are both the
                // folder name.
                var name = re.Substring(animationDir.Length + 1);
                amtStatess.Add(new AmtState { Name = name, Guid = name });
            }

            cfg.AmtStates = amtStatess.ToArray();
            #endregion

            #region SkinPartResList
            var skinDir = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.Skin));
            var skinDirs = Directory.GetDirectories(skinDir);
            if (skinDirs.Length == 0)
            {
                throw new Exception("没有找到蒙皮部件! ");
            }

            var skinPartList = new List<ArcSkinPart>();
            foreach (var dir in skinDirs)
            {
                var skinPart = new ArcSkinPart();
                // Sliced by the skin folder's length only, without the +1 used for model guids
                // below. This exact string is passed back to the finder as the part name to locate
                // the part's model folders.
                var name = dir.Substring(skinDir.Length);
                skinPart.Name = name;
                var skinPartDirs = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.Skin, null, "windows", name));
                var partSkinDirs = Directory.GetDirectories(skinPartDirs);
                // Every skin part must contain at least one model folder, or the whole build
                // throws with the part's name.
                if (partSkinDirs.Length == 0)
                {
                    throw new Exception(string.Format("蒙皮部件\"{0}\"缺少模型! ", name));
                }
                var skinList = new List<ArcSkin>();
                foreach (var d in partSkinDirs)
                {
                    // Each model subfolder name is the skin guid, which is used to find that
                    // model's SkinConfig file.
                    var guid = d.Substring(skinPartDirs.Length + 1);
                    var config = SkinConfig.LoadXml(File.ReadAllText(finder.GetAssetPath(new AssetInfo(AnimalAssetType.SkinConfig, guid, "windows", name))));
                    for (var i = 0; i < config.MaterialList.Length; i++)
                    {
                        var m = config.MaterialList[i];
                        // An unnamed material gets the guid followed by its index: guid "m01" at
                        // index 2 becomes "m012".
                        m.Name = m.Name ?? string.Format("{0}{1}", guid, i);
                        foreach (var op in m.Options)
                        {
                            // Loads each material option's MaterialData file only to copy its name
                            // onto the option.
                            op.Name = MaterialData.LoadFromXml(File.ReadAllText(finder.GetAssetPath(new AssetInfo(AnimalAssetType.MaterialConfig, op.Guid)))).Name;
                        }
                    }
                    // The skin's Name and Guid are both the model folder name. Materials and
                    // blend-map settings come from the SkinConfig just read.
                    skinList.Add(new ArcSkin { Name = guid, Guid = guid, MaterialList = config.MaterialList, DynamicBoneConfig = config.DynamicBoneConfig,
                        DMapType = config.DMapType, DMapThin = config.DMapThin, DMapFat = config.DMapFat});
                }

                skinPart.SkinOptionList = skinList.ToArray();
                skinPartList.Add(skinPart);
            }
            cfg.skinPartResList = skinPartList.ToArray();
            #endregion

            #region SlotPartList
            var slotItemDir = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.SlotItemConfig));
            // A missing slot folder, or one with no subfolders, leaves slotPartList null.
            if (Directory.Exists(slotItemDir))
            {
                var slotPartDirs = Directory.GetDirectories(slotItemDir);
                if (slotPartDirs.Length > 0)
                {
                var slotPartList = new List<SlotPartResourceConfig>();
                    foreach (var dir in slotPartDirs)
                    {
                        var slotPart = new SlotPartResourceConfig();
                        // The slot part name is sliced by the slot folder's length, keeping the
                        // leading separator as the skin part names do.
                        var name = dir.Substring(slotItemDir.Length);
                        slotPart.Name = name;
                        var slotDirs = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.SlotItemConfig, null, "windows", name));
                        var categoryDirs = Directory.GetDirectories(slotDirs);
                        // A slot part with no category folders is still added, with slotCategory
                        // left unset.
                        if (categoryDirs.Length > 0)
                        {
                            var slotCategoryList = new List<SlotCategory>();

                            foreach (var categoryDir in categoryDirs)
                            {
                                var slotCategory = new SlotCategory();
                                slotCategory.Name = new DirectoryInfo(categoryDir).Name;
                                // Every category gets this same fixed Guid; only the Name comes
                                // from the folder.
                                slotCategory.Guid = "SlotItemConfig";
                                slotCategoryList.Add(slotCategory);
                            }
                            slotPart.slotCategory = slotCategoryList.ToArray();
                        }
                        slotPartList.Add(slotPart);
                    }
                    cfg.slotPartList = slotPartList.ToArray();
                }
            }
            #endregion

            #region decal
            var decalDir = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.DecalConfig));
            if (Directory.Exists(decalDir))
            {
                var decalConfigDirs = Directory.GetDirectories(decalDir);
                var decalPartConfigs = new List<DecalPartResourceConfig>();
                // Each decal subfolder becomes one part named after the folder, holding every .xml
                // file inside. A folder with no XML still adds a part, with an empty list.
                foreach (var dir in decalConfigDirs)
                {
                    var decalConfigs = new List<DecalResourceConfig>();
                    var files = Directory.GetFiles(dir, "*.xml");
                    if (files.Length > 0)
                    {
                        foreach (var file in files)
                        {
                            var config = DecalResourceConfig.LoadFromXml(File.ReadAllText(file));
                            decalConfigs.Add(config);
                        }
                    }
                    decalPartConfigs.Add(new DecalPartResourceConfig {Name = Path.GetFileName(dir), decalResourceList = decalConfigs.ToArray()});
                }
                cfg.decalPartResourceList = decalPartConfigs.ToArray();
            }
            #endregion
            #region population

            var populationDir = finder.GetClassifyPath(new AssetInfo(AnimalAssetType.PopulationConfig));
            if (Directory.Exists(populationDir))
            {
                var populationConfig = new PopulationConfig();
                var paths = Directory.GetFiles(populationDir);
                // Every file in the population folder is read. The one named exactly
                // FormationConfig.xml fills FormationConfig; each other file is parsed as a
                // feature category and added to Categorys.
                foreach (var path in paths)
                {
                    var guid = Path.GetFileName(path);
                    if (guid == "FormationConfig.xml")
                    {
                        populationConfig.FormationConfig = XmlUtils.LoadFromXml<FormationConfig>(File.ReadAllText(path));
                        continue;
                    }

                    var populationFeatureCategory = XmlUtils.LoadFromXml<PopulationFeatureCategory>(File.ReadAllText(path));
                    populationConfig.Categorys.Add(populationFeatureCategory);
                }
                cfg.populationCfg = populationConfig;
            }
            #endregion

            return cfg;
        }

        /// <summary>
        /// Builds the runtime AnimalConfig in two steps queued on an AsyncSequence: the skeleton
        /// config first, then all skin parts. The callback receives the finished AnimalConfig when
        /// the sequence result succeeds, and null with the failing result otherwise. Material
        /// loading also writes each option's Name back into this config's skinPartResList, so this
        /// object is changed as a side effect.
        /// </summary>
        public void ToAnimalConfig(IAssetManager loader, Action<AnimalConfig, AsyncResult> callback)
        {
            // Fields that need no loading are copied at once. A null tags array becomes an empty
            // TagList.
            var animalCfg = new AnimalConfig
            {
                ResourceCfg = this,
                Name = Name,
                TagList = new List<string>(tags ?? new string[0]),
                SkeletonGuid = skeletonGuid,
                AnimationConfig = new AnimationConfig {AmtStates = AmtStates},
                IndependentAudios = IndependentAudios
            };

            var seq = new AsyncSequence(result =>
            {
                if (result.IsSuccess)
                {
                    callback?.Invoke(animalCfg, result);
                }
                else
                {
                    callback?.Invoke(null, result);
                }
            });
            
            // 读取骨骼配置文件
            seq.Add(new AsyncQueueCallback(cb => loader.Load(AnimalAssetType.SkeletonConfig, skeletonGuid, null,
                obj =>
                {
                    // The loaded asset must be the config's XML text. A non-string asset or empty
                    // text fails the step with the skeleton guid in the message.
                    var config = (obj as LoadAssetInfo)?.Asset as string;

                    if (string.IsNullOrEmpty(config))
                    {
                        cb?.Invoke(AsyncResult.GetFailed(string.Format("骨架配置文件\"{0}\"加载失败! ", skeletonGuid)));
                        return;
                    }

                    var partConfig = AnimalPartConfig.LoadFormXml(config);
                    // The skeleton's part config supplies only the default adjust data.
                    animalCfg.AdjustDataList = partConfig.GetDefaultAdjustData();
                    cb?.Invoke(AsyncResult.Success);
                })));


            // Mirrors the resource tree in nested AsyncSpawn groups: skin parts, then each part's
            // options, then each option's materials, then each material's options. Each level's
            // completion callback writes its result into the parent's array at an index captured
            // earlier. That way every result lands in its own slot, whatever order the loads
            // finish in.
            seq.Add(new AsyncQueueCallback(cb =>
            {
                var parts = new AnimalSkinPart[skinPartResList.Length];
                var process = new AsyncSpawn(result =>
                {
                    animalCfg.SkinPartList = parts;
                    cb.Invoke(result);
                });
                for (var i = 0; i < skinPartResList.Length; i++)
                {
                    // Copying the loop index into a local gives each closure its own value.
                    // Capturing the loop variable of a for statement directly would see its final
                    // value.
                    var skinPartIdx = i;
                    var skinPartRes = skinPartResList[i];
                    // A part with no skin options fails the whole step with the failure message.
                    if (skinPartRes.SkinOptionList == null)
                    {
                        cb?.Invoke(AsyncResult.GetFailed("未配置蒙皮! "));
                        return;
                    }

                    process.Add(new AsyncQueueCallback(process_skinPart =>
                    {
                        var options = new AnimalSkin[skinPartRes.SkinOptionList.Length];

                        var process_sp = new AsyncSpawn(result =>
                        {
                            // The part is filled in even after a failure. In that case the failed
                            // option's slot in options is still null.
                            parts[skinPartIdx] = new AnimalSkinPart
                            {
                                Name = skinPartRes.Name,
                                Options = options,
                                CurrentIndex = skinPartRes.Index
                            };

                            process_skinPart?.Invoke(result);
                        });

                        for (var o_i = 0; o_i < skinPartRes.SkinOptionList.Length; o_i++)
                        {
                            var skinOptionIdx = o_i;
                            var skinRes = skinPartRes.SkinOptionList[o_i];
                            // An option with no material list fails its part with the failure
                            // message.
                            if (skinRes.MaterialList == null)
                            {
                                process_skinPart?.Invoke(AsyncResult.GetFailed("未配置蒙皮材质! "));
                                return;
                            }

                            process_sp.Add(new AsyncQueueCallback(process_skinOption =>
                            {
                                var materialList = new AnimalSkinMaterial[skinRes.MaterialList.Length];

                                var process_ms = new AsyncSpawn(result =>
                                {
                                    // Only a successful material load produces the AnimalSkin;
                                    // after a failure the slot stays null and the failing result
                                    // is passed up.
                                    if (result.IsSuccess)
                                    {
                                        options[skinOptionIdx] = new AnimalSkin
                                        {
                                            Name = skinRes.Name,
                                            SkinModelGuid = skinRes.Guid,
                                            MaterialSet = materialList,
                                            DMapType = skinRes.DMapType,
                                            DMapThin = skinRes.DMapThin,
                                            DMapFat = skinRes.DMapFat
                                        };
                                    }

                                    process_skinOption?.Invoke(result);
                                });

                                for (var m_i = 0; m_i < skinRes.MaterialList.Length; m_i++)
                                {
                                    var matIdx = m_i;
                                    var skinMatCfg = skinRes.MaterialList[m_i];
                                    var materialOptions = new MaterialData[skinMatCfg.Options.Length];

                                    process_ms.Add(new AsyncQueueCallback(process_multipleMatSet =>
                                    {
                                        var process_mat = new AsyncSpawn(result =>
                                        {
                                            // A material without a name falls back to the skin
                                            // name plus its index: skin "body" at material 1 gives
                                            // "body_1".
                                            materialList[matIdx] = new AnimalSkinMaterial
                                            {
                                                Name = skinMatCfg.Name ??
                                                       string.Format("{0}_{1}", skinRes.Name, matIdx),
                                                Index = skinMatCfg.Index,
                                                Options = materialOptions.ToList()
                                            };

                                            process_multipleMatSet?.Invoke(result);
                                        });

                                        for (var m_j = 0; m_j < skinMatCfg.Options.Length; m_j++)
                                        {
                                            var matOptIdx = m_j;
                                            var matGuid = skinMatCfg.Options[m_j].Guid;

                                            process_mat.Add(new AsyncQueueCallback(process_materialOption =>
                                            {
                                                loader.Load(AnimalAssetType.MaterialConfig, matGuid, obj =>
                                                {
                                                    // A null load result fails this material option.
                                                    if (obj == null)
                                                    {
                                                        process_materialOption?.Invoke(AsyncResult.GetFailed(
                                                            string.Format("加载材质配置文件{0}失败! ", skinMatCfg.Current)));
                                                        return;
                                                    }

                                                    try
                                                    {
                                                        // Parse errors are caught and reported as a failed
                                                        // result instead of being thrown out of the loader's
                                                        // callback. On success, the name is also recorded
                                                        // back into the resource config.
                                                        materialOptions[matOptIdx] =
                                                            MaterialData.LoadFromXml((obj as LoadAssetInfo).Asset as string);
                                                        // 记录名字
                                                        skinMatCfg.Options[matOptIdx].Name =
                                                            materialOptions[matOptIdx].Name;
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        process_materialOption?.Invoke(AsyncResult.GetFailed(
                                                            $"读取材质配置\"{matGuid}\"失败: {e.Message}"));
                                                        return;
                                                    }

                                                    process_materialOption?.Invoke(AsyncResult.Success);
                                                });
                                            }));
                                        }

                                        process_mat.Do();
                                    }));
                                }

                                process_ms.Do();
                            }));
                        }

                        process_sp.Do();
                    }));
                }

                process.Do();
            }));

            seq.Do();
        }

        /// <summary>
        /// Merges two configs into a new one. Name, Version and skeletonConfigGuid keep this
        /// config's value unless it is null. guid and skeletonGuid are joined with
        /// AppendWithSeparator, and tags and IndependentAudios are concatenated. The four resource
        /// lists go through CombineSame, starting from an empty array when this side's is null.
        /// Texture properties and the population config prefer the other config's value.
        /// </summary>
        public AnimalResourceConfig Combine(AnimalResourceConfig other)
        {
            var newCfg = new AnimalResourceConfig();
            newCfg.Name = Name ?? other.Name;
            newCfg.IndependentAudios = IndependentAudios == null ? other.IndependentAudios : IndependentAudios.Concat(other.IndependentAudios ?? new AudioInfo[0]).ToArray();
            newCfg.guid = guid == null ? other.guid : guid.AppendWithSeparator(other.guid);
            newCfg.tags = tags == null ? other.tags : tags.Concat(other.tags ?? new string[0]).ToArray();
            newCfg.Version = Version ?? other.Version;
            newCfg.skeletonGuid = skeletonGuid == null ? other.skeletonGuid : skeletonGuid.AppendWithSeparator(other.skeletonGuid);
            newCfg.skeletonConfigGuid = skeletonConfigGuid ?? other.skeletonConfigGuid;
            newCfg.AmtStates = (AmtStates ?? new AmtState[0]).CombineSame(other.AmtStates).ToArray();
            newCfg.skinPartResList = (skinPartResList ?? new ArcSkinPart[0]).CombineSame(other.skinPartResList).ToArray();
            newCfg.slotPartList = (slotPartList ?? new SlotPartResourceConfig[0]).CombineSame(other.slotPartList).ToArray();
            newCfg.decalPartResourceList = (decalPartResourceList ?? new DecalPartResourceConfig[0]).CombineSame(other.decalPartResourceList).ToArray();
            newCfg.replaceableTexturePropertyList = other.replaceableTexturePropertyList ?? replaceableTexturePropertyList;
            newCfg.populationCfg = other.populationCfg ?? populationCfg;

            // Applies the same fallback as LoadXml: an empty skeleton config guid takes the merged
            // skeleton guid.
            if (string.IsNullOrEmpty(newCfg.skeletonConfigGuid))
            {
                newCfg.skeletonConfigGuid = newCfg.skeletonGuid;
            }

            return newCfg;
        }

        /// <summary>
        /// Follows Combine, with these differences: Version prefers the other config, and tags and
        /// guid keep this side's value instead of being joined. Lists go through AppendSame, and
        /// skeletonConfigGuid and IndependentAudios are not carried into the result.
        /// </summary>
        public AnimalResourceConfig Append(AnimalResourceConfig other)
        {
            var newCfg = new AnimalResourceConfig();
            newCfg.Name = Name ?? other.Name;
            newCfg.tags = tags ?? other.tags;
            newCfg.guid = guid ?? other.guid;
            newCfg.Version = other.Version ?? Version;
            newCfg.skeletonGuid = skeletonGuid == null ? other.skeletonGuid : skeletonGuid.AppendWithSeparator(other.skeletonGuid);

            newCfg.AmtStates = (AmtStates ?? new AmtState[0]).AppendSame(other.AmtStates).ToArray();
            newCfg.skinPartResList =
                (skinPartResList ?? new ArcSkinPart[0]).AppendSame(other.skinPartResList).ToArray();
            newCfg.slotPartList = (slotPartList ?? new SlotPartResourceConfig[0])
                .AppendSame(other.slotPartList).ToArray();
            newCfg.decalPartResourceList = (decalPartResourceList ?? new DecalPartResourceConfig[0])
                .AppendSame(other.decalPartResourceList).ToArray();
            newCfg.replaceableTexturePropertyList = other.replaceableTexturePropertyList ?? replaceableTexturePropertyList;
            newCfg.populationCfg = other.populationCfg ?? populationCfg;

            return newCfg;
        }

        /// <summary>
        /// Returns a config whose resource lists are merged within themselves through CombineSame,
        /// and whose population config runs its own CombineSelf when present. The scalar fields and
        /// the tags, audio and texture arrays are the same references as this config's.
        /// </summary>
        public AnimalResourceConfig CombineSelf()
        {
            return new AnimalResourceConfig
            {
                Name = Name,
                tags = tags,
                guid = guid,
                Version = Version,
                skeletonGuid = skeletonGuid,
                skeletonConfigGuid = skeletonConfigGuid,
                IndependentAudios = IndependentAudios,

                AmtStates = (AmtStates ?? new AmtState[0]).CombineSame().ToArray(),
                skinPartResList =
                    (skinPartResList ?? new ArcSkinPart[0]).CombineSame().ToArray(),
                slotPartList = (slotPartList ?? new SlotPartResourceConfig[0])
                    .CombineSame().ToArray(),
                decalPartResourceList = (decalPartResourceList ?? new DecalPartResourceConfig[0])
                    .CombineSame().ToArray(),
                replaceableTexturePropertyList = replaceableTexturePropertyList,
                populationCfg = populationCfg?.CombineSelf()
            };
        }
    }
}
