// Part of the Unity engine stand-in: a primitive (GameObject.CreatePrimitive) gets its MeshFilter, with an empty mesh
// named for the primitive, and its MeshRenderer (155's area-water signs colour theirs). No collider is added here.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        static partial void PrimitiveComponents(GameObject go, PrimitiveType type)
        {
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
        }
    }
}
