/*
 * Range targets: text ranges for notes, and underline ranges that also store a line style and
 * color.
 */
using UnityEngine;

namespace annotation
{
    public class EAnnotationTarget_Text : EAnnotationTarget
    {
        public int begin;
        public int end;
    }
    public class EAnnotationTarget_Underline : EAnnotationTarget
    {
        public UnderlineType type;
        public Color32 color;
        public int begin;
        public int end;
    }
}
