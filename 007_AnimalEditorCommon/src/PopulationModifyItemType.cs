/*
 * Enumerates the kinds of item a population modification can change, numbered from zero.
 */
namespace AnimalEditor.Common
{
    public enum PopulationModifyItemType
    {
          Adjust = 0
        , Material
        , MaterialColor
        , MaterialTexture
        , MaterialFloat
        , Animation
        , Skin
        , Decal
    }
}
