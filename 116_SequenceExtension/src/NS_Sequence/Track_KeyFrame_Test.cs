/*
 * Key frame carrying sample string, Vector3 and Quaternion values marked ShowUI; events is
 * XmlIgnore, so XmlSerializer skips it while eventName is written.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
namespace NS_Sequence
{
    public class Track_KeyFrame_Test : Track_KeyFrame
    {
        [ShowUI]
        public string strData; // 字符串类型
        [ShowUI]
        public Vector3 vec3Data; // Vector3类型
        [ShowUI]
        public Quaternion Rotation; // Quaternion类型

        public string eventName; // 第一种方式选用一个事件的时候
        [ShowUI(Style.ES_Dropdown,SelItem = "eventName")]
        [XmlIgnore]
        public List<string> events = new List<string>();
    }
    
}
