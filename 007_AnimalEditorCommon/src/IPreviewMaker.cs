/*
 * Lists texture source types, where Default is an alias of Normal, and a contract that makes a w
 * by h preview from source into dest.
 */
namespace AnimalEditor.Common
{
    public enum TextureType
    {
        None,
        Normal,
        Assetbundle,
        // The views the avatar (006) loads textures by: the front, the side, and the default (Normal).
        Front,
        Side,
        Default = Normal,
    }
    public interface IPreviewMaker
    {
        void Make(TextureType textureType, string source, int w, int h, string dest);
    }
}
