/*
 * Which transform part of a skeleton bone an edit changes.
 */
namespace AnimalEditor.Common
{
    public enum SkeletonBoneEditType
    {
        Position,
        Rotation,
        Scale
    }
}
