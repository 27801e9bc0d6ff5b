/*
 * Turns a height map and a biome into per-cell terrain data. RefineHeightMap runs the biome's
 * active curve, noise, erosion and shore generators over the height map.
 * InitWeightDictAndVegetationFlagMatrix then computes normals and slope and concavity ratios and
 * matches each grid cell against the biome's terrain features. It fills in texture blend bytes and
 * at most one plant per cell. The getters map a [0,1] u,v pair to the nearest cell, so they need
 * the init pass to have run. Orientation weights compare each cell's compass facing, corrected by
 * the north offset, with the East, West, North and South sectors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore.AutoCreateTerrain
{
    /// <summary>
    /// 自动生成地形的数据类
    /// </summary>
    public class AutoCreatedTerrainData
    {
        /// <summary>
        /// 生物群落
        /// </summary>
        private Biome biome;

        /// <summary>
        /// 高度图
        /// </summary>
        private HeightMap heightMap;

        /// <summary>
        /// 地形数据尺寸
        /// </summary>
        private Vector3i dataSize;

        /// <summary>
        /// 采样间距
        /// </summary>
        private Vector3 ratio;

        /// <summary>
        /// y轴缩放
        /// </summary>
        private float scaleY;

        /// <summary>
        /// 法线
        /// </summary>
        private Vector3[,] normalMatrix;

        /// <summary>
        /// 所有权重
        /// </summary>
        private List<float> sumAllWeight = new List<float>();

        /// <summary>
        /// 权重列表
        /// </summary>
        private List<byte>[,] blendFactorListMatrix;

        /// <summary>
        /// 植物矩阵
        /// </summary>
        private Plant[,] plantMatrix;

        /// <summary>
        /// 坡度比矩阵
        /// </summary>
        public float[,] ratio1Matrix;

        /// <summary>
        /// 凹凸比矩阵
        /// </summary>
        public float[,] ratio2Matrix;

        /// <summary>
        /// ^ ^ north / \\ \\ 0 / 345 \ 15 \\ // / \ / \ / 330 \ / 30 \ O ---------
        /// 315 \ ---------O ---------/ 300 \ / \ \ / 240 \ 120 / \\ // 225\ / 135 \\ //
        /// ^ ^\\ // 195 \ / 165 \ / 180 south north starts from positive directive of z
        /// because z is opposite to n axis;
        /// </summary>
        private int m_OffsetAngleOfNorth;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="heightMap"></param>
        /// <param name="dataSize"></param>
        /// <param name="offsetAngleOfNorth"></param>
        public AutoCreatedTerrainData(HeightMap heightMap, Vector3i dataSize, int offsetAngleOfNorth)
        {
            this.heightMap = heightMap;
            this.dataSize = dataSize;
            var realSize = heightMap.GetRealSize();
            // realYSize is the vertical extent the voxel grid would cover at the same spacing used
            // along x, and scaleY maps stored heights onto that extent. Example: dataSize (256,
            // 128, 256) over a real size of (1000, 200, 1000) gives realYSize 500 and scaleY 0.4.
            var realYSize = ((float)dataSize.y / dataSize.x) * realSize.x;
            // Metres between height-map samples on x and z; y is not used. A 1000 m width over 512
            // samples gives about 1.95.
            ratio = new Vector3(realSize.x / heightMap.Width(), 0, realSize.z / heightMap.Depth());
            scaleY = realSize.y / realYSize;
            // This offset is later subtracted from every computed orientation, rotating the
            // compass so the bound sectors follow the map's north.
            m_OffsetAngleOfNorth = offsetAngleOfNorth;
        }

        /// <summary>
        /// 利用生成器修改高度图
        /// </summary>
        /// <param name="generator"></param>
        public void ApplyGenerator(Generator generator)
        {
            // Generators write into the shared heightMap in place, so each call works on the
            // result of the previous one.
            generator.Generate(heightMap);
        }

        /// <summary>
        /// 高度
        /// </summary>
        public float GetHeight(float u, float v)
        {
            // Scales the bilinear height sample by scaleY. GetElevation instead returns the height
            // map's elevation sample unscaled, and elevation is the value that terrain features
            // are matched against.
            return heightMap.GetHeightBilinear(u, v) * scaleY;
        }

        /// <summary>
        /// 海拔
        /// </summary>
        public float GetElevation(float u, float v)
        {
            return heightMap.GetElevationBilinear(u, v);
        }

        /// <summary>
        /// 计算宽度偏移
        /// </summary>
        private int CalculateWidthDiff(float realWidthDiff)
        {
            // Converts a real distance into a whole number of height-map samples, rounding down:
            // 10 m at 1.95 m per sample gives 5.
            return Mathf.FloorToInt(realWidthDiff / ratio.x);
        }

        /// <summary>
        /// 计算深度偏移
        /// </summary>
        private int CalculateDepthDiff(float realDepthDiff)
        {
            // Same conversion along z, using ratio.z.
            return Mathf.FloorToInt(realDepthDiff / ratio.z);
        }

        /// <summary>
        /// 获取生物群落
        /// </summary>
        public Biome GetBiome()
        {
            return biome;
        }

        /// <summary>
        /// 设置生物群落
        /// </summary>
        public void SetBiome(Biome biome)
        {
            this.biome = biome;
        }

        /// <summary>
        /// 优化高度图
        /// </summary>
        public void RefineHeightMap()
        {
            // Without a biome, the height map is left unchanged.
            if (biome == null)
            {
                return;
            }
            // 曲线
            if (biome.Curve != null && biome.IsCurveActive)
            {
                // Each stage runs only when its parameter object exists and its flag is set. The
                // order is curve, noise, erosion, then shore, and each stage works on the previous
                // stage's output, so reordering them changes the terrain.
                CurveGenerator curveGenerator = new CurveGenerator(biome.Curve);
                ApplyGenerator(curveGenerator);
            }

            // 噪声
            if (biome.NoiseParam != null && biome.IsNoiseActive)
            {
                AutoCreateTerrain.NoiseGenerator noiseGenerator = new AutoCreateTerrain.NoiseGenerator(biome.NoiseParam);
                ApplyGenerator(noiseGenerator);
            }

            // 侵蚀
            if (biome.ErosionParam != null && biome.IsErosionActive)
            {
                // Each erosion field is copied onto the generator individually; a field added to
                // ErosionParam has no effect unless it is copied here as well.
                ErosionGenerator erosionGenerator = new ErosionGenerator();
                erosionGenerator.iterations = biome.ErosionParam.Iterations;
                erosionGenerator.terrainDurability = biome.ErosionParam.TerrainDurability;
                erosionGenerator.erosionAmount = biome.ErosionParam.ErosionAmount;
                erosionGenerator.sedimentAmount = biome.ErosionParam.SedimentAmount;
                erosionGenerator.fluidityIterations = biome.ErosionParam.FluidityIterations;
                erosionGenerator.ruffle = biome.ErosionParam.Ruffle;
                erosionGenerator.cliffOpacity = biome.ErosionParam.CliffOpacity;
                erosionGenerator.sedimentOpacity = biome.ErosionParam.SedimentOpacity;
                ApplyGenerator(erosionGenerator);
            }

            // 海岸线
            if (biome.ShoreParam != null && biome.IsShoreActive)
            {
                // Same one-by-one transfer for the shore settings.
                ShoreGenerator shoreGenerator = new ShoreGenerator();
                shoreGenerator.intensity = biome.ShoreParam.Intensity;
                shoreGenerator.beachLevel = biome.ShoreParam.BeachLevel;
                shoreGenerator.beachSize = biome.ShoreParam.BeachSize;
                shoreGenerator.ridgeMinGlobal = biome.ShoreParam.RidgeMinGlobal;
                shoreGenerator.ridgeMaxGlobal = biome.ShoreParam.RidgeMaxGlobal;
                shoreGenerator.terrainHeight = biome.ShoreParam.TerrainHeight;
                ApplyGenerator(shoreGenerator);
            }
        }

        /// <summary>
        /// 初始化权重字典和植物标志矩阵
        /// </summary>
        public void InitWeightDictAndVegetationFlagMatrix(ComputeShader computeShader, float realWidthDiff, float realDepthDiff)
        {
            // Totals from any earlier pass are cleared because the loop below adds into them index
            // by index.
            sumAllWeight.Clear();
            var calculator = new NormalCalculator(computeShader, heightMap, dataSize);
            // Uses the GPU path when compute shaders are supported and the CPU path otherwise.
            // Either way, the normals and both ratio matrices are read from the calculator
            // afterwards.
            if (SystemInfo.supportsComputeShaders)
            {
                calculator.CalculateByGPU();
            }
            else
            {
                calculator.CalculateByCPU();
            }
            normalMatrix = calculator.NormalMatrix;
            ratio1Matrix = calculator.Ratio1Matrix;
            ratio2Matrix = calculator.Ratio2Matrix;
            // Both matrices are rebuilt at dataSize.x by dataSize.z, discarding any earlier plants
            // and blend lists.
            blendFactorListMatrix = new List<byte>[dataSize.x, dataSize.z];
            plantMatrix = new Plant[dataSize.x, dataSize.z];

            int widthTimes = blendFactorListMatrix.GetLength(0);
            int depthTimes = blendFactorListMatrix.GetLength(1);
            // With no biome the pass stops here. Normals and ratios are available, but every blend
            // list and plant stays null, sumAllWeight stays empty, and zero normals are not
            // replaced.
            if (biome == null)
            {
                return;
            }

            // Keyed by DecorationParams instance, so each decoration's noise is built once per
            // pass and shared by all cells.
            Dictionary<DecorationParams, PerlinNoise> decorationNameToNoiseMap = new Dictionary<DecorationParams, PerlinNoise>();
            UnityEngine.Vector3 terrainSize = heightMap.GetRealSize();
            // Four times the real area per grid cell. A 1000 by 1000 terrain over 256 by 256 cells
            // gives about 61, so a QuaterDensity of 0.01 becomes a placement chance of about 0.61
            // per cell before orientation weighting.
            float baseProb = 4 * terrainSize.x * terrainSize.z / (dataSize.x * dataSize.z);
            
            float tempU, tempV;
            for (int i = 0; i < widthTimes; i++)
            {
                for (int j = 0; j < depthTimes; j++)
                {
                    // u and v run from 0 at the first cell to 1 at the last, the same grid that
                    // UV2XZ rounds back to in the getters.
                    tempU = (float)i / (widthTimes - 1);
                    tempV = (float)j / (depthTimes - 1);
                    var elevation = heightMap.GetElevationBilinear(tempU, tempV);
                    var normal = normalMatrix[i, j];
                    float ratio1 = ratio1Matrix[i, j];
                    float ratio2 = ratio2Matrix[i, j];
                    List<float> weightList = new List<float>();
                    // weightList is indexed by TextureIndex and starts with a single zero entry.
                    // It grows with zeros whenever a higher index is written.
                    weightList.Add(0);
                    // A zero normal skips feature matching entirely, so the cell collects no
                    // texture weight and no plant.
                    if (normal!= Vector3.zero)
                    {
                        UnityEngine.Vector2 normalVec = new UnityEngine.Vector2(normal.x, normal.z);
                        // Compass facing of the slope in degrees, 0 toward +z and growing toward
                        // +x, minus the north offset. The result may be negative; the weight
                        // helpers correct that by adding 360.
                        int orientation = GetOrientation(normalVec) - m_OffsetAngleOfNorth;
                        // Every matching feature contributes. Features are tested in list order,
                        // and that order also decides which feature's decorations get the first
                        // chance at the cell.
                        for (int k = 0; k < biome.TerrainFeaturesList.Count; k++)
                        {
                            TerrainFeatures terrainFeatures = biome.TerrainFeaturesList[k];
                            // All six bounds are inclusive, so a cell lying exactly on a shared
                            // boundary matches both neighbouring features.
                            if (elevation >= terrainFeatures.MinElevation && elevation <= terrainFeatures.MaxElevation
                                && ratio1 >= terrainFeatures.MinRatio1 && ratio1 <= terrainFeatures.MaxRatio1
                                && ratio2 >= terrainFeatures.MinRatio2 && ratio2 <= terrainFeatures.MaxRatio2)
                            {
                                #region 计算纹理权重
                                List<int> textureParamsIndexList = terrainFeatures.TextureParamsIndexList;
                                // Random distribution picks a single texture per feature per cell.
                                // The other mode blends every texture of the feature according to
                                // how central the cell lies within the feature's ranges.
                                if (terrainFeatures.TerrainFeatType == TextureRenderType.RandomDistribute)
                                {
                                    float noiseValue;
                                    // Without a noise name the value comes from octave Perlin
                                    // noise at u, v. Otherwise it comes from the red channel of
                                    // the named texture, which noiseNameTexture2DMap must contain.
                                    if (terrainFeatures.NoiseName == null)
                                    {
                                        noiseValue = PerlinNoise.OctavePerlin(tempU, tempV, terrainFeatures.Octave, terrainFeatures.Persistence);
                                    }
                                    else
                                    {
                                        noiseValue = terrainFeatures.noiseNameTexture2DMap[terrainFeatures.NoiseName].GetPixelBilinear(tempU, tempV).r;
                                    }
                                    float sumProportionValue = 0;
                                    List<float> proportionValueList = new List<float>();
                                    // Works on a copy, so the orientation weighting does not alter
                                    // the feature's stored proportions.
                                    foreach (var textureProportionValue in terrainFeatures.TextureProportionValueList)
                                    {
                                        proportionValueList.Add(textureProportionValue);
                                    }
                                    for (int m = 0; m < proportionValueList.Count; m++)
                                    {
                                        TextureParams textureParams = biome.TextureParamsList[textureParamsIndexList[m]];
                                        // In this mode the orientation weight is applied to every
                                        // texture; for an unbound texture it is 1.
                                        float bindTowardWeight = GetTextureWeight(orientation, textureParams.TextureBindToward);
                                        proportionValueList[m] = proportionValueList[m] * bindTowardWeight;
                                        sumProportionValue += proportionValueList[m];
                                    }
                                    // Normalises the shares so they sum to 1. If every weighted
                                    // share is 0, the divisions give NaN, no comparison below
                                    // succeeds, and the feature adds no texture.
                                    for (int m = 0; m < proportionValueList.Count; m++)
                                    {
                                        proportionValueList[m] /= sumProportionValue;
                                    }

                                    float sumValue = 0;
                                    TextureParams chosenTextureParams = null;
                                    // Cumulative pick: the first texture whose running share
                                    // reaches the noise value wins. Example: shares 0.25 and 0.75
                                    // with noise 0.4 give running sums of 0.25 then 1.0, so the
                                    // second texture is chosen.
                                    for (int m = 0; m < proportionValueList.Count; m++)
                                    {
                                        sumValue += proportionValueList[m];
                                        if (sumValue >= noiseValue)
                                        {
                                            chosenTextureParams = biome.TextureParamsList[textureParamsIndexList[m]];
                                            break;
                                        }
                                    }
                                    // A chosen texture with a negative TextureIndex is ignored.
                                    // Otherwise its slot is padded into existence and set to full
                                    // weight 1.
                                    if (chosenTextureParams != null && chosenTextureParams.TextureIndex >= 0)
                                    {
                                        if (weightList.Count <= chosenTextureParams.TextureIndex)
                                        {
                                            for (int m = weightList.Count; m <= chosenTextureParams.TextureIndex; m++)
                                            {
                                                weightList.Add(0);
                                            }
                                        }
                                        weightList[chosenTextureParams.TextureIndex] = 1;
                                    }
                                }
                                else
                                {
                                    for (int m = 0; m < textureParamsIndexList.Count; m++)
                                    {
                                        TextureParams textureParams = biome.TextureParamsList[textureParamsIndexList[m]];
                                        if (textureParams.TextureIndex >= 0)
                                        {
                                            // Each lerp value places the cell within the feature's
                                            // range, from 0 at the minimum to 1 at the maximum.
                                            float elevationLerpValue = (elevation - terrainFeatures.MinElevation) / (terrainFeatures.MaxElevation - terrainFeatures.MinElevation);
                                            float ratio1LerpValue = (ratio1 - terrainFeatures.MinRatio1) / (terrainFeatures.MaxRatio1 - terrainFeatures.MinRatio1);
                                            float ratio2LerpValue = (ratio2 - terrainFeatures.MinRatio2) / (terrainFeatures.MaxRatio2 - terrainFeatures.MinRatio2);

                                            // value is 1.1 at the centre of all three ranges and
                                            // falls to 0.1 at the nearest edge. Elevation at 75%
                                            // with both ratios centred gives (0.5 - 0.25) / 0.5 +
                                            // 0.1 = 0.6, which is then scaled by the texture's
                                            // proportion.
                                            float value = (0.5f - Mathf.Max(Mathf.Abs(elevationLerpValue - 0.5f),
                                                Mathf.Abs(ratio1LerpValue - 0.5f), Mathf.Abs(ratio2LerpValue - 0.5f))) / 0.5f + 0.1f;
                                            value *= terrainFeatures.TextureProportionValueList[m];

                                            // value can only go negative through a negative
                                            // proportion, and such a texture is skipped.
                                            if (value >= 0)
                                            {
                                                if (weightList.Count <= textureParams.TextureIndex)
                                                {
                                                    for (int n = weightList.Count; n <= textureParams.TextureIndex; n++)
                                                    {
                                                        weightList.Add(0);
                                                    }
                                                }
                                                float bindTowardWeight = 1;
                                                if (textureParams.TextureBindToward != BindToward.None)
                                                {
                                                    bindTowardWeight = GetTextureWeight(orientation, textureParams.TextureBindToward);
                                                }
                                                // The slot keeps the largest value that any matching
                                                // feature gave the texture, so overlapping features
                                                // do not add up.
                                                weightList[textureParams.TextureIndex] = Mathf.Max(value * bindTowardWeight, weightList[textureParams.TextureIndex]);
                                            }
                                        }
                                    }
                                }
                                #endregion

                                #region 植物
                                // A cell holds at most one plant; once any feature has placed one,
                                // later matching features skip this block.
                                if (plantMatrix[i, j] == null)
                                {
                                    List<int> decorationParamsIndexList = terrainFeatures.DecorationParamsIndexList;
                                    for (int m = 0; m < decorationParamsIndexList.Count; m++)
                                    {
                                        DecorationParams decorationParams = biome.DecorationParamsList[decorationParamsIndexList[m]];

                                        // A plant with a random age is made before the test, so
                                        // the decoration's age sequence advances even when nothing
                                        // is placed.
                                        var target = decorationParams.MakePlant();

                                        PerlinNoise perlinNoise;
                                        if (!decorationNameToNoiseMap.TryGetValue(decorationParams, out perlinNoise))
                                        {
                                            perlinNoise = decorationParams.MakePerlinNoise();
                                            decorationNameToNoiseMap.Add(decorationParams, perlinNoise);
                                        }

                                        float decorationWeight = 1;
                                        if (target.DecorationBindToward != BindToward.None)
                                        {
                                            decorationWeight = GetDecorationWeight(orientation, target.DecorationBindToward);
                                        }

                                        // Placement needs two things: a draw from
                                        // UnityEngine.Random not above the density-based
                                        // probability, and the decoration's Perlin value at grid
                                        // cell (i, j) reaching its threshold. The first decoration
                                        // in the feature's list to pass takes the cell, and the
                                        // loop stops.
                                        var prob = target.QuaterDensity * baseProb * decorationWeight;
                                        var threshold = decorationParams.Threshold;
                                        if (prob >= Random.value && perlinNoise.Calculate(i, j) >= threshold)
                                        {
                                            plantMatrix[i, j] = target;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                        break;
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        // Cells with no usable normal get a straight-up normal for later GetNormal
                        // calls.
                        normalMatrix[i, j] = Vector3.up;
                    }

                    List<byte> blendFactorList = null;
                    float sumWeight = 0;
                    foreach (var value in weightList)
                    {
                        sumWeight += value;
                    }
                    // A cell with no weight keeps a null blend list.
                    if (sumWeight >= Mathf.Epsilon)
                    {
                        int writableVoxelNum = -1;
                        blendFactorList = new List<byte>(weightList.Count);
                        for (int k = 0; k < weightList.Count; k++)
                        {
                            // Each weight becomes its share of 255, rounded down. Weights 0, 0.6
                            // and 0.2 give 0, 191 and 63, so the bytes can sum to slightly less
                            // than 255.
                            byte blendFactor = (byte)(Mathf.FloorToInt(weightList[k] * 255 / sumWeight));
                            blendFactorList.Add(blendFactor);

                            // sumAllWeight gathers each texture's total blend bytes across all
                            // cells and grows as higher indices appear.
                            // GetTextureIndexWeightHeightToLow ranks textures by these totals.
                            if (sumAllWeight.Count <= k)
                            {
                                sumAllWeight.Add(blendFactor);
                            }
                            else
                            {
                                sumAllWeight[k] += blendFactor;
                            }

                            if (blendFactorList[k] != 0)
                            {
                                writableVoxelNum = k + 1;
                            }
                        }
                        // writableVoxelNum is one past the last non-zero byte, so trailing zeros
                        // are trimmed: 0, 191, 0, 0 becomes 0, 191. If flooring made every byte
                        // zero, it stays -1 and the list is kept whole.
                        if (writableVoxelNum != -1 && writableVoxelNum < blendFactorList.Count)
                        {
                            blendFactorList.RemoveRange(writableVoxelNum, blendFactorList.Count - writableVoxelNum);
                        }
                    }
                    blendFactorListMatrix[i, j] = blendFactorList;
                }
            }
        }

        /// <summary>
        /// 获取法线
        /// </summary>
        /// <param name="u">地形宽度比</param>
        /// <param name="v">地形长度比</param>
        public Vector3 GetNormal(float u, float v)
        {
            int x, z;
            // Reads the nearest grid cell. u and v must lie in [0, 1], and the init pass must have
            // run so the matrix is assigned.
            UV2XZ(u, v, out x, out z);
            return normalMatrix[x, z];
        }

        /// <summary>
        /// 获取纹理混合因子列表
        /// </summary>
        /// <param name="u">地形宽度比</param>
        /// <param name="v">地形长度比</param>
        public List<byte> GetBlendFactorList(float u, float v)
        {
            int x, z;
            // Null for a cell with no weight, and for every cell when no biome was set during the
            // init pass.
            UV2XZ(u, v, out x, out z);
            return blendFactorListMatrix[x, z];
        }

        /// <summary>
        /// 获取装饰物种类
        /// </summary>
        /// <param name="u">水平轴向的比例 [0-1]</param>
        /// <param name="v">垂直轴向的比例 [0-1]</param>
        /// <returns></returns>
        public Plant GetPlant(float u, float v)
        {
            int x, z;
            // Null where no decoration was placed. The returned plant is the one stored in the
            // matrix, not a copy.
            UV2XZ(u, v, out x, out z);
            return plantMatrix[x, z];
        }

        /// <summary>
        /// 计算比值
        /// </summary>
        public float GetRatio1(float u, float v)
        {
            int x, z;
            // Raw slope ratio of the nearest cell, the value that is compared with MinRatio1 and
            // MaxRatio1.
            UV2XZ(u, v, out x, out z);
            return ratio1Matrix[x, z];
        }

        /// <summary>
        /// 计算比值
        /// </summary>
        public float GetRatio2(float u, float v)
        {
            int x, z;
            // Raw concavity ratio of the nearest cell, the value that is compared with MinRatio2
            // and MaxRatio2.
            UV2XZ(u, v, out x, out z);
            return ratio2Matrix[x, z];
        }

        /// <summary>
        /// UV至XZ
        /// </summary>
        private void UV2XZ(float u, float v, out int x, out int z)
        {
            // Rounds to the nearest cell index. With dataSize.x 256, u 0.5 gives 127.5, which
            // Mathf.RoundToInt rounds to the even 128.
            x = Mathf.RoundToInt((dataSize.x - 1) * u);
            z = Mathf.RoundToInt((dataSize.z - 1) * v);
        }

        /// <summary>
        /// 计算朝向角
        /// </summary>
        /// <param name="normalPos"></param>
        /// <returns></returns>
        private int GetOrientation(UnityEngine.Vector2 normalPos)
        {
            // Vector2.Angle gives 0 to 180 degrees from +z (the vector's y holds the normal's z).
            // Normals leaning toward negative x are mirrored to 360 minus that angle, so a normal
            // pointing along -x gives 270.
            float tempAngle = Vector2.Angle(new UnityEngine.Vector2(0, 1), normalPos);
            int angle = GetOriFromAngle(tempAngle);
            if (normalPos.x >= 0)
            {
                return angle;
            }
            else
            {
                return 360 - angle;
            }
        }

        /// <summary>
        /// 将夹角转换为整数。在边界附近的角度会使用四舍五入。
        /// </summary>
        /// <param name="angle">夹角（单位：度）</param>
        private int GetOriFromAngle(float angle)
        {
            // Rounds half up for the non-negative angles passed in: 44.4 gives 44 and 44.5 gives
            // 45.
            if ((angle - (int)(angle)) < 0.5f)
            {
                return Mathf.FloorToInt(angle);
            }
            else
            {
                return Mathf.CeilToInt(angle);
            }
        }

        /// <summary>
        /// 计算装饰物占比
        /// </summary>
        private float GetDecorationWeight(int orientation, BindToward toward)
        {
            float decorationWeight = 0;
            // Corrects one wrap only, so -30 becomes 330.
            if (orientation < 0)
            {
                orientation += 360;
            }
            switch (toward)
            {
                // Each sector spans 120 degrees: East 30 to 150, West 210 to 330, South 120 to
                // 240, and North 300 to 60, which wraps past 0. Neighbouring sectors therefore
                // overlap by 30 degrees.
                case BindToward.East:
                    decorationWeight = GetDecorationWeightByToward(orientation, 30, 150);
                    break;
                case BindToward.West:
                    decorationWeight = GetDecorationWeightByToward(orientation, 210, 330);
                    break;
                case BindToward.North:
                    decorationWeight = GetDecorationWeightByToward(orientation, 300, 60);
                    break;
                case BindToward.South:
                    decorationWeight = GetDecorationWeightByToward(orientation, 120, 240);
                    break;
                case BindToward.None:
                    decorationWeight = 1;
                    break;
            }
            return decorationWeight;
        }

        /// <summary>
        /// 获取装饰物朝向占比
        /// </summary>
        private float GetDecorationWeightByToward(int orientation, int MinOrientation, int MaxOrientation)
        {
            // isEastOrWest is true only for a sector whose minimum exceeds its maximum, which
            // among the four calls is North. That case takes the wrapped test below.
            bool isEastOrWest = MinOrientation > MaxOrientation;
            // The weight steps up in 10-degree bands from each edge: 0.25, 0.5, 0.75, then 1 in
            // the middle. For East, 35 gives 0.25, 55 gives 0.75, 90 gives 1, 145 gives 0.25 and
            // 160 gives 0.
            if ((orientation >= MinOrientation && orientation < (MinOrientation + 10)) ||
                (orientation >= (MaxOrientation - 10) && orientation < MaxOrientation))
            {
                return 0.25f;
            }
            else if ((orientation >= (MinOrientation + 10) && orientation < (MinOrientation + 20)) ||
                (orientation >= (MaxOrientation - 20) && orientation < (MaxOrientation - 10)))
            {
                return 0.5f;
            }
            else if ((orientation >= (MinOrientation + 20) && orientation < (MinOrientation + 30)) ||
                (orientation >= (MaxOrientation - 30) && orientation < (MaxOrientation - 20)))
            {
                return 0.75f;
            }
            else
            {
                // For the wrapped North sector the middle is 330 and above or below 30, so 350 and
                // 5 give 1 while 100 gives 0.
                if (isEastOrWest)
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
                else
                {
                    if (orientation >= MinOrientation + 30 && orientation < MaxOrientation - 30)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// 获取纹理朝向占比
        /// </summary>
        private float GetTextureWeight(int orientation, BindToward toward)
        {
            // As with decorations, an unlisted binding leaves the weight at 0, and None gives 1.
            float textureWeight = 0;
            if (orientation < 0)
            {
                orientation += 360;
            }
            switch (toward)
            {
                case BindToward.East:
                    textureWeight = GetTextureWeightByToward(orientation, 30, 150);
                    break;
                case BindToward.West:
                    textureWeight = GetTextureWeightByToward(orientation, 210, 330);
                    break;
                case BindToward.North:
                    textureWeight = GetTextureWeightByToward(orientation, 300, 60);
                    break;
                case BindToward.South:
                    textureWeight = GetTextureWeightByToward(orientation, 120, 240);
                    break;
                case BindToward.None:
                    textureWeight = 1;
                    break;
            }
            return textureWeight;
        }

        /// <summary>
        /// 获取朝向占比通用逻辑
        /// </summary>
        private float GetTextureWeightByToward(int orientation, int MinOrientation, int MaxOrientation)
        {
            bool isEastOrWest = MinOrientation > MaxOrientation;

            // Uses linear ramps over 30 degrees from each edge instead of steps. For East, 45
            // gives 0.5, 140 gives about 0.33 and 90 gives 1. For North, 310 and 50 give about
            // 0.33 and 0 gives 1.
            if (orientation >= MinOrientation && orientation < MinOrientation + 30)
            {
                return (orientation - MinOrientation) / 30.0f;
            }
            else if (orientation >= MaxOrientation - 30 && orientation < MaxOrientation)
            {
                return (MaxOrientation - orientation) / 30.0f;
            }
            else
            {
                if (isEastOrWest)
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
                else
                {
                    if (orientation >= MinOrientation + 30 && orientation < MaxOrientation - 30)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// 根据权重数组索引从高到低
        /// </summary>
        public List<int> GetTextureIndexWeightHeightToLow()
        {
            // Ranks texture indices by their total blend bytes, highest first. The result is empty
            // before an init pass has run with a biome.
            List<int> indexWeights = new List<int>();
            for (int i = 0; i < sumAllWeight.Count; i++)
            {
                indexWeights.Add(i);
            }
            List<float> tempSumAllWeight = new List<float>(sumAllWeight);
            int length = tempSumAllWeight.Count;
            // Bubble sort over a copy of the totals and the index list together. It swaps only on
            // strictly less, so equal totals keep ascending index order. Totals 10, 50, 30 give 1,
            // 2, 0.
            for (int i = 0; i < length - 1; i++)
            {
                for (int j = 0; j < length - 1 - i; j++)
                {
                    if (tempSumAllWeight[j] < tempSumAllWeight[j + 1])
                    {
                        var temp = tempSumAllWeight[j];
                        tempSumAllWeight[j] = tempSumAllWeight[j + 1];
                        tempSumAllWeight[j + 1] = temp;
                        var setp = indexWeights[j];
                        indexWeights[j] = indexWeights[j + 1];
                        indexWeights[j + 1] = setp;
                    }
                }
            }
            return indexWeights;
        }
    }
}
