/*
 * Undoes and redoes adding or deleting a light. LightUnRodoData keeps what is needed to rebuild a
 * light: its type via lightData, intensity, range or spot settings, colour, GUID and transform.
 * UnRedoLightAction maps add and delete onto CreateLight and DeleteLight and swaps the two for
 * UnExecute. Lights are found again by their GUID.
 */
using UnityEngine;
using VoxelTerrainCore;
namespace VoxTerrainLogic
{
    public class LightUnRodoData
    {
        public BaseLight lightData;
        public float intensity;
        public float range;
        public float distance;
        public Color color;
        public string guid;
        public Vector3 position;
        public Vector3 rotate;
        public LightUnRodoData() { }
        public LightUnRodoData(LightUnRodoData data)
        {
            lightData = data.lightData;
            intensity = data.intensity;
            range = data.range;
            distance = data.distance;
            color = data.color;
            guid = data.guid;
            position = data.position;
            rotate = data.rotate;
        }
    }

    class UnRedoLightAction : ICommand
    {
        private LightUnRodoData Data;
        public UnRedoLightAction(LightUnRodoData data)
        {
            // Keeps the caller's object rather than a copy, so whoever holds that object sees
            // CreateLight's replacement of lightData.
            Data = data;
        }
        public override void Execute()
        {
            switch (action)
            {
                case EM_CommandAction.eCA_Add:
                    CreateLight();
                    break;
                case EM_CommandAction.eCA_Delete:
                    DeleteLight();
                    break;
            }
        }
        public override void UnExecute()
        {
            switch (action)
            {
                case EM_CommandAction.eCA_Add:
                    DeleteLight();
                    break;
                case EM_CommandAction.eCA_Delete:
                    CreateLight();
                    break;
            }
        }
        private void CreateLight()
        {
            GameObject lightObj = LightManager.Instance.CreateLight(Data.lightData.GetLightType());
            BaseLight light = lightObj.GetComponent<BaseLight>();
            // The stored component is replaced with the new one, so later type checks and
            // recreations use the live light.
            Data.lightData = light;
            light.SetIntensity(Data.intensity);
            if (Data.lightData.GetLightType() == VoxelTerrainCore.LightType.Point)
            {
                light.SetRange(Data.range);
            }
            else if (Data.lightData.GetLightType() == VoxelTerrainCore.LightType.Spot)
            {
                light.SetRange(Data.distance);
                light.SetSpotAngle(Data.range);
            }
            light.SetColor(Data.color);
            // Restoring the GUID lets a later DeleteLight find this recreated light.
            light.GUID = Data.guid;
            light.SetRotation(Data.rotate);
            lightObj.transform.position = Data.position;
            lightObj.transform.localEulerAngles = Data.rotate;
        }

        private void DeleteLight()
        {
            LightManager.Instance.DeleteByGuid(Data.guid);
        }
    }
}
