/*
 * Reads a GameObject's guid, instance ID or name for blueprint nodes, giving "" or 0 when the
 * target is null; 0 is also the value GetGameObjectByInstanceID treats as no object.
 */
using UnityEngine;
using BluePrint;

namespace BluePrint
{
    class BPGetGameObjectInfo : IBluePrintCom
    {
        public string bpMngGuid { get; set; }

        /// <summary>
        /// 通过游戏物体得到其Guid
        /// </summary>
        [BluePrint("GetGameObjectGuid", "getgameobjectguid", CodeComments = "通过游戏物体得到其Guid")]
        public string GetGameObjectGuid(GameObject target)
        {
            if (target == null)
                return "";

            var guid = BPUtils.FindGuiByGo(target);
            // Both branches return what BPUtils.FindGuiByGo produced, so a guid that fails
            // IsValidGuid still reaches the caller.
            if (BPUtils.IsValidGuid(guid))
                return guid;
            return guid;
		}

		/// <summary>
		/// 通过游戏物体得到其InstanceID
		/// </summary>
		[BluePrint("GetGameObjectInstanceID", "getgameobjectinstanceid", CodeComments = "通过游戏物体得到其InstanceID")]
		public int GetGameObjectInstanceID(GameObject  target)
		{
			if (target == null)
				return 0;

			return target.GetInstanceID();
		}

		/// <summary>
		/// 通过游戏物体得到其名字
		/// </summary>
		[BluePrint("GetGameObjectName", "getgameobjectname", CodeComments = "通过游戏物体得到其名字")]
		public string GetGameObjectName(GameObject target)
		{
			if (target == null)
				return "";
			return target.name;
		}

	}
}
