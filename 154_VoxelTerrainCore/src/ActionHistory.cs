using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// Every member has an explicit number, so a new kind should take the next free value rather
    /// than renumber existing ones.
    /// </summary>
    public enum ActionDataType
    {
        //None:do nothing(used for internal)
        None = 0,

        //Dig:digging debris into the terrain
        Dig = 1,

        //Build solidification mode
        Build = 2,

        //Flatten leveling
        Flatten = 3,

        //Paint brush
        Paint = 4,

        //Slope slope
        Slope = 5,

        //Decorate objects
        Decorate = 6,

        //Erase debris
        Clear = 7,

        //Parallel light
        DirLight = 8,

        //Point light source
        PointLight = 9,

        //Spotlight
        SpotLight = 10,

        //Leveling mode
        Horizontal = 11,

        //Sculpture surface
        Surface = 12,

        //Rough Surface
        Roughen = 13,

        //Ground erosion
        Erosion = 14,

        //Area water
        AreaWater = 15,

        //Paint and decorate : here used for mix cancel 
        PaintAndDecorate = 16,

        //Surface lowering
        Press = 17,

        //Surface raising
        Pull = 18,

        //Clear decoration and Paint : here used for mix cancel 
        PaintAndClearDecorate = 19,

        //Move a decoration along its axis, forwards or backwards (the decoration modifier's actions)
        MoveTowardPostive = 20,
        MoveTowardNegative = 21,
    };
    /// <summary>
    /// Each AddDragActionBefore overload has an After overload with the same parameters. A drag
    /// edit is recorded by calling Before with the affected chunks or map entries, then After with
    /// the same set once the change is made.
    /// </summary>
    public interface IActionRecorder
    {
        void AddDragActionBefore(Vector3i v3iPosChunk);
        void AddDragActionAfter(Vector3i v3iPosChunk);
        void AddDragActionBefore(List<Vector3i> affectedChunkPosSet);
        void AddDragActionAfter(List<Vector3i> affectedChunkPosSet);
        void AddDragActionBefore(List<Vector3> effectHeightMap, List<Color> effectControlMap1, List<Color> effectControlMap2, List<int> effectTextureId);
        void AddDragActionAfter(List<Vector3> effectHeightMap, List<Color> effectControlMap1, List<Color> effectControlMap2, List<int> effectTextureId);

        //Random Add
        void AddRandomDecorations(List<DecorationObject> randomDecorations);

        //Random del
        void DelRandomDecorations(DecorationObject delObj);

        // Record the action of the decoration object
        void Record(DecorationObject[] objects, DecorateAction curAction);

        void AddDragActionEffectedDecObjs(List<DecorationObject> decorationObjects);
        void AddDeleteDecorationDragActionArea(List<DecorationObject> decorationObjects);
    }
}
