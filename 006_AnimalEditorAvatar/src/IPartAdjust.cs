/*
 * Declares a named float value that belongs to a named part.
 */
using UnityEngine;

namespace AnimalEditor.Avatar
{
    interface IPartAdjust
    {
        string BelongPart { get; }
        string Name { get; }
        float Value { get; set; }
    }
}
