/*
 * Turns a chunk's voxel data into mesh data and then post-processes that mesh. Geometry comes
 * either from the flat-surface builder or from dual contouring, and both write into the caller's
 * ChunkMesh. ComputeUnSmoothedNormals stores one normal per vertex. HarmonizeTwinVertices and
 * ComputeCustomBlendMaterialBlendFactors read those stored normals, so it must run before them.
 * RemoveUnuseBlendFactor cuts each vertex's blend weights down to at most eight texture layers.
 * One shared instance comes from GetInstance, and its scratch set of used vertices is reused on
 * every normals pass.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CoroutineTool;

namespace VoxelTerrainCore
{
	internal class ChunkBuilder
	{
		private static ChunkBuilder _instance = null;

		public static ChunkBuilder GetInstance()
		{
			if( _instance == null )
			{
				_instance = new ChunkBuilder();
			}
			return _instance;
		}
		
		DualContouring _dualContouring;
		FlatSurface _flatSurface;
		/// <summary>
		/// Scratch set of the vertex indices used by at least one triangle in the last
		/// ComputeUnSmoothedNormals call; it is cleared at the start of each call.
		/// </summary>
		private HashSet<int> _vertexNormalIndex = new HashSet<int>();

		public ChunkBuilder()
		{
			this._dualContouring = new DualContouring();
			this._flatSurface = new FlatSurface();
		}

		/// <summary>
		/// Drops only the static reference, so the next GetInstance builds a fresh builder with new
		/// DualContouring and FlatSurface objects.
		/// </summary>
		public void Clear()
		{
			_instance = null;
		}

		public bool IsCanUseFlatBuild(Chunk chunk)
		{
			return _flatSurface.PreBuild(chunk);
		}

		public bool FlatBuild(Chunk chunk, ChunkMesh chunkMesh)
		{
			return _flatSurface.Build(chunk, chunkMesh);
		}

		public void Build(Chunk chunk, ChunkMesh chunkMesh)
		{
			_dualContouring.Build(chunk, chunkMesh);
		}

		/// <summary>
		/// Builds one unit normal per vertex by summing the raw face normals of every triangle that
		/// uses it. Each cross product's length is twice its triangle's area, so larger triangles
		/// weigh more before normalising. Indices are read three at a time, so the index count
		/// should be a multiple of three.
		/// </summary>
		public void ComputeUnSmoothedNormals(ChunkMesh mesh)
		{
			_vertexNormalIndex.Clear();
			Vector3[] calcsNormals = new Vector3[mesh.vertices.Count];
			calcsNormals.Initialize();

			List<int> indices = mesh.indices;

			// Holds the index count, not the triangle count: the loop steps by 3, so 12 indices
			// give 4 triangles.
			var triangleCount = indices.Count;

			for (int i = 0; i < triangleCount; i += 3)
			{
				int i1 = indices[i];
				int i2 = indices[i + 1];
				int i3 = indices[i + 2];

				// Find the position of each triangle vertex
				Vector3 p1 = mesh.vertices[i1];
				Vector3 p2 = mesh.vertices[i2];
				Vector3 p3 = mesh.vertices[i3];

				// Find the parallel sides of the triangle
				Vector3 v1 = p2 - p1;
				Vector3 v2 = p3 - p1;

				// The cross product is perpendicular to both of the parallel sides, 
				// so it represents the normal at each of the three vertices.
				Vector3 normal = Vector3.Cross(v1, v2);

				// Record each normal in the slot corresponding to its vertex.
				calcsNormals[i1] += normal;
				calcsNormals[i2] += normal;
				calcsNormals[i3] += normal;

				// Marks the vertex as used, so the second pass can tell an unreferenced vertex
				// from one whose face normals cancelled out.
				_vertexNormalIndex.Add(i1);
				_vertexNormalIndex.Add(i2);
				_vertexNormalIndex.Add(i3);
			}

			mesh.unsmoothedNormals.Clear();
			mesh.unsmoothedNormals.Capacity = calcsNormals.Length + 16;//计算附近的两个区块，防止区块间空洞

			for (int i = 0; i < calcsNormals.Length; i++)
			{
				// Normalize the final result to get a unit vector.
				var normal = calcsNormals[i];

				// A used vertex whose sum is exactly zero, such as one shared by two
				// opposite-facing triangles, gets Vector3.up. An unreferenced vertex stays zero,
				// because Unity's Normalize leaves a zero vector at zero, and HarmonizeTwin treats
				// a zero normal as missing.
				if (normal == Vector3.zero && _vertexNormalIndex.Contains(i))
				{
					normal = Vector3.up;
				}
				else
				{
					normal.Normalize();
				}

				// Appended in vertex order, so unsmoothedNormals[i] matches vertices[i] and the
				// two counts are equal, which ComputeCustomBlendMaterialBlendFactors checks.
				mesh.unsmoothedNormals.Add(normal);
			}
		}

		public void ComputeTangents(ChunkMesh mesh, Chunk chunk)
		{
		}

		/// <summary>
		/// Adds one triangle's tangent (sdir) and bitangent (tdir) into tan1 and tan2 at its three
		/// vertices by solving the edge vectors against the UV deltas. tmp1 is the UV determinant.
		/// When it is near zero, r becomes 0 and both directions add zero instead of dividing by
		/// zero. Example: UVs (0,0), (1,0), (0,1) give s1=1, t2=1, s2=t1=0, so r=1, sdir is the
		/// first edge and tdir the second.
		/// </summary>
		private void ComputeTangentsInternal(Vector3 chunkWorldPosition, List<Vector3> vertices, Vector2[] uvs, Vector3[] tan1, Vector3[] tan2, int i1, int i2, int i3)
		{
			Vector3 v1 = vertices[i1] - chunkWorldPosition;
			Vector3 v2 = vertices[i2] - chunkWorldPosition;
			Vector3 v3 = vertices[i3] - chunkWorldPosition;

			Vector2 w1 = uvs[i1];
			Vector2 w2 = uvs[i2];
			Vector2 w3 = uvs[i3];

			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;

			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;
			
			var tmp1 = s1 * t2-s2 * t1;
			float r = Mathf.Approximately(tmp1, 0.0f)?0.0f:1.0f / tmp1;
			
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
			
			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;
			
			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;
		}

		/// <summary>
		/// The three faces HarmonizeTwinVertices syncs; FindNeightbourSurfaceIndices matches each
		/// one against the neighbour's opposite face.
		/// </summary>
		private static Vector3i[] boundaries = { Vector3i.left, Vector3i.down, Vector3i.back };

		/// <summary>
		/// True when any of the six face lists holds at least one index.
		/// </summary>
		public bool IsBoundaryHasVertex(ChunkMesh mesh)
		{
			foreach (var kvp in mesh.boundarySurfaceIndices)
			{
				if (kvp.Value.Count > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 同步左/下/后临近区块的顶点法线
		/// </summary>
		/// <param name="mesh"></param>
		/// <param name="chunk"></param>
		public void HarmonizeTwinVertices(ChunkMesh mesh, Chunk chunk)
		{
			// Boundary vertices are paired by their position in the two lists, so both chunks must
			// list them in the same order. When the counts differ, the face is skipped rather than
			// partly matched.
			for (int i = 0; i < boundaries.Length; i++)
			{
				var surfaceIndices = mesh.boundarySurfaceIndices[boundaries[i]];

				ChunkMesh nMeshData;
				var neightbourSurfaceIndices = FindNeightbourSurfaceIndices(chunk, boundaries[i], out nMeshData);

				// Skipped when the neighbour or its mesh is missing, has no vertices on the facing
				// side, or has no normals computed yet.
				if (neightbourSurfaceIndices == null || neightbourSurfaceIndices.Count == 0 || nMeshData.unsmoothedNormals == null || nMeshData.unsmoothedNormals.Count == 0)
				{
					continue;
				}

				if (surfaceIndices.Count != neightbourSurfaceIndices.Count)
				{
					continue;
				}
				for (int j = 0; j < surfaceIndices.Count; j++)
				{
					HarmonizeTwin(mesh, surfaceIndices[j], nMeshData, neightbourSurfaceIndices[j]);
				}
			}
		}

		/// <summary>
		/// Keeps each vertex's blend weights to at most 8 layers (useLen). It sums every layer's
		/// weight over all vertices and keeps the 8 heaviest. textureIndexList records, for each
		/// output slot, which original layer that slot now holds. All weight arrays end with the
		/// same length: the layer count when it is 8 or fewer, otherwise 8.
		/// </summary>
		public void RemoveUnuseBlendFactor(ChunkMesh mesh)
		{
			if (mesh.vertices.Count == 0)
			{
				return;
			}

			mesh.textureIndexList.Clear();
			List<float> blendFactorSums = new List<float>();

			var size = mesh.blendFactors.Count;
			for (int j = 0; j < size; j++)
			{
				var blendFactor = mesh.blendFactors[j];
				var blendFactorLen = blendFactor.Length - 1;

				//找到第一个非0成分的索引下标
				for (; blendFactorLen > 0; blendFactorLen--)
				{
					if (blendFactor[blendFactorLen] > 0)
					{
						break;
					}
				}

				// Pads the sums with zeros, so their final length is one past the highest layer
				// used by any vertex.
				if (blendFactorSums.Count <= blendFactorLen)
				{
					blendFactorSums.Capacity = blendFactorLen + 1;
					for (int i = blendFactorSums.Count; i <= blendFactorLen; i++)
					{
						blendFactorSums.Add(0);
					}
				}

				for (int i = 0; i <= blendFactorLen; i++)
				{
					blendFactorSums[i] += blendFactor[i];
				}
			}

			var useLen = 8;
			var len = blendFactorSums.Count;
			
			// Eight or fewer layers: slot i keeps layer i and arrays are padded or cut to len.
			// Cutting drops only trailing weights at or below zero, since len covers every
			// positive one.
			if (len <= useLen)
			{
				mesh.textureIndexList.Capacity = len;
				for (int i = 0; i < len; i++)
				{
					mesh.textureIndexList.Add(i);
				}

				var emptyBlendFactor = new float[len];
				for (int i = 0; i < emptyBlendFactor.Length; i++)
				{
					emptyBlendFactor[i] = 0;
				}
				for (int j = 0; j < size; j++)
				{
					if (mesh.blendFactors[j].Length != len)
					{
						var newBlendFactor = (float[])emptyBlendFactor.Clone();

						var minValue = Mathf.Min(mesh.blendFactors[j].Length, newBlendFactor.Length);

						Array.Copy(mesh.blendFactors[j], 0, newBlendFactor, 0, minValue);

						mesh.blendFactors[j] = newBlendFactor;
					}
				}

				return;
			}

			mesh.textureIndexList.Capacity = useLen;
			for (int i = 0; i < useLen; i++)
			{
				mesh.textureIndexList.Add(i);
			}

			var emptyBlendFactor1 = new float[useLen];
			for (int i = 0; i < emptyBlendFactor1.Length; i++)
			{
				emptyBlendFactor1[i] = 0;
			}

			// Ranks layers by comparing every pair: the lower sum, or the later index on a tie,
			// gains one. Ranks form a permutation of 0..n-1, with 0 the heaviest. Example: sums
			// [5, 1, 3] give ranks [0, 2, 1].
			int[] blendFactorSumIndexs = new int[blendFactorSums.Count];
			for (int i = 0; i < blendFactorSumIndexs.Length; i++)
			{
				blendFactorSumIndexs[i] = 0;
			}
			for (int i = 0; i < blendFactorSumIndexs.Length; i++)
			{
				for (int j = i + 1; j < blendFactorSumIndexs.Length; j++)
				{
					if (blendFactorSums[j] <= blendFactorSums[i])
					{
						blendFactorSumIndexs[j]++;
					}
					else
					{
						blendFactorSumIndexs[i]++;
					}
				}
			}

			// Slots below 8 whose layer is outside the top 8 are freed (contract), and top-8
			// layers at index 8 or above fill them (expand). Because ranks are a permutation, both
			// lists have the same length and both ascend, so they pair up in order.
			List<int> contractIndexList = new List<int>();
			List<int> expandIndexList = new List<int>();

			//[0 , useLen)当成readonly index
			for (int i = 0; i < useLen; i++)
			{
				if (blendFactorSumIndexs[i] >= useLen)
				{
					contractIndexList.Add(i);
				}
			}

			for (int i = useLen; i < blendFactorSumIndexs.Length; i++)
			{
				if (blendFactorSumIndexs[i] < useLen)
				{
					expandIndexList.Add(i);
				}
			}

			var cCount = contractIndexList.Count;
			var eCount = expandIndexList.Count;

			if (eCount > 0)
			{
				for (int i = 0; i < eCount; i++)
				{
					// Example: with 10 layers where layer 9 outranks layer 3, slot 3 now maps to
					// 9.
					mesh.textureIndexList[contractIndexList[i]] = expandIndexList[i];
				}

				for (int j = 0; j < size; j++)
				{
					var bf = mesh.blendFactors[j];
					for (int i = 0; i < eCount; i++)
					{
						// Contract slots ascend, so once one lies past this array's end the rest
						// do too. Their source layers lie further out still, and padding below
						// leaves those slots zero.
						if (contractIndexList[i] >= bf.Length)
						{
							break;
						}
						if (expandIndexList[i] < bf.Length)
						{
							bf[contractIndexList[i]] = bf[expandIndexList[i]];
						}
						else
						{
							bf[contractIndexList[i]] = 0;
						}
					}

					// Resized to exactly 8 entries; entries from index 8 up are dropped after
					// their top-ranked weights were moved into the freed slots.
					if (bf.Length != useLen)
					{
						var newBlendFactor = (float[])emptyBlendFactor1.Clone();

						var minValue = Mathf.Min(bf.Length, newBlendFactor.Length);

						Array.Copy(bf, 0, newBlendFactor, 0, minValue);

						mesh.blendFactors[j] = newBlendFactor;
					}
				}

				return;
			}

			// No layer above index 7 ranks in the top 8, so the identity mapping stands and arrays
			// are only resized.
			for (int j = 0; j < size; j++)
			{
				if (mesh.blendFactors[j].Length != useLen)
				{
					var newBlendFactor = (float[])emptyBlendFactor1.Clone();

					var minValue = Mathf.Min(mesh.blendFactors[j].Length, newBlendFactor.Length);

					Array.Copy(mesh.blendFactors[j], 0, newBlendFactor, 0, minValue);

					mesh.blendFactors[j] = newBlendFactor;
				}
			}
		}

		/// <summary>
		/// Copies the neighbour's normal only when it is non-zero, so a neighbour vertex without a
		/// direction never zeroes this side.
		/// </summary>
		private static void HarmonizeTwin(ChunkMesh mesh, int normalIndex, ChunkMesh nMesh, int nNormalIndex)
		{
			if (nMesh.unsmoothedNormals[nNormalIndex].x != 0 || nMesh.unsmoothedNormals[nNormalIndex].y != 0 || nMesh.unsmoothedNormals[nNormalIndex].z != 0)
			{
				mesh.unsmoothedNormals[normalIndex] = nMesh.unsmoothedNormals[nNormalIndex];
			}
		}

		/// <summary>
		/// Maps a direction to the boundary list on the neighbour's opposite face, such as left to
		/// right or down to up, and hands out that neighbour's mesh. Returns null with a null mesh
		/// when the neighbour or its mesh is absent, or the direction is not one of the six axes.
		/// </summary>
		private static List<int> FindNeightbourSurfaceIndices(Chunk chunk, Vector3i direction, out ChunkMesh nMeshData)
		{
			if (direction == Vector3i.left)
			{
				var neighbourChunk = chunk.GetNeighbour(direction);
				if (neighbourChunk != null)
				{
                    if (neighbourChunk.Mesh == null)
                    {
                        nMeshData = null;
                        return null;
                    }

					nMeshData = neighbourChunk.Mesh;

					return neighbourChunk.Mesh.boundarySurfaceIndices[Vector3i.right];
				}
			}
			if (direction == Vector3i.right)
			{
				var neighbourChunk = chunk.GetNeighbour(direction);
				if (neighbourChunk != null)
				{
                    if (neighbourChunk.Mesh == null)
                    {
                        nMeshData = null;
                        return null;
                    }

					nMeshData = neighbourChunk.Mesh;

					return neighbourChunk.Mesh.boundarySurfaceIndices[Vector3i.left];
				}
			}
			if (direction == Vector3i.forward)
			{
				var neighbourChunk = chunk.GetNeighbour(direction);
				if (neighbourChunk != null)
				{
                    if (neighbourChunk.Mesh == null)
                    {
                        nMeshData = null;
                        return null;
                    }

					nMeshData = neighbourChunk.Mesh;

					return neighbourChunk.Mesh.boundarySurfaceIndices[Vector3i.back];
                }
			}
			if (direction == Vector3i.back)
			{
				var neighbourChunk = chunk.GetNeighbour(direction);
				if (neighbourChunk != null)
				{
                    if (neighbourChunk.Mesh == null)
                    {
                        nMeshData = null;
                        return null;
                    }

					nMeshData = neighbourChunk.Mesh;

					return neighbourChunk.Mesh.boundarySurfaceIndices[Vector3i.forward];
				}
			}
			if (direction == Vector3i.down)
			{
				var neighbourChunk = chunk.GetNeighbour(direction);
				if (neighbourChunk != null)
				{
                    if (neighbourChunk.Mesh == null)
                    {
                        nMeshData = null;
                        return null;
                    }

					nMeshData = neighbourChunk.Mesh;

					return neighbourChunk.Mesh.boundarySurfaceIndices[Vector3i.up];
				}
			}
			if (direction == Vector3i.up)
			{
				var neighbourChunk = chunk.GetNeighbour(direction);
				if (neighbourChunk != null)
				{
                    if (neighbourChunk.Mesh == null)
                    {
                        nMeshData = null;
                        return null;
                    }

					nMeshData = neighbourChunk.Mesh;

					return neighbourChunk.Mesh.boundarySurfaceIndices[Vector3i.down];
				}
			}
			nMeshData = null;
			return null;
		}

		/// <summary>
		/// Lets MaterialMgr rewrite each vertex's weights from its unsmoothed normal. When the
		/// normal count differs from the vertex count, it logs an error and changes nothing.
		/// </summary>
		public void ComputeCustomBlendMaterialBlendFactors(ChunkMesh mesh)
		{
			if (mesh.vertices.Count != mesh.unsmoothedNormals.Count)
			{
				Debug.LogError("mesh.vertices.Count != mesh.unsmoothedNormals.Count  vertices = " + mesh.vertices.Count + "  unsmoothedNormals" + mesh.unsmoothedNormals.Count);
				return;
			}
			var count = mesh.vertices.Count;
			for (int i = 0; i < count; i++)
			{
				var blendFactor = mesh.blendFactors[i];

				var normal = mesh.unsmoothedNormals[i];

				// blendFactor holds the array reference, so element writes reach
				// mesh.blendFactors, but a new array assigned through ref is not stored back.
				MaterialMgr.Instance.ComputeBlendFactors(normal, ref blendFactor);
			}
		}
	}
}
