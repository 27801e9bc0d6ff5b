/*
 * Reads named axes and buttons from a list of SRAxisInput entries copied from one static
 * SRAxisConfig that every instance shares. InitFromConfig sets the loader path, loads the shared
 * config and builds this instance's list once. Update then advances or resets each entry, and the
 * query methods scan the list by name, optionally filtered by gamepad and gated by the active
 * response chain id. The add, delete and clear methods change the shared config and then rebuild
 * only this instance's list, so other instances keep their old lists until they rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using SRInputDeviceLib;
namespace SRInputDeviceLib
{

    public class SRControllerAxis : ISRControllerAxis
    {

        /// <summary>
        /// Set once InitFromConfig has run, so later calls to it do nothing.
        /// </summary>
        private bool m_bInit;
        private bool m_bUseLocalize;
        /// <summary>
        /// True while LoadConfig rebuilds the list, and Update skips polling during that time.
        /// </summary>
        private bool m_bLoading;
        /// <summary>
        /// This instance's entries, rebuilt from the config by LoadConfig; several entries may
        /// share one name.
        /// </summary>
        private List<SRAxisInput> axisInputs;
        /// <summary>
        /// Static, so every instance shares one config, created from "axisinfo.json" by the first
        /// instance.
        /// </summary>
        private static SRAxisConfig config;

        /// <summary>
        /// Queries given any other chain id than this one return 0 or false.
        /// </summary>
        private int m_responChainID = 0;

        public int GetActiveResponID()
        {
            return m_responChainID;
        }
        public void SetActiveResponID(int id)
        {
            m_responChainID = id;
        }
        public SRControllerAxis()
        {
            m_bInit         = false;
            m_bUseLocalize  = true;
            m_bLoading      = false;
            axisInputs      = new List<SRAxisInput>();
            // Only the first instance constructed creates the config, so later instances reuse it
            // and its file name is fixed here.
            if (config == null)
            {
                config = new SRAxisConfig("axisinfo.json");
            }
        }
        public void InitFromConfig(string strConfigPath)
        {
            if (!m_bInit)
            {
                // Only the empty string triggers the default folder under
                // SRVLInputManager.ResdicPath.
                if (strConfigPath == "")
                {
                    strConfigPath = SRVLInputManager.ResdicPath + "/SRInputDeviceLib/Config/Input/";
                }

                // Assigned before the shared config is loaded and the list is built.
                SRConfigLoader.ConfigPath = strConfigPath;

                //使用本地版本initconfig
                if (m_bUseLocalize && !m_bInit)
                {
                    config.Load();
                }

                LoadConfig();
                m_bInit = true;
            }
           
        }
        /// <summary>
        /// Clears the list and adds one entry for each key from GetAxesName, so afterwards the list
        /// mirrors the config.
        /// </summary>
        private void LoadConfig()
        {
            m_bLoading = true;
            axisInputs.Clear();
            int[] keys = config.GetAxesName();
            foreach (var item in keys)
            {
                SRAxisInput temp = config.GetAxesConfigs(item);
                axisInputs.Add(temp);
            }

            m_bLoading = false;
        }
        /// <summary>
        /// A chain id of -1 skips the chain check; any other id returns 0 unless it equals
        /// m_responChainID.
        /// </summary>
        public float GetAxis(string name,int responChainID = -1)
        {
            float fResult = 0;

            // The Unity input manager is used only when the list is empty; with a non-empty list,
            // a name that has no entry gives 0.
            if (axisInputs.Count == 0)
            {
                fResult = UnityEngine.Input.GetAxis(name);
            }
            foreach (var axis in axisInputs)
            {
               
                if (axis.AxesName == name)
                {
                    // Keeps the value of largest magnitude with its sign, so entries reading -0.8
                    // and 0.5 give -0.8; on a tie the earlier entry wins.
                    if (System.Math.Abs(axis.GetValue()) > System.Math.Abs(fResult))
                    {
                        fResult = axis.GetValue();
                    }
            
                }
              
            }
            if (responChainID == -1)
            {
                return fResult;
            }
            else
            {
                if (responChainID != m_responChainID)
                {
                    return 0;
                }
                else
                {
                    return fResult;
                }
            }
           
        }

        /// <summary>
        /// Same selection as GetAxis, but over raw values and Unity's GetAxisRaw.
        /// </summary>
        public float GetAxisRaw(string name, int responChainID = -1)
        {
            float fResult = 0;

            if (axisInputs.Count == 0)
            {
                fResult = UnityEngine.Input.GetAxisRaw(name);
            }
            foreach (var axis in axisInputs)
            {

                if (axis.AxesName == name)
                {
                    if (System.Math.Abs(axis.GetValueRaw()) > System.Math.Abs(fResult))
                    {
                        fResult = axis.GetValueRaw();
                    }

                }
            }
            if (responChainID == -1)
            {
                return fResult;
            }
            else
            {
                if (responChainID != m_responChainID)
                {
                    return 0;
                }
                else
                {
                    return fResult;
                }
            }
           
        }

        /// <summary>
        /// With an empty list this returns false, since buttons have no Unity fallback.
        /// </summary>
        public bool GetButton(string name, int gamePadIndex = -1, int responChainID = -1)
        {
            bool isOn = false;
            foreach (var axis in axisInputs)
            {
                
                if(gamePadIndex == -1)
                {
                    if (axis.AxesName == name)
                    {
                        isOn = axis.GetButton();   
                    }
                }
                else
                {
                    // paramData is cast to uint and compared as a number, so a negative
                    // gamePadIndex other than -1 matches nothing.
                    if (axis.AxesName == name && gamePadIndex == (uint)axis.paramData)
                    {
                        isOn = axis.GetButton();
                    }
                }
              
                // Stopping at the first pressed entry keeps a later matching entry that is
                // released from overwriting isOn with false.
                if(isOn)
                {
                    break;
                }
            }
            if (responChainID == -1)
            {
                return isOn;
            }
            else if (responChainID != m_responChainID)
            {
                return false;
            }
            else
            {
                return isOn;
            }
           
        }

        /// <summary>
        /// Same matching and gating as GetButton, but for a press that begins this frame.
        /// </summary>
        public bool GetButtonDown(string name, int gamePadIndex = -1, int responChainID = -1)
        {
            bool isOn = false;
            foreach (var axis in axisInputs)
            {
                if(gamePadIndex == -1)
                {
                    if (axis.AxesName == name)
                    {

                        isOn = axis.GetButtonDown();

                    }
                }
                else
                {
                    if(axis.AxesName == name && gamePadIndex == (uint)axis.paramData)
                    {
                        isOn = axis.GetButtonDown();
                    }
                }
               
                if (isOn)
                {
                    break;
                }
            }
            if (responChainID == -1)
            {
                return isOn;
            }
            else if (responChainID != m_responChainID)
            {
                return false;
            }
            else
            {
                return isOn;
            }
        }

        /// <summary>
        /// Same matching and gating as GetButton, but for a release this frame.
        /// </summary>
        public bool GetButtonUp(string name, int gamePadIndex = -1, int responChainID = -1)
        {
            bool isOn = false;
            foreach (var axis in axisInputs)
            {
                if (gamePadIndex == -1)
                {
                    if (axis.AxesName == name)
                    {
                        isOn = axis.GetButtonUp();
                    }
                }
                else
                {
                    if (axis.AxesName == name  && gamePadIndex == (uint)axis.paramData)
                    {
                        isOn = axis.GetButtonUp();
                    }
                }
                if (isOn)
                {
                    break;
                }
            }
            if (responChainID == -1)
            {
                return isOn;
            }
            else 
            if(responChainID != m_responChainID)
            {
                return false;
            }
            else
            {
                return isOn;
            }
        }
        /// <summary>
        /// While the application has no focus, each entry is reset instead of updated, so inputs
        /// held at that moment do not carry over.
        /// </summary>
        public void Update()
        {
            if(m_bLoading)
            {
                return;
            }
            foreach (var axis in axisInputs)
            {
                if (Application.isFocused)
                {
                    axis.AxisUpdate();
                }
                else
                {
                    axis.ResetAxis();
                }
            }
        }

        /// <summary>
        /// Returns the shared static config; edits made through it reach this list only after a
        /// method here calls LoadConfig.
        /// </summary>
        public SRAxisConfig GetAxisConfig()
        {
            return config;
        }
        
        public  List<SRAxisInput> GetAllAxesConfigs()
        {
            return config.GetAxesConfigs();
        }
        /// <summary>
        /// Passes back the config's return value unchanged, after rebuilding this instance's list.
        /// </summary>
        public  int AddAxesConfig(SRAxisInput AxesConfig)
        {
            int res = config.AddAxesConfig(AxesConfig);
            LoadConfig();
            return res;
        }

        /// <summary>
        /// Rebuilds the list once per item, because each item goes through the single-entry
        /// overload.
        /// </summary>
        public  void AddAxesConfig(List<SRAxisInput> listAxesConfig)
        {
            foreach (var item in listAxesConfig)
            {
                AddAxesConfig(item);
            }
        }
        /// <summary>
        /// Removes by index from the shared config, then rebuilds this instance's list.
        /// </summary>
        public  void DeleteAxesConfig(int AxesIndex)
        {
            config.DeleteAxesConfig(AxesIndex);
            LoadConfig();
        }
        /// <summary>
        /// Removes by name from the shared config, then rebuilds this instance's list.
        /// </summary>
        public  void DeleteAxesConfig(string AxesName)
        {
            config.DeleteAxesConfig(AxesName);
            LoadConfig();
        }
        /// <summary>
        /// Afterwards the list is empty, so GetAxis and GetAxisRaw fall back to Unity input and the
        /// button queries return false.
        /// </summary>
        public  void ClearAxisConfig()
        {
            config.ClearAxisConfig();
            LoadConfig();
        }
    }
}
