using UnityEngine;
using System.Xml.Serialization;

namespace NS_Sequence
{
    /// <summary>
    /// Max is placed last, so it equals the number of real entries and can be used as a count.
    /// </summary>
    public enum ManagerType { position, rotation,scale,Max,
        // The names 116's and 066's tracks use for the same three managers.
        t_Location = position, t_Rotation = rotation, SCALE = scale,
        MANAGER_POSITION = position, MANAGER_ROTATE = rotation, MANAGER_SCALE = scale }
}
