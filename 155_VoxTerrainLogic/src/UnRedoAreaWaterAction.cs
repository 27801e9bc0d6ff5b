/*
 * Two undo commands for area water. UnRedoAreaWaterAction creates or deletes one AreaWater: when
 * isCreate is true, Execute creates it and UnExecute deletes it, and when false the roles swap.
 * UnRedoAreaWaterUpdate passes one dictionary of water objects to the controller in both
 * directions.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    class UnRedoAreaWaterAction : ICommand
    {
        AreaWater data;
        bool isCreate;

        /// <summary>
        /// Set by UnExecute when data._obj was null and had to be found by position. The next
        /// Execute then refreshes water at _createPos once and clears the flag.
        /// </summary>
        bool nendUpdate=false;

        public UnRedoAreaWaterAction(AreaWater data, bool isCreate)
        {
            this.isCreate = isCreate;
            this.data = data;
        }

        public override void Execute()
        {
            if (isCreate)
            {
                // Passing data by ref lets CreateAreaWaterByData write back into this command's
                // stored copy.
                AreaWaterManager._Instance.CreateAreaWaterByData(ref data);

                if (nendUpdate == true)
                {
                    List<Vector3i> posList = new List<Vector3i>();
                    posList.Add(data._createPos);
                    AreaWaterController._Instance.UpdateAreaWater(posList);
                    nendUpdate = false;
                }
            }
            else
            {
                // The object is looked up by its creation position, not taken from data._obj, and
                // the result is stored before the delete.
                data._obj = AreaWaterManager._Instance.GetObjByCreatPos(data._createPos);
                AreaWaterController._Instance.DeleteAreaWaterByObj(data._obj);
            }
        }

        public override void UnExecute()
        {
            if (isCreate == true)
            {
                if (data._obj == null)
                {
                    data._obj = AreaWaterManager._Instance.GetObjByCreatPos(data._createPos);
                    nendUpdate = true;
                }
                AreaWaterController._Instance.DeleteAreaWaterByObj(data._obj);

            }
            else
            {
                AreaWaterManager._Instance.CreateAreaWaterByData(ref data);
            }
        }
    }

    class UnRedoAreaWaterUpdate : ICommand
    {
        Dictionary<GameObject, AreaWater> areaWaters;

        public UnRedoAreaWaterUpdate(Dictionary<GameObject, AreaWater> areaWaters)
        {
            this.areaWaters = areaWaters;
        }

        public override void Execute()
        {
            // Execute and UnExecute make the same call with the same dictionary, so this class
            // does not tell the two directions apart.
            AreaWaterController._Instance.UpdateAreaWateForUnRedo(areaWaters);
        }

        public override void UnExecute()
        {
            AreaWaterController._Instance.UpdateAreaWateForUnRedo(areaWaters);
        }
    }
}
