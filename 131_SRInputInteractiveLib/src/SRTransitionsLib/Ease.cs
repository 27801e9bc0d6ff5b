// The ease curves a camera action's path follows (PointManager.Evaluate computes them), missing from the
// tree; in DOTween's order, as the callers give an ease by its number (SRCameraFocusComponent).
namespace SRTransitionsLib
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc
    }
}
