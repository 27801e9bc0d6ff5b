/*
 * Key frame holding a single string value, marked ShowUI.
 */
using NS_Sequence;
using UnityEngine;
using System.Xml.Serialization;

namespace SequenceExtension
{
    public class Track_KeyFrame_String : Track_KeyFrame
    {
        [ShowUI]
        public string data; // 字符串类型
    }
    
}
