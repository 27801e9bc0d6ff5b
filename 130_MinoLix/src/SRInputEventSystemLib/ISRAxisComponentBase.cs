/*
 * Base contract shared by every axis component. It offers value, raw value and down, press and up
 * queries by axis name, each taking a responChainID that defaults to -1. It also loads from
 * LitJson data and inherits OnUpdate from ISREventUpdateHandler.
 */
namespace SRInputEventSystemLib
{
    using LitJson;

    public interface ISRAxisComponentBase : ISREventUpdateHandler
    {
        float GetAxis(string axisName, int responChainID = -1);
        float GetAxisRaw(string axisName, int responChainID = -1);
        bool GetAxisDown(string axisName, int responChainID = -1);
        bool GetAxisPress(string axisName, int responChainID = -1);
        bool GetAxisUp(string axisName, int responChainID = -1);
        bool UnSerialization(JsonData jdata);
    }
}
