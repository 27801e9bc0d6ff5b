/*
 * Serializable action parameters with JSON helpers built on JsonUtility. interuptMode is shared by
 * every action's parameters and decides how Play handles a replay.
 */
using System;
using UnityEngine;

namespace AgentSystemAction
{
    [Serializable]
    public class ParamBase
    {
        public InteruptMode interuptMode;

        public virtual ParamBase DeepClone()
        {
            return FromJsonData(ToJsonData());
        }

        public virtual ParamBase FromJsonData(string objData)
        {
            if (String.IsNullOrEmpty(objData))
            {
                return null;
            }
            // Uses the runtime type, so DeepClone keeps subclass fields; null or empty JSON gives
            // null.
            return JsonUtility.FromJson(objData, GetType()) as ParamBase;
        }

        public virtual bool FromJsonDataOverwrite(string objData)
        {
            if (string.IsNullOrEmpty(objData))
            {
                return false;
            }
            JsonUtility.FromJsonOverwrite(objData, this);
            return true;
        }

        public virtual string ToJsonData()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
