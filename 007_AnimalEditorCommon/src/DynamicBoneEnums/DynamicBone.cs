/*
 * Enums for dynamic bone settings: frozen axis, direction axis and bound side.
 */
namespace AnimalEditor.Common.DynamicBoneEnums
{
    public enum FreezeAxis
    {
        None, X, Y, Z
    }

    public enum Direction
    {
        X, Y, Z
    }

    public enum Bound
    {
        Outside, Inside
    }
    
}
