/*
 * Declares two enums with default numbering from zero, so Scene and None each equal 0.
 */
namespace RalvoRo
{

    public enum EquipObjectType
    {
        Scene,
        EquipTemplate,
        EquipLibrary,
    }
    public enum DiagramType
    {
        None,

        Square,

        TransverseRectangle,

        LongitudinalRectangle
    }

}
