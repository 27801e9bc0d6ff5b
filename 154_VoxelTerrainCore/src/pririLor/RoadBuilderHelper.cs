/*
 * Clears a GameObject's visible and collision geometry by giving its MeshFilter and MeshCollider
 * one shared new empty mesh.
 */
using UnityEngine;

namespace pririLor
{
    public static class RoadBuilderHelper
    {
        public static void RemoveMeshData(GameObject go)
        {
            var mesh = new Mesh();
            go.GetComponent<MeshFilter>().mesh = mesh;
            mesh.vertices = new Vector3[0];
            mesh.uv = new Vector2[0];
            mesh.triangles = new int[0];

            var col = go.GetComponent<MeshCollider>();
            col.convex = false;
            col.sharedMesh = mesh;
        }
    }
}
