/*
 * Declares the contracts for building road meshes: an enum of UV layouts, a source of material
 * frequency details, road mesh data that serves vertices, UVs and per-material triangle lists and
 * applies them to a GameObject, and a drawer that consumes that data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace telnoVik
{
    public enum UV_SET
    {
        RoadPavement = 0,
        RoadOnly,
        RoadPavementExtended,
        RoadPavementInnerCurveA,
        RoadPavementInnerCurveB,
        RoadPavementInnerCurveC
    }

    public interface IMaterialFrequency
    {
        MaterialFrequency[] GetDetails { get; }
    }

    public interface IRoadBuildData
    {
        List<Vector3> MeshVertices { get; }
        List<Vector2> MeshUVs { get; }
        List<int> GetTriangles(string materialName);
        void ApplyMeshDetails(GameObject baseobject);
        void ApplyCollisionDetails(GameObject baseobject, bool createCollision);
    }

    public interface IDrawDetails
    {
        void DrawMesh(IRoadBuildData roadBuilderObject);
    }
}
