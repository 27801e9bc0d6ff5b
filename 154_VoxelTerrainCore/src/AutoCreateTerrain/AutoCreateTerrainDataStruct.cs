/*
 * Holds the editable settings that drive automatic terrain generation. A Biome gathers the
 * height-map refinement parameters (curve, noise, erosion and shore, each with an active flag),
 * geographic regions, and three lists: terrain features, texture parameters and decoration
 * parameters. Terrain features refer into the biome's texture and decoration lists by integer
 * position. DeleteTextureParams drops a removed texture position from a feature and shifts the
 * higher positions down. DecorationParams keeps a template Plant and stamps out copies with random
 * ages, plus a Perlin noise built from its own seed settings. The Clone methods and copy
 * constructors let a whole biome be duplicated through each element's own Clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore.AutoCreateTerrain
{
    /// <summary>
    /// 地形特征
    /// </summary>
    public class TerrainFeatures
    {
        /// <summary>
        /// Upper bound on a feature name's length. NAME_PATTERN below encodes the same limit of ten
        /// and also forbids whitespace.
        /// </summary>
        public const int MAX_NAME_LENGTH = 10;
        /// <summary>
        /// Matches zero to ten characters, none of them whitespace, so an empty name also passes
        /// the pattern.
        /// </summary>
        public const string NAME_PATTERN = @"^[^\s]{0,10}$";

        /// <summary>
        /// 名字
        /// </summary>
        public string Name;

        /// <summary>
        /// 最小海拔
        /// </summary>
        public float MinElevation;
        /// <summary>
        /// 最大海拔
        /// </summary>
        public float MaxElevation;
        /// <summary>
        /// 最小坡度比
        /// </summary>
        public float MinRatio1;
        /// <summary>
        /// 最大坡度比
        /// </summary>
        public float MaxRatio1;
        /// <summary>
        /// 最小凹度比
        /// </summary>
        public float MinRatio2;
        /// <summary>
        /// 最大凹度比
        /// </summary>
        public float MaxRatio2;
        /// <summary>
        /// 噪声名
        /// </summary>
        public string NoiseName;
        /// <summary>
        /// 噪声倍频
        /// </summary>
        public int Octave;
        /// <summary>
        /// 噪声的持续性
        /// </summary>
        public float Persistence;
        /// <summary>
        /// 纹理渲染类型
        /// </summary>
        public TextureRenderType TerrainFeatType;
        /// <summary>
        /// 纹理参数索引列表
        /// </summary>
        public List<int> TextureParamsIndexList;
        /// <summary>
        /// 装饰物参数索引列表
        /// </summary>
        public List<int> DecorationParamsIndexList;
        /// <summary>
        /// 纹理比值列表，这个数值用于控制纹理的权重
        /// </summary>
        public List<float> TextureProportionValueList;
        /// <summary>
        /// 噪声名到纹理的映射
        /// </summary>
        public Dictionary<string, Texture2D> noiseNameTexture2DMap;

        /// <summary>
        /// Slope range in degrees, derived by multiplying the stored ratio by 90: a MinRatio1 of
        /// 0.5 reads as 45 degrees. The range tests in the terrain data compare the raw ratios, not
        /// these degree values.
        /// </summary>
        public float MinSlope
        {
            get { return MinRatio1 * 90; }
        }

        /// <summary>
        /// Same scaling as MinSlope, so a MaxRatio1 of 1 gives 90 degrees.
        /// </summary>
        public float MaxSlope
        {
            get { return MaxRatio1 * 90; }
        }

        /// <summary>
        /// Noise settings default to no named noise texture, persistence 0.5 and a single octave,
        /// and the render type defaults to random distribution. The index and proportion lists
        /// always start empty. noiseNameTexture2DMap is left unset, so it must be filled before a
        /// named noise is used in random distribution.
        /// </summary>
        public TerrainFeatures(string name, float minElevation, float maxElevation,
            float minRatio1, float maxRatio1, float minRatio2, float maxRatio2,
            string noiseName = null, float persistence = 0.5f, int octave = 1,
            TextureRenderType terrainFeatType = TextureRenderType.RandomDistribute)
        {
            Name = name;    
            MinElevation = minElevation;
            MaxElevation = maxElevation;
            MinRatio1 = minRatio1;
            MaxRatio1 = maxRatio1;
            MinRatio2 = minRatio2;
            MaxRatio2 = maxRatio2;
            NoiseName = noiseName;
            Persistence = persistence;
            Octave = octave;
            TerrainFeatType = terrainFeatType;
            // TextureParamsIndexList and TextureProportionValueList are parallel: entry m of one
            // pairs with entry m of the other. The Add and Delete methods below always change both
            // lists together to keep them aligned.
            TextureParamsIndexList = new List<int>();
            DecorationParamsIndexList = new List<int>();
            TextureProportionValueList = new List<float>();
        }

        /// <summary>
        /// Builds a multi-line label with the name, the elevation range, the slope range in degrees
        /// through MinSlope and MaxSlope, and the raw concavity ratio range. Each value uses the
        /// "0.##" format, so 12.5 prints as 12.5 and 3.0 as 3.
        /// </summary>
        public override string ToString()
        {
            return Name + "\n海拔（单位：米）：" + MinElevation.ToString("0.##") +
                " ~ " + MaxElevation.ToString("0.##") + "\n坡度（单位：度）：" +
                MinSlope.ToString("0.##") + " ~ " + MaxSlope.ToString("0.##") +
                "\n凹凸程度：" + MinRatio2.ToString("0.##") + " ~ " + MaxRatio2.ToString("0.##");
        }

        /// <summary>
        /// Copies only the name and the six range values through the main constructor. The copy
        /// therefore has empty texture, decoration and proportion lists, default noise settings and
        /// render type, and no noise texture map.
        /// </summary>
        public TerrainFeatures Clone()
        {
            return new TerrainFeatures(Name, MinElevation, MaxElevation,
                MinRatio1, MaxRatio1, MinRatio2, MaxRatio2);
        }

        /// <summary>
        /// Appends the index with a proportion of 0, so the new texture starts with no share of the
        /// weight until its proportion is set.
        /// </summary>
        public void AddNewIndexToTexParamsIndexList(int texParamIndex)
        {
            TextureParamsIndexList.Add(texParamIndex);
            TextureProportionValueList.Add(0);
        }

        /// <summary>
        /// Removes the first occurrence of the index together with the proportion at the same
        /// position. An index that is not in the list is ignored, and any further duplicates of it
        /// remain.
        /// </summary>
        public void DeleteIndexFromTexParamsIndexList(int texParamIndex)
        {
            int index = TextureParamsIndexList.FindIndex((item) =>
            {
                return item == texParamIndex;
            });
            if (index != -1)
            {
                TextureParamsIndexList.RemoveAt(index);
                TextureProportionValueList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Keeps this feature's indices valid when the entry at textureParamsIndex leaves the
        /// biome's texture list. It drops that entry here, then decrements every stored index above
        /// it so each still names the same texture. Example: [0, 2, 3] with 2 removed becomes [0,
        /// 3] and then [0, 2].
        /// </summary>
        public void DeleteTextureParams(int textureParamsIndex)
        {
            DeleteIndexFromTexParamsIndexList(textureParamsIndex);
            for (int i = 0; i < TextureParamsIndexList.Count; i++)
            {
                if (TextureParamsIndexList[i] > textureParamsIndex)
                {
                    TextureParamsIndexList[i]--;
                }
            }
        } 
    }

    /// <summary>
    /// 纹理参数
    /// </summary>
    public class TextureParams
    {
        private const int START_TEXTUREPARAMS_INDEX = 0;
        private const int MAX_TEXTUREPARAMS_INDEX = 9999;

        /// <summary>
        /// 纹理文件名
        /// </summary>
        public string TextureName;
        /// <summary>
        /// 纹理Json guid
        /// </summary>
        public string TextureJsonGuid;
        /// <summary>
        /// 纹理的索引
        /// </summary>
        public int TextureIndex = -1;
        /// <summary>
        /// 纹理的朝向绑定信息
        /// </summary>
        public BindToward TextureBindToward;

        /// <summary>
        /// TextureIndex stays -1 here. The terrain data skips any entry whose TextureIndex is
        /// negative, so it must be assigned before this texture can take any weight.
        /// </summary>
        public TextureParams(string textureName, string textureJsonGuid, BindToward textureBindToward = BindToward.None)
        {
            TextureName = textureName;
            TextureJsonGuid = textureJsonGuid;
            TextureBindToward = textureBindToward;
        }

        /// <summary>Tiling, offset, rotation and colour of a repeat texture (plain tiling, white by default).</summary>
        public float tillingX = 1f, tillingY = 1f, offsetX, offsetY, rotation;
        /// <summary>
        /// Only red, green and blue are stored; the alpha of a Color passed to the constructor is
        /// dropped.
        /// </summary>
        public float colorR = 1f, colorG = 1f, colorB = 1f;

        /// <summary>
        /// Chains to the base constructor for name, guid and binding, then unpacks the vectors and
        /// colour into the flat float fields.
        /// </summary>
        public TextureParams(string textureName, string textureJsonGuid, Vector2 tilling, Vector2 offset, float rotation, Color color, BindToward textureBindToward = BindToward.None)
            : this(textureName, textureJsonGuid, textureBindToward)
        {
            tillingX = tilling.x; tillingY = tilling.y;
            offsetX = offset.x; offsetY = offset.y;
            this.rotation = rotation;
            colorR = color.r; colorG = color.g; colorB = color.b;
        }

        /// <summary>
        /// Copy constructor that takes every field, including TextureIndex, which the other
        /// constructors leave at -1. Clone goes through it.
        /// </summary>
        public TextureParams(TextureParams textureParams)
        {
            TextureName = textureParams.TextureName;
            TextureJsonGuid = textureParams.TextureJsonGuid;
            TextureBindToward = textureParams.TextureBindToward;
            TextureIndex = textureParams.TextureIndex;
            tillingX = textureParams.tillingX; tillingY = textureParams.tillingY; offsetX = textureParams.offsetX; offsetY = textureParams.offsetY;
            rotation = textureParams.rotation; colorR = textureParams.colorR; colorG = textureParams.colorG; colorB = textureParams.colorB;
        }

        public TextureParams Clone()
        {
            return new TextureParams(this);
        }

        public override string ToString()
        {
            return "朝向绑定: " + BindTowardToString(TextureBindToward);
        }

        /// <summary>
        /// Maps the binding to a one-character compass label. A value outside the five listed cases
        /// yields an empty string.
        /// </summary>
        private string BindTowardToString(BindToward bindToward)
        {
            string bindTowardStr = "";
            switch (bindToward)
            {
                case BindToward.East:
                    bindTowardStr = "东";
                    break;
                case BindToward.West:
                    bindTowardStr = "西";
                    break;
                case BindToward.South:
                    bindTowardStr = "南";
                    break;
                case BindToward.North:
                    bindTowardStr = "北";
                    break;
                case BindToward.None:
                    bindTowardStr = "无";
                    break;
            }
            return bindTowardStr;
        }
    }

    /// <summary>
    /// Decoration instance data. DecorationParams keeps one Plant as a template and clones it with
    /// a random Age, which GetScale then turns into a size.
    /// </summary>
    public class Plant
    {
        /// <summary>
        /// Interpolates between MinScale and MaxScale by Age / MaxAge. With MinScale 0.5, MaxScale
        /// 1.5, Age 2500 and the default MaxAge of 10000, the result is 0.75. Mathf.Lerp clamps the
        /// fraction, so an Age above MaxAge yields MaxScale.
        /// </summary>
        public float GetScale()
        {
            return Mathf.Lerp(MinScale, MaxScale, (float)Age / MaxAge);
        }

        /// <summary>
        /// Full copy that keeps the current age and gives the copy its own
        /// TerrainFeaturesIndexList.
        /// </summary>
        public Plant Clone()
        {
            return Clone(Age, true);
        }

        /// <summary>
        /// Copies every field except PlaceInfo and sets Age to the given value. Unless
        /// cloneTerrainFeaturesList is true, the copy shares the same TerrainFeaturesIndexList
        /// object, so a change to that list shows in both.
        /// </summary>
        public Plant Clone(int age, bool cloneTerrainFeaturesList = false)
        {
            return new Plant()
            {
                Guid = Guid,
                DecorationGameObject = DecorationGameObject,
                MinScale = MinScale,
                MaxScale = MaxScale,
                ParallelToHitNormal = ParallelToHitNormal,
                TerrainFeaturesIndexList = cloneTerrainFeaturesList ? new List<int>(TerrainFeaturesIndexList) : TerrainFeaturesIndexList,
                QuaterDensity = QuaterDensity,
                MaxAge = MaxAge,
                Age = age,
                DecorationBindToward = DecorationBindToward,
                isGPU = isGPU,
                jsonGuid = jsonGuid
            };
        }

        public string Guid;
        public GameObject DecorationGameObject;
        public float MinScale;
        public float MaxScale;
        public bool ParallelToHitNormal;
        public List<int> TerrainFeaturesIndexList = new List<int>();
        public float QuaterDensity;
        /// <summary>
        /// Upper bound for random ages: MakePlant draws Age from 0 to MaxAge inclusive, and
        /// GetScale divides by MaxAge.
        /// </summary>
        public int MaxAge = 10000;
        public int Age;
        public BindToward DecorationBindToward;

        public DecorationPlaceInfo? PlaceInfo;
        /// <summary>A GPU-instanced plant and the json resource id of its decoration.</summary>
        public bool isGPU;
        public string jsonGuid;
    }

    /// <summary>
    /// Settings for one decoration kind: a template Plant holding scale, normal alignment, density
    /// and orientation binding, plus noise parameters. The terrain data compares a Perlin sample
    /// built from these parameters with Threshold when placing plants.
    /// </summary>
    public class DecorationParams
    {
        /// <summary>
        /// Each constructor seeds this generator with 0, so every instance, copies included, draws
        /// the same sequence of plant ages.
        /// </summary>
        System.Random random;

        /// <summary>
        /// Defaults are scale 0 to 1, no normal alignment, density 0, no orientation binding,
        /// threshold 1, seed 0 and six octaves.
        /// </summary>
        public DecorationParams(string decorationName, string jsonGuid) : this(decorationName, jsonGuid, 0, 1, false, 0f, BindToward.None, 1f) { }

        public DecorationParams(string decorationName, string jsonGuid, float minScale, float maxScale, 
            bool parallelToHitNormal, float density, BindToward decorationBindToward, 
            float threshold, int seed = 0, int octaves = 6)
        {
            random = new System.Random(0);

            Threshold = threshold;
            DecorationName = decorationName;
            JsonGuid = jsonGuid;
            Seed = seed;
            Octaves = octaves;
            // Persistence and Lacunarity are not constructor parameters. Every instance starts at
            // 0.5 and 2, and these values change only through their setters.
            Persistence = 0.5f;
            Lacunarity = 2f;

            // The template holds the per-plant placement values. Its Guid and jsonGuid are not set
            // here; the name and guid are stored on this object instead.
            plant = new Plant() { MinScale = minScale, MaxScale = maxScale, ParallelToHitNormal = parallelToHitNormal, QuaterDensity = density, DecorationBindToward = decorationBindToward };
        }

        /// <summary>The decoration is drawn GPU-instanced; its plant carries the flag and the json guid.</summary>
        public bool isGPU;

        /// <summary>
        /// Same as the main constructor, but it also sets the GPU flag on both this object and the
        /// template plant, so plants made by MakePlant carry the flag.
        /// </summary>
        public DecorationParams(string decorationName, string jsonGuid, float minScale, float maxScale,
            bool parallelToHitNormal, float density, BindToward decorationBindToward,
            float threshold, int seed, int octaves, bool isGPU)
            : this(decorationName, jsonGuid, minScale, maxScale, parallelToHitNormal, density, decorationBindToward, threshold, seed, octaves)
        {
            this.isGPU = isGPU;
            plant.isGPU = isGPU;
        }

        /// <summary>
        /// Deep copy. The template plant is cloned together with its own features list, and the
        /// random generator restarts from seed 0 rather than continuing the source's sequence.
        /// </summary>
        public DecorationParams(DecorationParams decorationParams)
        {
            random = new System.Random(0);
            isGPU = decorationParams.isGPU;

            Threshold = decorationParams.Threshold;
            DecorationName = decorationParams.DecorationName;
            JsonGuid = decorationParams.JsonGuid;

            Seed = decorationParams.Seed;
            Octaves = decorationParams.Octaves;
            Persistence = decorationParams.Persistence;
            Lacunarity = decorationParams.Lacunarity;

            plant = decorationParams.plant.Clone();
        }

        /// <summary>
        /// Returns the template itself, not a copy, so an edit to it affects every plant made
        /// afterwards.
        /// </summary>
        public Plant GetPlant()
        {
            return plant;
        }

        private Plant plant;

        /// <summary>
        /// Clones the template with an age drawn uniformly from 0 to MaxAge inclusive. The clone
        /// shares the template's TerrainFeaturesIndexList.
        /// </summary>
        public Plant MakePlant()
        {
            return plant.Clone(random.Next(plant.MaxAge + 1));
        }

        /// <summary>
        /// Builds a fresh noise from the current Seed, Octaves, Persistence and Lacunarity. The
        /// terrain data builds one per DecorationParams instance and reuses it for a whole pass.
        /// </summary>
        public PerlinNoise MakePerlinNoise()
        {
            return new PerlinNoise(Seed, Octaves, Persistence, Lacunarity);
        }

        /// <summary>
        /// 装饰物名
        /// </summary>
        public string DecorationName;

        /// <summary>
        /// Gameobject的guid
        /// </summary>
        public string JsonGuid;

        /// <summary>
        /// 阈值
        /// </summary>
        public float Threshold { get; set; }
        /// <summary>
        /// 噪声的种子
        /// </summary>
        public int Seed { get; set; }
        /// <summary>
        /// 噪声的冈频倍数
        /// </summary>
        public int Octaves { get; set; }
        /// <summary>
        /// 噪声的持续性
        /// </summary>
        public float Persistence { get; set; }
        /// <summary>
        /// 噪声分布的倍数
        /// </summary>
        public float Lacunarity { get; set; }

        /// <summary>
        /// Summarises the template's scale range, normal alignment and density, plus the threshold,
        /// seed, octave count and orientation binding, for display.
        /// </summary>
        public override string ToString()
        {
            return string.Format("缩放：{0:0.##} ~ {1:0.##}", plant.MinScale, plant.MaxScale) + 
                "\n垂直于地表：" + (plant.ParallelToHitNormal ? "是" : "否") + string.Format("\n密度：{0:0.##}", plant.QuaterDensity) + 
                string.Format("\n阈值：{0:0.##}", Threshold) + "\n随机数种子：" + Seed + 
                "\n分散程度：" + Octaves + "\n朝向绑定: " + BindTowardToString(plant.DecorationBindToward);
        }

        /// <summary>
        /// Same mapping as in TextureParams: one compass character per binding, and an empty string
        /// for an unlisted value.
        /// </summary>
        private string BindTowardToString(BindToward bindToward)
        {
            string bindTowardStr = "";
            switch (bindToward)
            {
                case BindToward.East:
                    bindTowardStr = "东";
                    break;
                case BindToward.West:
                    bindTowardStr = "西";
                    break;
                case BindToward.South:
                    bindTowardStr = "南";
                    break;
                case BindToward.North:
                    bindTowardStr = "北";
                    break;
                case BindToward.None:
                    bindTowardStr = "无";
                    break;
            }
            return bindTowardStr;
        }

        public DecorationParams Clone()
        {
            return new DecorationParams(this);
        }
    }

    /// <summary>
    /// 噪声参数
    /// </summary>
    public class NoiseParam
    {
        /// <summary>
        /// 侵蚀噪声的偏移值
        /// </summary>
        public float Bias;

        /// <summary>
        /// 噪声的种子
        /// </summary>
        public int Seed;

        /// <summary>
        /// 侵蚀噪声的范围
        /// </summary>
        public float Size;

        /// <summary>
        /// 侵蚀噪声的细节
        /// </summary>
        public float Detail;  

        /// <summary>
        /// 侵蚀噪声的强度
        /// </summary>
        public float Intensity;

        /// <summary>
        /// All fields are value types, so the copy is fully independent of the source.
        /// </summary>
        public NoiseParam Clone()
        {
            return new NoiseParam()
            {
                Bias = Bias,
                Seed = Seed,
                Size = Size,
                Detail = Detail,
                Intensity = Intensity,
            };
        }

        /// <summary>
        /// Compares all five fields with exact float equality. Any argument that is not a
        /// NoiseParam, null included, goes to object.Equals, which compares references and so
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is NoiseParam)
            {
                NoiseParam other = (NoiseParam)obj;
                return Bias == other.Bias && Seed == other.Seed
                    && Size == other.Size && Detail == other.Detail
                    && Intensity == other.Intensity;
            }
            return base.Equals(obj);
        }
    }

    /// <summary>
    /// 侵蚀参数
    /// </summary>
    public class ErosionParam
    {
        /// <summary>
        /// 值越大，侵蚀效果越明显
        /// </summary>
        public int Iterations;
        /// <summary>
        /// 值越高，地面越抗侵蚀，没发生侵蚀的地方越多
        /// </summary>
        public float TerrainDurability;
        /// <summary>
        /// 值越大，侵蚀的效果越重
        /// </summary>
        public float ErosionAmount;
        /// <summary>
        /// 泥石流的数量。值越高，泥石越多
        /// </summary>
        public float SedimentAmount;
        /// <summary>
        /// 值越高，泥石流越密集，在不够平滑的区域上会产生小丘形状
        /// </summary>
        public int FluidityIterations;
        /// <summary>
        /// 控制泥石流淤积的效果。值越小，泥石流越平滑；值越大，泥石流淤积噪波越大
        /// </summary>
        public float Ruffle;
        /// <summary>
        /// 悬崖不透明度
        /// </summary>
        public float CliffOpacity;
        /// <summary>
        /// 泥石流不透明度
        /// </summary>
        public float SedimentOpacity;

        /// <summary>
        /// Copy with the same eight values. RefineHeightMap later copies these values one by one
        /// onto an ErosionGenerator.
        /// </summary>
        public ErosionParam Clone()
        {
            return new ErosionParam()
            {
                Iterations = Iterations,
                TerrainDurability = TerrainDurability,
                ErosionAmount = ErosionAmount,
                SedimentAmount = SedimentAmount,
                FluidityIterations = FluidityIterations,
                Ruffle = Ruffle,
                CliffOpacity = CliffOpacity,
                SedimentOpacity = SedimentOpacity,
            };
        }

        /// <summary>
        /// Exact equality on all eight fields. Any other type falls through to reference equality
        /// and so returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ErosionParam)
            {
                ErosionParam other = (ErosionParam)obj;
                return Iterations == other.Iterations && TerrainDurability == other.TerrainDurability
                    && ErosionAmount == other.ErosionAmount && SedimentAmount == other.SedimentAmount
                    && FluidityIterations == other.FluidityIterations && Ruffle == other.Ruffle
                    && CliffOpacity == other.CliffOpacity && SedimentOpacity == other.SedimentOpacity;
            }
            return base.Equals(obj);
        }
    }

    /// <summary>
    /// 海岸线参数
    /// </summary>
    public class ShoreParam
    {
        /// <summary>
        /// 海岸线强度
        /// </summary>
        public float Intensity;
        /// <summary>
        /// 海岸线高度
        /// </summary>
        public float BeachLevel;
        /// <summary>
        /// 海岸线范围
        /// </summary>
        public float BeachSize;
        /// <summary>
        /// 海岸线隆起最小全局高度
        /// </summary>
        public float RidgeMinGlobal;
        /// <summary>
        /// 海岸线隆起最大全局高度
        /// </summary>
        public float RidgeMaxGlobal;
        /// <summary>
        /// 地形高度
        /// </summary>
        public float TerrainHeight;

        /// <summary>
        /// Independent copy of the six values that RefineHeightMap feeds into a ShoreGenerator.
        /// </summary>
        public ShoreParam Clone()
        {
            return new ShoreParam()
            {
                Intensity = Intensity,
                BeachLevel = BeachLevel,
                BeachSize = BeachSize,
                RidgeMinGlobal = RidgeMinGlobal,
                RidgeMaxGlobal = RidgeMaxGlobal,
                TerrainHeight = TerrainHeight,
            };
        }

        /// <summary>
        /// Exact equality on all six fields. Any other type falls through to reference equality and
        /// so returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ShoreParam)
            {
                ShoreParam other = (ShoreParam)obj;
                return Intensity == other.Intensity && BeachLevel == other.BeachLevel
                    && BeachSize == other.BeachSize && RidgeMinGlobal == other.RidgeMinGlobal
                    && RidgeMaxGlobal == other.RidgeMaxGlobal && TerrainHeight == other.TerrainHeight;
            }
            return base.Equals(obj);
        }
    }

    /// <summary>
    /// 地理区域
    /// </summary>
    public class Region
    {
        /// <summary>
        /// 最小经度
        /// </summary>
        public float MinLongitude;
        /// <summary>
        /// 最大经度
        /// </summary>
        public float MaxLongitude;
        /// <summary>
        /// 最小纬度
        /// </summary>
        public float MinLatitude;
        /// <summary>
        /// 最大纬度
        /// </summary>
        public float MaxLatitude;

        public Region(float minLongitude, float maxLongitude, float minLatitude, float maxLatitude)
        {
            MinLongitude = minLongitude;
            MaxLongitude = maxLongitude;
            MinLatitude = minLatitude;
            MaxLatitude = maxLatitude;
        }

        /// <summary>
        /// Copies the four bounds in constructor order: longitude min and max, then latitude min
        /// and max.
        /// </summary>
        public Region Clone()
        {
            return new Region(MinLongitude, MaxLongitude, MinLatitude, MaxLatitude);
        }
    }

    /// <summary>
    /// 生物群落
    /// </summary>
    public class Biome
    {
        /// <summary>
        /// 生物群落名称
        /// </summary>
        public string BiomeName;
        /// <summary>
        /// 曲线
        /// </summary>
        public CurveData Curve;
        /// <summary>
        /// 曲线是否激活
        /// </summary>
        public bool IsCurveActive;
        /// <summary>
        /// 噪声参数
        /// </summary>
        public NoiseParam NoiseParam;
        /// <summary>
        /// 噪声是否激活
        /// </summary>
        public bool IsNoiseActive;
        /// <summary>
        /// 侵蚀参数
        /// </summary>
        public ErosionParam ErosionParam;
        /// <summary>
        /// 侵蚀是否激活
        /// </summary>
        public bool IsErosionActive;
        /// <summary>
        /// 海岸线参数
        /// </summary>
        public ShoreParam ShoreParam;
        /// <summary>
        /// 海岸线是否激活
        /// </summary>
        public bool IsShoreActive;
        /// <summary>
        /// 地理参数列表
        /// </summary>
        public List<Region> RegionList = new List<Region>();
        /// <summary>
        /// 地形特征列表
        /// </summary>
        public List<TerrainFeatures> TerrainFeaturesList = new List<TerrainFeatures>();
        /// <summary>
        /// 地形参数列表
        /// </summary>
        public List<TextureParams> TextureParamsList = new List<TextureParams>();
        /// <summary>
        /// 装饰物参数列表
        /// </summary>
        public List<DecorationParams> DecorationParamsList = new List<DecorationParams>();

        /// <summary>
        /// Starts with empty lists and all four height-map parameter objects null, so
        /// RefineHeightMap changes nothing until they are set and activated.
        /// </summary>
        public Biome(string biomeName)
        {
            BiomeName = biomeName;
        }

        /// <summary>
        /// Deep copy: each list element is cloned through its own Clone, so the result shares no
        /// Region, TerrainFeatures, TextureParams or DecorationParams objects with the source. The
        /// lists keep their order, so positions in the copied texture and decoration lists match
        /// the source's.
        /// </summary>
        public Biome(Biome biome)
        {
            BiomeName = biome.BiomeName;
            RegionList = biome.RegionList.ConvertAll<Region>(delegate(Region value) { return value.Clone(); });
            TerrainFeaturesList = biome.TerrainFeaturesList.ConvertAll<TerrainFeatures>(delegate(TerrainFeatures value) { return value.Clone(); });
            TextureParamsList = biome.TextureParamsList.ConvertAll<TextureParams>(delegate(TextureParams value) { return value.Clone(); });
            DecorationParamsList = biome.DecorationParamsList.ConvertAll<DecorationParams>(delegate (DecorationParams value) { return value.Clone(); });
            // Each parameter object is cloned only when present; a null stays null, and its active
            // flag is copied separately.
            Curve = biome.Curve == null ? null : biome.Curve.Clone();
            IsCurveActive = biome.IsCurveActive;
            NoiseParam = biome.NoiseParam == null ? null : biome.NoiseParam.Clone();
            IsNoiseActive = biome.IsNoiseActive;
            ErosionParam = biome.ErosionParam == null ? null : biome.ErosionParam.Clone();
            IsErosionActive = biome.IsErosionActive;
            ShoreParam = biome.ShoreParam == null ? null : biome.ShoreParam.Clone();
            IsShoreActive = biome.IsShoreActive;
        }

        public Biome Clone()
        {
            return new Biome(this);
        }
    }
}
