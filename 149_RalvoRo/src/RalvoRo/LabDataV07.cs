using System;
using System.Collections.Generic;
using LitJson;

namespace RalvoRo
{
public class LabDataV07 : AbstractLabData
{
	public LabDataV07() : base("V07", string.Empty)
	{
	}

	public void Clear()
	{
	}

	/// <summary>
	/// Throws on null or empty input and rethrows any parse failure after logging it.
	/// </summary>
	public override void LoadDataFromString(string JsonData)
	{
		bool flag = string.IsNullOrEmpty(JsonData);
		if (flag)
		{
			throw new Exception("Fail to LoadDataFromString,JsonData is null or empty");
		}
		try
		{
			// Lists are appended to, not replaced; Clear does nothing, so loading twice into one
			// instance duplicates their entries.
			this.Clear();
			JsonData jsonData = JsonMapper.ToObject(JsonData);
			bool flag2 = jsonData == null;
			if (flag2)
			{
				throw new Exception("Fail to LoadDataFromString, Cant convert string to jsonData");
			}
			bool flag3 = jsonData.ContainsKey("LabTitle");
			if (flag3)
			{
				// The string casts throw if a key holds a non-string value, which ends the whole
				// load.
				this.LabTitle = (string)jsonData["LabTitle"];
			}
			bool flag4 = jsonData.ContainsKey("FileTimeStamp");
			if (flag4)
			{
				this.FileTimeStamp = (string)jsonData["FileTimeStamp"];
			}
			bool flag5 = jsonData.ContainsKey("examId");
			if (flag5)
			{
				this.examId = (string)jsonData["examId"];
				bool flag6 = string.IsNullOrEmpty(this.examId);
				if (flag6)
				{
					U3DUtil.LogAppError("LoadCircuitDatafromjson:lab.examId is null" + JsonData);
				}
			}
			bool flag7 = jsonData.ContainsKey("m_LabObject");
			if (flag7)
			{
				JsonData jsonData2 = jsonData["m_LabObject"];
				for (int i = 0; i < jsonData2.Count; i++)
				{
					this.m_LabObject.Add((string)jsonData2[i]);
				}
			}
			bool flag8 = jsonData.ContainsKey("m_LabStepObj");
			if (flag8)
			{
				JsonData jsonData3 = jsonData["m_LabStepObj"];
				for (int j = 0; j < jsonData3.Count; j++)
				{
					this.m_LabStepObj.Add((string)jsonData3[j]);
				}
			}
			bool flag9 = jsonData.ContainsKey("m_LabRecord");
			if (flag9)
			{
				JsonData jsonData4 = jsonData["m_LabRecord"];
				// An empty m_LabRecord object leaves the default LabRecord in place.
				bool flag10 = jsonData4.Count > 0;
				if (flag10)
				{
					this.m_LabRecord = JsonMapper.ToObject<LabRecord>(jsonData4.ToJson());
				}
			}
			bool flag11 = jsonData.ContainsKey("m_GlobalSetting");
			if (flag11)
			{
				this.m_GlobalSetting = (string)jsonData["m_GlobalSetting"];
			}
			bool flag12 = jsonData.ContainsKey("m_labScenes");
			if (flag12)
			{
				JsonData jsonData5 = jsonData["m_labScenes"];
				for (int k = 0; k < jsonData5.Count; k++)
				{
					this.m_labScenes.Add((string)jsonData5[k]);
				}
			}
		}
		catch (Exception ex)
		{
			U3DUtil.LogAppError("Fail to LoadDataFromString," + ex.ToString() + "," + ex.Message);
			throw ex;
		}
	}

	public override string BuildSaveString()
	{
		// Serializes all public fields through LitJson, including m_Scale, m_LabUIObject and
		// m_currentLabSceneID, which LoadDataFromString does not read back.
		return JsonMapper.ToJson(this);
	}

	public override void ConvertFromPreversion(ILabData preData)
	{
	}

	public float m_Scale;

	/// <summary>
	/// V07 has no predecessor, so CompatCalculator stops the chain here.
	/// </summary>
	public const string StrVersion = "V07";

	public string FileTimeStamp = "";

	public string examId = "";

	public string LabTitle = "";

	public List<string> m_LabObject = new List<string>();

	public List<string> m_LabStepObj = new List<string>();

	public List<string> m_LabUIObject = new List<string>();

	public List<string> m_labScenes = new List<string>();

	public LabRecord m_LabRecord = new LabRecord();

	public string m_GlobalSetting = "";

	public string m_currentLabSceneID = "";
}
}
