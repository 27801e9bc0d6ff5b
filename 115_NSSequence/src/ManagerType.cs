using UnityEngine;
using System.Xml.Serialization;

namespace NS_Sequence
{
    /// <summary>
    /// Max is placed last, so it equals the number of real entries and can be used as a count.
    /// </summary>
    public enum ManagerType { position, rotation,scale,Max }
}
