/*
 * Base behaviour for edit operations; Builder.Update calls _Update, and both hooks do nothing by
 * default.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public abstract class VoxOperateBase : MonoBehaviour
    {
        public virtual void _Update()
        {
        }

        public virtual void DoAction(int nTextureIndex)
        {

        }
    }
}
