// Part of the Unity engine stand-in: Graphic.useLegacyMeshGeneration (a flag only; meshes go through OnPopulateMesh(VertexHelper)).
namespace UnityEngine.UI
{
    public abstract partial class Graphic
    {
        protected bool useLegacyMeshGeneration { get; set; }
    }
}
