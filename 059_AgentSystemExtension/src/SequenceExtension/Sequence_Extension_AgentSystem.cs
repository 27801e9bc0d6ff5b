/*
 * Defines sequence tracks that hand keyframes to the agent system's Lua state. The Lua-string
 * track wraps each keyframe's text in a function body, compiles it, and calls it with the instance
 * table of the agent bound to the track's game object. The event track's Init collects the agent's
 * functions prefixed SeqEvt_ and turns them into a sorted list of event names offered to
 * keyframes. On sample or play, that track calls the agent's function for the keyframe's event
 * name, passing the track and the keyframe's parameter. Exceptions on these paths are caught and
 * logged instead of thrown.
 */
using NS_Sequence;
using System.Collections.Generic;
using UnityEngine;
using NLua;
using System;
using AgentSystem;

namespace SequenceExtension
{
    public class Track_KeyFrame_Event : Track_KeyFrame
    {
        /// <summary>
        /// Not serialized. GetDefaultKeyData fills it with the track's event list, so the editor
        /// drop-down can set eventName from it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [ShowUI(Style.DropDownItemSeperate, SelItem = "eventName")]
        public List<string> events = new List<string>();
        [ShowUI]
        public string param = "";
        public string eventName;
        public override void Load()
        {
            CB_LoadFinish?.Invoke(this);
        }
    }

    public class Track_KeyFrame_ACString : Track_KeyFrame
    {
        [ShowUI]
        public string data;

    }

    public class SequenceTrack_DoLuaString : SequenceTrack<Track_KeyFrame_ACString>
    {

        public override bool SampleFrame(int frame)
        {
            try
            {
                base.SampleFrame(frame);
                // Returns true only when the frame holds a keyframe of this type, so the Lua text
                // runs on each sampled frame that has one.
                Track_KeyFrame_ACString data = GetFrameValue(frame) as Track_KeyFrame_ACString;
                if (data != null)
                {
                    DoLuaString(gObj, data.data);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                Debug.Log("脚本参数报错，请找王小明");
                return false;

            }
        }
        public override void PlaykeyFrame(Track_KeyFrame_ACString key)
        {
            try
            {
                base.PlaykeyFrame(key);

                DoLuaString(gObj, key.data);
            }
            catch (Exception)
            {
                Debug.Log("脚本参数报错，请找王小明");
            }
        }

        private void DoLuaString(GameObject obj, string luaStr)
        {
            try
            {
                // Wrapping the text as a function body lets it use self. For data "self:Jump()"
                // the chunk is "return function(self) self:Jump() end", and its first return value
                // is the function.
                string chunk = "return function(self) " + luaStr + " end";
                object[] args = AgentSystem.AgentSystem.singleton._lua.DoString(chunk, "chunk");
                LuaFunction func = args[0] as LuaFunction;
                // The agent is looked up from the object on every call rather than cached.
                Agent ag = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(obj);
                // When no agent belongs to this object the function is never called; the same line
                // as the catch below is logged.
                if (ag != null)
                    func.Call(ag.insTable);
                else
                    Debug.Log("脚本参数报错，请找王小明");
            }
            catch (Exception)
            {
                Debug.Log("脚本参数报错，请找王小明");
            }
        }
        public override Track_KeyFrame GetDefaultKeyData()
        {
            Track_KeyFrame_ACString ret = new Track_KeyFrame_ACString();
            // An empty script compiles to a function with an empty body.
            ret.data = "";
            return ret;
        }
    }

    [SequenceTrack(EnableMultiple = true)]
    public class SequenceTrack_Event : SequenceTrack<Track_KeyFrame_Event>
    {
        [System.Xml.Serialization.XmlIgnore]
        List<string> events = new List<string>();
        [System.Xml.Serialization.XmlIgnore]
        Agent agent = null;

        public override void Init()
        {
            try
            {
                base.Init();
                events.Clear();
                // The agent is cached here for later sample and play calls, which skip the Lua
                // call while it is null.
                agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(gObj);
                List<string> allFuncs = agent.GetAllFuncs();
                foreach (var item in allFuncs)
                {
                    string funcName = item.ToString();
                    string pre = "SeqEvt_";
                    if (funcName.StartsWith(pre))
                    {
                        // Strips the seven-character prefix, so a function named SeqEvt_Open adds
                        // Open to the list.
                        string evtName = funcName.Substring(pre.Length, funcName.Length - pre.Length);
                        events.Add(evtName);
                    }
                }
                // Sorting keeps the drop-down names in alphabetical order.
                events.Sort();
            }
            catch (Exception)
            {
                Debug.Log("脚本参数报错，请找王小明");
            }
        }

        public override bool SampleFrame(int frame)
        {
            try
            {
                base.SampleFrame(frame);
                Track_KeyFrame_Event data = GetFrameValue(frame) as Track_KeyFrame_Event;
                if (data != null)
                {
                    // The Lua function gets the track itself and the keyframe's param string as
                    // arguments. Its name is rebuilt by putting back the prefix that Init
                    // stripped.
                    List<object> args = new List<object>();
                    args.Add(this);
                    args.Add(data.param);

                    if (agent != null)
                        agent.CallLuaFunc("SeqEvt_" + data.eventName, args);                    
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                Debug.Log("脚本参数报错，请找王小明");
                return false;
            }
        }
        public override void PlaykeyFrame(Track_KeyFrame_Event key)
        {
            try
            {
                base.PlaykeyFrame(key);
                List<object> args = new List<object>();
                args.Add(this);
                args.Add(key.param);

                if (agent != null)
                    agent.CallLuaFunc("SeqEvt_" + key.eventName, args);
            }
            catch (Exception)
            {
                Debug.Log("脚本参数报错，请找王小明");
            }
        }
        public override Track_KeyFrame GetDefaultKeyData()
        {
            Track_KeyFrame_Event ret = new Track_KeyFrame_Event();
            // The key holds a reference to this track's list, not a copy, so the names Init
            // gathered appear in its drop-down.
            ret.events = events;
            ret.eventName = "";
            return ret;
        }
    }
}
