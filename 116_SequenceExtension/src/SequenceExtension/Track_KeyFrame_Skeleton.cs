/*
 * Key frame holding a list of SimpleTransform; Load loads nothing and signals CB_LoadFinish at
 * once when it is set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using NS_Sequence;
using UnityEngine;

namespace SequenceExtension
{
    public class Track_KeyFrame_Skeleton : Track_KeyFrame
    {
        public List<SimpleTransform> trans;

        public override void Load()
        {
            if ( CB_LoadFinish != null)
                CB_LoadFinish(this);
        }
    }
}
