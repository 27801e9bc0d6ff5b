/*
 * Facade singleton over two objects resolved from the Autofac container. Queries about stage
 * elements, lines and parameters go to VLabObjectData, and actions such as setting parameters,
 * breaking links, highlighting and resetting the camera go to VLabUIAction. Most methods pass
 * their arguments straight through; GetParams parses, SetParam(string[]) converts, and the Need
 * methods combine lookups.
 */
using Autofac;
namespace RalvoRo.VLabDataManager
{
	public class ParaDataManager : MonoSingleton<ParaDataManager>
	{
		/// <summary>
		/// Resolved during field initialization, so DependencyInjection.Container must hold these
		/// registrations before the singleton is created.
		/// </summary>
		VLabObjectData vLabObjectData = DependencyInjection.Container.Resolve<VLabObjectData>();
		VLabUIAction vLabUIAction = DependencyInjection.Container.Resolve<VLabUIAction>();

		/// <summary>
		/// Returns null when no parameter JSON exists for id; when parsing fails the error is
		/// logged and the partly filled object is still returned, not null.
		/// </summary>
		public LabObjectParameter GetParams(string id)
		{
			var paramsJson = vLabObjectData.GetParams(id);
			if (paramsJson != null)
			{
				LabObjectParameter data = new LabObjectParameter();
				try
				{
					data.SetJsonData(paramsJson);
				}
				catch (System.Exception ex)
				{
					U3DUtil.LogAppError($"ParaDataManager GetParams exception: {ex.Message}");
				}
				return data;
			}
			return null;
		}

		public void SetParam(LitJson.JsonData data)
		{
			vLabUIAction.SetParam(data);
		}

		public void SetParam(string[] strs)
		{
			// The array becomes a JSON array node through ToJsonByClass; for example {"a","b"}
			// gives ["a","b"].
			vLabUIAction.SetParam(JsonDataConveter.ToJsonByClass(strs));
		}

		public void FixElement(string id)
		{
			vLabUIAction.FixElement(id);
		}



		public LitJson.JsonData GetAllStageElementsData()
		{
			return vLabObjectData.GetElementDatas();
		}


		public LineNodeData[] GetLineLeaps(string id)
		{
			return vLabObjectData.GetLeaps(id);
		}


		public void BreakLineLinks(string id)
		{
			vLabUIAction.BreakLineLink( id);
		}


		public void BreakLineNodeLink(string id, string nodeId)
		{
			vLabUIAction.BreakLineNodeLink( id, nodeId);
		}


		public void HighlightLine(string id, bool isHighlight)
		{
			vLabUIAction.HighlightLine(id, isHighlight);
		}

		public string[] GetLinkLines(string id)
		{
			return vLabObjectData.GetLinkLines(id);
		}


		public void BreakLeapLinkLine(string leapId, string lineId)
		{
			vLabUIAction.BreakLeapLinkLine(leapId, lineId);
		}


		public void ResetCameraView()
		{
			vLabUIAction.ResetCameraView();
		}


		public void LabObjPosUpdated(string entityId, float[] pos)
		{
			vLabUIAction.LabObjPosUpdated( entityId,  pos);
		}


		public void OnClickUI()
		{
			vLabUIAction.OnClickUI();
		}

		public void ShowOrHideLabObjects(bool isShow, string[] entityIds)
		{
			vLabUIAction.ShowOrHideLabObjects(isShow,entityIds);
		}


		public bool NeedCustomItem(string id)
		{
			// Null and "" both count as no custom content.
			return !string.IsNullOrEmpty(vLabObjectData.GetElementCustomContent(id));
		}


		public bool ShowCustomItem(string id)
		{
			return vLabObjectData.IsElementShowCustomItem(id);
		}

		public bool NeedReadingItem(string id)
		{
			// True if either a reading or a serial number is present, so an element with only a
			// serial number still needs the reading item.
			return !string.IsNullOrEmpty(vLabObjectData.GetElementReading(id)) || !string.IsNullOrEmpty(vLabObjectData.GetElementSerialNum(id));
		}


		public bool ShowReadingItem(string id)
		{
			return vLabObjectData.IsElementShowReadingItem(id);
		}


		public bool GetElementState(string id)
		{
			return vLabObjectData.GetElementState(id);
		}



		public string GetElementSerialNum(string id)
		{
			return vLabObjectData.GetElementSerialNum(id);
		}

		public string GetElementReading(string id)
		{
			return vLabObjectData.GetElementReading(id);
		}

		public string GetElementCustomContent(string id)
		{
			return vLabObjectData.GetElementCustomContent(id);
		}

		public string GetElementBrokenReason(string objId)
		{
			return vLabObjectData.GetBrokenReason(objId);
		}

		public bool GetElementIsLock(string id)
		{
			return vLabObjectData.GetElementIsLock(id);
		}
	}
}
