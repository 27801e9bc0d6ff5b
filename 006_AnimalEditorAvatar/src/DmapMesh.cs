/*
 * Builds per-vertex fat (max) and thin (min) offset arrays for one mesh and exposes them read-only
 * for deformation. One constructor takes the offsets directly from DMapData. For normal or tangent
 * data that is missing or the wrong size, it falls back to the mesh's own normals and tangents.
 * The other constructor samples displacement textures at each vertex's second UV set and sets only
 * position offsets. Both group vertices that share an exact position and then replace each group's
 * offsets with their average. Split vertices at seams therefore move together and the surface does
 * not tear.
 */
namespace AnimalEditor.Avatar
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    class DmapMesh
    {
        Mesh _mesh;
        int _vertexCount;
        Vector3[] _originVertices;
        Vector3[] _vertices;
        Vector2[] _uvs;
        Vector3[] _offsetMin;
        Vector3[] _offsetMax;
        Vector3[] _normalsOffsetMin;
        Vector3[] _normalsOffsetMax;
        Vector3[] _tangentOffsetMin;
        Vector3[] _tangentOffsetMax;

        public Vector3[] OffsetMin { get { return _offsetMin; } }
        public Vector3[] OffsetMax { get { return _offsetMax; } }
        public Vector3[] NormalOffsetMin { get { return _normalsOffsetMin; } }
        public Vector3[] NormalOffsetMax { get { return _normalsOffsetMax; } }
        public Vector3[] TangentOffsetMin { get { return _tangentOffsetMin; } }
        public Vector3[] TangentoffsetMax { get { return _tangentOffsetMax; } }

        Dictionary<Vector3, HashSet<int>> _vertexDict = new Dictionary<Vector3, HashSet<int>>();
        public Dictionary<Vector3, HashSet<int>> VertexDict { get { return _vertexDict; } }

        /// <summary>
        /// The offsets from a DMapData are used only when its vertex array length equals the mesh's
        /// vertex count. Otherwise that side keeps zero offsets with null normal and tangent
        /// offsets, and a warning is logged.
        /// </summary>
        public DmapMesh(Mesh mesh, DMapData fatDMap, DMapData thinDMap)
        {
            _mesh = mesh;
            _vertexCount = mesh.vertexCount;
            _originVertices = new Vector3[_vertexCount];
            _uvs = mesh.uv2;
            _offsetMax = new Vector3[_vertexCount];
            // The zero-filled defaults mean a missing fat or thin side causes no movement in that
            // direction.
            _offsetMin = new Vector3[_vertexCount];
            //fat-1.允许没有fat顶点偏移数据; 2.设定了fat顶点偏移则数量必须一致
            if (fatDMap != null && fatDMap.vertexOffsetArray != null && fatDMap.vertexOffsetArray.Length == mesh.vertices.Length)
            {
                // The DMapData array is used as it is, not copied, so the averaging pass below
                // writes into that DMapData's own array.
                _offsetMax = fatDMap.vertexOffsetArray;
                if (fatDMap.normalOffsetArray != null && fatDMap.normalOffsetArray.Length == mesh.normals.Length)
                {
                    _normalsOffsetMax = fatDMap.normalOffsetArray;
                }
                else
                {
                    // With no usable normal offsets, the mesh's normals act as the normal offset,
                    // which tilts each normal further toward itself.
                    _normalsOffsetMax = mesh.normals;
                }
                if (fatDMap.tangentOffsetArray != null && fatDMap.tangentOffsetArray.Length == mesh.tangents.Length)
                {
                    _tangentOffsetMax = fatDMap.tangentOffsetArray;
                }
                else
                {
                    // Tangents are converted from Vector4 to Vector3, dropping w, to fit the
                    // Vector3 offset arrays.
                    _tangentOffsetMax = (from Vector4 t in mesh.tangents select (Vector3)t).ToArray();
                }
            }
            else
            {
                Debug.LogWarningFormat("模型顶点数为: {0}    顶点偏移数据(胖): {1}, 数量不一致无法使用Dmap!", _vertexCount, fatDMap != null && fatDMap.vertexOffsetArray != null ? fatDMap.vertexOffsetArray.Length : 0);
            }

            if (thinDMap != null && thinDMap.vertexOffsetArray != null && thinDMap.vertexOffsetArray.Length == mesh.vertices.Length)
            {
                _offsetMin = thinDMap.vertexOffsetArray;
                if (thinDMap.normalOffsetArray != null && thinDMap.normalOffsetArray.Length == mesh.normals.Length)
                {
                    _normalsOffsetMin = thinDMap.normalOffsetArray;
                }
                else
                {
                    _normalsOffsetMin = mesh.normals;
                }
                if (thinDMap.tangentOffsetArray != null && thinDMap.tangentOffsetArray.Length == mesh.tangents.Length)
                {
                    _tangentOffsetMin = thinDMap.tangentOffsetArray;
                }
                else
                {
                    _tangentOffsetMin = (from Vector4 t in mesh.tangents select (Vector3)t).ToArray();
                }
            }
            else
            {
                Debug.LogWarningFormat("模型顶点数为: {0}    顶点偏移数据(瘦): {1}, 数量不一致无法使用Dmap!", _vertexCount, thinDMap != null && thinDMap.vertexOffsetArray != null ? thinDMap.vertexOffsetArray.Length : 0);
            }


            // Only positions are snapshotted here. _vertices stays unset in this constructor.
            mesh.vertices.CopyTo(_originVertices, 0);

            //生成位置相同的顶点索引
            _vertexDict.Clear();
            // Dictionary keys use Vector3.Equals and GetHashCode, which compare components
            // exactly. Only vertices at bit-identical positions fall into one group.
            for (int i = 0; i < _vertexCount; i++)
            {
                var v = _originVertices[i];
                if (!_vertexDict.ContainsKey(v))
                {
                    _vertexDict.Add(v, new HashSet<int>());
                }
                _vertexDict[v].Add(i);
            }

            // Every group has at least one index, so count is never zero. For example, two
            // vertices at one position with fat offsets (1,0,0) and (0,1,0) both get (0.5,0.5,0).
            foreach (var list in _vertexDict.Values)
            {
                var count = 0;
                var sumMax = Vector3.zero;
                var sumMin = Vector3.zero;
                foreach (var id in list)
                {
                    // Only position offsets are averaged. Normal and tangent offsets keep their
                    // per-vertex values.
                    sumMax += _offsetMax[id];
                    sumMin += _offsetMin[id];
                    count++;
                }
                sumMax = sumMax / count;
                sumMin = sumMin / count;
                foreach (var id in list)
                {
                    _offsetMax[id] = sumMax;
                    _offsetMin[id] = sumMin;
                }
            }

        }
        /// <summary>
        /// Builds the offsets from two displacement textures read at mesh.uv2. This constructor
        /// never sets normal or tangent offsets, so those properties stay null.
        /// </summary>
        public DmapMesh(Mesh mesh, Texture2D fatDMap, Texture2D thinDMap)
        {
            _mesh = mesh;
            _vertexCount = mesh.vertexCount;
            _originVertices = new Vector3[_vertexCount];
            _vertices = mesh.vertices;
            mesh.vertices.CopyTo(_originVertices, 0);
            _uvs = mesh.uv2;
            _offsetMax = new Vector3[_vertexCount];
            _offsetMin = new Vector3[_vertexCount];

            //生成位置相同的顶点索引
            _vertexDict.Clear();
            for (int i = 0; i < _vertexCount; i++)
            {
                var v = _originVertices[i];
                if (!_vertexDict.ContainsKey(v))
                {
                    _vertexDict.Add(v, new HashSet<int>());
                }
                _vertexDict[v].Add(i);
            }

            // On a missing or wrong-sized second UV set, the method returns with both offset
            // arrays left all zero, so the mesh will not deform.
            if (_uvs == null)
            {
                Debug.LogWarning("没有配置第二套uv, 无法使用Dmap!");
                return;
            }
            if (_uvs.Length != _vertexCount)
            {
                Debug.LogWarningFormat("模型顶点数为: {0}    二套UV顶点数为: {1}, 数量不一致无法使用Dmap!", _vertexCount, _uvs.Length);
                return;
            }


            if (fatDMap)
            {
                // Sets the filter mode on the given texture asset itself, which also affects
                // anything else that uses it.
                fatDMap.filterMode = FilterMode.Point;
            }
            else
            {
                Debug.LogWarning("没有指定Dmap(胖)");
            }
            if (thinDMap)
            {
                thinDMap.filterMode = FilterMode.Point;
            }
            else
            {
                Debug.LogWarning("没有指定Dmap(瘦)");
            }

            for (int i = 0; i < _vertexCount; i++)
            {
                var uv = _uvs[i];
                // A missing texture only skips its side. The other side is still sampled.
                if (fatDMap)
                {
                    var col = fatDMap.GetPixelBilinear(uv.x, uv.y);
                    // Maps colour in 0..1 to an offset in -1..1 with opposite signs for the two
                    // maps. A channel of 0.75 gives -0.5 for fat and +0.5 for thin, and 0.5 gives
                    // 0 for both.
                    _offsetMax[i] = Vector3.one - new Vector3(col.r, col.g, col.b) * 2;
                }

                if (thinDMap)
                {
                    var col = thinDMap.GetPixelBilinear(uv.x, uv.y);
                    _offsetMin[i] = new Vector3(col.r, col.g, col.b) * 2 - Vector3.one;
                }
            }

            // Uses the same averaging as the DMapData constructor, so sampled offsets at seam
            // vertices agree.
            foreach (var list in _vertexDict.Values)
            {
                var count = 0;
                var sumMax = Vector3.zero;
                var sumMin = Vector3.zero;
                foreach (var id in list)
                {
                    sumMax += _offsetMax[id];
                    sumMin += _offsetMin[id];
                    count++;
                }
                sumMax = sumMax / count;
                sumMin = sumMin / count;
                foreach (var id in list)
                {
                    _offsetMax[id] = sumMax;
                    _offsetMin[id] = sumMin;
                }
            }

        }
    }
}
