/*
 * Key frame holding one rotation; Load refreshes the XmlIgnore Euler copy from Rotation, then
 * signals CB_LoadFinish when it is set.
 */
using System.Xml.Serialization;
using NS_Sequence;
using UnityEngine;
namespace SequenceExtension
{
    public class Track_KeyFrame_Rotation : Track_KeyFrame
    {
        [ShowUI]
        public Quaternion Rotation;

        [XmlIgnore]
        public Vector3 Eular;

        public override void Load()
        {
            Eular = Rotation.eulerAngles;
            if (CB_LoadFinish != null)
                CB_LoadFinish(this);
        }
    }
}
