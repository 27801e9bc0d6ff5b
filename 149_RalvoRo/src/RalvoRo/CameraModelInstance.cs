/*
 * Holds a CameraModel that SetData replaces with the given one, without any checks.
 */
using LabModel_2_0_0;
using RalvoRo.LabFramework;
using UnityEngine;

namespace RalvoRo
{
    public class CameraModelInstance
    {
        public CameraModel data = new CameraModel();

        public void SetData(CameraModel data)
        {
            this.data = data;
        }
    }
}
