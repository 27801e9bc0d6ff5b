/*
 * Holds the V07 lab save. LoadDataFromString fills the public fields from a JSON object with
 * LitJson, and BuildSaveString serializes the whole object back. V07 names no previous version,
 * and converting into it changes nothing.
 */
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

	public override void LoadDataFromString(string JsonData)
	{
		// Null or empty input throws before any field is touched, and a missing key leaves that
		// field at its current value.
		if (string.IsNullOrEmpty(JsonData))
		{
			throw new Exception("Fail to LoadDataFromString,JsonData is null or empty");
		}
		try
		{
			this.Clear();
			JsonData jsonData = JsonMapper.ToObject(JsonData);
			if (jsonData == null)
			{
				throw new Exception("Fail to LoadDataFromString, Cant convert string to jsonData");
			}
			if (jsonData.ContainsKey("LabTitle"))
			{
				this.LabTitle = (string)jsonData["LabTitle"];
			}
			if (jsonData.ContainsKey("FileTimeStamp"))
			{
				this.FileTimeStamp = (string)jsonData["FileTimeStamp"];
			}
			if (jsonData.ContainsKey("examId"))
			{
				this.examId = (string)jsonData["examId"];
				if (string.IsNullOrEmpty(this.examId))
				{
					U3DUtil.LogAppError("LoadCircuitDatafromjson:lab.examId is null" + JsonData);
				}
			}
			// List entries are appended to what the lists already hold, so loading into a used
			// object adds to them.
			if (jsonData.ContainsKey("m_LabObject"))
			{
				JsonData labObjects = jsonData["m_LabObject"];
				for (int i = 0; i < labObjects.Count; i++)
				{
					this.m_LabObject.Add((string)labObjects[i]);
				}
			}
			if (jsonData.ContainsKey("m_LabStepObj"))
			{
				JsonData labStepObjs = jsonData["m_LabStepObj"];
				for (int j = 0; j < labStepObjs.Count; j++)
				{
					this.m_LabStepObj.Add((string)labStepObjs[j]);
				}
			}
			if (jsonData.ContainsKey("m_LabRecord"))
			{
				JsonData labRecord = jsonData["m_LabRecord"];
				// An empty record keeps the existing LabRecord; otherwise the node is written back
				// to JSON text and mapped into a new LabRecord.
				if (labRecord.Count > 0)
				{
					this.m_LabRecord = JsonMapper.ToObject<LabRecord>(labRecord.ToJson());
				}
			}
			if (jsonData.ContainsKey("m_GlobalSetting"))
			{
				this.m_GlobalSetting = (string)jsonData["m_GlobalSetting"];
			}
			if (jsonData.ContainsKey("m_labScenes"))
			{
				JsonData labScenes = jsonData["m_labScenes"];
				for (int k = 0; k < labScenes.Count; k++)
				{
					this.m_labScenes.Add((string)labScenes[k]);
				}
			}
		}
		catch (Exception ex)
		{
			// Any failure, such as a string cast of a non-string value, is logged and then thrown
			// again to the caller.
			U3DUtil.LogAppError("Fail to LoadDataFromString," + ex.ToString() + "," + ex.Message);
			throw ex;
		}
	}

	public override string BuildSaveString()
	{
		// This serializes the public fields, including m_Scale, m_LabUIObject and
		// m_currentLabSceneID, which the loader does not read back.
		return JsonMapper.ToJson(this);
	}

	public override void ConvertFromPreversion(ILabData preData)
	{
	}

	public float m_Scale;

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
