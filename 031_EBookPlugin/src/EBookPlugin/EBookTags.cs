/*
 * Tag strings used to find or compare objects, mostly cameras and canvases. Each tag must exist in
 * the project's tag list for Unity lookups by tag to match it.
 */
using UnityEngine;

namespace EBookPlugin
{
    public class EBookTags
    {
        public const string AINPC = "AINPC";
        public const string MainCamera = "MainCamera";
        public const string BookCanvas = "BookCanvas";
        public const string BookCamera = "BookCamera";
        public const string WebPlayerCamera = "WebPlayerCamera";
        public const string AICamera = "AICamera";
        public const string UICamera = "UICamera";
        public const string ModelCamera = "ModelCamera";
        public const string PaintCamera = "PaintCamera";
        public const string MainCanvas = "MainCanvas";
        public const string BgCanvas = "BgCanvas";
    }
}
