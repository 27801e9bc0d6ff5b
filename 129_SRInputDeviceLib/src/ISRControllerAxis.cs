using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Named axes and buttons read from the axis config (axisinfo.json): values and button states by axis name,
    /// updated once a frame, with an owner (response-chain) id that hides them from other owners.
    /// </summary>
    public interface ISRControllerAxis
    {
        int GetActiveResponID();
        void SetActiveResponID(int id);
        void InitFromConfig(string strConfigPath);
        float GetAxis(string name, int responChainID = -1);
        float GetAxisRaw(string name, int responChainID = -1);
        bool GetButton(string name, int gamePadIndex = -1, int responChainID = -1);
        bool GetButtonDown(string name, int gamePadIndex = -1, int responChainID = -1);
        bool GetButtonUp(string name, int gamePadIndex = -1, int responChainID = -1);
        void Update();
        SRAxisConfig GetAxisConfig();
        List<SRAxisInput> GetAllAxesConfigs();
        int AddAxesConfig(SRAxisInput AxesConfig);
        void AddAxesConfig(List<SRAxisInput> listAxesConfig);
        void DeleteAxesConfig(int AxesIndex);
        void DeleteAxesConfig(string AxesName);
        void ClearAxisConfig();
    }

    /// <summary>A button axis's state in the current frame: pressed this frame, held, released this frame, or none.</summary>
    public enum AxisState
    {
        NONE,
        Down,
        PRESS,
        UP
    }
}
