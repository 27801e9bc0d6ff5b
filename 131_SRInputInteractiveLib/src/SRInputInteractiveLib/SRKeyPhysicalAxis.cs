using System.Collections.Generic;
using SRInputEventSystemLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// The key axes of the key transform component: a property's direction is the sum of its physical axes,
    /// each its direction times its main axis (130's axis manager) while all its combined axes are held.
    /// AddUp counts a held axis every frame, OnlyOnce only on the frame its main axis goes down.
    /// </summary>
    public class SRKeyPhysicalAxis : ISRKeyPhysicalAxis
    {
        readonly List<PhysicalAxis> axes = new List<PhysicalAxis>();
        CalculateType calculateType = CalculateType.AddUp;

        public void SetCalculateType(CalculateType type)
        {
            calculateType = type;
        }

        public Vector3 GetPhysicalDirection(string propertyName)
        {
            ISRAxisManger manager = SREventFacade.axisManager;
            Vector3 direction = Vector3.zero;
            foreach (PhysicalAxis axis in axes)
            {
                if (axis.propertyName != propertyName || manager == null)
                    continue;
                bool combined = true;
                if (axis.combineAxis != null)
                    foreach (string name in axis.combineAxis)
                        combined &= manager.GetAxisPress(name);
                if (!combined)
                    continue;
                float value = manager.GetAxisRaw(axis.mainAxis);
                if (calculateType == CalculateType.OnlyOnce && !manager.GetAxisDown(axis.mainAxis))
                    value = 0;
                direction += axis.direction * value;
            }
            return direction;
        }

        public List<PhysicalAxis> GetPhysicaAxisList()
        {
            return axes;
        }

        public void DeletePhysicaAxisList()
        {
            axes.Clear();
        }

        public void AddPhysicaAxis(string propertyName, Vector3 physicalAxis, string mainAxis, List<string> combineAxis)
        {
            int index = GetPhysicalAxisIndex(propertyName, physicalAxis);
            PhysicalAxis axis = index < 0 ? new PhysicalAxis() : axes[index];
            axis.propertyName = propertyName;
            axis.direction = physicalAxis;
            axis.mainAxis = mainAxis;
            axis.combineAxis = combineAxis;
            if (index < 0)
                axes.Add(axis);
        }

        public void DeletePhysicaAxis(string propertyName, Vector3 physicalAxis)
        {
            int index = GetPhysicalAxisIndex(propertyName, physicalAxis);
            if (index >= 0)
                axes.RemoveAt(index);
        }

        public int GetPhysicalAxisIndex(string propertyName, Vector3 physicalAxis)
        {
            return axes.FindIndex(a => a.propertyName == propertyName && a.direction == physicalAxis);
        }
    }
}
