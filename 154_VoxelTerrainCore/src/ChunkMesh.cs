/*
 * Holds one chunk's generated mesh as parallel per-vertex lists (positions, blend weights,
 * normals), plus triangle indices, per-face boundary vertex lists and block/vertex maps in both
 * directions. Instances are recycled through a shared pool. Free resets every field, Clear resets
 * fewer, and Clone/CloneTo copy a mesh into another by appending.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore{
    internal class ChunkMesh : SimpleObject{
        /// <summary>
        /// Per-cell record in dualBlockDatas: the cell's vertex index and its edge data.
        /// </summary>
        public struct DualBlockData{
            public int vertexIndex;
            public DualContouringCell.EdgeInfo[] edgeInfo;
        }
        public static SimpleObecjtPool<ChunkMesh> Pool = new SimpleObecjtPool<ChunkMesh>(64);
        public List<Vector3> vertices = new List<Vector3>();
        public List<float[]> blendFactors = new List<float[]>();
        public List<int> indices = new List<int>();
        public List<Vector3> unsmoothedNormals = new List<Vector3>();
        /// <summary>
        /// Keyed by the six unit directions. The constructor seeds all six keys, and ChunkBuilder
        /// indexes them directly without checking.
        /// </summary>
        public Dictionary<Vector3i, List<int>> boundarySurfaceIndices = new Dictionary<Vector3i, List<int>>();
        public List<int> textureIndexList = new List<int>();
        public int needMatNumber;
        public Dictionary<Vector3i, int> block2VerticeIndex = new Dictionary<Vector3i, int>();
        public Dictionary<int, Vector3i> vertice2BlockIndex = new Dictionary<int, Vector3i>();
        /// <summary>
        /// Template of default cells with BlockNumPerAxisInAChunk + 1 per axis, so 16 blocks per
        /// axis gives 17×17×17 cells. Each mesh clones it, so meshes never share the array.
        /// </summary>
        private static readonly DualBlockData[,,] DEFAULT_DUAL_BLOCK_DATAS = new DualBlockData[VoxelMap.BlockNumPerAxisInAChunk + 1, VoxelMap.BlockNumPerAxisInAChunk + 1, VoxelMap.BlockNumPerAxisInAChunk + 1];
        public DualBlockData[,,] dualBlockDatas = (DualBlockData[,,])DEFAULT_DUAL_BLOCK_DATAS.Clone();
        public List<float[]> dualBlendFactors = new List<float[]>();
        public List<Vector3> dualVertices = new List<Vector3>();
        public List<Vector2> uv = new List<Vector2>();
        public List<Vector2> uv2 = new List<Vector2>();
        public List<Color> color = new List<Color>();
        public ChunkMesh(){
            boundarySurfaceIndices.Add(Vector3i.left, new List<int>());
            boundarySurfaceIndices.Add(Vector3i.right, new List<int>());
            boundarySurfaceIndices.Add(Vector3i.forward, new List<int>());
            boundarySurfaceIndices.Add(Vector3i.back, new List<int>());
            boundarySurfaceIndices.Add(Vector3i.up, new List<int>());
            boundarySurfaceIndices.Add(Vector3i.down, new List<int>());
        }

        /// <summary>
        /// Lighter than Free: needMatNumber, dualBlockDatas, uv, uv2 and color are kept. The six
        /// boundary keys stay while their lists are emptied.
        /// </summary>
        public void Clear(){
            vertices.Clear();
            blendFactors.Clear();
            indices.Clear();
            unsmoothedNormals.Clear();
            foreach (var kvp in boundarySurfaceIndices){
                kvp.Value.Clear();
            }
            textureIndexList.Clear();
            block2VerticeIndex.Clear();
            vertice2BlockIndex.Clear();
            dualBlendFactors.Clear();
            dualVertices.Clear();
        }

        /// <summary>
        /// Appends to a pooled object, so it depends on Free having emptied it. The float[] weight
        /// arrays are shared with the source, while the boundary lists are copied.
        /// </summary>
        public ChunkMesh Clone(){
            var chunkMesh = Pool.Get();
            CloneTo(chunkMesh);
            return chunkMesh;
        }
        
        /// <summary>
        /// Appends rather than replaces, so des should be empty first. The same sharing of arrays
        /// applies, and the boundary lists are copied.
        /// </summary>
        public void CloneTo(ChunkMesh des){
            des.vertices.AddRange(vertices);
            des.blendFactors.AddRange(blendFactors);
            des.indices.AddRange(indices);
            des.unsmoothedNormals.AddRange(unsmoothedNormals);
            // The boundary and block maps are rebuilt as fresh collections that replace des's own,
            // so later edits to one mesh leave the other's maps alone. uv, uv2 and color are not
            // copied.
            des.boundarySurfaceIndices = CopyBoundary(boundarySurfaceIndices);
            des.textureIndexList.AddRange(textureIndexList);
            des.needMatNumber = needMatNumber;
            des.block2VerticeIndex = new Dictionary<Vector3i, int>(block2VerticeIndex);
            des.vertice2BlockIndex = new Dictionary<int, Vector3i>(vertice2BlockIndex);
            // Array.Clone copies the structs, but each edgeInfo array inside them is still shared
            // with the source.
            des.dualBlockDatas = (DualBlockData[,,])dualBlockDatas.Clone();
            des.dualBlendFactors.AddRange(dualBlendFactors);
            des.dualVertices.AddRange(dualVertices);
        }

        private static Dictionary<Vector3i, List<int>> CopyBoundary(Dictionary<Vector3i, List<int>> src){
            var copy = new Dictionary<Vector3i, List<int>>(src.Count);
            foreach (var kvp in src){
                copy.Add(kvp.Key, new List<int>(kvp.Value));
            }
            return copy;
        }

        /// <summary>
        /// Resets to the pooled empty state. Unlike Clear, it also zeroes needMatNumber, restores a
        /// default dualBlockDatas copy and empties uv, uv2 and color.
        /// </summary>
        public override void Free(){
            vertices.Clear();
            blendFactors.Clear();
            indices.Clear();
            unsmoothedNormals.Clear();
            foreach (var kvp in boundarySurfaceIndices){
                kvp.Value.Clear();
            }
            textureIndexList.Clear();
            needMatNumber = 0;
            block2VerticeIndex.Clear();
            vertice2BlockIndex.Clear();
            dualBlockDatas = (DualBlockData[,,])DEFAULT_DUAL_BLOCK_DATAS.Clone();
            dualBlendFactors.Clear();
            dualVertices.Clear();
            uv.Clear();
            uv2.Clear();
            color.Clear();
        }
    }
}
