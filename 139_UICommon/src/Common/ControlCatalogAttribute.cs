/*
 * Attribute that places a control class in the designer's catalogue by group and by kind.
 */
using System;

namespace Common
{
    /// <summary>
    /// Lists a control (its IControlInfo) in the designer's control catalogue: Type names the catalogue groups it
    /// shows in (they combine with |), controlType the kind of control it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ControlCatalogAttribute : Attribute
    {
        /// <summary>
        /// Each member is its own bit, from 1 up to 1 &lt;&lt; 30, so groups combine with | and are
        /// tested with &amp; or HasFlag; 1 &lt;&lt; 30 is the highest bit an int enum holds below
        /// the sign bit.
        /// </summary>
        [Flags]
        public enum CatalogType
        {
            Basic = 1 << 0,
            BasicCompoent = 1 << 1,
            BasicElementControl = 1 << 2,
            CatalogType3 = 1 << 3,
            Common = 1 << 4,
            Commonly = 1 << 5,
            Component = 1 << 6,
            Composition = 1 << 7,
            Container = 1 << 8,
            Control = 1 << 9,
            DevelopmentToolkit = 1 << 10,
            Double = 1 << 11,
            Effect = 1 << 12,
            ExtensionControl = 1 << 13,
            Feedback = 1 << 14,
            Input = 1 << 15,
            InputControl = 1 << 16,
            Liquid = 1 << 17,
            MultiMeterial = 1 << 18,
            Multimedia = 1 << 19,
            Normal = 1 << 20,
            Other = 1 << 21,
            OtherCatalog = 1 << 22,
            PC = 1 << 23,
            PlugControlType = 1 << 24,
            Slider = 1 << 25,
            Stateful = 1 << 26,
            UI = 1 << 27,
            UIModule = 1 << 28,
            Unity = 1 << 29,
            文本输入 = 1 << 30,
        }

        /// <summary>
        /// Plain sequential values from 0, so these do not combine.
        /// </summary>
        public enum ControlType
        {
            Normal,
            Advanced,
            Control,
            Empty,
            Example,
            InnerControl,
            Item,
            Limit,
            Multimedia,
            Single,
            Traditional,
            UI,
        }

        /// <summary>
        /// Left unset, this is 0, which matches no named group.
        /// </summary>
        public CatalogType Type { get; set; }

        /// <summary>
        /// Unlike Type, this defaults to Normal when the attribute does not set it.
        /// </summary>
        public ControlType controlType { get; set; } = ControlType.Normal;
    }
}
