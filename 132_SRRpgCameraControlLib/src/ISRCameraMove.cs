/*
 * Movement behaviour with three speeds, HH, HV and V, each paired with a bool setter taking one or
 * more axis names.
 */
namespace SRRpgCameraControlLib
{
	public interface ISRCameraMove : ISRCameraAction
    {
        float HHMoveSpeed { get; set; }
        float HVMoveSpeed { get; set; }
        float VMoveSpeed { get; set; }

        bool SetHHMoveAxis(params string[] axesName);
        bool SetHVMoveAxis(params string[] axesName);
        bool SetVMoveAxis(params string[] axesName);
    }
}
