/*
 * Binds Lua callbacks to key combinations. Both methods turn the values of a Lua table into a set
 * of VLKeyCode by parsing each value as an enum name. They then register or remove that set on the
 * manager obtained with GetInteractiveMgr(1001).
 */
namespace AgentSystemExtension
{
    using System;
    using AgentSystem;
    using ASEInteractive;
    using AgentAttributeInCSharp;
    using Autofac;
    using NLua;
    using SRInputInteractiveLib;
    using UnityEngine;
    using SRInputDeviceLib;
    using System.Collections.Generic;

    public class AgentComponent_InteractiveKeyClick : AgentComponent_InteractiveBase
    {
        //绑定组合键点击
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int BindKeysClick(LuaTable JointPositions, LuaFunction callback)
        {
            // A nil table returns 0, the same failure value as a bad key name.
            if (JointPositions == null)
            {
                Debug.Log("RecalculatePoint data error");
                return 0;
            }
            var arrayValue = JointPositions.Values;
            HashSet<VLKeyCode> table = new HashSet<VLKeyCode>();
            // Each value is read as a string: a non-string value becomes null, which Enum.Parse
            // rejects, and names must match in case. Because the keys go into a set, a key listed
            // twice counts once.
            foreach(var value in arrayValue)
            {
                VLKeyCode key;
                try
                {
                     key = (VLKeyCode)Enum.Parse(typeof(VLKeyCode),( value as string));
                }
                catch(Exception e)
                {
                    Debug.LogError("未找到匹配类型");
                    // Any bad value aborts the whole bind, so no key set is registered.
                    return 0;
                }
                table.Add(key);
            }
            var interactiveObj = GetInteractiveMgr(1001);
            interactiveObj.AddKeysClick(table, (type, time) =>
            {
                if (callback == null)
                    return;
                callback.Call(Owner.insTable, type, time);
            });
            // 1001 signals success and is the same id used to fetch the manager.
            return 1001;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void RemoveKeysClick(LuaTable JointPositions, LuaFunction callback)
        {
            if (JointPositions == null)
            {
                Debug.Log("RecalculatePoint data error");
                return ;
            }
            var arrayValue = JointPositions.Values;
            HashSet<VLKeyCode> table = new HashSet<VLKeyCode>();
            foreach (var value in arrayValue)
            {
                VLKeyCode key;
                try
                {
                    key = (VLKeyCode)Enum.Parse(typeof(VLKeyCode), (value as string));
                }
                catch (Exception e)
                {
                    Debug.LogError("未找到匹配类型");
                    // A bad name returns before anything is removed.
                    return ;
                }
                table.Add(key);
            }
            var interactiveObj = GetInteractiveMgr(1001);
            // Removal is keyed by the key set alone, so it must be rebuilt from the same key names
            // that were used when binding.
            interactiveObj.DelKeysClick(table);
        }
    }
}
