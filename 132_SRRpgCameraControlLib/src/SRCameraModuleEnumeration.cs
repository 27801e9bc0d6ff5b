/*
 * Declares the parameterless ActionCallBack delegate used by the fluent performance interfaces,
 * and the Ease names. Unset is first, so default(Ease) is Unset, which the orbit path setters use
 * as their default.
 */
namespace SRRpgCameraControlLib
{
	public delegate void ActionCallBack();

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
