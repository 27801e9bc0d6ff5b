using System.Collections.Generic;
using MinoLix.VLEventSystems;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;

// The component interfaces the part's components implement and its callers (011) create by, missing from
// the tree: each is the performance surface plus the event handlers its component answers.
namespace SRInputInteractiveLib
{
    /// <summary>Click on the object (through its base click performance).</summary>
    public interface ISRClickComponent : ISRPerformance
    {
    }

    /// <summary>Pointer, touch or controller pressed on the object.</summary>
    public interface ISRClickDownComponent : ISRPerformance, ISRVLPointerDownHandler, ISRTouchDownHandler, ISRVRPointerDownHandler, ISRVRTriggerPointerDownHandler
    {
    }

    /// <summary>Pointer, touch or controller released on the object.</summary>
    public interface ISRClickUpComponent : ISRPerformance, ISRVLPointerUpHandler, ISRTouchUpHandler, ISRVRPointerUpHandler, ISRVRTriggerPointerUpHandler
    {
    }

    /// <summary>Key combinations and axis keys held on the object.</summary>
    public interface ISRKeyComponent : ISRPerformance, ISRVLKeyDownHandler, ISRVLKeyUpHandler, ISREventUpdateHandler
    {
    }

    /// <summary>A key pressed.</summary>
    public interface ISRKeyDownComponent : ISRPerformance, ISRVLKeyDownHandler
    {
    }

    /// <summary>A key released.</summary>
    public interface ISRKeyUpComponent : ISRPerformance, ISRVLKeyUpHandler
    {
    }

    /// <summary>Moves the object with the keys' physical axes.</summary>
    public interface ISRKeyTransformComponent : ISRPerformance
    {
        void SetMoveSpace(Space space);
        void SetKeyMoveSpeed(Vector3 v3moveSpeed, Vector3 v3addSpeed, string property);
        void SetMoveDirection(Vector3 v3direction, string property);
        Vector3 GetPhysicalDirection(string propertyName);
        void AddPhysicaAxis(string propertyName, Vector3 direction, string mainAxis, List<string> combineAxis);
        void DeletePhysicaAxis(string propertyName, Vector3 physicalAxis);
    }

    /// <summary>The pointer moving over the object.</summary>
    public interface ISRMoveOverComponent : ISRPerformance, ISRVLMoveOverHandler
    {
    }

    /// <summary>Pointer, touch or controller entering and leaving the object.</summary>
    public interface ISRPointEnterComponent : ISRPerformance, ISRVLPointerEnterHandler, ISRVLPointerExitHandler, ISRTouchEnterHandler, ISRTouchExitHandler,
        ISRVRPointerEnterHandler, ISRVRPointerExitHandler, ISRVRTriggerPointerEnterHandler, ISRVRTriggerPointerExitHandler
    {
    }

    /// <summary>The mouse wheel over the object.</summary>
    public interface ISRScrollComponent : ISRPerformance, ISRVLScrollHandler
    {
    }

    /// <summary>A motor moving the object's transform.</summary>
    public interface ITransformMotor : IMotor
    {
    }

    /// <summary>A motor moving the object's rigidbody.</summary>
    public interface IRigidbodyMotor : IMotor
    {
    }

    /// <summary>The speed calculator of the rigidbody motor.</summary>
    public interface IRigidbodySpeedCalculator : IMotorSpeedCalculator
    {
    }
}
