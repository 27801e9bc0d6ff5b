/*
 * Manager for axis components. It creates components by SRAxisComponentType, removes them singly
 * or all at once, loads a config by file name with a bool result, and answers the same five axis
 * queries the components expose, with the same responChainID default of -1.
 */
namespace SRInputEventSystemLib
{
    public interface ISRAxisManger
    {
        void Init();
        /// <summary>
        /// The caller picks T among the ISRAxisComponentBase interfaces, such as
        /// ISRAxisScrollComponent, alongside the matching SRAxisComponentType value.
        /// </summary>
        T CreateAxisCompoment<T>(SRAxisComponentType comType) where T: ISRAxisComponentBase;
        void RemoveAxisCom(ISRAxisComponentBase com);
        void ClearAxisComponent();
        float GetAxis(string axisName, int responChainID = -1);
        float GetAxisRaw(string axisName, int responChainID = -1);
        bool GetAxisDown(string axisName, int responChainID = -1);
        bool GetAxisPress(string axisName, int responChainID = -1);
        bool GetAxisUp(string axisName, int responChainID = -1);
        bool InitConfig(string fileName);
        void RemoveAxisComData(ISRAxisComponentBase com);

        T GetAxisCompoment<T>() where T: ISRAxisComponentBase;
    }
}
