/*
 * Builds, once at startup, a sample AnimalConfig and a sample SkeletonConfig in which most nested
 * collections hold at least one element, and stores both in private static fields. Unity runs the
 * marked method itself, so nothing has to call it. Each nested type is created with new here, so
 * its parameterless constructor is referenced directly from code, and Unity's managed code
 * stripping counts it as used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimalEditor.Common
{
    public static class IL2CppStaticHelper
    {
        /// <summary>
        /// These hold the two graphs once the method has run; until then both are null.
        /// </summary>
        private static AnimalConfig _animalConfig;
        private static SkeletonConfig _skeletonConfig;
        /// <summary>
        /// With no load type given, Unity uses its default RuntimeInitializeLoadType and runs this
        /// after the first scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void IL2Cpp()
        {
            // The object initializer fills fields down to the leaf types, so each level's element
            // type is created at least once: decal info and transforms, population data, skins,
            // dynamic bones, materials and textures.
            _animalConfig = new AnimalConfig()
            {
                Name = "aaa",
                AdjustDataList = new AdjustData[0],
                AnimalResourceGuid = "abc",
                AnimationConfig = new AnimationConfig(),
                DecalLayers = new[]{new DecalInfo{transfrom = new DecalTransform()}},
                FsmConfigGuid = "aabb",
                ResourceCfg = new AnimalResourceConfig
                {
                    AmtStates = new AmtState[]{},
                    decalPartResourceList = new[]
                    {
                        new DecalPartResourceConfig
                        {
                            // Two routes reach DecalInfo and DecalTransform: the top-level
                            // DecalLayers entry and this decal list inside the resource config.
                            decalResourceList = new []{new DecalResourceConfig{DecalList = new[]{new DecalInfo{transfrom = new DecalTransform()}}}}
                        },
                    },
                    guid = "abc",
                    Name = "test",
                    populationCfg = new PopulationConfig
                    {
                        Categorys = new List<PopulationFeatureCategory>{new PopulationFeatureCategory
                        {
                            Options = new List<PopulationFeature> { new PopulationFeature()
                            {
                                // This List<PopulationModifyInfo> holds one instance of each of
                                // six subclasses, so every listed subclass is constructed, not
                                // only the base type.
                                Infos = new List<PopulationModifyInfo>
                                {
                                    new PopulationAdjustModifyInfo(),
                                    new PopulationMaterialColorModifyInfo(),
                                    new PopulationMaterialTextureModifyInfo(),
                                    new PopulationMaterialFloatModifyInfo(),
                                    new PopulationAnimationModifyInfo(),
                                    new PopulationSkinModifyInfo()
                                }
                            }}
                        } },
                        FormationConfig = new FormationConfig{Formations = new List<FormationInfo>{new FormationInfo()}}
                    },
                    replaceableTexturePropertyList = new ReplaceableTextureProperty[]{new ReplaceableTextureProperty()},
                    skeletonGuid = "aaa",
                    skinPartResList = new[]
                    {
                        new ArcSkinPart
                        {
                            // Follows the skin branch down to DynamicBoneColliderData:
                            // ArcSkinPart, ArcSkin, DynamicBoneConfig, DynamicBoneData, then a
                            // list with one collider entry.
                            SkinOptionList = new []{new ArcSkin()
                            {
                                DynamicBoneConfig = new DynamicBoneConfig
                                {
                                    DynamicBoneDatas = new List<DynamicBoneData>
                                    {
                                        new DynamicBoneData
                                        {
                                            Colliders = new List<DynamicBoneColliderData>{new DynamicBoneColliderData(){}}
                                        }
                                    }
                                }
                            }},
                        }
                    },
                    slotPartList = new SlotPartResourceConfig[]{},
                    tags = new string[]{},
                    Version = "0.11.0.0"
                },
                SkeletonGuid = "aaabb",
                SkinPartList = new[]
                {
                    new AnimalSkinPart
                    {
                        // The second skin branch runs AnimalSkinPart, AnimalSkin,
                        // AnimalSkinMaterial, MaterialData, MatTextureData, TextureInfo, with one
                        // element at each level.
                        Options = new[]
                        {
                            new AnimalSkin()
                            {
                                MaterialSet = new[] { new AnimalSkinMaterial()
                                {
                                   Options = new List<MaterialData>
                                   {
                                       new MaterialData
                                       {
                                           TextureList = new []{ new MatTextureData()
                                           {
                                               Options = new []{new TextureInfo()}
                                           }}
                                       }
                                   }
                                }}
                            }
                        }
                    }
                },
                SlotParts = new[]{new SlotPartSetting()
                {
                    // Each slot part gets one adjust setting and a material with one MaterialData,
                    // whose own nested members are left unset here.
                    Adjusts = new List<SlotAdjustSetting>{new SlotAdjustSetting()},
                    MaterialItem = new AnimalSkinMaterial
                    {
                        Options = new List<MaterialData>
                        {
                            new MaterialData()
                        }
                    }
                }},
                TagList = new List<string>{},
                Version = "0.11.0.0"
            };

            // Only Max is set on CameraConfig, and only InitPoint.Position and Scale on the slot
            // definition; other members keep whatever their constructors give.
            _skeletonConfig = new SkeletonConfig
            {
                animalPartCfg = new AnimalPartConfig
                {
                    PartInfos = new[]{ new PartInfo() }
                },
                cameraCfg = new CameraConfig
                {
                    Max = new CameraTransformInfo()
                },
                cameraInfo = new ShotCameraInfo(),
                slotDefintion = new SlotDefintion
                {
                    Defintions = new[]
                    {
                        new SlotDefintionItem
                        {
                            InitPoint = new SlotPoint() { Position = new SlotVector3() },
                            Scale = new ScaleParam()
                        }
                    }
                }
            };
        }
    }
}
