using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore.AutoCreatedTerrainDataNew;

namespace VoxelTerrainCore.AutoCreateTerrain
{
    /// <summary>
    /// A grid of heights (0..1 of the elevation range) over a real-world area: Width samples along x, Depth along z,
    /// elevations between MinElevation and MaxElevation metres.
    /// </summary>
    public abstract class HeightMap
    {
        protected float[,] heights;
        protected Vector3 realSize;
        protected float minElevation, maxElevation;

        public int Width() { return heights.GetLength(0); }
        public int Depth() { return heights.GetLength(1); }
        public Vector3 GetRealSize() { return realSize; }
        public float MinElevation() { return minElevation; }
        public float MaxElevation() { return maxElevation; }

        public float GetHeight(int x, int z) { return heights[Mathf.Clamp(x, 0, Width() - 1), Mathf.Clamp(z, 0, Depth() - 1)]; }
        public void SetHeight(int x, int z, float h) { heights[x, z] = h; }

        /// <summary>The height at (u, v) in 0..1 across the map, interpolated between the four samples around it.</summary>
        public float GetHeightBilinear(float u, float v)
        {
            float fx = Mathf.Clamp01(u) * (Width() - 1), fz = Mathf.Clamp01(v) * (Depth() - 1);
            int x0 = Mathf.FloorToInt(fx), z0 = Mathf.FloorToInt(fz);
            int x1 = Math.Min(x0 + 1, Width() - 1), z1 = Math.Min(z0 + 1, Depth() - 1);
            float tx = fx - x0, tz = fz - z0;
            return Mathf.Lerp(Mathf.Lerp(heights[x0, z0], heights[x1, z0], tx), Mathf.Lerp(heights[x0, z1], heights[x1, z1], tx), tz);
        }

        /// <summary>The elevation in metres at (u, v).</summary>
        public float GetElevationBilinear(float u, float v) { return minElevation + GetHeightBilinear(u, v) * (maxElevation - minElevation); }
    }

    /// <summary>Changes a height map in place.</summary>
    public abstract class Generator
    {
        public abstract void Generate(HeightMap heightMap);
    }

    /// <summary>Maps every height through the biome's curve.</summary>
    public class CurveGenerator : Generator
    {
        private readonly CurveData curve;
        public CurveGenerator(CurveData curve) { this.curve = curve; }

        public override void Generate(HeightMap heightMap)
        {
            for (int x = 0; x < heightMap.Width(); x++)
                for (int z = 0; z < heightMap.Depth(); z++)
                    heightMap.SetHeight(x, z, Mathf.Clamp01(curve.Evaluate(heightMap.GetHeight(x, z))));
        }
    }

    /// <summary>Adds the biome's Perlin noise to the heights.</summary>
    public class NoiseGenerator : Generator
    {
        private readonly NoiseParam param;
        public NoiseGenerator(NoiseParam param) { this.param = param; }

        public override void Generate(HeightMap heightMap)
        {
            // Size is the feature size in samples, Detail the number of octaves, Bias shifts the noise, Intensity scales it.
            var noise = new PerlinNoise(param.Seed, Mathf.Max(1, Mathf.RoundToInt(param.Detail)), 0.5f, 2f);
            float scale = param.Size > 0 ? 0.05f / param.Size * 20f : 1f;
            for (int x = 0; x < heightMap.Width(); x++)
                for (int z = 0; z < heightMap.Depth(); z++)
                    heightMap.SetHeight(x, z, Mathf.Clamp01(heightMap.GetHeight(x, z) + (noise.Calculate(x * scale, z * scale) - 0.5f + param.Bias) * param.Intensity));
        }
    }

    /// <summary>Thermal erosion: material slides from a sample to its lower neighbours where the slope exceeds the durability.</summary>
    public class ErosionGenerator : Generator
    {
        public int iterations;
        public float terrainDurability;
        public float erosionAmount;
        public float sedimentAmount;
        public int fluidityIterations;
        public float ruffle;
        public float cliffOpacity;
        public float sedimentOpacity;

        public override void Generate(HeightMap heightMap)
        {
            int w = heightMap.Width(), d = heightMap.Depth();
            float talus = Mathf.Max(0.0001f, terrainDurability) / Math.Max(w, d);
            for (int it = 0; it < iterations; it++)
                for (int x = 1; x < w - 1; x++)
                    for (int z = 1; z < d - 1; z++)
                    {
                        float h = heightMap.GetHeight(x, z);
                        int lx = x, lz = z; float lowest = h;
                        for (int dx = -1; dx <= 1; dx++)
                            for (int dz = -1; dz <= 1; dz++)
                                if (heightMap.GetHeight(x + dx, z + dz) < lowest) { lowest = heightMap.GetHeight(x + dx, z + dz); lx = x + dx; lz = z + dz; }
                        float diff = h - lowest;
                        if (diff <= talus) continue;
                        float moved = (diff - talus) * 0.5f * Mathf.Clamp01(erosionAmount == 0 ? 0.5f : erosionAmount);
                        heightMap.SetHeight(x, z, h - moved);
                        heightMap.SetHeight(lx, lz, lowest + moved * Mathf.Clamp01(sedimentAmount == 0 ? 1f : sedimentAmount));
                    }
        }
    }

    /// <summary>Flattens the heights near the beach level into a beach of beachSize (both 0..1 of the height range).</summary>
    public class ShoreGenerator : Generator
    {
        public float intensity;
        public float beachLevel;
        public float beachSize;
        public float ridgeMinGlobal;
        public float ridgeMaxGlobal;
        public float terrainHeight;

        public override void Generate(HeightMap heightMap)
        {
            if (beachSize <= 0) return;
            for (int x = 0; x < heightMap.Width(); x++)
                for (int z = 0; z < heightMap.Depth(); z++)
                {
                    float h = heightMap.GetHeight(x, z);
                    float dist = Mathf.Abs(h - beachLevel);
                    if (dist >= beachSize) continue;
                    float t = (1 - dist / beachSize) * Mathf.Clamp01(intensity);
                    heightMap.SetHeight(x, z, Mathf.Lerp(h, beachLevel, t));
                }
        }
    }

    /// <summary>
    /// The surface normal of every data cell of a height map, and its two slope ratios: Ratio1 how flat the cell is
    /// (normal's y), Ratio2 how steep (1 - y). The GPU path (compute shader) keeps its data and runs the CPU path.
    /// </summary>
    public class NormalCalculator
    {
        private readonly ComputeShader shader;
        private readonly HeightMap heightMap;
        private readonly Vector3i size;

        public Vector3[,] NormalMatrix { get; private set; }
        public float[,] Ratio1Matrix { get; private set; }
        public float[,] Ratio2Matrix { get; private set; }

        public NormalCalculator(ComputeShader shader, HeightMap heightMap, Vector3i dataSize)
        {
            this.shader = shader; this.heightMap = heightMap; size = dataSize;
        }

        public void CalculateByGPU() { CalculateByCPU(); }

        public void CalculateByCPU()
        {
            int w = Math.Max(1, size.x), d = Math.Max(1, size.z);
            NormalMatrix = new Vector3[w, d];
            Ratio1Matrix = new float[w, d];
            Ratio2Matrix = new float[w, d];
            var real = heightMap.GetRealSize();
            float range = heightMap.MaxElevation() - heightMap.MinElevation();
            float cellX = real.x / w, cellZ = real.z / d;
            for (int x = 0; x < w; x++)
                for (int z = 0; z < d; z++)
                {
                    Func<int, int, float> h = (i, j) => heightMap.GetHeightBilinear((float)Mathf.Clamp(i, 0, w - 1) / Math.Max(1, w - 1), (float)Mathf.Clamp(j, 0, d - 1) / Math.Max(1, d - 1)) * range;
                    var n = new Vector3((h(x - 1, z) - h(x + 1, z)) / (2 * cellX), 1, (h(x, z - 1) - h(x, z + 1)) / (2 * cellZ)).normalized;
                    NormalMatrix[x, z] = n;
                    Ratio1Matrix[x, z] = n.y;
                    Ratio2Matrix[x, z] = 1 - n.y;
                }
        }
    }

    /// <summary>Seeded Perlin noise summed over octaves.</summary>
    public class PerlinNoise
    {
        private readonly float offsetX, offsetY;
        private readonly int octaves;
        private readonly float persistence, lacunarity;

        public PerlinNoise(int seed, int octaves, float persistence, float lacunarity)
        {
            var random = new System.Random(seed);
            offsetX = (float)random.NextDouble() * 10000f;
            offsetY = (float)random.NextDouble() * 10000f;
            this.octaves = Math.Max(1, octaves); this.persistence = persistence; this.lacunarity = lacunarity;
        }

        /// <summary>The noise (0..1) at a cell.</summary>
        public float Calculate(float x, float y)
        {
            float total = 0, amplitude = 1, frequency = 0.05f, max = 0;
            for (int i = 0; i < octaves; i++)
            {
                total += Mathf.PerlinNoise(offsetX + x * frequency, offsetY + y * frequency) * amplitude;
                max += amplitude;
                amplitude *= persistence;
                frequency *= lacunarity;
            }
            return max <= 0 ? 0 : total / max;
        }

        /// <summary>Unseeded octave noise (0..1) at (x, y).</summary>
        public static float OctavePerlin(float x, float y, int octaves, float persistence)
        {
            float total = 0, amplitude = 1, frequency = 1, max = 0;
            for (int i = 0; i < Math.Max(1, octaves); i++)
            {
                total += Mathf.PerlinNoise(x * frequency, y * frequency) * amplitude;
                max += amplitude;
                amplitude *= persistence;
                frequency *= 2;
            }
            return max <= 0 ? 0 : total / max;
        }
    }

    /// <summary>A cubic Bézier path in 0..1: curveLinePoints are the points it passes, curveControlLinePoints the handles.</summary>
    public class BezierCurve
    {
        public List<Vector2> curveLinePoints = new List<Vector2>();
        public List<Vector2> curveControlLinePoints = new List<Vector2>();

        public void SetParam(List<Vector2> points, List<Vector2> controls)
        {
            curveLinePoints = points ?? new List<Vector2>();
            curveControlLinePoints = controls ?? new List<Vector2>();
        }

        /// <summary>The curve's y at x, from the segment whose ends enclose x (two handles per segment).</summary>
        public float Evaluate(float x)
        {
            for (int i = 0; i + 1 < curveLinePoints.Count; i++)
            {
                var p0 = curveLinePoints[i]; var p3 = curveLinePoints[i + 1];
                if (x < p0.x || x > p3.x) continue;
                var p1 = 2 * i < curveControlLinePoints.Count ? curveControlLinePoints[2 * i] : p0;
                var p2 = 2 * i + 1 < curveControlLinePoints.Count ? curveControlLinePoints[2 * i + 1] : p3;
                float lo = 0, hi = 1, t = 0.5f;
                for (int k = 0; k < 20; k++)
                {
                    t = (lo + hi) / 2;
                    if (Point(p0, p1, p2, p3, t).x < x) lo = t; else hi = t;
                }
                return Point(p0, p1, p2, p3, t).y;
            }
            return x;
        }

        private static Vector2 Point(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
        {
            float u = 1 - t;
            return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
        }
    }

    /// <summary>The height curve of a biome: an animation curve or a Bézier path.</summary>
    public class CurveData
    {
        public enum CurveType { Animation, Bezier }

        public CurveType curveType;
        public AnimationCurve animationCurve;
        public BezierCurve bezierCurve;

        public CurveData(AnimationCurve curve) { curveType = CurveType.Animation; animationCurve = curve; }
        public CurveData(BezierCurve curve) { curveType = CurveType.Bezier; bezierCurve = curve; }

        public float Evaluate(float x) { return curveType == CurveType.Animation ? animationCurve.Evaluate(x) : bezierCurve.Evaluate(x); }

        public CurveData Clone()
        {
            if (curveType == CurveType.Animation) return new CurveData(new AnimationCurve(animationCurve.keys));
            var b = new BezierCurve();
            b.SetParam(new List<Vector2>(bezierCurve.curveLinePoints), new List<Vector2>(bezierCurve.curveControlLinePoints));
            return new CurveData(b);
        }
    }
}

namespace VoxelTerrainCore.AutoCreatedTerrainDataNew
{
    /// <summary>A vegetation placed on a data cell: how many per block and which decoration.</summary>
    public class Plant
    {
        public Vegetation Vegetation;
        public float NumPerBlock;
        public string DecorationGuid;
        public GameObject DecorationGameObject;
    }
}
