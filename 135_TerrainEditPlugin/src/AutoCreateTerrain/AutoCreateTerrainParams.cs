/*
 * Loads, holds and saves biome settings for automatic terrain creation as JSON. Static factories
 * make an instance from a file, a JSON string or one biome. Loading sends data whose
 * terrainVersion matches TerrainVersion to the current reader and everything else to the older
 * one; each reader clears and refills Biomes. The older layout keeps texture and decoration links
 * on those entries and gets equal texture shares, while the current layout keeps links and shares
 * on each terrain feature. Saving runs as Unity coroutines that resolve each decoration's JSON
 * GUID before writing the biome in the current layout with the version tag.
 */
using AutoCreatedTerrainDataNew = VoxelTerrainCore.AutoCreatedTerrainDataNew;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using System.Text;
using TerrainEditPlugin;
using VoxelTerrainCore;
using VoxelTerrainCore.AutoCreateTerrain;

namespace TerrainEditPlugin.AutoCreateTerrain
{
    /// <summary>
    /// Instances are made only through the static Create methods, since the constructor is private.
    /// After that, InitWithFile, InitWithString and NewFileThansformToOld can reload an existing
    /// instance, and the save coroutines read from Biomes. Loading and saving share the JSON key
    /// names spelled out in the readers and in CollectNthJsonData, so a key renamed on one side
    /// must be renamed on the other or its value is lost on reload.
    /// </summary>
    public class AutoCreateTerrainParams
    {
        public const float RealWidthDiff = 64.0f;
        public const float RealDepthDiff = 64.0f;

        /// <summary>
        /// The reference is fixed but the list is not: every loader clears it and adds biomes in
        /// file order, and SaveToFile writes them back in the same order, so positions survive a
        /// save and reload. Code outside the class can also add or remove entries directly, as
        /// CreateWithBiome does.
        /// </summary>
        public readonly List<Biome> Biomes = new List<Biome>();

        /// <summary>
        /// Kept private so that new instances come from the factories below, which leave Biomes
        /// filled from data, holding one given biome, or empty.
        /// </summary>
        private AutoCreateTerrainParams()
        {
        }

        /// <summary>
        /// Reads the parameters file from the folder that CheckDirectory returns, and
        /// CheckDirectory creates that folder when it is missing. A missing file is not an error:
        /// CreateWithFile then returns an instance with no biomes.
        /// </summary>
        public static AutoCreateTerrainParams CreateWithDefaultFile()
        {
            return CreateWithFile($"{CheckDirectory()}/{"AutoCreateTerrainParams.json"}");
        }

        /// <summary>
        /// Builds an instance from a JSON file path. Only an existing file is read. For a path that
        /// does not exist, the result has an empty Biomes list, just like a file whose biome list
        /// is empty, so callers that need to tell the two apart must check File.Exists themselves.
        /// </summary>
        public static AutoCreateTerrainParams CreateWithFile(string filePath)
        {
            var autoCreateTerrainParams = new AutoCreateTerrainParams();
            if (File.Exists(filePath))
            {
                autoCreateTerrainParams.InitWithFile(filePath);
            }
            return autoCreateTerrainParams;
        }

        /// <summary>
        /// Parses the text with LitJson's JsonMapper and fills the new instance through the same
        /// version switch that files use. Unlike CreateWithFile there is no guard here: the string
        /// goes straight to the parser.
        /// </summary>
        public static AutoCreateTerrainParams CreateWithString(string jsonString)
        {
            var autoCreateTerrainParams = new AutoCreateTerrainParams();
            autoCreateTerrainParams.InitWithString(jsonString);
            return autoCreateTerrainParams;
        }

        /// <summary>
        /// Wraps a single biome without reading anything, so the instance holds exactly that one
        /// entry, and saving it with SaveToFile writes a file with one biome.
        /// </summary>
        public static AutoCreateTerrainParams CreateWithBiome(Biome biome)
        {
            var autoCreateTerrainParams = new AutoCreateTerrainParams();
            autoCreateTerrainParams.Biomes.Add(biome);
            return autoCreateTerrainParams;
        }

        /// <summary>
        /// Public, so an existing instance can be reloaded. Both readers clear Biomes before
        /// adding, so earlier content is replaced rather than merged. Whatever
        /// JsonUtils.ReadFromFile returns goes to Init, where a null result ends as an empty Biomes
        /// list.
        /// </summary>
        public void InitWithFile(string filePath)
        {
            Init(JsonUtils.ReadFromFile(filePath));
        }

        /// <summary>
        /// Same as InitWithFile but from text; the parsed JsonData takes the same version switch.
        /// </summary>
        public void InitWithString(string jsonString)
        {
            Init(JsonMapper.ToObject(jsonString));
        }

        /// <summary>
        /// Chooses the reader by version tag. For example, data whose terrainVersion equals
        /// TerrainVersion goes to InitNew, while data with another value, with no tag, or null goes
        /// to InitOld, which for null just empties Biomes. Files written by the save methods carry
        /// the tag, so they take the InitNew path as long as TerrainVersion is unchanged.
        /// </summary>
        private void Init(JsonData jsonData)
        {
            // The null check and the ContainsKey guard together let untagged or null data reach
            // the old reader instead of failing on this lookup.
            var terrainVersion = jsonData != null && jsonData.ContainsKey("terrainVersion") ? jsonData["terrainVersion"].AsString : null;
            if (terrainVersion == TerrainVersion)
            {
                InitNew(jsonData);
            }
            else
            {
                InitOld(jsonData);
            }
        }

        /// <summary>
        /// Linear search using exact, case-sensitive string equality on BiomeName. It returns true
        /// at the first match, and false for an empty list or for a name no biome has. The loaders
        /// do not prevent duplicate names, so true only means at least one biome has the name.
        /// </summary>
        public bool HasBiome(string biomeName)
        {
            for (var i = 0; i < Biomes.Count; i++)
            {
                if (Biomes[i].BiomeName == biomeName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the older layout, where each texture and decoration entry names the terrain
        /// features it belongs to through terrainFeaturesIndexes, and no texture proportions are
        /// stored. Here the links are turned around into index lists on the features, and
        /// proportions are then made equal. Terrain features get fixed noise settings because this
        /// layout has none.
        /// </summary>
        private void InitOld(JsonData autoCreateTerrainParamsJsonData)
        {
            // Emptied first so that a reload replaces the previous biomes; on null data the method
            // ends here with an empty list.
            Biomes.Clear();

            if (autoCreateTerrainParamsJsonData != null)
            {
                // biomeList and each biome's biomeName are read without a ContainsKey check, so
                // they are required. The region, feature, texture, decoration and generator
                // sections are each optional.
                var biomeJsonArray = autoCreateTerrainParamsJsonData["biomeList"];
                for (var i = 0; i < biomeJsonArray.Count; i++)
                {
                    var biomeJsonData = biomeJsonArray[i];

                    var biome = new Biome(biomeJsonData["biomeName"].AsString);

                    // Each region needs all four bounds. The Region constructor takes the
                    // longitude bounds before the latitude bounds, in the order they are read
                    // here.
                    if (biomeJsonData.ContainsKey("regionList"))
                    {
                        var regionListJsonData = biomeJsonData["regionList"];
                        for (var regionIndex = 0; regionIndex < regionListJsonData.Count; regionIndex++)
                        {
                            var regionJsonData = regionListJsonData[regionIndex];
                            var minLongitude = regionJsonData["minLongitude"].AsFloat;
                            var maxLongitude = regionJsonData["maxLongitude"].AsFloat;
                            var minLatitude = regionJsonData["minLatitude"].AsFloat;
                            var maxLatitude = regionJsonData["maxLatitude"].AsFloat;

                            var region = new Region(minLongitude, maxLongitude, minLatitude, maxLatitude);
                            biome.RegionList.Add(region);
                        }
                    }


                    // Features must be read before textures and decorations. The link checks
                    // further down test indexes against TerrainFeaturesList.Count, so reading
                    // features later would drop every link.
                    if (biomeJsonData.ContainsKey("terrainFeaturesList"))
                    {
                        var terrainFeaturesListJsonData = biomeJsonData["terrainFeaturesList"];
                        if (terrainFeaturesListJsonData != null)
                        {
                            for (var terrainFeaturesIndex = 0; terrainFeaturesIndex < terrainFeaturesListJsonData.Count; terrainFeaturesIndex++)
                            {
                                var terrainFeaturesJsonData = terrainFeaturesListJsonData[terrainFeaturesIndex];
                                var featureName = terrainFeaturesJsonData["name"].AsString;

                                var minElevation = terrainFeaturesJsonData["minElevation"].AsFloat;
                                var maxElevation = terrainFeaturesJsonData["maxElevation"].AsFloat;
                                var minRatio1 = terrainFeaturesJsonData["minRatio1"].AsFloat;
                                var maxRatio1 = terrainFeaturesJsonData["maxRatio1"].AsFloat;
                                var minRatio2 = terrainFeaturesJsonData["minRatio2"].AsFloat;
                                var maxRatio2 = terrainFeaturesJsonData["maxRatio2"].AsFloat;

                                // The old layout has no noise settings, so each feature gets no
                                // noise name, persistence 0.5, octave 1 and Blend rendering;
                                // InitNew reads these four from the file instead.
                                var terrainFeatures = new TerrainFeatures(featureName, minElevation, maxElevation, minRatio1, maxRatio1,
                                    minRatio2, maxRatio2, null, 0.5f, 1, TextureRenderType.Blend);

                                biome.TerrainFeaturesList.Add(terrainFeatures);
                            }
                        }
                    }

                    // A texture's index in TextureParamsList is its position in the JSON array,
                    // and that same index is what gets stored on the features it names.
                    if (biomeJsonData.ContainsKey("textureParamsList"))
                    {
                        var textureParamsListJsonData = biomeJsonData["textureParamsList"];
                        if (textureParamsListJsonData != null)
                        {
                            for (var textureParamsIndex = 0; textureParamsIndex < textureParamsListJsonData.Count; textureParamsIndex++)
                            {
                                var textureParamsJsonData = textureParamsListJsonData[textureParamsIndex];
                                // textureName and textureJsonGuid are required for every texture
                                // entry; the placement values below are optional.
                                var textureName = textureParamsJsonData["textureName"].AsString;
                                var textureJsonGuid = textureParamsJsonData["textureJsonGuid"].AsString;
                                // Tiling and offset each change only when both their X and Y keys
                                // are present, so a file with tillingX alone keeps the default 1,
                                // 1. Rotation defaults to 0 and colour to white.
                                var tilling = new Vector2(1, 1);
                                if (textureParamsJsonData.ContainsKey("tillingX") && textureParamsJsonData.ContainsKey("tillingY"))
                                {
                                    tilling.x = textureParamsJsonData["tillingX"].AsFloat;
                                    tilling.y = textureParamsJsonData["tillingY"].AsFloat;
                                }

                                var offset = new Vector2(0, 0);
                                if (textureParamsJsonData.ContainsKey("offsetX") && textureParamsJsonData.ContainsKey("offsetY"))
                                {
                                    offset.x = textureParamsJsonData["offsetX"].AsFloat;
                                    offset.y = textureParamsJsonData["offsetY"].AsFloat;
                                }

                                var rotation = 0.0f;
                                if (textureParamsJsonData.ContainsKey("rotation"))
                                {
                                    rotation = textureParamsJsonData["rotation"].AsFloat;
                                }

                                var color = Color.white;
                                if (textureParamsJsonData.ContainsKey("colorR") && textureParamsJsonData.ContainsKey("colorG") && textureParamsJsonData.ContainsKey("colorB"))
                                {
                                    var colorR = textureParamsJsonData["colorR"].AsFloat;
                                    var colorG = textureParamsJsonData["colorG"].AsFloat;
                                    var colorB = textureParamsJsonData["colorB"].AsFloat;
                                    // The three-argument Color constructor sets alpha to 1, so the
                                    // colour loaded here is opaque and only red, green and blue
                                    // come from the file.
                                    color = new Color(colorR, colorG, colorB);
                                }

                                var toward = BindToward.None;
                                if (textureParamsJsonData.ContainsKey("toward"))
                                {
                                    // The stored text must be a BindToward member name, which is
                                    // how the save method writes it with ToString. Other text
                                    // makes Enum.Parse throw, which ends the load partway, with
                                    // only the biomes read before this one in Biomes.
                                    toward = (BindToward)Enum.Parse(typeof(BindToward), textureParamsJsonData["toward"].AsString);
                                }

                                var textureParams = new TextureParams(textureName, textureJsonGuid, tilling, offset, rotation, color, toward);
                                biome.TextureParamsList.Add(textureParams);

                                // In this layout the texture lists the features it applies to.
                                // Each valid index adds this texture's index to that feature's
                                // TextureParamsIndexList, so one texture can serve several
                                // features.
                                if (textureParamsJsonData.ContainsKey("terrainFeaturesIndexes"))
                                {
                                    var terrainFeaturesIndexes = textureParamsJsonData["terrainFeaturesIndexes"];
                                    if (terrainFeaturesIndexes != null)
                                    {
                                        for (var terrainFeaturesIndexIndex = 0; terrainFeaturesIndexIndex < terrainFeaturesIndexes.Count; terrainFeaturesIndexIndex++)
                                        {
                                            var terrainFeaturesIndex = terrainFeaturesIndexes[terrainFeaturesIndexIndex].AsInt;
                                            // Out-of-range links are skipped without notice. For
                                            // example, with three features read, indexes 0, 2 and
                                            // 5 link features 0 and 2 and ignore 5, and a negative
                                            // index is ignored too. A repeated index adds the
                                            // texture twice to the same feature.
                                            if (terrainFeaturesIndex >= 0 && terrainFeaturesIndex < biome.TerrainFeaturesList.Count)
                                            {
                                                biome.TerrainFeaturesList[terrainFeaturesIndex].TextureParamsIndexList.Add(textureParamsIndex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Decorations follow the same pattern as textures: the position in the array
                    // is the decoration index stored on the linked features.
                    if (biomeJsonData.ContainsKey("decorationParamsList"))
                    {
                        var decorationParamsListJsonData = biomeJsonData["decorationParamsList"];
                        if (decorationParamsListJsonData != null)
                        {
                            for (var decorationParamsIndex = 0; decorationParamsIndex < decorationParamsListJsonData.Count; decorationParamsIndex++)
                            {
                                var decorationParamsJsonData = decorationParamsListJsonData[decorationParamsIndex];
                                // Name, GUID, scale range, parallelToHitNormal, density, threshold
                                // and seed are required for every decoration.
                                var decorationName = decorationParamsJsonData["decorationName"].AsString;
                                var jsonGuid = decorationParamsJsonData["jsonGuid"].AsString;
                                var minScale = decorationParamsJsonData["minScale"].AsFloat;
                                var maxScale = decorationParamsJsonData["maxScale"].AsFloat;
                                var parallelToHitNormal = decorationParamsJsonData["parallelToHitNormal"].AsBool;
                                var density = decorationParamsJsonData["density"].AsFloat;
                                var threshold = decorationParamsJsonData["threshold"].AsFloat;
                                var seed = decorationParamsJsonData["seed"].AsInt;
                                // Optional noise settings fall back to 1 octave, persistence 0.5,
                                // lacunarity 2 and isGPU false when their keys are missing.
                                var octaves = decorationParamsJsonData.ContainsKey("octaves") ? decorationParamsJsonData["octaves"].AsInt : 1;
                                var persistence = decorationParamsJsonData.ContainsKey("persistence") ? decorationParamsJsonData["persistence"].AsFloat : 0.5f;
                                var lacunarity = decorationParamsJsonData.ContainsKey("lacunarity") ? decorationParamsJsonData["lacunarity"].AsFloat : 2;
                                var isGPU = decorationParamsJsonData.ContainsKey("isGPU") ? decorationParamsJsonData["isGPU"].AsBool : false;

                                var toward = BindToward.None;
                                if (decorationParamsJsonData.ContainsKey("toward"))
                                {
                                    toward = (BindToward)Enum.Parse(typeof(BindToward), decorationParamsJsonData["toward"].AsString);
                                }

                                // Persistence and Lacunarity are not constructor arguments, so the
                                // object initializer sets them right after construction.
                                var decorationParams = new DecorationParams(decorationName, jsonGuid, minScale, maxScale,
                                    parallelToHitNormal, density, toward, threshold, seed, octaves, isGPU) { Persistence = persistence, Lacunarity = lacunarity };
                                biome.DecorationParamsList.Add(decorationParams);

                                if (decorationParamsJsonData.ContainsKey("terrainFeaturesIndexes"))
                                {
                                    var terrainFeaturesIndexes = decorationParamsJsonData["terrainFeaturesIndexes"];
                                    if (terrainFeaturesIndexes != null)
                                    {
                                        for (var terrainFeaturesIndexIndex = 0; terrainFeaturesIndexIndex < terrainFeaturesIndexes.Count; terrainFeaturesIndexIndex++)
                                        {
                                            var terrainFeaturesIndex = terrainFeaturesIndexes[terrainFeaturesIndexIndex].AsInt;
                                            // Same range check as for textures: invalid indexes
                                            // are dropped rather than reported, and repeats link
                                            // twice.
                                            if (terrainFeaturesIndex >= 0 && terrainFeaturesIndex < biome.TerrainFeaturesList.Count)
                                            {
                                                biome.TerrainFeaturesList[terrainFeaturesIndex].DecorationParamsIndexList.Add(decorationParamsIndex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //解析生成器

                    if (biomeJsonData.ContainsKey("generators"))
                    {
                        // Inside generators, curve, noise, erosion and shore are each optional.
                        // Each active flag is read only inside its own section's branch, so a flag
                        // without its section is ignored.
                        var generatorsJsonData = biomeJsonData["generators"];

                        //曲线
                        if (generatorsJsonData.ContainsKey("curve"))
                        {
                            var curveJsonData = generatorsJsonData["curve"];
                            // Once a curve section exists, its type key is required and selects
                            // how the rest of the object is read.
                            var curveType = curveJsonData["type"].AsString;
                            // Only the two type strings that the save code writes are handled. Any
                            // other type builds no curve here, and the curveActive flag below is
                            // then applied only if Curve is already non-null.
                            if (curveType == "animationCurve")
                            {
                                var keyFrames = curveJsonData["keyframes"];
                                List<Keyframe> frames = new List<Keyframe>();
                                for (int j = 0; j < keyFrames.Count; j++)
                                {
                                    float time = keyFrames[j]["time"].AsFloat;
                                    float value = keyFrames[j]["value"].AsFloat;
                                    // Keyframes are built from time and value. Tangents are
                                    // overwritten only when present, so a frame without them keeps
                                    // what this Keyframe constructor set.
                                    Keyframe frame = new Keyframe(time, value);
                                    if (keyFrames[j].ContainsKey("inTangent"))
                                    {
                                        frame.inTangent = keyFrames[j]["inTangent"].AsFloat;
                                    }
                                    if (keyFrames[j].ContainsKey("outTangent"))
                                    {
                                        frame.outTangent = keyFrames[j]["outTangent"].AsFloat;
                                    }
                                    frames.Add(frame);
                                }
                                // Keyframes go into the AnimationCurve in file order, and the
                                // curve is wrapped in CurveData, whose curveType the save code
                                // checks to choose the matching format.
                                biome.Curve = new CurveData(new AnimationCurve(frames.ToArray()));
                            }
                            else if (curveType == "bezierCurve")
                            {
                                // Both point arrays are required for a Bezier curve. Their lengths
                                // are not compared here; both lists go unchanged to SetParam.
                                var curveLinePointsJsonData = curveJsonData["curveLinePoints"];
                                var curveLinePoints = new List<Vector2>();
                                for (int j = 0; j < curveLinePointsJsonData.Count; j++)
                                {
                                    var x = curveLinePointsJsonData[j]["x"].AsFloat;
                                    var y = curveLinePointsJsonData[j]["y"].AsFloat;
                                    curveLinePoints.Add(new Vector2(x, y));
                                }


                                var curveControlLinePointsJsonData = curveJsonData["curveControlLinePoints"];
                                var curveControlLinePoints = new List<Vector2>();
                                for (int j = 0; j < curveControlLinePointsJsonData.Count; j++)
                                {
                                    var x = curveControlLinePointsJsonData[j]["x"].AsFloat;
                                    var y = curveControlLinePointsJsonData[j]["y"].AsFloat;
                                    curveControlLinePoints.Add(new Vector2(x, y));
                                }


                                var bezierCurve = new BezierCurve();
                                // The curve points and the control points are passed in the same
                                // order in which CollectNthJsonData writes them.
                                bezierCurve.SetParam(curveLinePoints, curveControlLinePoints);

                                biome.Curve = new CurveData(bezierCurve);
                            }
                            // The flag is applied only when a curve exists afterwards, so a
                            // curveActive value without a usable curve is ignored.
                            if (biome.Curve != null)
                            {
                                if (generatorsJsonData.ContainsKey("curveActive"))
                                {
                                    biome.IsCurveActive = generatorsJsonData["curveActive"].AsBool;
                                }
                            }
                        }

                        if (generatorsJsonData.ContainsKey("noise"))
                        {
                            // All five noise values are required once the noise section is
                            // present. The active flag is optional, and when it is missing
                            // IsNoiseActive keeps the value the new Biome started with.
                            var noiseJsonData = generatorsJsonData["noise"];
                            var noise = new NoiseParam();
                            noise.Bias = noiseJsonData["bias"].AsFloat;
                            noise.Seed = noiseJsonData["seed"].AsInt;
                            noise.Size = noiseJsonData["size"].AsFloat;
                            noise.Detail = noiseJsonData["detail"].AsFloat;
                            noise.Intensity = noiseJsonData["intensity"].AsFloat;

                            biome.NoiseParam = noise;

                            if (generatorsJsonData.ContainsKey("noiseActive"))
                            {
                                biome.IsNoiseActive = generatorsJsonData["noiseActive"].AsBool;
                            }
                        }

                        // Erosion needs all eight values: iterations and fluidityIterations are
                        // read as integers and the rest as floats, matching how the save code
                        // writes them.
                        if (generatorsJsonData.ContainsKey("erosion"))
                        {
                            var erosionJsonData = generatorsJsonData["erosion"];
                            var erosion = new ErosionParam();
                            erosion.Iterations = erosionJsonData["iterations"].AsInt;
                            erosion.TerrainDurability = erosionJsonData["terrainDurability"].AsFloat;
                            erosion.ErosionAmount = erosionJsonData["erosionAmount"].AsFloat;
                            erosion.SedimentAmount = erosionJsonData["sedimentAmount"].AsFloat;
                            erosion.FluidityIterations = erosionJsonData["fluidityIterations"].AsInt;
                            erosion.Ruffle = erosionJsonData["ruffle"].AsFloat;
                            erosion.CliffOpacity = erosionJsonData["cliffOpacity"].AsFloat;
                            erosion.SedimentOpacity = erosionJsonData["sedimentOpacity"].AsFloat;
                            biome.ErosionParam = erosion;

                            if (generatorsJsonData.ContainsKey("erosionActive"))
                            {
                                biome.IsErosionActive = generatorsJsonData["erosionActive"].AsBool;
                            }
                        }

                        // Shore needs all six float values, and shoreActive is optional as for the
                        // other generators.
                        if (generatorsJsonData.ContainsKey("shore"))
                        {
                            var shoreJsonData = generatorsJsonData["shore"];
                            var shore = new ShoreParam();
                            shore.Intensity = shoreJsonData["intensity"].AsFloat;
                            shore.BeachLevel = shoreJsonData["beachLevel"].AsFloat;
                            shore.BeachSize = shoreJsonData["beachSize"].AsFloat;
                            shore.RidgeMinGlobal = shoreJsonData["ridgeMinGlobal"].AsFloat;
                            shore.RidgeMaxGlobal = shoreJsonData["ridgeMaxGlobal"].AsFloat;
                            shore.TerrainHeight = shoreJsonData["terrainHeight"].AsFloat;

                            biome.ShoreParam = shore;

                            if (generatorsJsonData.ContainsKey("shoreActive"))
                            {
                                biome.IsShoreActive = generatorsJsonData["shoreActive"].AsBool;
                            }

                        }
                    }

                    // The old layout stores no proportions, so each feature splits its share
                    // equally among its linked textures. For example, a feature linked to four
                    // textures gets 0.25 four times, and one linked to none gets no entries. A
                    // texture linked twice counts twice in the split.
                    foreach (TerrainFeatures terrainFeatures in biome.TerrainFeaturesList)
                    {
                        int count = terrainFeatures.TextureParamsIndexList.Count;
                        for (int proportionIndex = 0; proportionIndex < count; proportionIndex++)
                        {
                            terrainFeatures.TextureProportionValueList.Add(1.0f / count);
                        }
                    }

                    // The biome is added only after all its sections are read, so a failure
                    // partway leaves it out of Biomes.
                    Biomes.Add(biome);
                }
            }
        }

        /// <summary>
        /// Reads the current layout, which CollectNthJsonData writes. Each terrain feature carries
        /// its own noise settings, render type, texture links with their proportions, and
        /// decoration links, while texture and decoration entries carry no links. Apart from the
        /// links, regions, textures, decorations and generators are read with the same keys and
        /// defaults as in InitOld.
        /// </summary>
        private void InitNew(JsonData autoCreateTerrainParamsJsonData)
        {
            Biomes.Clear();

            if (autoCreateTerrainParamsJsonData != null)
            {
                var terrainVersion = autoCreateTerrainParamsJsonData.ContainsKey("terrainVersion")
                    ? autoCreateTerrainParamsJsonData["terrainVersion"].AsString
                    : null;
                // biomeList and each biome's biomeName are required here as well; every other
                // section stays optional.
                var biomeJsonArray = autoCreateTerrainParamsJsonData["biomeList"];
                for (var i = 0; i < biomeJsonArray.Count; i++)
                {
                    var biomeJsonData = biomeJsonArray[i];

                    var biome = new Biome(biomeJsonData["biomeName"].AsString);

                    if (biomeJsonData.ContainsKey("regionList"))
                    {
                        var regionListJsonData = biomeJsonData["regionList"];
                        for (var regionIndex = 0; regionIndex < regionListJsonData.Count; regionIndex++)
                        {
                            var regionJsonData = regionListJsonData[regionIndex];
                            var minLongitude = regionJsonData["minLongitude"].AsFloat;
                            var maxLongitude = regionJsonData["maxLongitude"].AsFloat;
                            var minLatitude = regionJsonData["minLatitude"].AsFloat;
                            var maxLatitude = regionJsonData["maxLatitude"].AsFloat;

                            var region = new Region(minLongitude, maxLongitude, minLatitude, maxLatitude);
                            biome.RegionList.Add(region);
                        }
                    }


                    if (biomeJsonData.ContainsKey("terrainFeaturesList"))
                    {
                        var terrainFeaturesListJsonData = biomeJsonData["terrainFeaturesList"];
                        if (terrainFeaturesListJsonData != null)
                        {
                            for (var terrainFeaturesIndex = 0; terrainFeaturesIndex < terrainFeaturesListJsonData.Count; terrainFeaturesIndex++)
                            {
                                var terrainFeaturesJsonData = terrainFeaturesListJsonData[terrainFeaturesIndex];
                                // Name, elevation and both ratio ranges are required for every
                                // feature, as in the old layout.
                                var featureName = terrainFeaturesJsonData["name"].AsString;

                                var minElevation = terrainFeaturesJsonData["minElevation"].AsFloat;
                                var maxElevation = terrainFeaturesJsonData["maxElevation"].AsFloat;
                                var minRatio1 = terrainFeaturesJsonData["minRatio1"].AsFloat;
                                var maxRatio1 = terrainFeaturesJsonData["maxRatio1"].AsFloat;
                                var minRatio2 = terrainFeaturesJsonData["minRatio2"].AsFloat;
                                var maxRatio2 = terrainFeaturesJsonData["maxRatio2"].AsFloat;
                                // The save code writes the text null for a feature without a noise
                                // name, so that text is turned back into a real null here. A noise
                                // actually named null would also become null.
                                var noiseName = terrainFeaturesJsonData["currentNoiseName"].AsString;
                                if (noiseName == "null")
                                {
                                    noiseName = null;
                                }
                                // Unlike in InitOld, persistence, octave and terrainFeatType are
                                // required for every feature.
                                var persistence = terrainFeaturesJsonData["persistence"].AsFloat;
                                var octave = terrainFeaturesJsonData["octave"].AsInt;
                                // The number 0 becomes Blend and every other number becomes
                                // RandomDistribute.
                                var terrainFeatType = terrainFeaturesJsonData["terrainFeatType"].AsInt == 0 ? TextureRenderType.Blend : TextureRenderType.RandomDistribute;

                                var terrainFeatures = new TerrainFeatures
                                     (featureName, minElevation, maxElevation, minRatio1, maxRatio1,
                                    minRatio2, maxRatio2, noiseName, persistence, octave, terrainFeatType);

                                // Links are stored on the feature and copied as written. There is
                                // no range check against the texture list, which this method reads
                                // later.
                                if (terrainFeaturesJsonData.ContainsKey("textureParamsIndexes"))
                                {
                                    var textureParamsIndexes = terrainFeaturesJsonData["textureParamsIndexes"];
                                    if (textureParamsIndexes != null)
                                    {
                                        for (var textureParamsIndexIndex = 0; textureParamsIndexIndex < textureParamsIndexes.Count; textureParamsIndexIndex++)
                                        {
                                            var textureParamsIndex = textureParamsIndexes[textureParamsIndexIndex].AsInt;

                                            terrainFeatures.TextureParamsIndexList.Add(textureParamsIndex);
                                        }
                                    }
                                }

                                // Proportions are copied as saved, one per entry, with no check
                                // that their count matches the texture links or that they add up
                                // to 1.
                                if (terrainFeaturesJsonData.ContainsKey("textureProportionValueList"))
                                {
                                    var textureProportionValueList = terrainFeaturesJsonData["textureProportionValueList"];
                                    if (textureProportionValueList != null)
                                    {
                                        for (var textureProportionValueIndex = 0; textureProportionValueIndex < textureProportionValueList.Count; textureProportionValueIndex++)
                                        {
                                            var textureProportionValue = textureProportionValueList[textureProportionValueIndex].AsFloat;

                                            terrainFeatures.TextureProportionValueList.Add(textureProportionValue);
                                        }
                                    }
                                }

                                // Decoration links are also copied without a range check against
                                // the decoration list.
                                if (terrainFeaturesJsonData.ContainsKey("decorationParamsIndexes"))
                                {
                                    var decorationParamsIndexes = terrainFeaturesJsonData["decorationParamsIndexes"];
                                    if (decorationParamsIndexes != null)
                                    {
                                        for (var decorationParamsIndexIndex = 0; decorationParamsIndexIndex < decorationParamsIndexes.Count; decorationParamsIndexIndex++)
                                        {
                                            var decorationParamsIndex = decorationParamsIndexes[decorationParamsIndexIndex].AsInt;


                                            terrainFeatures.DecorationParamsIndexList.Add(decorationParamsIndex);
                                        }
                                    }
                                }

                                biome.TerrainFeaturesList.Add(terrainFeatures);
                            }
                        }
                    }

                    // Textures here have no link list; the features read above already point at
                    // them by position.
                    if (biomeJsonData.ContainsKey("textureParamsList"))
                    {
                        var textureParamsListJsonData = biomeJsonData["textureParamsList"];
                        if (textureParamsListJsonData != null)
                        {
                            for (var textureParamsIndex = 0; textureParamsIndex < textureParamsListJsonData.Count; textureParamsIndex++)
                            {
                                var textureParamsJsonData = textureParamsListJsonData[textureParamsIndex];
                                var textureName = textureParamsJsonData["textureName"].AsString;
                                var textureJsonGuid = textureParamsJsonData["textureJsonGuid"].AsString;
                                var tilling = new Vector2(1, 1);
                                if (textureParamsJsonData.ContainsKey("tillingX") && textureParamsJsonData.ContainsKey("tillingY"))
                                {
                                    tilling.x = textureParamsJsonData["tillingX"].AsFloat;
                                    tilling.y = textureParamsJsonData["tillingY"].AsFloat;
                                }

                                var offset = new Vector2(0, 0);
                                if (textureParamsJsonData.ContainsKey("offsetX") && textureParamsJsonData.ContainsKey("offsetY"))
                                {
                                    offset.x = textureParamsJsonData["offsetX"].AsFloat;
                                    offset.y = textureParamsJsonData["offsetY"].AsFloat;
                                }

                                var rotation = 0.0f;
                                if (textureParamsJsonData.ContainsKey("rotation"))
                                {
                                    rotation = textureParamsJsonData["rotation"].AsFloat;
                                }

                                var color = Color.white;
                                if (textureParamsJsonData.ContainsKey("colorR") && textureParamsJsonData.ContainsKey("colorG") && textureParamsJsonData.ContainsKey("colorB"))
                                {
                                    var colorR = textureParamsJsonData["colorR"].AsFloat;
                                    var colorG = textureParamsJsonData["colorG"].AsFloat;
                                    var colorB = textureParamsJsonData["colorB"].AsFloat;
                                    color = new Color(colorR, colorG, colorB);
                                }

                                var toward = BindToward.None;
                                if (textureParamsJsonData.ContainsKey("toward"))
                                {
                                    // As in InitOld, the direction must be a BindToward member
                                    // name or Enum.Parse throws and the load stops.
                                    toward = (BindToward)Enum.Parse(typeof(BindToward), textureParamsJsonData["toward"].AsString);
                                }

                                var textureParams = new TextureParams(textureName, textureJsonGuid, tilling, offset, rotation, color, toward);

                                biome.TextureParamsList.Add(textureParams);
                            }
                        }
                    }

                    // Decorations are read with the same defaults as in InitOld and, as with
                    // textures, carry no links in this layout.
                    if (biomeJsonData.ContainsKey("decorationParamsList"))
                    {
                        var decorationParamsListJsonData = biomeJsonData["decorationParamsList"];
                        if (decorationParamsListJsonData != null)
                        {
                            for (var decorationParamsIndex = 0; decorationParamsIndex < decorationParamsListJsonData.Count; decorationParamsIndex++)
                            {
                                var decorationParamsJsonData = decorationParamsListJsonData[decorationParamsIndex];
                                var decorationName = decorationParamsJsonData["decorationName"].AsString;
                                var jsonGuid = decorationParamsJsonData["jsonGuid"].AsString;
                                var minScale = decorationParamsJsonData["minScale"].AsFloat;
                                var maxScale = decorationParamsJsonData["maxScale"].AsFloat;
                                var parallelToHitNormal = decorationParamsJsonData["parallelToHitNormal"].AsBool;
                                var density = decorationParamsJsonData["density"].AsFloat;
                                var threshold = decorationParamsJsonData["threshold"].AsFloat;
                                var seed = decorationParamsJsonData["seed"].AsInt;
                                var octaves = decorationParamsJsonData.ContainsKey("octaves") ? decorationParamsJsonData["octaves"].AsInt : 1;
                                var persistence = decorationParamsJsonData.ContainsKey("persistence") ? decorationParamsJsonData["persistence"].AsFloat : 0.5f;
                                var lacunarity = decorationParamsJsonData.ContainsKey("lacunarity") ? decorationParamsJsonData["lacunarity"].AsFloat : 2;
                                var isGPU = decorationParamsJsonData.ContainsKey("isGPU") ? decorationParamsJsonData["isGPU"].AsBool : false;

                                var toward = BindToward.None;
                                if (decorationParamsJsonData.ContainsKey("toward"))
                                {
                                    toward = (BindToward)Enum.Parse(typeof(BindToward), decorationParamsJsonData["toward"].AsString);
                                }

                                var decorationParams = new DecorationParams(decorationName, jsonGuid, minScale, maxScale,
                                    parallelToHitNormal, density, toward, threshold, seed, octaves, isGPU) { Persistence = persistence, Lacunarity = lacunarity };

                                biome.DecorationParamsList.Add(decorationParams);
                            }
                        }
                    }

                    //解析生成器

                    if (biomeJsonData.ContainsKey("generators"))
                    {
                        // Generators use the same keys and rules as in InitOld, so the curve,
                        // noise, erosion and shore branches below mirror that code. A change to
                        // one copy needs the same change in the other to keep both layouts
                        // readable.
                        var generatorsJsonData = biomeJsonData["generators"];

                        //曲线
                        if (generatorsJsonData.ContainsKey("curve"))
                        {
                            var curveJsonData = generatorsJsonData["curve"];
                            var curveType = curveJsonData["type"].AsString;
                            // The same two curve types are recognised here; any other type string
                            // leaves Curve unchanged.
                            if (curveType == "animationCurve")
                            {
                                var keyFrames = curveJsonData["keyframes"];
                                List<Keyframe> frames = new List<Keyframe>();
                                for (int j = 0; j < keyFrames.Count; j++)
                                {
                                    float time = keyFrames[j]["time"].AsFloat;
                                    float value = keyFrames[j]["value"].AsFloat;
                                    Keyframe frame = new Keyframe(time, value);
                                    if (keyFrames[j].ContainsKey("inTangent"))
                                    {
                                        frame.inTangent = keyFrames[j]["inTangent"].AsFloat;
                                    }
                                    if (keyFrames[j].ContainsKey("outTangent"))
                                    {
                                        frame.outTangent = keyFrames[j]["outTangent"].AsFloat;
                                    }
                                    frames.Add(frame);
                                }
                                // The keyframes go into the curve in file order, with tangents
                                // restored when the file holds them.
                                biome.Curve = new CurveData(new AnimationCurve(frames.ToArray()));
                            }
                            else if (curveType == "bezierCurve")
                            {
                                var curveLinePointsJsonData = curveJsonData["curveLinePoints"];
                                var curveLinePoints = new List<Vector2>();
                                for (int j = 0; j < curveLinePointsJsonData.Count; j++)
                                {
                                    var x = curveLinePointsJsonData[j]["x"].AsFloat;
                                    var y = curveLinePointsJsonData[j]["y"].AsFloat;
                                    curveLinePoints.Add(new Vector2(x, y));
                                }


                                var curveControlLinePointsJsonData = curveJsonData["curveControlLinePoints"];
                                var curveControlLinePoints = new List<Vector2>();
                                for (int j = 0; j < curveControlLinePointsJsonData.Count; j++)
                                {
                                    var x = curveControlLinePointsJsonData[j]["x"].AsFloat;
                                    var y = curveControlLinePointsJsonData[j]["y"].AsFloat;
                                    curveControlLinePoints.Add(new Vector2(x, y));
                                }
                                var bezierCurve = new BezierCurve();
                                bezierCurve.SetParam(curveLinePoints, curveControlLinePoints);
                                biome.Curve = new CurveData(bezierCurve);
                            }
                            if (biome.Curve != null)
                            {
                                if (generatorsJsonData.ContainsKey("curveActive"))
                                {
                                    biome.IsCurveActive = generatorsJsonData["curveActive"].AsBool;
                                }
                            }
                        }

                        if (generatorsJsonData.ContainsKey("noise"))
                        {
                            var noiseJsonData = generatorsJsonData["noise"];
                            var noise = new NoiseParam();
                            noise.Bias = noiseJsonData["bias"].AsFloat;
                            noise.Seed = noiseJsonData["seed"].AsInt;
                            noise.Size = noiseJsonData["size"].AsFloat;
                            noise.Detail = noiseJsonData["detail"].AsFloat;
                            noise.Intensity = noiseJsonData["intensity"].AsFloat;

                            biome.NoiseParam = noise;

                            if (generatorsJsonData.ContainsKey("noiseActive"))
                            {
                                biome.IsNoiseActive = generatorsJsonData["noiseActive"].AsBool;
                            }
                        }

                        if (generatorsJsonData.ContainsKey("erosion"))
                        {
                            var erosionJsonData = generatorsJsonData["erosion"];
                            var erosion = new ErosionParam();
                            erosion.Iterations = erosionJsonData["iterations"].AsInt;
                            erosion.TerrainDurability = erosionJsonData["terrainDurability"].AsFloat;
                            erosion.ErosionAmount = erosionJsonData["erosionAmount"].AsFloat;
                            erosion.SedimentAmount = erosionJsonData["sedimentAmount"].AsFloat;
                            erosion.FluidityIterations = erosionJsonData["fluidityIterations"].AsInt;
                            erosion.Ruffle = erosionJsonData["ruffle"].AsFloat;
                            erosion.CliffOpacity = erosionJsonData["cliffOpacity"].AsFloat;
                            erosion.SedimentOpacity = erosionJsonData["sedimentOpacity"].AsFloat;
                            biome.ErosionParam = erosion;

                            if (generatorsJsonData.ContainsKey("erosionActive"))
                            {
                                biome.IsErosionActive = generatorsJsonData["erosionActive"].AsBool;
                            }
                        }

                        if (generatorsJsonData.ContainsKey("shore"))
                        {
                            var shoreJsonData = generatorsJsonData["shore"];
                            var shore = new ShoreParam();
                            shore.Intensity = shoreJsonData["intensity"].AsFloat;
                            shore.BeachLevel = shoreJsonData["beachLevel"].AsFloat;
                            shore.BeachSize = shoreJsonData["beachSize"].AsFloat;
                            shore.RidgeMinGlobal = shoreJsonData["ridgeMinGlobal"].AsFloat;
                            shore.RidgeMaxGlobal = shoreJsonData["ridgeMaxGlobal"].AsFloat;
                            shore.TerrainHeight = shoreJsonData["terrainHeight"].AsFloat;

                            biome.ShoreParam = shore;

                            if (generatorsJsonData.ContainsKey("shoreActive"))
                            {
                                biome.IsShoreActive = generatorsJsonData["shoreActive"].AsBool;
                            }
                        }
                    }

                    Biomes.Add(biome);
                }
            }
        }

        /// <summary>
        /// Writes a file in the current layout holding only selBiome, whatever Biomes contains, to
        /// the given path. As a coroutine it does nothing until something drives it, for example
        /// StartCoroutine. The write happens only after every decoration GUID of the biome is
        /// resolved.
        /// </summary>
        public IEnumerator SaveAsCurClimateZoneToFile(Biome selBiome, string filePath)
        {
            JsonData autoCreateTerrainParamsJsonData = new JsonData();
            // The version tag is added first, so the written file reloads through InitNew.
            autoCreateTerrainParamsJsonData.Add("terrainVersion", TerrainVersion);

            JsonData biomeJsonArray = new JsonData();
            // Yielding the nested IEnumerator makes Unity run CollectNthJsonData to its end before
            // this method continues, so biomeJsonArray already holds the biome when it is stored.
            yield return CollectNthJsonData(selBiome, biomeJsonArray);

            autoCreateTerrainParamsJsonData["biomeList"] = biomeJsonArray;

            JsonUtils.WriteToFile(autoCreateTerrainParamsJsonData, filePath);
        }

        /// <summary>
        /// Saves every biome in Biomes, in list order, to the named file in the CheckDirectory
        /// folder. The default name is the file that CreateWithDefaultFile reads.
        /// </summary>
        public IEnumerator SaveToFile(string filename = "AutoCreateTerrainParams.json")
        {
            JsonData autoCreateTerrainParamsJsonData = new JsonData();
            autoCreateTerrainParamsJsonData.Add("terrainVersion", TerrainVersion);

            JsonData biomeJsonArray = new JsonData();
            for (var i = 0; i < Biomes.Count; i++)
            {
                // Biomes are collected one after another, each waiting for its own GUID lookups,
                // so the array order matches the list order. The count is read again on each pass,
                // so the list must stay unchanged while the coroutine runs.
                yield return CollectNthJsonData(Biomes[i], biomeJsonArray);
            }

            autoCreateTerrainParamsJsonData["biomeList"] = biomeJsonArray;


            // The path is built only after all biomes are collected, and CheckDirectory creates
            // the folder if needed.
            var filePath = CheckDirectory() + "/" + filename;

            JsonUtils.WriteToFile(autoCreateTerrainParamsJsonData, filePath);
        }

        /// <summary>
        /// Appends one biome to biomeJsonArray in the layout that InitNew reads. It first resolves
        /// each decoration's JSON GUID into a resource id through DecorationTemplateMgr, waiting
        /// for each callback in turn, and then builds the object without further waits. Nothing is
        /// added to the array until the lookups are done.
        /// </summary>
        private IEnumerator CollectNthJsonData(Biome selBiome, JsonData biomeJsonArray)
        {
            Biome biome = selBiome;
            // Maps each decoration JsonGuid to the id returned by the lookup. Decorations that
            // share a JsonGuid each trigger a lookup, and the last result stands.
            var decorationJsonGuidToGuid = new Dictionary<string, string>();
            foreach (var decorationParams in biome.DecorationParamsList)
            {
                {
                    // Declared inside the loop, so each lambda captures its own flag and the wait
                    // below ends only on the callback for this decoration.
                    bool success = false;
                    DecorationTemplateMgr.GetInstance().GetResourceIdByJsonResourceId(
                        decorationParams.JsonGuid, (string guid) =>
                    {
                        decorationJsonGuidToGuid[decorationParams.JsonGuid] = guid;
                        success = true;
                    });
                    // WaitUntil checks the flag once per frame, so lookups run one at a time and
                    // the save does not continue until this callback has run.
                    yield return new WaitUntil(() => success);
                }
            }

            JsonData biomeJsonData = new JsonData();
            biomeJsonData.Add("biomeName", biome.BiomeName);

            //地区
            JsonData regionJsonArray = new JsonData();
            for (var regionIndex = 0; regionIndex < biome.RegionList.Count; regionIndex++)
            {
                JsonData regionJsonData = new JsonData();
                // Floats are cast to double throughout because LitJson's JsonData wraps double
                // values but not float.
                regionJsonData.Add("minLongitude", (double)biome.RegionList[regionIndex].MinLongitude);
                regionJsonData.Add("maxLongitude", (double)biome.RegionList[regionIndex].MaxLongitude);
                regionJsonData.Add("minLatitude", (double)biome.RegionList[regionIndex].MinLatitude);
                regionJsonData.Add("maxLatitude", (double)biome.RegionList[regionIndex].MaxLatitude);
                regionJsonArray.Add(regionJsonData);
            }
            // The region key is added even when the biome has no regions, and the later sections
            // follow the same rule.
            biomeJsonData.Add("regionList", regionJsonArray);

            // 表面特征 TerrainFeatures
            JsonData terrainFeaturesJsonArray = new JsonData();
            for (var terrainFeaturesIndex = 0; terrainFeaturesIndex < biome.TerrainFeaturesList.Count; terrainFeaturesIndex++)
            {
                JsonData terrainFeaturesJsonData = new JsonData();
                terrainFeaturesJsonData.Add("name", biome.TerrainFeaturesList[terrainFeaturesIndex].Name);
                terrainFeaturesJsonData.Add("minElevation", (double)biome.TerrainFeaturesList[terrainFeaturesIndex].MinElevation);
                terrainFeaturesJsonData.Add("maxElevation", (double)biome.TerrainFeaturesList[terrainFeaturesIndex].MaxElevation);
                terrainFeaturesJsonData.Add("minRatio1", (double)biome.TerrainFeaturesList[terrainFeaturesIndex].MinRatio1);
                terrainFeaturesJsonData.Add("maxRatio1", (double)biome.TerrainFeaturesList[terrainFeaturesIndex].MaxRatio1);
                terrainFeaturesJsonData.Add("minRatio2", (double)biome.TerrainFeaturesList[terrainFeaturesIndex].MinRatio2);
                terrainFeaturesJsonData.Add("maxRatio2", (double)biome.TerrainFeaturesList[terrainFeaturesIndex].MaxRatio2);
                // A null noise name is written as the text null, which InitNew turns back into
                // null.
                if (biome.TerrainFeaturesList[terrainFeaturesIndex].NoiseName == null)
                {
                    terrainFeaturesJsonData.Add("currentNoiseName", "null");
                }
                else
                {
                    terrainFeaturesJsonData.Add("currentNoiseName", biome.TerrainFeaturesList[terrainFeaturesIndex].NoiseName);
                }
                terrainFeaturesJsonData.Add("persistence", (double)biome.TerrainFeaturesList[terrainFeaturesIndex].Persistence);
                terrainFeaturesJsonData.Add("octave", biome.TerrainFeaturesList[terrainFeaturesIndex].Octave);
                // Stored as the enum's integer value; InitNew reads 0 as Blend and anything else
                // as RandomDistribute.
                terrainFeaturesJsonData.Add("terrainFeatType", (int)biome.TerrainFeaturesList[terrainFeaturesIndex].TerrainFeatType);

                // Links and proportions are written from the feature's own lists in order, the
                // form InitNew reads back unchanged.
                JsonData textureParamsIndexesJson = new JsonData();
                foreach (var textureParamsIndex in biome.TerrainFeaturesList[terrainFeaturesIndex].TextureParamsIndexList)
                {
                    textureParamsIndexesJson.Add(textureParamsIndex);
                }
                terrainFeaturesJsonData.Add("textureParamsIndexes", textureParamsIndexesJson);

                JsonData textureProportionValueIndexesJson = new JsonData();
                foreach (var textureProportionValue in biome.TerrainFeaturesList[terrainFeaturesIndex].TextureProportionValueList)
                {
                    textureProportionValueIndexesJson.Add((double)textureProportionValue);
                }
                terrainFeaturesJsonData.Add("textureProportionValueList", textureProportionValueIndexesJson);

                JsonData decorationParamsIndexesJson = new JsonData();
                foreach (var decorationParamsIndex in biome.TerrainFeaturesList[terrainFeaturesIndex].DecorationParamsIndexList)
                {
                    decorationParamsIndexesJson.Add(decorationParamsIndex);
                }
                terrainFeaturesJsonData.Add("decorationParamsIndexes", decorationParamsIndexesJson);

                terrainFeaturesJsonArray.Add(terrainFeaturesJsonData);
            }
            biomeJsonData.Add("terrainFeaturesList", terrainFeaturesJsonArray);

            //纹理参数
            JsonData textureParamsJsonArray = new JsonData();
            // Texture entries carry no feature links in this layout, since the features above
            // already list them.
            for (var textureParamsIndex = 0; textureParamsIndex < biome.TextureParamsList.Count; textureParamsIndex++)
            {
                JsonData textureParamsJsonData = new JsonData();
                textureParamsJsonData.Add("textureName", biome.TextureParamsList[textureParamsIndex].TextureName);
                textureParamsJsonData.Add("textureJsonGuid", biome.TextureParamsList[textureParamsIndex].TextureJsonGuid);
                // The direction is written as the enum member name, which the readers pass back to
                // Enum.Parse.
                textureParamsJsonData.Add("toward", biome.TextureParamsList[textureParamsIndex].TextureBindToward.ToString());
                textureParamsJsonData.Add("tillingX", (double)biome.TextureParamsList[textureParamsIndex].tillingX);
                textureParamsJsonData.Add("tillingY", (double)biome.TextureParamsList[textureParamsIndex].tillingY);
                textureParamsJsonData.Add("offsetX", (double)biome.TextureParamsList[textureParamsIndex].offsetX);
                textureParamsJsonData.Add("offsetY", (double)biome.TextureParamsList[textureParamsIndex].offsetY);
                textureParamsJsonData.Add("rotation", (double)biome.TextureParamsList[textureParamsIndex].rotation);
                textureParamsJsonData.Add("colorR", (double)biome.TextureParamsList[textureParamsIndex].colorR);
                textureParamsJsonData.Add("colorG", (double)biome.TextureParamsList[textureParamsIndex].colorG);
                textureParamsJsonData.Add("colorB", (double)biome.TextureParamsList[textureParamsIndex].colorB);

                textureParamsJsonArray.Add(textureParamsJsonData);
            }
            biomeJsonData.Add("textureParamsList", textureParamsJsonArray);
            //装饰物参数
            JsonData decorationParamsJsonArray = new JsonData();
            for (var decorationParamsIndex = 0; decorationParamsIndex < biome.DecorationParamsList.Count; decorationParamsIndex++)
            {
                DecorationParams curDecorationParams = biome.DecorationParamsList[decorationParamsIndex];
                JsonData decorationParamsJsonData = new JsonData();
                // Scale, hit-normal alignment, GPU flag, density and orientation come from the
                // decoration's Plant object through GetPlant. Threshold, seed and the noise
                // settings come from the DecorationParams itself.
                Plant curPlant = curDecorationParams.GetPlant();
                decorationParamsJsonData.Add("decorationName", curDecorationParams.DecorationName);
                decorationParamsJsonData.Add("jsonGuid", curDecorationParams.JsonGuid);
                // Uses the id resolved above, or an empty string when none was recorded. The
                // readers in this class do not read the guid key.
                if (decorationJsonGuidToGuid.ContainsKey(curDecorationParams.JsonGuid))
                {
                    decorationParamsJsonData.Add("guid", decorationJsonGuidToGuid[curDecorationParams.JsonGuid]);
                }
                else
                {
                    decorationParamsJsonData.Add("guid", "");
                }
                decorationParamsJsonData.Add("minScale", (double)curPlant.MinScale);
                decorationParamsJsonData.Add("maxScale", (double)curPlant.MaxScale);
                decorationParamsJsonData.Add("parallelToHitNormal", curPlant.ParallelToHitNormal);
                decorationParamsJsonData.Add("isGPU", curPlant.isGPU);
                // QuaterDensity is saved under the key density, which the readers pass as the
                // density argument of DecorationParams.
                decorationParamsJsonData.Add("density", (double)curPlant.QuaterDensity);
                decorationParamsJsonData.Add("toward", curPlant.DecorationBindToward.ToString());
                decorationParamsJsonData.Add("threshold", (double)curDecorationParams.Threshold);
                decorationParamsJsonData.Add("seed", curDecorationParams.Seed);
                decorationParamsJsonData.Add("octaves", curDecorationParams.Octaves);
                decorationParamsJsonData.Add("persistence", (double)curDecorationParams.Persistence);
                decorationParamsJsonData.Add("lacunarity", (double)curDecorationParams.Lacunarity);

                decorationParamsJsonArray.Add(decorationParamsJsonData);
            }
            biomeJsonData.Add("decorationParamsList", decorationParamsJsonArray);

            //生成器
            JsonData generatorsJsonData = new JsonData();

            // A curve is written only when one is set, and its curveActive flag goes with it.
            // Noise, erosion and shore below follow the same pattern, so a missing section on load
            // means the biome had none.
            if (biome.Curve != null)
            {
                JsonData curveJsonData = new JsonData();
                var curveType = biome.Curve.curveType;
                // An AnimationCurve is saved as its key array, with both tangents written for each
                // key so that a reload restores the slopes as well as the points.
                if (curveType == CurveData.CurveType.Animation)
                {
                    JsonData keyFrames = new JsonData();
                    var keyframes = biome.Curve.animationCurve.keys;
                    for (int j = 0; j < keyframes.Length; j++)
                    {
                        JsonData keyframe = new JsonData();
                        keyframe.Add("time", (double)keyframes[j].time);
                        keyframe.Add("value", (double)keyframes[j].value);
                        keyframe.Add("inTangent", (double)keyframes[j].inTangent);
                        keyframe.Add("outTangent", (double)keyframes[j].outTangent);
                        keyFrames.Add(keyframe);
                    }
                    curveJsonData.Add("keyframes", keyFrames);

                    // This type string must match the one the readers compare against, or the
                    // curve is not rebuilt on load.
                    curveJsonData.Add("type", "animationCurve");
                }
                else if (curveType == CurveData.CurveType.Bezier)
                {
                    // A Bezier curve is saved as its two point lists, in the order SetParam
                    // receives them on load.
                    var curveLinePoints = biome.Curve.bezierCurve.curveLinePoints;
                    JsonData curveLinePointsJsonArray = new JsonData();
                    for (int i = 0; i < curveLinePoints.Count; i++)
                    {
                        JsonData curveLinePointsJsonData = new JsonData();
                        curveLinePointsJsonData.Add("x", (double)curveLinePoints[i].x);
                        curveLinePointsJsonData.Add("y", (double)curveLinePoints[i].y);
                        curveLinePointsJsonArray.Add(curveLinePointsJsonData);
                    }
                    curveJsonData.Add("curveLinePoints", curveLinePointsJsonArray);

                    var curveControlLinePoints = biome.Curve.bezierCurve.curveControlLinePoints;
                    JsonData curveControlLinePointsJsonArray = new JsonData();
                    for (int i = 0; i < curveControlLinePoints.Count; i++)
                    {
                        JsonData curveControlLinePointsJsonData = new JsonData();
                        curveControlLinePointsJsonData.Add("x", (double)curveControlLinePoints[i].x);
                        curveControlLinePointsJsonData.Add("y", (double)curveControlLinePoints[i].y);
                        curveControlLinePointsJsonArray.Add(curveControlLinePointsJsonData);
                    }
                    curveJsonData.Add("curveControlLinePoints", curveControlLinePointsJsonArray);

                    curveJsonData.Add("type", "bezierCurve");
                }
                generatorsJsonData.Add("curve", curveJsonData);
                generatorsJsonData.Add("curveActive", biome.IsCurveActive);
            }


            // The seed stays an integer and the other noise values are cast to double;
            // IsNoiseActive is written only together with them.
            if (biome.NoiseParam != null)
            {
                JsonData noiseJsonData = new JsonData();
                noiseJsonData.Add("bias", (double)biome.NoiseParam.Bias);
                noiseJsonData.Add("seed", biome.NoiseParam.Seed);
                noiseJsonData.Add("size", (double)biome.NoiseParam.Size);
                noiseJsonData.Add("detail", (double)biome.NoiseParam.Detail);
                noiseJsonData.Add("intensity", (double)biome.NoiseParam.Intensity);
                generatorsJsonData.Add("noise", noiseJsonData);
                generatorsJsonData.Add("noiseActive", biome.IsNoiseActive);
            }

            // The two iteration counts stay integers, and the other erosion values are cast to
            // double.
            if (biome.ErosionParam != null)
            {
                JsonData erosionJsonData = new JsonData();
                erosionJsonData.Add("iterations", biome.ErosionParam.Iterations);
                erosionJsonData.Add("terrainDurability", (double)biome.ErosionParam.TerrainDurability);
                erosionJsonData.Add("erosionAmount", (double)biome.ErosionParam.ErosionAmount);
                erosionJsonData.Add("sedimentAmount", (double)biome.ErosionParam.SedimentAmount);
                erosionJsonData.Add("fluidityIterations", biome.ErosionParam.FluidityIterations);
                erosionJsonData.Add("ruffle", (double)biome.ErosionParam.Ruffle);
                erosionJsonData.Add("cliffOpacity", (double)biome.ErosionParam.CliffOpacity);
                erosionJsonData.Add("sedimentOpacity", (double)biome.ErosionParam.SedimentOpacity);
                generatorsJsonData.Add("erosion", erosionJsonData);
                generatorsJsonData.Add("erosionActive", biome.IsErosionActive);
            }

            // All six shore values are written as doubles, followed by the shoreActive flag.
            if (biome.ShoreParam != null)
            {
                JsonData shoreJsonData = new JsonData();
                shoreJsonData.Add("intensity", (double)biome.ShoreParam.Intensity);
                shoreJsonData.Add("beachLevel", (double)biome.ShoreParam.BeachLevel);
                shoreJsonData.Add("beachSize", (double)biome.ShoreParam.BeachSize);
                shoreJsonData.Add("ridgeMinGlobal", (double)biome.ShoreParam.RidgeMinGlobal);
                shoreJsonData.Add("ridgeMaxGlobal", (double)biome.ShoreParam.RidgeMaxGlobal);
                shoreJsonData.Add("terrainHeight", (double)biome.ShoreParam.TerrainHeight);
                generatorsJsonData.Add("shore", shoreJsonData);
                generatorsJsonData.Add("shoreActive", biome.IsShoreActive);
            }

            // The generators object is added even when none of the four sections was written.
            biomeJsonData.Add("generators", generatorsJsonData);


            // The finished biome is appended last, so a lookup wait never leaves a partial biome
            // in the array.
            biomeJsonArray.Add(biomeJsonData);
        }


        //以旧格式 （“AutoCreateTerrainParams.json”）读取“NewAutoCreateTerrainParams.json” 文件
        public void NewFileThansformToOld(string filePath)
        {

            // Builds biomes from another configuration format, where each rule lists soil and
            // vegetation codes that refer to shared soil and vegetation tables. Biomes is cleared
            // first, so even an early return leaves it empty.
            Biomes.Clear();
            // Only a null path falls back to the default file, and only then is its existence
            // checked; a given path goes straight to ReadConfigFile.
            if (filePath == null)
            {
                filePath = CheckDirectory() + "/" + "NewAutoCreateTerrainParams.json";
                if (!File.Exists(filePath))
                {
                    return;
                }
            }
            var config = AutoCreatedTerrainDataNew.Configuration.ReadConfigFile(filePath);

            var ruleList = config.RuleList;
            // Each rule becomes one biome named after the rule, in rule order. No regions or
            // generators are set, so those keep whatever a new Biome holds.
            for (var i = 0; i < ruleList.Count; i++)
            {

                List<TerrainFeatures> featureList = new List<TerrainFeatures>();
                List<DecorationParams> decorationList = new List<DecorationParams>();
                List<TextureParams> textureList = new List<TextureParams>();
                var biome = new Biome(ruleList[i].RuleName);

                // Every soil code yields one texture and one terrain feature at the same index j,
                // so textures and soil features line up. A soil code listed twice in a rule yields
                // two textures and two features.
                var soilCodes = ruleList[i].SoilCodes;
                for (int j = 0; j < soilCodes.Count; j++)
                {
                    // Each soil code must be a key of SoilDict, since it is looked up directly.
                    AutoCreatedTerrainDataNew.Soil soil = config.SoilDict[soilCodes[j]];

                    // Texture placement uses defaults (tiling 1, 1, offset 0, 0, rotation 0 and
                    // white); only the orientation is taken from the soil.
                    TextureParams textureParams = new TextureParams(soil.TextureName, soil.TextureJsonGuid, Vector2.one, Vector2.zero, 0, Color.white, StringToBindToward(soil.Orientation));
                    textureList.Add(textureParams);

                    // The feature copies the soil's elevation and ratio bounds and has no noise
                    // name, persistence 0.5 and octave 1. It uses RandomDistribute rather than the
                    // Blend that InitOld assigns.
                    TerrainFeatures terrainFeatures = new TerrainFeatures($"地形特征{j}", soil.MinElevation, soil.MaxElevation, soil.MinRatio1, soil.MaxRatio1, soil.MinRatio2, soil.MaxRatio2, null, 0.5f, 1, TextureRenderType.RandomDistribute);
                    // The soil's feature takes the soil's texture, made at the same index, whole.
                    terrainFeatures.TextureParamsIndexList.Add(j);
                    terrainFeatures.TextureProportionValueList.Add(1.0f);

                    featureList.Add(terrainFeatures);

                }
                // Taken after the soil loop, so it equals the number of soils in this rule and
                // offsets the vegetation feature names.
                var featureCount = featureList.Count;

                var vegetationCodes = ruleList[i].VegetationCodes;
                for (int j = 0; j < vegetationCodes.Count; j++)
                {
                    AutoCreatedTerrainDataNew.Vegetation vegetation = config.VegetationDict[vegetationCodes[j]];
                    // Vegetation maps onto a decoration with isGPU fixed to false. Persistence and
                    // lacunarity come from the vegetation entry through the initializer.
                    DecorationParams decorationParams = new DecorationParams(vegetation.DecorationName, vegetation.DecorationJsonGuid, vegetation.MinScale, vegetation.MaxScale,
                        vegetation.ParallelToHitNormal, vegetation.Density, StringToBindToward(vegetation.Orientation), vegetation.Threshold, vegetation.Seed, vegetation.Octaves, false) { Persistence = vegetation.Persistence, Lacunarity = vegetation.Lacunarity };
                    //装饰物参数
                    decorationList.Add(decorationParams);
                    // Vegetation features are numbered after the soil features. For example, 3
                    // soils give feature names ending 0–2, and 2 plants give names ending 3 and 4.
                    // Each links the decoration made from its plant, at the same index.
                    TerrainFeatures terrainFeatures = new TerrainFeatures($"地形特征{featureCount + j}", vegetation.MinElevation, vegetation.MaxElevation, vegetation.MinRatio1, vegetation.MaxRatio1, vegetation.MinRatio2, vegetation.MaxRatio2, null, 0.5f, 1, TextureRenderType.RandomDistribute);
                    terrainFeatures.DecorationParamsIndexList.Add(j);

                    featureList.Add(terrainFeatures);
                }

                // The three lists replace the biome's own lists rather than being appended to
                // them.
                biome.TerrainFeaturesList = featureList;
                biome.TextureParamsList = textureList;
                biome.DecorationParamsList = decorationList;
                Biomes.Add(biome);
            }

        }

        /// <summary>
        /// Turns a direction word from the configuration file into BindToward. Each of the first
        /// four cases maps to the member it names, and the fifth gives None explicitly.
        /// </summary>
        private BindToward StringToBindToward(string bindToward)
        {
            BindToward toward = BindToward.None;
            switch (bindToward)
            {
                case "东":
                    toward = BindToward.East;
                    break;
                case "西":
                    toward = BindToward.West;
                    break;
                case "南":
                    toward = BindToward.South;
                    break;
                case "北":
                    toward = BindToward.North;
                    break;
                case "无":
                    toward = BindToward.None;
                    break;
                // Any text other than the five listed, including null, gives None.
                default:
                    break;
            }
            return toward;
        }


        private void WriteStringToStream(string output, Stream stream, byte[] tail, bool needEscape = false)
        {
            Byte[] buffer;
            if (!needEscape)
            {
                buffer = Encoding.UTF8.GetBytes(output);
            }
            else
            {
                buffer = Encoding.UTF8.GetBytes(Escape(output));
            }
            stream.Write(buffer, 0, buffer.Length);
            stream.Write(tail, 0, tail.Length);
        }

        private string Escape(string text)
        {
            return text.Replace(",", $"\",").Replace("\"", "\"\"");
        }

        /// <summary>
        /// Returns the data folder under Application.streamingAssetsPath and creates it when
        /// missing. The default load path, SaveToFile and the default path of NewFileThansformToOld
        /// all use it.
        /// </summary>
        private static string CheckDirectory()
        {
            var dirPath = Application.streamingAssetsPath + "/data/auto_create_terrain_data";
            try
            {
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
            }
            catch (Exception ex)
            {
                // A failed creation is only logged. The path is still returned, so callers go on
                // to read or write there.
                Debug.LogError($"CreateDirectory failed: {ex}");
            }
            return dirPath;
        }

        //生属文件版本
        private static string TerrainVersion = "1.0";
    }
}
