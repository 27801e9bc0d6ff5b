// Part of the Unity engine stand-in: ComputeShader (an asset that keeps its name; nothing is dispatched).
namespace UnityEngine
{
    public partial class ComputeShader : Object
    {
    }
}
