/*
 * Finds GameObjects for blueprint nodes by guid, by name or by instance ID, with the guid lookup
 * handed to BPUtils.FindGoByGuid. An empty guid, an empty name or ID 0 is logged and answered with
 * null or an empty list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BluePrint;
using System;

namespace BluePrint
{
	class BPGetGameObject : IBluePrintCom
	{
		public string bpMngGuid { get; set; }

		/// <summary>
		/// 通过guid得到游戏物体
		/// </summary>
		[BluePrint("GetGameObjectByGuid", "getgameobjectbyguid", CodeComments = "通过guid得到游戏物体")]
		public GameObject GetGameObjectByGuid(string guid)
		{
			GameObject returnValue = null;
			if (string.IsNullOrEmpty(guid))
			{
				Debug.Log("[GetGameObjectByGuid] guid is null");
				return returnValue;
			}
			returnValue = BPUtils.FindGoByGuid(guid);
			return returnValue;
		}

		/// <summary>
		/// 通过名字得到游戏物体数组
		/// </summary>
		[BluePrint("GetGameObjectByName", "getgameobjectbyname", CodeComments = "通过名字得到游戏物体数组")]
		public ArrayList GetGameObjectByName(string name)
		{
			List<GameObject> matchGameObjectList = new List<GameObject>();
			if (string.IsNullOrEmpty(name))
			{
				Debug.Log("[GetGameObjectByName] name is null");
				return new ArrayList();
			}
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets such as
            // prefabs, not just active scene objects; names must match exactly, case included, and
            // every match is kept.
            UnityEngine.Object[] AllGameObject = Resources.FindObjectsOfTypeAll(typeof(GameObject));
            foreach (var obj in AllGameObject)
            {
                if (!obj.name.Equals(name))
                    continue;
                matchGameObjectList.Add(obj as GameObject);
            }

            ArrayList returnList = new ArrayList();
            returnList.AddRange(matchGameObjectList);
            return returnList;
			
		}

		/// <summary>
		/// 通过InstanceID得到游戏物体
		/// </summary>
		[BluePrint("GetGameObjectByInstanceID", "getgameobjectbyinstanceid", CodeComments = "通过InstanceID得到游戏物体")]
		public GameObject GetGameObjectByInstanceID(int id = 0)
		{
			GameObject go = null;
			if (id == 0)
			{
				Debug.Log("[GetGameObjectByInstanceID] id is 0");
				return go;
			}
			// FindObjectsOfType returns only active objects, so an inactive object with this ID
			// yields null; the loop keeps the last match it sees.
			GameObject[] gos = GameObject.FindObjectsOfType<GameObject>();
			for (int i = 0; i < gos.Length; i++)
			{
				if (!gos[i].GetInstanceID().Equals(id))
					continue;
				go = gos[i];
			}
			return go;
		}
	}
}
