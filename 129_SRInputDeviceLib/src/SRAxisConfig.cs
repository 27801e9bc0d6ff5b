/*
 * Loads axis definitions from a JSON config into a dictionary keyed by a running index, and groups
 * button-style VR axes by hand. Load opens the file through SRConfigLoader and walks the "Axis"
 * array. It fills an SRAxisInput from either the newer layout (with ParamData) or the older one
 * (with HandIndex), rejects entries without a name and stores the rest under consecutive keys.
 * Accepted axes of type 20 are also recorded as name-and-key pairs in one of four per-hand lists,
 * chosen by paramData. Callers can later look configs up by key or by hand, and add, delete or
 * clear entries at run time; those edits change only the dictionary, and the per-hand lists stay
 * as Load built them.
 */
using System;
using System.Collections.Generic;
using LitJson; // the JSON reader the part embedded as SRInputDeviceLib.Common; the company's LitJson build (stubs/LitJsonEx) here
using UnityEngine;

namespace SRInputDeviceLib
{
	public class SRAxisConfig
	{
		/// <summary>
		/// Pairs an axis name with its key in the axis dictionary, so an entry in a per-hand list
		/// can be mapped back to its SRAxisInput through GetAxesConfigs(int).
		/// </summary>
		public class CtrlInfo
		{
			public string Name;
			public int index;

            public CtrlInfo(string AxisName,int index)
			{
				Name = AxisName;
                this.index = index;

            }
		}
		private string m_confgiPath = string.Empty;
		private string m_strFileName = string.Empty;

		/// <summary>
		/// Keyed by the index assigned in Load, AddConfig or AddAxesConfig; once entries are
		/// deleted, the keys need not be contiguous.
		/// </summary>
		private Dictionary<int, SRAxisInput> m_dicAxis = new Dictionary<int, SRAxisInput>();

		/// <summary>
		/// Per-hand lists of type-20 axes, filled only by Load from paramData 0 to 3; the digit in
		/// each field name matches the hand value passed to GetAxesNameByHand.
		/// </summary>
		private List<CtrlInfo> m_Ctrl0AxitNames = new List<CtrlInfo>();
		private List<CtrlInfo> m_Ctrl1AxitNames = new List<CtrlInfo>();
		private List<CtrlInfo> m_Ctrl2AxitNames = new List<CtrlInfo>();
		private List<CtrlInfo> m_Ctrl3AxitNames = new List<CtrlInfo>();

		public int Count
		{
			get
			{
				return m_dicAxis.Count;
			}
		}

		public SRAxisConfig(string strFileName)
		{
			m_strFileName = strFileName;
		}

		/// <summary>
		/// Nothing happens when the file can't be opened. An exception while parsing is logged and
		/// ends the load early, so entries parsed before the failure stay in the dictionary; the
		/// finally block closes the file in both cases.
		/// </summary>
		public void Load()
		{
			SRConfigLoader loader = new SRConfigLoader(m_strFileName);
			if (loader.OpenConfigFile())
			{
				try
				{
					Load(loader.GetContext());
				}
				catch (Exception)
				{
					Debug.Log("Load Config Error. Config Name :" + m_strFileName);
				}
				finally
				{
					loader.CloseFile();
				}
			}
		}

		private void Load(JsonData json)
		{
			// A null json returns without change, and an Axis value that isn't an array loads
			// nothing.
			if (json == null)
				return;
			if (!json["Axis"].IsArray)
				return;

			// nIndex advances only for accepted entries, so the stored keys run 0, 1, 2… with no
			// gaps even when some entries are skipped.
			int nIndex = 0;
			string strCheckMesg = "";
			foreach (JsonData item in json["Axis"])
			{
                SRAxisInput Config = new SRAxisInput();
                // If an entry has both ParamData and HandIndex, the older-format reader runs
                // second and overwrites the fields both readers set. An entry with neither key
                // keeps the constructor defaults, whose empty name fails the check below.
                if (item.ContainsKey("ParamData"))
                {
                    LoadLaterJson(Config, item);
                }

                if (item.ContainsKey("HandIndex"))
                {
                    LoadFormerJson(Config, item);
                }
					
				//检测配置正确性
				if (!ChekdAxisConfig(Config, out strCheckMesg))
				{
					Debug.Log("Check Axis Config : " + Config.AxesName +" Error :"+strCheckMesg);
					continue;
				}

				AddConfig(nIndex, Config);
                // Only type-20 axes go into per-hand lists, and a paramData outside 0..3 puts the
                // axis in the dictionary but in no list. Legacy VR button entries reach type 20
                // through the conversion in LoadFormerJson.
                if (Config.type == 20)
                {
                    CtrlInfo info = new CtrlInfo(Config.AxesName, nIndex);
                    if (Config.paramData == 0)
                    {
                        m_Ctrl0AxitNames.Add(info);
                    }
                    else if (Config.paramData == 1)
                    {
                        m_Ctrl1AxitNames.Add(info);
                    }
                    else if (Config.paramData == 2)
                    {
                        m_Ctrl2AxitNames.Add(info);
                    }
                    else if (Config.paramData == 3)
                    {
                        m_Ctrl3AxitNames.Add(info);
                    }

                }

                nIndex++;
			}
		}

        /// <summary>
        /// Reads the newer layout, where Type and ParamData are used as written; key spellings such
        /// as PostiveBtn and NagativeBtn must match the file exactly.
        /// </summary>
        private void LoadLaterJson(SRAxisInput config, JsonData axisJson)
        {
            config.AxesName = axisJson["Name"].AsString;
            config.strPositiveButton = axisJson["PostiveBtn"].AsString;
            config.strNegativeButton = axisJson["NagativeBtn"].AsString;
            config.strAltPositiveButton = axisJson["AltPostiveBtn"].AsString;
            config.strAltNegativeButton = axisJson["AltNagativeBtn"].AsString;
            config.gravity = axisJson["Gravity"].AsFloat;
            config.dead = axisJson["Dead"].AsFloat;
            config.sensitivity = axisJson["Sensitivity"].AsFloat;
            config.snap = axisJson["Snap"].AsBool;
            config.invert = axisJson["Invert"].AsBool;
            config.type = axisJson["Type"].AsUint;
            config.axis = axisJson["Axis"].AsUint;
            config.paramData = axisJson["ParamData"].AsUint;
        }

        //兼容老VR
        private void LoadFormerJson(SRAxisInput config, JsonData axisJson)
        {
            // After copying the shared fields, this reader rewrites type and paramData into the
            // scheme used by the newer layout.
            config.AxesName = axisJson["Name"].AsString;
            config.strPositiveButton = axisJson["PostiveBtn"].AsString;
            config.strNegativeButton = axisJson["NagativeBtn"].AsString;
            config.strAltPositiveButton = axisJson["AltPostiveBtn"].AsString;
            config.strAltNegativeButton = axisJson["AltNagativeBtn"].AsString;
            config.gravity = axisJson["Gravity"].AsFloat;
            config.dead = axisJson["Dead"].AsFloat;
            config.sensitivity = axisJson["Sensitivity"].AsFloat;
            config.snap = axisJson["Snap"].AsBool;
            config.invert = axisJson["Invert"].AsBool;
            config.type = axisJson["Type"].AsUint;
            config.axis = axisJson["Axis"].AsUint;
            //新加的字段
            config.touchCount = axisJson["TouchCount"].AsUint;
            config.touchCtrlType = axisJson["TouchCtrlType"].AsUint;
            config.bisVR = axisJson["isCustomEventSystem"].AsBool;
            config.nHandIndex = axisJson["HandIndex"].AsUint;

            //针对新加字段的orConfig修改   
            if (config.bisVR)
            {
                // For VR entries, type 0 becomes the hand button type 20 and type 1 becomes the
                // device-angle type 21, both with paramData set to HandIndex. Because type 1 is
                // rewritten here, the touch conversion below applies only to non-VR entries.
                if (config.type == 0)
                {
                    config.type = 20;
                    config.paramData = config.nHandIndex;
                }
                if (config.type == 1)
                {
                    config.type = 21;
                    config.paramData = config.nHandIndex;
                }
            }

            // A non-VR movement axis with a nonzero TouchCount becomes a touch gesture:
            // TouchCtrlType 0, 1 and 2 map to types 11, 12 and 13, and paramData holds the finger
            // count. Example: Type 1, TouchCount 2, TouchCtrlType 1 gives type 12 with paramData
            // 2, handled by FingersRelativeMove. Any other TouchCtrlType leaves type 1 but still
            // sets paramData.
            if (config.type == 1 && config.touchCount != 0)
            {

                if (config.touchCtrlType == 0)
                {
                    config.type = 11;
                }

                if (config.touchCtrlType == 1)
                {
                    config.type = 12;
                }
                if (config.touchCtrlType == 2)
                {
                    config.type = 13;
                }
                config.paramData = config.touchCount;
            }
        }

		/// <summary>
		/// The only check is for a non-empty name; type, axis and the other values are not
		/// range-checked here.
		/// </summary>
		private bool ChekdAxisConfig(SRAxisInput config, out string errInfo)
		{
			errInfo = "";
			if (string.IsNullOrEmpty(config.AxesName))
			{
				errInfo = "Name is Empty! ";
				return false;
			}
			
			return true;
		}

        /// <summary>
        /// If the key already exists, the stored config is kept and the new one is dropped without
        /// notice.
        /// </summary>
        public void AddConfig(int AxesIndex, SRAxisInput config)
        {
            if (!m_dicAxis.ContainsKey(AxesIndex))
                m_dicAxis.Add(AxesIndex, config);
        }

        /// <summary>
        /// Returns the dictionary keys (the axis indices), not name strings.
        /// </summary>
        public int[] GetAxesName()
        {
            List<int> tempAxesName = new List<int>();

            foreach (int key in m_dicAxis.Keys)
            {
                tempAxesName.Add(key);
            }

            return tempAxesName.ToArray();
        }

        /// <summary>
        /// Returns the internal list itself, so a caller's changes alter this config; any hand
        /// outside 0..3 yields null.
        /// </summary>
        public List<CtrlInfo> GetAxesNameByHand(int hand)
        {
            switch (hand)
            {
                case 0:
                    return m_Ctrl0AxitNames;
                case 1:
                    return m_Ctrl1AxitNames;
                case 2:
                    return m_Ctrl2AxitNames;
                case 3:
                    return m_Ctrl3AxitNames;
                default:
                    return null;
            }
        }

		/// <summary>
		/// Returns null for an unknown key instead of throwing.
		/// </summary>
		public SRAxisInput GetAxesConfigs(int AxesIndex)
		{
			if (!m_dicAxis.ContainsKey(AxesIndex))
				return null;

			return m_dicAxis[AxesIndex];
		}
	
		/// <summary>
		/// 获取所有配置
		/// </summary>
		/// <returns></returns>
		public List<SRAxisInput> GetAxesConfigs()
		{
			List<SRAxisInput> listConfig = new List<SRAxisInput>();

			foreach (KeyValuePair<int, SRAxisInput> keyValue in m_dicAxis)
            {
				listConfig.Add(keyValue.Value);
            }

			return listConfig;
		}

		/// <summary>
		/// Probes upward from Count to the first free key. Example: keys {0, 1, 3} give Count 3,
		/// which is taken, so the new key is 4; a gap below Count, as in {0, 2}, is not reused.
		/// </summary>
		public int AddAxesConfig(SRAxisInput config)
		{
			int nIndex = m_dicAxis.Count;
			while (m_dicAxis.ContainsKey(nIndex))
            {
				nIndex++;
            }

			m_dicAxis.Add(nIndex, config);

			return nIndex;
		}

		public void DeleteAxesConfig(int AxesIndex)
		{
			if (m_dicAxis.ContainsKey(AxesIndex))
				m_dicAxis.Remove(AxesIndex);
		}

        /// <summary>
        /// Removes every axis with this name. The keys are gathered first because removing from a
        /// Dictionary while enumerating it throws.
        /// </summary>
        public void DeleteAxesConfig(string AxesName)
        {
            if (m_dicAxis != null && m_dicAxis.Count > 0)
            {
                List<int> deleteKeys = new List<int>();
                foreach (KeyValuePair<int, SRAxisInput> keyValue in m_dicAxis)
                {
                    if (keyValue.Value.AxesName == AxesName)
                        deleteKeys.Add(keyValue.Key);
                }

                foreach (int key in deleteKeys)
                {
                    if (m_dicAxis.ContainsKey(key))
                        m_dicAxis.Remove(key);
                }
            }
        }

		public void ClearAxisConfig()
		{
			m_dicAxis.Clear();
		}
	}
}
