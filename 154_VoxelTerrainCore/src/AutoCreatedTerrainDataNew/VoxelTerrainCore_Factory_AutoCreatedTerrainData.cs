/*
 * Turns a height map and one Rule from Configuration into per-cell surface data: texture blend
 * weights, normals and at most one plant per cell. In both classes the constructor only stores
 * inputs, and InitWeightDictAndVegetationFlagMatrix must run before the getters. That method gets
 * normals and two ratio matrices from NormalCalculator, filters the rule's soils and vegetation,
 * then scores every cell against their elevation and ratio ranges. AutoCreateHeightMapTerrainData
 * packs up to eight texture slots into two RGBA control textures. AutoCreatedVoxelTerrainData
 * instead keeps a trimmed byte array per cell, indexed by global texture index. The static helpers
 * turn a normal into a 0–360 angle and that angle into directional weights.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore.AutoCreateTerrain;

namespace VoxelTerrainCore.AutoCreatedTerrainDataNew
{
    /// <summary>
    /// Sizes the grid and both control textures by the height map's width and depth.
    /// </summary>
    public class AutoCreateHeightMapTerrainData
    {
        public static readonly int TERRAIN_SIZE = 2048;
        /// <summary>
        /// A heightmap side has one more sample than it has cells, so 2048 cells give 2049 samples.
        /// </summary>
        public static readonly int TERRAIN_HEIGHTMAP_LENGHT = TERRAIN_SIZE + 1;
        public static readonly int TERRAIN_HEIGHT = 128;

        /// <summary>
        /// Maps each control-map slot to a global texture index from textureJsonGuidIndexMap. Slots
        /// 0 to 3 become the RGBA channels of controlMap1, and slots 4 to 7 those of controlMap2.
        /// Because this is a field, slots claimed by an earlier call stay in place.
        /// </summary>
        public List<int> textureIndexList = new List<int>();
        public Texture2D controlMap1;
        public Texture2D controlMap2;

        public HeightMap heightMap;
        public Vector3i terrainSize;

        public Vector3[,] normalMatrix;

        /// <summary>
        /// Null in every cell where no vegetation was placed.
        /// </summary>
        public Plant[,] plantMatrix;

        Configuration configuration;
        Rule rule;
        private Dictionary<string, int> textureJsonGuidIndexMap;
        private Dictionary<string, KeyValuePair<string, GameObject>> decorationDict;
        /// <summary>
        /// Degrees subtracted from each computed orientation before the directional weights are
        /// looked up.
        /// </summary>
        int offsetAngleOfNorth;
        bool useRandomSeed;

        public AutoCreateHeightMapTerrainData(HeightMap heightMap, Configuration configuration, Rule rule, 
            Dictionary<string, int> textureJsonGuidIndexMap, Dictionary<string, KeyValuePair<string, GameObject>> decorationDict, int offsetAngleOfNorth, bool useRandomSeed = false)
        {
            this.heightMap = heightMap;
            // The y component holds the map depth in samples, not a height; x is taken from the
            // width and z from the depth.
            terrainSize = new Vector3i(heightMap.Width(), heightMap.Depth(), heightMap.Depth());
            Vector3 realSize = heightMap.GetRealSize();

            this.configuration = configuration;
            this.rule = rule;
            this.textureJsonGuidIndexMap = textureJsonGuidIndexMap;
            this.decorationDict = decorationDict;
            this.offsetAngleOfNorth = offsetAngleOfNorth;
            this.useRandomSeed = useRandomSeed;
        }

        /// <summary>
        /// Reads the height map at integer sample coordinates, unlike the voxel class, which
        /// samples bilinearly and scales the result.
        /// </summary>
        public float GetHeight(int x, int z)
        {
            return heightMap.GetHeight(x, z);
        }

        /// <summary>
        /// This getter and GetNormal index matrices created by
        /// InitWeightDictAndVegetationFlagMatrix, so they throw NullReferenceException before it
        /// has run.
        /// </summary>
        public Plant GetPlant(int x, int z)
        {
            return plantMatrix[x, z];
        }

        public Vector3 GetNormal(int x, int z)
        {
            return normalMatrix[x, z];
        }

        // 生成控制纹理，在生成地图中使用
        public void InitWeightDictAndVegetationFlagMatrix(ComputeShader computeShader, float minElevation = 0)
        {
            //计算法向量矩阵
            var nc = new NormalCalculator(computeShader, heightMap, terrainSize);
            // Either path fills NormalMatrix and the two ratio matrices read below; the GPU path
            // is taken only when the device reports compute shader support.
            if (SystemInfo.supportsComputeShaders)
                nc.CalculateByGPU();
            else
                nc.CalculateByCPU();

            normalMatrix = nc.NormalMatrix;

            float[,] ratio1Matrix = nc.Ratio1Matrix;
            float[,] ratio2Matrix = nc.Ratio2Matrix;

            int width = heightMap.Width();
            int depth = heightMap.Depth();

            // Both maps and the plant grid are width by depth, matching the cell loop below.
            controlMap1 = new Texture2D(width, depth);
            controlMap2 = new Texture2D(width, depth);

            // plantMatrix starts with every cell null. If rule is null the method returns right
            // after this, so normals are set but neither control map is written or applied.
            plantMatrix = new Plant[width, depth];

            // rule为null 表示不想生成植被
            if (rule == null)
                return;

            // 初始化土壤List和植被List
            Dictionary<Soil, int> soilToIndex = new Dictionary<Soil, int>();
            List<Soil> soilList = new List<Soil>();
            if (rule.SoilCodes != null)
            {
                int count = rule.SoilCodes.Count;
                for (int i = 0; i < count; i++)
                {
                    // The indexer throws KeyNotFoundException for a code absent from SoilDict; the
                    // null check only skips a code that maps to a null entry.
                    Soil soil = configuration.SoilDict[rule.SoilCodes[i]];
                    if (soil == null)
                        continue;

                    float h1 = soil.MaxElevation - soil.MinElevation;
                    float h2 = soil.MaxRatio1 - soil.MinRatio1;
                    float h3 = soil.MaxRatio2 - soil.MinRatio2;
                    // Zero-width ranges are dropped because each range width is a divisor in the
                    // weight formula below.
                    if (Mathf.Approximately(h1, 0) || Mathf.Approximately(h2, 0) || Mathf.Approximately(h3, 0))
                        continue;

                    if (!textureJsonGuidIndexMap.ContainsKey(soil.TextureJsonGuid))
                        continue;

                    // Soils that share a texture share one slot: IndexOf finds the slot already
                    // holding the same global index and reuses it.
                    int texIndex = textureIndexList.IndexOf(textureJsonGuidIndexMap[soil.TextureJsonGuid]);
                    if (texIndex != -1)
                    {   // 材质数量可能重复
                        soilList.Add(soil);
                        soilToIndex[soil] = texIndex;
                    }
                    else if (textureIndexList.Count < HeightMapData.Max_TextureNum)
                    {
                        // Claims the next free slot. Once every slot is taken, the else-if fails
                        // and a soil needing a new texture is left out of soilList.
                        textureIndexList.Add(textureJsonGuidIndexMap[soil.TextureJsonGuid]);

                        soilList.Add(soil);
                        soilToIndex[soil] = textureIndexList.Count - 1;
                    }
                }
            }
            List<Vegetation> vegetationList = new List<Vegetation>();
            if (rule.VegetationCodes != null)
            {
                int count = rule.VegetationCodes.Count;
                for (int i = 0; i < count; i++)
                {
                    Vegetation vegetation = configuration.VegetationDict[rule.VegetationCodes[i]];
                    if (vegetation == null)
                        continue;

                    float h1 = vegetation.MaxElevation - vegetation.MinElevation;
                    float h2 = vegetation.MaxRatio1 - vegetation.MinRatio1;
                    float h3 = vegetation.MaxRatio2 - vegetation.MinRatio2;
                    if (Mathf.Approximately(h1, 0) || Mathf.Approximately(h2, 0) || Mathf.Approximately(h3, 0))
                        continue;

                    vegetationList.Add(vegetation);
                }
            }
            int soilCount = soilList.Count;
            int vegetationCount = vegetationList.Count;

            // 柏林噪音生成投影
            Dictionary<Vegetation, PerlinNoise> perlinNoiseDic = new Dictionary<Vegetation, PerlinNoise>();

            // Holds eight weights, one per slot. It is cloned for every cell, so each cell starts
            // from zeros.
            float[] weightArray = new float[8];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < depth; y++)
                {
                    // 提取当前高程比，根据高程产生控制纹理
                    float rel = ((float) x) / (width - 1);
                    // Normalized sample position, 0 at the first column and 1 at the last; with
                    // width 2049, x = 1024 gives 0.5.
                    float rey = ((float) y) / (depth - 1);
                    // Elevation relative to minElevation, compared directly against the soil and
                    // vegetation elevation ranges.
                    float elevation = heightMap.GetElevationBilinear(rel, rey) - minElevation;
                    // 提取法向量，根据法向量产生控制纹理，根据法向量的朝向值产生植被的方向性
                    Vector3 normal = normalMatrix[x, y];
                    float ratio1 = ratio1Matrix[x, y];
                    float ratio2 = ratio2Matrix[x, y];
                    float[] weightArrayTmp = (float[])weightArray.Clone();
                    // A zero normal gives no orientation. Such a cell gets no soil weight and no
                    // plant, its normal becomes up, and the fallback below puts its weight on slot
                    // 0.
                    if (normal != Vector3.zero)
                    {
                        // The angle of the normal's horizontal part minus the north offset. It can
                        // go negative, and the weight helpers wrap that by adding 360 once.
                        int orientation = AutoCreatedVoxelTerrainData.GetOrientation(new Vector2(normal.x, normal.z)) - offsetAngleOfNorth;

                        for (int i = 0; i < soilCount; ++i)
                        {
                            Soil soil = soilList[i];
                            // All three range checks are inclusive at both ends.
                            if (elevation >= soil.MinElevation && elevation <= soil.MaxElevation &&
                                ratio1 >= soil.MinRatio1 && ratio1 <= soil.MaxRatio1 &&
                                ratio2 >= soil.MinRatio2 && ratio2 <= soil.MaxRatio2)
                            {
                                //目前以 高程 坡度 地表破碎度 计算规则
                                var height = soil.MaxElevation - soil.MinElevation;
                                var heightA = elevation - soil.MinElevation;

                                var ratio1Height = soil.MaxRatio1 - soil.MinRatio1;
                                var ratio1HeightA = ratio1 - soil.MinRatio1;

                                var ratio2Height = soil.MaxRatio2 - soil.MinRatio2;
                                var ratio2HeightA = ratio2 - soil.MinRatio2;

                                var heightRatio = heightA / height;
                                var ratio1HeightRatio = ratio1HeightA / ratio1Height;
                                var ratio2HeightRatio = ratio2HeightA / ratio2Height;

                                // Each ratio places the cell between its range's min (0) and max
                                // (1). The weight is 1 minus twice the largest offset from 0.5,
                                // plus 0.1. That gives 1.1 at the centre of all three ranges and
                                // 0.1 at any edge. Example: ratios 0.5, 0.2 and 0.5 give a largest
                                // offset of 0.3, so the weight is (0.5 - 0.3) / 0.5 + 0.1 = 0.5.
                                var weigh1 = ((0.5f - Mathf.Max(Mathf.Abs(heightRatio - 0.5f), Mathf.Abs(ratio1HeightRatio - 0.5f), Mathf.Abs(ratio2HeightRatio - 0.5f))) / 0.5f) + 0.1f;

                                if (weigh1 >= 0)
                                {
                                    float weightDirection = 1;

                                    // An Orientation of "无" skips directional scaling. Any other
                                    // value goes through GetTextureWeight, which returns 1 for
                                    // strings it does not recognize.
                                    if (soil.Orientation != "无")
                                        weightDirection = AutoCreatedVoxelTerrainData.GetTextureWeight(orientation, soil.Orientation);
                                    int index = soilToIndex[soil];
                                    // Taking the max rather than a sum means several soils sharing
                                    // one slot keep the strongest weight, not an accumulated one.
                                    weightArrayTmp[index] = Mathf.Max(weigh1 * weightDirection, weightArrayTmp[index]);
                                }
                            }
                        }

                        for (int i = 0; i < vegetationCount; ++i)
                        {
                            Vegetation vegetation = vegetationList[i];
                            if (elevation >= vegetation.MinElevation && elevation <= vegetation.MaxElevation &&
                                ratio1 >= vegetation.MinRatio1 && ratio1 <= vegetation.MaxRatio1 &&
                                ratio2 >= vegetation.MinRatio2 && ratio2 <= vegetation.MaxRatio2)
                            {
                                PerlinNoise noise;
                                // Noise generators are cached per vegetation and created on the
                                // first matching cell. MakePerlinNoise runs with its default
                                // argument, so each pattern comes from the vegetation's Seed.
                                if (!perlinNoiseDic.TryGetValue(vegetation, out noise))
                                {
                                    noise = vegetation.MakePerlinNoise();
                                    perlinNoiseDic.Add(vegetation, noise);
                                }

                                //权重方向
                                float weightDirection = 1;

                                if (vegetation.Orientation != "无")
                                    weightDirection = AutoCreatedVoxelTerrainData.GetDecorationWeight(orientation, vegetation.Orientation);
                                // Per-cell placement chance: a Density of 4000 gives 0.1, which is
                                // then scaled by the stepped directional weight.
                                var num = vegetation.Density / 40000;
                                num *= weightDirection;

                                // Placement needs both the random draw and the noise threshold to
                                // pass. The first vegetation in rule order that passes claims the
                                // cell and the loop breaks, so later entries do not compete.
                                if (num >= UnityEngine.Random.value && noise.Calculate(x, y) >= vegetation.Threshold)
                                {
                                    KeyValuePair<string, GameObject> kv;
                                    // If no decoration is loaded for this vegetation, break also
                                    // ends the loop, so no later vegetation is tried for this
                                    // cell.
                                    if (!decorationDict.TryGetValue(vegetation.DecorationJsonGuid, out kv))
                                        break;

                                    plantMatrix[x, y] = new Plant()
                                    {
                                        Vegetation = vegetation,
                                        NumPerBlock = num,
                                        DecorationGuid = kv.Key,
                                        DecorationGameObject = kv.Value,
                                    };
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        normalMatrix[x, y] = Vector3.up; // 保证normal不为0
                    }

                    //权重计算
                    //保证数组中有数据
                    float total = 0;
                    // A cell with no weight at all gets full weight on slot 0, so its control
                    // pixels are not all zero.
                    for (int i = 0; i < HeightMapData.Max_TextureNum; i++)
                    {
                        total += weightArrayTmp[i];
                    }
                    if (total < Mathf.Epsilon)
                        weightArrayTmp[0] = 1.0f;
                    // Slots 0–3 go to controlMap1 and slots 4–7 to controlMap2, and GetBlendFactor
                    // normalizes each group separately.
                    controlMap1.SetPixel(x, y, GetBlendFactor(weightArrayTmp, 0));
                    controlMap2.SetPixel(x, y, GetBlendFactor(weightArrayTmp, 4));
                }
            }
            // SetPixel changes stay in CPU memory until Apply uploads them to the GPU.
            controlMap1.Apply();
            controlMap2.Apply();
        }

        /// <summary>
        /// Scales the four weights starting at startIndex so they sum to about 255, flooring each
        /// channel. Example: 0.5, 0.1, 0, 0 give rate 425, so r = 212 and g = 42, a sum of 254.
        /// Each group is scaled on its own, so small weights in one map are stretched to full
        /// range. An all-zero group gives transparent black.
        /// </summary>
        Color32 GetBlendFactor(float[] weightArray, int startIndex)
        {
            float total = 0;
            for (int i = 0; i < 4; i++)
                total += weightArray[startIndex + i];

            if (total >= Mathf.Epsilon)
            {
                float rate = 255 / total;
                byte r = (byte)Mathf.FloorToInt(weightArray[startIndex] * rate);
                byte g = (byte)Mathf.FloorToInt(weightArray[startIndex + 1] * rate);
                byte b = (byte)Mathf.FloorToInt(weightArray[startIndex + 2] * rate);
                byte a = (byte)Mathf.FloorToInt(weightArray[startIndex + 3] * rate);
                return new Color32(r, g, b, a);
            }
            return new Color32((byte)0, (byte)0, (byte)0, (byte)0);
        }
    }

    /// <summary>
    /// Voxel-grid counterpart: grid size comes from the given terrainSize, heights are sampled
    /// bilinearly and scaled, and blend weights are kept per cell by global texture index with no
    /// slot limit.
    /// </summary>
    public class AutoCreatedVoxelTerrainData
    {
        HeightMap heightMap;
        Vector3i terrainSize;
        float scaleY;

        Configuration configuration;
        Rule rule;
        private Dictionary<string, int> textureJsonGuidIndexMap;
        private Dictionary<string, KeyValuePair<string, GameObject>> decorationDict;
        private int m_OffsetAngleOfNorth;
        bool useRandomSeed;

        Vector3[,] normalMatrix;
        byte[,][] blendFactorArrayMatrix;
        Plant[,] plantMatrix;

        public AutoCreatedVoxelTerrainData(HeightMap heightMap, Vector3i terrainSize, Configuration configuration, Rule rule, 
            Dictionary<string, int> textureJsonGuidIndexMap, Dictionary<string, KeyValuePair<string, GameObject>> decorationDict, int offsetAngleOfNorth, bool useRandomSeed = false)
        {
            this.heightMap = heightMap;
            this.terrainSize = terrainSize;
            Vector3 realSize = heightMap.GetRealSize();
            // realSizeY is the height the grid's y extent would span at the x scale, and scaleY
            // stretches that to the map's real height. Example: terrainSize (256, 64, 256) with
            // realSize.x 1024 and realSize.y 512 gives realSizeY 256 and scaleY 2.
            float realSizeY = ((float)terrainSize.y) / terrainSize.x * realSize.x;
            scaleY = realSize.y / realSizeY;

            this.configuration = configuration;
            this.rule = rule;
            this.textureJsonGuidIndexMap = textureJsonGuidIndexMap;
            this.decorationDict = decorationDict;
            this.m_OffsetAngleOfNorth = offsetAngleOfNorth;
            this.useRandomSeed = useRandomSeed;
        }

        public float GetCenterRelativeElevation()
        {
            // Elevation at the map centre, measured from the map's lowest elevation.
            return heightMap.GetElevationBilinear(0.5f, 0.5f) - heightMap.MinElevation();
        }

        public float GetHeight(float x, float z)
        {
            // x and z are grid coordinates; dividing by size minus 1 maps the last column to 1.0
            // before sampling, and the sampled height is multiplied by scaleY.
            return heightMap.GetHeightBilinear(x / (this.terrainSize.x - 1), z / (this.terrainSize.z - 1)) * scaleY;
        }

        public void InitWeightDictAndVegetationFlagMatrix(ComputeShader computeShader, float minElevation = 0)
        {
            //计算法向量矩阵
            var nc = new NormalCalculator(computeShader, heightMap, terrainSize);
            if (SystemInfo.supportsComputeShaders)
                nc.CalculateByGPU();
            else
                nc.CalculateByCPU();

            normalMatrix = nc.NormalMatrix;
            float[,] ratio1Matrix = nc.Ratio1Matrix;
            float[,] ratio2Matrix = nc.Ratio2Matrix;

            // The grid follows terrainSize, not the height map's sample count, and the
            // NormalCalculator matrices built with the same terrainSize are read over these
            // dimensions.
            blendFactorArrayMatrix = new byte[terrainSize.x, terrainSize.z][];
            plantMatrix = new Plant[terrainSize.x, terrainSize.z];

            // If rule is null the method returns right after this, leaving normals computed but
            // every blend array and plant null.
            int width = blendFactorArrayMatrix.GetLength(0);
            int depth = blendFactorArrayMatrix.GetLength(1);

            // rule为null 表示不想生成植被
            if (rule == null)
                return;

            // 初始化土壤List和植被List
            List<Soil> soilList = new List<Soil>();
            if (rule.SoilCodes != null)
            {
                int count = rule.SoilCodes.Count;
                for (int i = 0; i < count; i++)
                {
                    // As in the height-map class, an unknown code throws KeyNotFoundException from
                    // the indexer.
                    Soil soil = configuration.SoilDict[rule.SoilCodes[i]];
                    if (soil == null)
                        continue;

                    float h1 = soil.MaxElevation - soil.MinElevation;
                    float h2 = soil.MaxRatio1 - soil.MinRatio1;
                    float h3 = soil.MaxRatio2 - soil.MinRatio2;
                    if (Mathf.Approximately(h1, 0) || Mathf.Approximately(h2, 0) || Mathf.Approximately(h3, 0))
                        continue;

                    if (!textureJsonGuidIndexMap.ContainsKey(soil.TextureJsonGuid))
                        continue;

                    // There is no slot limit here: any soil whose texture GUID is in
                    // textureJsonGuidIndexMap is kept.
                    soilList.Add(soil);
                }
            }
            List<Vegetation> vegetationList = new List<Vegetation>();
            if (rule.VegetationCodes != null)
            {
                int count = rule.VegetationCodes.Count;
                for (int i = 0; i < count; i++)
                {
                    Vegetation vegetation = configuration.VegetationDict[rule.VegetationCodes[i]];
                    if (vegetation == null)
                        continue;

                    float h1 = vegetation.MaxElevation - vegetation.MinElevation;
                    float h2 = vegetation.MaxRatio1 - vegetation.MinRatio1;
                    float h3 = vegetation.MaxRatio2 - vegetation.MinRatio2;
                    if (Mathf.Approximately(h1, 0) || Mathf.Approximately(h2, 0) || Mathf.Approximately(h3, 0))
                        continue;

                    vegetationList.Add(vegetation);
                }
            }
            int soilCount = soilList.Count;
            int vegetationCount = vegetationList.Count;

            // 柏林噪音生成投影
            Dictionary<Vegetation, PerlinNoise> perlinNoiseDic = new Dictionary<Vegetation, PerlinNoise>();

            // Block area divided by 10000 becomes the multiplier on Density; for a BlockSize of 10
            // it is 0.01, so Density 50 gives 0.5.
            float unitArea = VoxelMap.BlockSize * VoxelMap.BlockSize / 10000.0f;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < depth; y++)
                {
                    // 提取当前高程比，根据高程产生控制纹理
                    float rex = ((float)x) / (width - 1);
                    // Same 0-to-1 normalization as the height-map class, taken over this grid's
                    // size, so the height map is sampled between its own samples.
                    float rez = ((float)y) / (depth - 1);
                    float elevation = heightMap.GetElevationBilinear(rex, rez) - minElevation;
                    // 提取法向量，根据法向量产生控制纹理，根据法向量的朝向值产生植被的方向性
                    Vector3 normal = normalMatrix[x, y];
                    float ratio1 = ratio1Matrix[x, y];
                    float ratio2 = ratio2Matrix[x, y];
                    // Indexed by global texture index, grown with zeros as needed, and rebuilt for
                    // every cell.
                    List<float> weightList = new List<float>();
                    if (normal != Vector3.zero)
                    {
                        int orientation = GetOrientation(new Vector2(normal.x, normal.z)) - m_OffsetAngleOfNorth;

                        for (int i = 0; i < soilCount; ++i)
                        {
                            Soil soil = soilList[i];
                            if (elevation >= soil.MinElevation && elevation <= soil.MaxElevation &&
                                ratio1 >= soil.MinRatio1 && ratio1 <= soil.MaxRatio1 &&
                                ratio2 >= soil.MinRatio2 && ratio2 <= soil.MaxRatio2)
                            {
                                //目前以 高程 坡度 地表破碎度 计算规则
                                var height = soil.MaxElevation - soil.MinElevation;
                                var heightA = elevation - soil.MinElevation;

                                var ratio1Height = soil.MaxRatio1 - soil.MinRatio1;
                                var ratio1HeightA = ratio1 - soil.MinRatio1;

                                var ratio2Height = soil.MaxRatio2 - soil.MinRatio2;
                                var ratio2HeightA = ratio2 - soil.MinRatio2;

                                var heightRatio = heightA / height;
                                var ratio1HeightRatio = ratio1HeightA / ratio1Height;
                                var ratio2HeightRatio = ratio2HeightA / ratio2Height;

                                var weigh1 = ((0.5f - Mathf.Max(Mathf.Abs(heightRatio - 0.5f), Mathf.Abs(ratio1HeightRatio - 0.5f), Mathf.Abs(ratio2HeightRatio - 0.5f))) / 0.5f) + 0.1f;

                                if (weigh1 >= 0)
                                {
                                    // The index is the global one. If it is 5 while the list holds
                                    // 2 entries, zeros for indices 2 through 5 are appended first.
                                    int index = textureJsonGuidIndexMap[soil.TextureJsonGuid];
                                    if (weightList.Count <= index)
                                    {
                                        for (int j = weightList.Count; j <= index; ++j)
                                        {
                                            weightList.Add(0);
                                        }
                                    }
                                    float weightDirection = 1;
                                    if (soil.Orientation != "无")
                                        weightDirection = AutoCreatedVoxelTerrainData.GetTextureWeight(orientation, soil.Orientation);
                                    weightList[index] = Mathf.Max(weigh1 * weightDirection, weightList[index]);
                                }
                            }
                        }

                        for (int i = 0; i < vegetationCount; ++i)
                        {
                            Vegetation vegetation = vegetationList[i];
                            if (elevation >= vegetation.MinElevation && elevation <= vegetation.MaxElevation &&
                                ratio1 >= vegetation.MinRatio1 && ratio1 <= vegetation.MaxRatio1 &&
                                ratio2 >= vegetation.MinRatio2 && ratio2 <= vegetation.MaxRatio2)
                            {
                                PerlinNoise noise;
                                if (!perlinNoiseDic.TryGetValue(vegetation, out noise))
                                {
                                    noise = vegetation.MakePerlinNoise();
                                    perlinNoiseDic.Add(vegetation, noise);
                                }

                                //权重方向
                                float weightDirection = 1;
                                if (vegetation.Orientation != "无")
                                    weightDirection = AutoCreatedVoxelTerrainData.GetDecorationWeight(orientation, vegetation.Orientation);
                                // Density times unitArea, scaled by the stepped directional
                                // weight; the height-map class divides by a fixed 40000 instead.
                                var num = vegetation.Density * unitArea;
                                num *= weightDirection;

                                if (num >= UnityEngine.Random.value && noise.Calculate(x, y) >= vegetation.Threshold)
                                {
                                    KeyValuePair<string, GameObject> kv;
                                    if (!decorationDict.TryGetValue(vegetation.DecorationJsonGuid, out kv))
                                        break;

                                    plantMatrix[x, y] = new Plant()
                                    {
                                        Vegetation = vegetation,
                                        NumPerBlock = num,
                                        DecorationGuid = kv.Key,
                                        DecorationGameObject = kv.Value,
                                    };
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Zero-normal cells also keep an empty weightList, so their blend array
                        // ends up null.
                        normalMatrix[x, y] = Vector3.up; // 保证normal不为0
                    }

                    //权重计算
                    byte[] blendFactorArray = null;
                    //保证数组中有数据
                    float total = 0;
                    int count = weightList.Count;
                    for (int  i = 0;  i < count;  i++)
                    {
                        total += weightList[i];
                    }
                    // A total below epsilon, including an empty list, leaves the array null, and
                    // GetBlendFactorArray returns that null.
                    if (total >= Mathf.Epsilon)
                    {
                        // Scanning backwards lets the first nonzero byte fix the array length,
                        // which trims trailing zero weights. Example: weights 0.2, 0, 0.6, 0 total
                        // 0.8. Index 3 gives 0; index 2 gives floor(191.25) = 191 and allocates
                        // length 3; index 0 gives 63. The result is [63, 0, 191].
                        for (int i = count - 1; i >= 0; i--)
                        {
                            byte weight = (byte)Mathf.FloorToInt(weightList[i] * 255 / total);
                            if (weight != 0 && blendFactorArray == null)
                            {
                                blendFactorArray = new byte[i + 1];
                            }
                            if (blendFactorArray != null)
                                blendFactorArray[i] = weight;
                        }
                    }
                    blendFactorArrayMatrix[x, y] = blendFactorArray;
                }
            }
        }

        public Vector3 GetNormal(int x, int z)
        {
            return normalMatrix[x, z];
        }

        /// <summary>
        /// Returns null for cells with no usable weight; otherwise returns bytes summing to about
        /// 255, indexed by global texture index.
        /// </summary>
        public byte[] GetBlendFactorArray(int x, int z)
        {
            return blendFactorArrayMatrix[x, z];
        }

        public Plant GetPlant(int x, int z)
        {
            return plantMatrix[x, z];
        }



        //通过法向量计算方向
        public static int GetOrientation(Vector2 normalPos)
        {
            // Vector2.Angle is unsigned, 0 to 180, measured from the vector's +y (the normal's z).
            // A negative x mirrors it to 360 minus that. So (1, 0) gives 90, (-1, 0) gives 270 and
            // (0, -1) gives 180.
            int oriFromAngle = GetOriFromAngle(Vector2.Angle(new Vector2(0f, 1f), normalPos));

            if (normalPos.x >= 0f)
                return oriFromAngle;

            return 360 - oriFromAngle;
        }

        /// <summary>
        /// Rounds half up for non-negative angles: 44.5 gives 45 and 44.4 gives 44.
        /// </summary>
        public static int GetOriFromAngle(float angle)
        {
            if (angle - (int)angle < 0.5f)
                return Mathf.FloorToInt(angle);
            return Mathf.CeilToInt(angle);
        }

        /// <summary>
        /// Picks a 120-degree window per direction string and returns a linear ramp weight;
        /// unrecognized strings return 1, so they never suppress a texture.
        /// </summary>
        public static float GetTextureWeight(int orientation, string toward)
        {
            float ret = 0;

            // A single +360 wraps angles that the north offset pushed below zero; values below
            // -360, or at 360 and above, pass on unchanged.
            if (orientation < 0)
                orientation += 360;

            switch (toward)
            {
                case "东":
                    {
                        ret = GetTextureWeightByToward(orientation, 30, 150);
                    }
                    break;
                case "西":
                    {
                        ret = GetTextureWeightByToward(orientation, 210, 330);
                    }
                    break;
                case "北":
                    {
                        ret = GetTextureWeightByToward(orientation, 300, 60);
                    }
                    break;
                case "南":
                    {
                        ret = GetTextureWeightByToward(orientation, 120, 240);
                    }
                    break;
                default:
                    ret = 1.0f;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Weight rises linearly over the first 30 degrees after MinOrientation, is 1 in the
        /// middle, and falls linearly over the last 30 degrees before MaxOrientation; outside the
        /// window it is 0. Example with 30..150: 45 gives 0.5, 90 gives 1, and 140 gives 10/30.
        /// </summary>
        public static float GetTextureWeightByToward(int orientation, int MinOrientation, int MaxOrientation)
        {
            // True only for a window that crosses 0, such as 300..60, where the middle band is 330
            // and above or below 30. Example: 310 gives 1/3, 0 gives 1, and 180 gives 0.
            bool isIndirectOriention = MinOrientation > MaxOrientation;

            if (orientation >= MinOrientation && orientation < MinOrientation + 30)
            {
                return (orientation - MinOrientation) / 30f;
            }
            else if (orientation >= MaxOrientation - 30 && orientation < MaxOrientation)
            {
                return (MaxOrientation - orientation) / 30f;
            }
            else if (isIndirectOriention)
            {
                if (orientation >= MinOrientation + 30 || orientation < MaxOrientation - 30)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (orientation >= MinOrientation + 30 && orientation < MaxOrientation - 30)
            {
                return 1;
            }
            return 0;
        }

        //装饰物方向  实现阶梯型的权重递减
        public static float GetDecorationWeight(int orientation, string toward)
        {
            // Uses the same windows as GetTextureWeight but with a stepped ramp; vegetation uses
            // this one, while soils use the linear one.
            float ret = 0;

            if (orientation < 0)
                orientation += 360;

            switch (toward)
            {
                case "东":
                    {
                        ret = GetDecorationWeightByToward(orientation, 30, 150);
                    }
                    break;
                case "西":
                    {
                        ret = GetDecorationWeightByToward(orientation, 210, 330);
                    }
                    break;
                case "北":
                    {
                        ret = GetDecorationWeightByToward(orientation, 300, 60);
                    }
                    break;
                case "南":
                    {
                        ret = GetDecorationWeightByToward(orientation, 120, 240);
                    }
                    break;
                default:
                    ret = 1.0f;
                    break;
            }
            return ret;
        }


        /// <summary>
        /// Steps through 0.25, 0.5 and 0.75 over successive 10-degree bands inward from each edge,
        /// is 1 in the middle, and 0 outside. Example with 30..150: 35 gives 0.25, 45 gives 0.5, 55
        /// gives 0.75, 90 gives 1, and 145 gives 0.25.
        /// </summary>
        public static float GetDecorationWeightByToward(int orientation, int MinOrientation, int MaxOrientation)
        {
            bool isIndirectOriention = (MinOrientation > MaxOrientation);
            if (orientation >= MinOrientation && orientation < (MinOrientation + 10) ||
              orientation >= (MaxOrientation - 10) && orientation < MaxOrientation)
            {
                return 0.25f;
            }
            else if (orientation >= (MinOrientation + 10) && orientation < (MinOrientation + 20) ||
              orientation >= (MaxOrientation - 20) && orientation < (MaxOrientation - 10))
            {
                return 0.5f;
            }
            else if (orientation >= (MinOrientation + 20) && orientation < (MinOrientation + 30) ||
              orientation >= (MaxOrientation - 30) && orientation < MaxOrientation - 20)
            {
                return 0.75f;
            }
            else if (isIndirectOriention)
            {
                // A wrapped window such as 300..60 reaches here only outside the stepped bands,
                // giving 1 for 330 and above or below 30.
                if (orientation >= (MinOrientation + 30) || orientation < (MaxOrientation - 30))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (orientation >= (MinOrientation + 30) && orientation < (MaxOrientation - 30))
            {
                return 1;
            }
            return 0;
        }
    }
}
