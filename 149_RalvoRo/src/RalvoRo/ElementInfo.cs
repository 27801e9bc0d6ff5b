/*
 * Class-level attribute holding an integer object type and a highlight object name.
 */
using System;

namespace RalvoRo {
    [AttributeUsage(AttributeTargets.Class)]
    public class ElementInfo : Attribute {
        public int ObjType { get; set; }
        public string HighlightObj { get; set; }
    }
}
