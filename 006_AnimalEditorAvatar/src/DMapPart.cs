/*
 * Morphs one mesh between a thin shape, its original shape and a fat shape, driven by a single
 * Value from 0 to 1. SetMesh stores the mesh and its per-vertex offset arrays and snapshots the
 * original vertices, normals and tangents. From that point on, each Value assignment rebuilds the
 * working arrays from those originals and writes them back to the mesh. A Value set before SetMesh
 * is only stored. SetMesh then applies it to the mesh.
 */
namespace AnimalEditor.Avatar
{
    using AnimalEditor.Common;
    using UnityEngine;

    class DMapPart : IPartAdjust
    {
        public string Name { get { return _dMapPart.PartName; } }
        public string BelongPart { get { return _dMapPart.BelongPart; } }

        Mesh _mesh;
        int _vertexCount;
        Vector3[] _originVertices;
        Vector3[] _originNormals;
        Vector4[] _originTangents;
        Vector3[] _vertices;
        Vector3[] _normals;
        Vector4[] _tangents;
        Vector3[] _offsetMin;
        Vector3[] _offsetMax;
        Vector3[] _normalOffsetMin;
        Vector3[] _normalOffsetMax;
        Vector3[] _tangentOffsetMin;
        Vector3[] _tangentOffsetMax;

        System.Collections.Generic.Dictionary<Vector3, System.Collections.Generic.HashSet<int>> _vertexDict = new System.Collections.Generic.Dictionary<Vector3, System.Collections.Generic.HashSet<int>>();

        readonly DMapPartInfo _dMapPart;

        public DMapPart(DMapPartInfo dMapPart)
        {
            _dMapPart = dMapPart;
        }
        /// <summary>
        /// Offset arrays must have at least as many entries as the mesh has vertices. Normal and
        /// tangent offsets may each be null as a pair, which leaves those channels unchanged.
        /// </summary>
        public void SetMesh(Mesh mesh, Vector3[] offsetMin, Vector3[] offsetMax, Vector3[] normalOffsetMin, Vector3[] normalOffsetMax, Vector3[] tangentOffsetMin, Vector3[] tangentOffsetMax)
        {
            _mesh = mesh;
            _offsetMin = offsetMin;
            _offsetMax = offsetMax;
            _normalOffsetMin = normalOffsetMin;
            _normalOffsetMax = normalOffsetMax;
            _tangentOffsetMin = tangentOffsetMin;
            _tangentOffsetMax = tangentOffsetMax;
            // Unity's Mesh getters return copies, so _vertices, _normals and _tangents are working
            // buffers. The origin copies keep the undeformed shape, so repeated Value changes
            // never accumulate.
            _vertices = mesh.vertices;
            _vertexCount = _vertices.Length;
            _originVertices = new Vector3[_vertexCount];
            _vertices.CopyTo(_originVertices, 0);
            _normals = mesh.normals;
            _originNormals = new Vector3[_vertexCount];
            _normals.CopyTo(_originNormals, 0);
            _tangents = mesh.tangents;
            _originTangents = new Vector4[_vertexCount];
            _tangents.CopyTo(_originTangents, 0);

            // Reassigns the stored value so a value set before the mesh existed, or the 0.5
            // default, is applied to the new mesh.
            Value = Value;
        }
        float _value = 0.5f;
        public float Value
        {
            get
            {
                return _value;
            }
            set
            {
                var timeSince = new AnimalEditor.Common.TimeSince("胖瘦顶点计算");
                _value = value;
                // Without a mesh the value is only stored; SetMesh lays it on the mesh.
                if (!_mesh)
                {
                    return;
                }
                // Only one side is active at a time. For example, with Value 0.25 and MinValue 2,
                // delta_min is 0.5 and delta_max is 0. Each vertex becomes origin + offsetMin *
                // 0.5. At 0.5 both deltas are 0 and the original shape returns.
                var delta_min = _value < 0.5f ? (0.5f - _value) * _dMapPart.MinValue : 0;
                var delta_max = _value > 0.5 ? (_value - 0.5f) * _dMapPart.MaxValue : 0;
                
                for (int i = 0; i < _vertexCount; i++)
                {
                    _vertices[i] = _originVertices[i] + _offsetMax[i] * delta_max + _offsetMin[i] * delta_min;
                    // Normals are pushed by the same deltas and then renormalised, and only when
                    // both normal offset arrays are present.
                    if (_normalOffsetMin != null && _normalOffsetMax != null)
                    {
                        _normals[i] = (_originNormals[i] + _normalOffsetMax[i] * delta_max + _normalOffsetMin[i] * delta_min).normalized;
                    }
                    if (_tangentOffsetMin != null && _tangentOffsetMax != null)
                    {
                        var temp = ((Vector3)(_originTangents[i]) + _tangentOffsetMin[i] * delta_min + _tangentOffsetMax[i] * delta_max).normalized;
                        // Only the tangent's xyz direction is blended. The original w, the
                        // bitangent sign in Unity, is kept.
                        _tangents[i] = new Vector4(temp.x, temp.y, temp.z, _originTangents[i].w);
                    }
                }
                // Writes all three arrays back after the loop. Normals and tangents are written
                // even when they were not changed.
                _mesh.vertices = _vertices;
                _mesh.normals = _normals;
                _mesh.tangents = _tangents;
                timeSince.Over();
            }
        }
    }
}
