/*
 * Enumerates value parameter box kinds, operate controls and orientations, whose values follow
 * declaration order from zero.
 */
namespace RalvoRo.VLabDataManager
{
    public enum ValueParaType
    {
        LabelBox,
        IntNumBox,
        FloatNumBox,
        DoubleNumBox,
        DropDownBox,
        RadioBox,
        CheckBox,
        SliderBox,
        CompositeBox,
    }
    public enum OperateParaType
    {
        Button,
        Toggle,
    }
    public enum Orientation
    {
        LeftBackUp,
        MiddleCenterUp,
        Center
    }
}
