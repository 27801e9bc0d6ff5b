/*
 * Polls keyboard input each update and dispatches it to delegates that Lua registers. OnUpdate
 * runs four passes in fixed order: WASD movement, which sums the held keys into dir and raises
 * cb_delGetDir; then key down/up delegates, looked up per VLKeyCode through SRVLInputManager; then
 * the axis and button passes. Binding methods parse a name and append the delegate to a list
 * created on first use in the matching dictionary, and the static helpers remove matches by name.
 * Axis bindings live in a static dictionary shared by every instance, unlike the per-instance key
 * and button tables.
 */
using System.Collections.Generic;
using UnityEngine;
using AgentAttributeInCSharp;
using AgentSystem;
using SRInputDeviceLib;
using NLua;

namespace AgentSystemExtension
{
    /// <summary>
    /// 输入管理模块
    /// </summary>
    class AgentComponent_Input : AgentComponentBase
    {
        //Keycode->Delegate
        Dictionary<VLKeyCode, List<InputKeyDelegate>> keyDownDelegateDict = new Dictionary<VLKeyCode, List<InputKeyDelegate>>();
        Dictionary<VLKeyCode, List<InputKeyDelegate>> keyUpDelegateDict = new Dictionary<VLKeyCode, List<InputKeyDelegate>>();


        /// <summary>
        /// Lua button bindings keyed by button name, one list per name; duplicates are kept.
        /// </summary>
        Dictionary<string, List<LuaFunction>> buttonDownDelegateDict = new Dictionary<string, List<LuaFunction>>();
        Dictionary<string, List<LuaFunction>> buttonUpDelegateDict = new Dictionary<string, List<LuaFunction>>();
        Dictionary<string, List<LuaFunction>> buttonHoldDelegateDict = new Dictionary<string, List<LuaFunction>>();

        /// <summary>
        /// Static, so axis bindings made through any instance land in the same table.
        /// </summary>
        static Dictionary<string, List<InputAxisDelegate>> axesDict = new Dictionary<string, List<InputAxisDelegate>>();
        public delegate void InputAxisDelegate(string name, float value);
        public delegate void InputKeyDelegate(VLKeyCode key);
        /// <summary>
        /// Movement callback signature: receives the owner's Lua table and the summed direction.
        /// </summary>
        public delegate void delGetDir(LuaTable tb, Vector2 dir);

        public delGetDir cb_delGetDir;

        /// <summary>
        /// Recomputed every update; each component ends up as -1, 0 or 1.
        /// </summary>
        public Vector2 dir = new Vector2(0, 0);

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public override void OnUpdate(double DeltaTime)
        {
            // HookKeyInput runs first, so dir holds this frame's value before the key delegates
            // fire.
            HookKeyInput();
            ActionInput();
            AxisInput();
            ButtonInput();
        }
        /// <summary>
        /// Reads Unity's Input.GetKey directly rather than going through SRVLInputManager.
        /// </summary>
        public void HookKeyInput()
        {
            //计算方向，四方向叠加，4个方向不做其他配置 

            dir.x = 0;
            dir.y = 0;
            // Opposite keys cancel, so W with S gives y = 0. Diagonals are not normalized: W with
            // D gives (1, 1), with a length of about 1.41.
            if (Input.GetKey(KeyCode.W))
            {
                dir.y += 1;
            }
            if (Input.GetKey(KeyCode.S))
            {
                dir.y -= 1;
            }
            if (Input.GetKey(KeyCode.A))
            {
                dir.x -= 1;
            }
            if (Input.GetKey(KeyCode.D))
            {
                dir.x += 1;
            }
            // No callback fires when no direction key is held or opposites cancel out, so handlers
            // never receive a zero vector.
            if (dir != Vector2.zero)
            {
                cb_delGetDir?.Invoke(Owner.insTable, dir);
            }
        }

        public void ActionInput()
        {
            //Action key
            foreach (var pair in keyDownDelegateDict)
            {
                // Each bound key is checked once per update, and a delegate bound twice runs
                // twice. Delegates must not bind new keys or add to the list being walked, because
                // changing a Dictionary or List during foreach throws InvalidOperationException.
                if (SRVLInputManager.GetKeyDown(pair.Key))
                {
                    foreach (var luaFunc in pair.Value)
                    {
                        luaFunc(pair.Key);
                    }
                }
            }

            foreach (var pair in keyUpDelegateDict)
            {
                if (SRVLInputManager.GetKeyUp(pair.Key))
                {
                    foreach (var luaFunc in pair.Value)
                    {
                        luaFunc(pair.Key);
                    }
                }
            }
        }


        public void AxisInput()
        { 
        }

        public void ButtonInput()
        {
  
        }

        #region Rigging Action
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void BindBaseMove(delGetDir getDir,bool bAdd = true)
        {
            // Removing a delegate that was never added leaves cb_delGetDir unchanged.
            if (bAdd)
            {
                cb_delGetDir += getDir;
            }
            else
            {
                cb_delGetDir -= getDir;
            }
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void BindKeyDown(InputKeyDelegate luaFunc, string KeyName)
        {
            // Registers for the frame the key goes down; BindKeyUp uses the key-up table instead.
            AddActionBinding(keyDownDelegateDict, luaFunc, KeyName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void BindKeyUp(InputKeyDelegate luaFunc, string KeyName)
        {
            AddActionBinding(keyUpDelegateDict, luaFunc, KeyName);
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void BindButtonDown(LuaFunction luaFunc, string ButtonName)
        {
            AddButtonBinding(buttonDownDelegateDict, luaFunc, ButtonName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void BindButtonHold(LuaFunction luaFunc, string ButtonName)
        {
            AddButtonBinding(buttonHoldDelegateDict, luaFunc, ButtonName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void UnBindButtonDown(LuaFunction luaFunc, string ButtonName)
        {
            RemoveButtonBinding(buttonDownDelegateDict, luaFunc, ButtonName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void UnBindButtonUp(LuaFunction luaFunc, string ButtonName)
        {
            RemoveButtonBinding(buttonUpDelegateDict, luaFunc, ButtonName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void UnBindButtonHold(LuaFunction luaFunc, string ButtonName)
        {
            RemoveButtonBinding(buttonHoldDelegateDict, luaFunc, ButtonName);
        }


        /// <summary>
        /// 添加按键绑定回调
        /// </summary>
        /// <param name="keyDelegateDict"></param>
        /// <param name="luaFunc"></param>
        /// <param name="KeyName"></param>
        public void AddActionBinding(Dictionary<VLKeyCode, List<InputKeyDelegate>> keyDelegateDict, InputKeyDelegate luaFunc, string KeyName)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not a VLKeyCode member, before anything is stored.
            VLKeyCode key = (VLKeyCode)System.Enum.Parse(typeof(VLKeyCode), KeyName);
            List<InputKeyDelegate> dels;
            // TryGetValue leaves dels null for a new key, which triggers creating and storing its
            // list.
            keyDelegateDict.TryGetValue(key, out dels);
            if (null == dels)
            {
                dels = new List<InputKeyDelegate>();
                keyDelegateDict.Add(key, dels);
            }
            // There is no duplicate check, so the same delegate can be listed more than once.
            dels.Add(luaFunc);
        }

        /// <summary>
        /// Button names are used as given, with no validation; an unknown name simply gets its own
        /// list.
        /// </summary>
        public void AddButtonBinding(Dictionary<string, List<LuaFunction>> keyDelegateDict, LuaFunction luaFunc, string KeyName)
        {
            List<LuaFunction> dels;
            keyDelegateDict.TryGetValue(KeyName, out dels);
            if (null == dels)
            {
                dels = new List<LuaFunction>();
                keyDelegateDict.Add(KeyName, dels);
            }
            dels.Add(luaFunc);
        }

        /// <summary>
        /// 添加轴绑定回调
        /// </summary>
        /// <param name="luaFunc"></param>
        /// <param name="axis"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void BindMouseAxis(InputAxisDelegate luaFunc, string axis)
        {
            AddMouseAxisBinding(axesDict, luaFunc, axis);
        }

        /// <summary>
        /// Same list-on-first-use pattern as the key bindings, applied to whichever dictionary is
        /// passed in.
        /// </summary>
        public void AddMouseAxisBinding(Dictionary<string, List<InputAxisDelegate>> _axesDict, InputAxisDelegate luaFunc, string axis)
        {
            List<InputAxisDelegate> dels;
            _axesDict.TryGetValue(axis, out dels);
            if (null == dels)
            {
                dels = new List<InputAxisDelegate>();
                _axesDict.Add(axis, dels);
            }
            dels.Add(luaFunc);
        }


        /// <summary>
        /// 移除指定按键绑定回调
        /// </summary>
        /// <param name="keyDelegateDict"></param>
        /// <param name="luaFunc"></param>
        /// <param name="KeyNames"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        static void RemoveActionBinding(Dictionary<KeyCode, List<InputKeyDelegate>> keyDelegateDict, InputKeyDelegate luaFunc,params string[] KeyNames)
        {
            foreach(var KeyName in KeyNames)
            {
                // Key names are parsed as UnityEngine KeyCode members, matching this method's
                // dictionary type; an unknown name throws ArgumentException.
                KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), KeyName);
                List<InputKeyDelegate> dels;
                keyDelegateDict.TryGetValue(key, out dels);
                // Names with no list are skipped; matching entries are removed in place as the
                // scan goes.
                if (null != dels)
                {
                    for (int i = 0; i < dels.Count; i++)
                    {
                        if (dels[i] == luaFunc)
                        {
                            dels.RemoveAt(i);
                        }
                    }
                }
            }
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        static void RemoveButtonBinding(Dictionary<string, List<LuaFunction>> keyDelegateDict, LuaFunction luaFunc,params string[] KeyNames)
        {
            // Works through every name given in KeyNames; a name with no bound list is ignored.
            foreach(var KeyName in KeyNames)
            {
                List<LuaFunction> dels;
                keyDelegateDict.TryGetValue(KeyName, out dels);
                if (null != dels)
                {
                    for (int i = 0; i < dels.Count; i++)
                    {
                        if (dels[i] == luaFunc)
                        {
                            dels.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 移除指定轴绑定回调
        /// </summary>
        /// <param name="luaFunc"></param>
        /// <param name="axes"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public static void RemoveMouseAxisBinding(InputAxisDelegate luaFunc, params string[] axes)
        {
            // Acts on the static axesDict directly, so it needs no instance.
            foreach (var axis in axes)
            {
                List<InputAxisDelegate> dels;
                axesDict.TryGetValue(axis, out dels);
                if (null != dels)
                {
                    for (int i = 0; i < dels.Count; i++)
                    {
                        if (dels[i] == luaFunc)
                        {
                            dels.RemoveAt(i);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
