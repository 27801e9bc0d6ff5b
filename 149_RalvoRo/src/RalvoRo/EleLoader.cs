/*
 * Loads a lab object's prefab and instantiates it under a parent, either from an asset bundle or
 * from Resources. On the bundle path it first registers the object's agent config and Lua files
 * with the agent system, once per resource name, tracked in a static set.
 */
using System.Collections.Generic;
using System.IO;
using AgentSystem;
using RalvoRo.LabFramework;
using UnityEngine;

namespace RalvoRo
{
	public static class EleLoader
	{
		private static HashSet<string> eleAgentSet = new HashSet<string>();

		public static GameObject LoadPrefab(LabObjUnit unit, Transform parent, bool isUseAB = false)
		{
			GameObject go = null;

			if (isUseAB)
			{
				string path = LabConstants.GetLabObjABPath(unit.ResourceName);
				AddElementAgent(unit.ResourceName);
				go = GalvoRix.LoadPrefabInBundle(path, unit.ResourceName);
			}
			else
			{
				go = GalvoRix.LoadPrefabInRes(string.Format("{0}{1}/{2}", ResoucesPathConfig.ElementRes_Path, unit.Classificate, unit.ResourceName));
			}

			if (go == null)
			{
				return null;
			}

			return GalvoRix.Instantiate(go, parent);
		}

		public static void AddElementAgent(string eleName)
		{
			if (eleAgentSet.Contains(eleName))
			{
				return;
			}

			string agentPath = string.Format("{0}/{1}{2}/",
				ConstantData.LabObjDownLoadPath,
				eleName,
				LabConstants.PublishStandalone);

			string[] compConfigFiles = Directory.GetFiles(agentPath, "AgentClassConfig.xml", SearchOption.AllDirectories);

			if (compConfigFiles != null)
			{
				AgentSystem.AgentSystem.singleton.CompConfigPaths.AddRange(compConfigFiles);
			}

			string[] agentClassFiles = Directory.GetFiles(agentPath, "*.lua", SearchOption.AllDirectories);

			if (agentClassFiles != null)
			{
				AgentSystem.AgentSystem.AddAddtiveAgentClass(new List<string>(agentClassFiles), true);
			}

			// Marked only after both registrations succeed, so a throw from Directory.GetFiles,
			// such as for a missing folder, leaves the name to be retried on the next call.
			eleAgentSet.Add(eleName);
		}
	}
}
