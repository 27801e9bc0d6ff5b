// Part of the Unity engine stand-in (stubs/UnityEngine): Renderer, as 016_part reads it. Nothing is
// drawn; the renderer keeps its world-space bounds as data.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public Bounds bounds { get; set; }
        public bool enabled { get; set; } = true;
    }
}
