// Part of the Unity engine stand-in: SpriteRenderer keeps the sprite and colour it would draw.
namespace UnityEngine
{
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
