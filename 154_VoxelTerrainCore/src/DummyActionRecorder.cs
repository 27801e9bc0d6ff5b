/*
 * Implements IActionRecorder with every method body empty, so all drag, decoration and
 * random-decoration calls are accepted and have no effect. It keeps no state, and the arguments it
 * receives are neither read nor stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    public class DummyActionRecorder : IActionRecorder
    {
        public void AddDeleteDecorationDragActionArea(List<DecorationObject> decorationObjects)
        {
        }

        /// <summary>
        /// The before and after overloads take a chunk list, a single chunk, or height and
        /// control-map lists; each ignores them.
        /// </summary>
        public void AddDragActionAfter(List<Vector3i> affectedChunkPosSet)
        {
        }

        public void AddDragActionAfter(Vector3i v3iPosChunk)
        {
        }

        public void AddDragActionAfter(List<Vector3> effectHeightMap, List<Color> effectControlMap1, List<Color> effectControlMap2, List<int> effectTextureId)
        {
        }

        public void AddDragActionBefore(List<Vector3i> affectedChunkPosSet)
        {
        }

        public void AddDragActionBefore(Vector3i v3iPosChunk)
        {
        }

        public void AddDragActionBefore(List<Vector3> effectHeightMap, List<Color> effectControlMap1, List<Color> effectControlMap2, List<int> effectTextureId)
        {
        }

        public void AddDragActionEffectedDecObjs(List<DecorationObject> decorationObjects)
        {
        }

        public void AddRandomDecorations(List<DecorationObject> randomDecorations)
        {
        }

        public void DelRandomDecorations(DecorationObject delObj)
        {
        }

        /// <summary>
        /// Both the object array and the action are discarded; nothing can be read back later.
        /// </summary>
        public void Record(DecorationObject[] objects, DecorateAction curAction)
        {
        }
    }
}
