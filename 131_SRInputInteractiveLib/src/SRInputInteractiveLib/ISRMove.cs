/*
 * Declares the pluggable move pieces. IMotor's Init takes its owning GameObject, and its Move
 * takes a speed vector alongside BeginMove, StopMove and Update. IClimbSpeedCalculator and
 * ILimitAreaSpeedCalculator extend IMotorSpeedCalculator with climb ignore lists and int-returning
 * limit areas per PlaneType. IAxisBaseData collects SRVLCustomEventData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputPerformanceLib;
using SRInputEventSystemLib;


namespace SRInputInteractiveLib
{
    public interface IAxisBaseData 
    {
        void DataCollection(SRVLCustomEventData data);
    }

    public interface IMotor
    {
        void Init(GameObject pOwner);
        void Move(Vector3 pSpeed);
        /// <summary>
        /// A move (drag) starts.
        /// </summary>
        void BeginMove();
        void StopMove();
        void Update();
    }

    /// <summary>
    /// RefreshBounds() and SetBounds(Vector3, Vector3) repeat signatures inherited from
    /// IMotorSpeedCalculator; in C#, one public method in the implementing class satisfies both
    /// declarations.
    /// </summary>
    public interface IClimbSpeedCalculator : IMotorSpeedCalculator
    {
        void RefreshBounds();

        void AddIgnoreObject(ISREventObject target);
        void RemoveIgnoreObject(ISREventObject target);
        void ClearIgnoreList();
        /// <summary>
        /// The objects ignored for climbing.
        /// </summary>
        List<ISREventObject> GetIgnoreList();

        void SetTableOffsetY(float offset);

        void SetBounds(Vector3 center, Vector3 size);
        void SetClimbEnable(bool isEnable);
    }

    /// <summary>
    /// AddLimitArea returns an int, and RemoveLimitArea takes an int, here named index.
    /// </summary>
    public interface ILimitAreaSpeedCalculator : IMotorSpeedCalculator
    {
        int AddLimitArea(PlaneType type, Vector2 min, Vector2 max);
        void RemoveLimitArea(int index);
        void ClearLimitArea();

        void SetPlaneType(PlaneType type);
        void RefreshLimitArea();
    }
}
