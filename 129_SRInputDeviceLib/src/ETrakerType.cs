namespace SRInputDeviceLib
{
    /// <summary>
    /// Chooses which parts of a followed object's pose the tracker constrains; None leaves the
    /// object untracked.
    /// </summary>
    public enum ETrakerType
    {
        None,     //不限制不跟踪
        Position, //限制位置不限制旋转
        Rotation, //限制旋转不限制位置
        Both,     //位置和旋转都限制

        // The names the NOLO tracker (128) reads the same choices under.
        NOTHING = None, FOLLOWPOS = Position, FOLLOWROTATION = Rotation, FOLLOWPOSROT = Both
    }
}
