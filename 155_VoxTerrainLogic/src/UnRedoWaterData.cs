/*
 * Undoes and redoes edits to how area waters look. WaterDataUnRedo holds water object names plus
 * parallel arrays of settings, where entry i of each array belongs to the water named at index i.
 * The command keeps before and after snapshots. Do applies one snapshot to every matching water
 * and then notifies the water effect UI once.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class WaterDataUnRedo
    {
        public List<string> areaWaters = new List<string>();
        public Color[] baseCol;
        public Color[] refCol;
        public Color[] speCol;
        public Vector4[] speLightDir;
        public float[] transparency;

        public WaterDataUnRedo()
        {
        }

        /// <summary>
        /// This is a shallow copy: the name list and the arrays are shared with the source.
        /// </summary>
        public WaterDataUnRedo(WaterDataUnRedo waterData)
        {
            areaWaters = waterData.areaWaters;
            baseCol = waterData.baseCol;
            refCol = waterData.refCol;
            speCol = waterData.speCol;
            speLightDir = waterData.speLightDir;
            transparency = waterData.transparency;
        }
    }

    class UnRedoWaterAction : ICommand
    {
        private WaterDataUnRedo beforeData;
        private WaterDataUnRedo afterData;
        public UnRedoWaterAction(WaterDataUnRedo before, WaterDataUnRedo after)
        {
            beforeData = new WaterDataUnRedo(before);
            afterData = new WaterDataUnRedo(after);
        }
        public override void Execute()
        {
            Do(afterData);
        }
        public override void UnExecute()
        {
            Do(beforeData);
        }
        private void Do(WaterDataUnRedo waterData)
        {
            for (int i = 0; i < waterData.areaWaters.Count; i++)
            {
                foreach (KeyValuePair<GameObject, AreaWater> pair in AreaWaterManager._Instance._AreaWaters)
                {
                    // Matching is by GameObject name, so every water with that name gets the same
                    // settings, and names with no match are skipped.
                    if (pair.Key.name == waterData.areaWaters[i])
                    {
                        pair.Value.SetBaseColor(waterData.baseCol[i]);
                        pair.Value.SetReflectionColor(waterData.refCol[i]);
                        pair.Value.SetSpecularColor(waterData.speCol[i]);
                        pair.Value.SetSpecularLightDirection(waterData.speLightDir[i]);
                        pair.Value.SetWaterTransparency(waterData.transparency[i]);
                        // Reflectivity has no array of its own; it is taken from the alpha of the
                        // reflection colour.
                        pair.Value.SetReflectivity(waterData.refCol[i].a);
                        pair.Value.ApplyParam();
                    }
                }
            }
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_UpdataWaterEffectUI);
        }
    }
}
