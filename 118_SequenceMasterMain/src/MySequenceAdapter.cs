/*
 * Adapts the sequence system's requests for resources, objects, Lua and saving to the project.
 * Assets load through GarreLor.ResFactory in two steps, a fetch and then a load, and objects are
 * looked up by guid in SequenceMasterMain. Lua work goes to the agent that AgentSystem finds for a
 * GameObject. Binding keeps three things in step for a guid: the agent, the AgentTagComponent that
 * points back to it, and the edit scene's reflectDic entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using NLua;

using NS_Sequence;
using AgentSystem;
using SequencePlayer;


using System.Diagnostics;

//封装SequenceAdapter,使得Sequence3D能更方便地集成到项目中
public class MySequenceAdapter : SequenceAdapter
{
    #region 资源获取

    //获取动画资源的方法
    public override object GetAnimationResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
    {

        // ret is returned as soon as the fetch is started, so it holds the animation only when
        // both ResFactory callbacks run before GetAssetFile returns; otherwise the result arrives
        // only through LoadFinish.
        object ret = null;

        GarreLor.ResFactory.Instance.
            GetAssetFile(guid, (data) =>
            {
                // A failed asset-file fetch calls LoadFinish with null, so a caller waiting on it
                // still gets its signal.
                if (string.IsNullOrEmpty(data.Error))
                {
                    // The animation is loaded only after its asset file was fetched without an
                    // error, keyed by the same guid.
                    GarreLor.ResFactory.Instance.
                        LoadRes(GarreLor.LoaderResType.LOAD_ANIMATION, guid, (baseData) =>
                        {
                            ret = baseData.Get();
                            if (LoadFinish != null)
                            {
                                LoadFinish(ret);
                            }
                        }, null, false, "");
                }
                else if (LoadFinish != null)
                {
                    LoadFinish(null);
                }
            }, (progress) =>
            {
            }, false, "");

        return ret;
    }

    public override object GetAudioResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
    {
        object ret = null;

        GarreLor.ResFactory.Instance.GetAssetFile(guid,
            (data) =>
            {
                if (string.IsNullOrEmpty(data.Error))
                {
                    // Audio uses the same fetch-then-load steps as animations, with the same limit
                    // on when ret is filled.
                    GarreLor.ResFactory.Instance.LoadRes(GarreLor.LoaderResType.LOAD_AUDIOCLIP, guid,
                        (baseData) =>
                        {
                            ret = baseData.Get();
                            if (LoadFinish != null)
                            {
                                LoadFinish(ret);
                            }
                        }, null, false, GarreLor.FileCategory.Animation.ToString());
                }
                else if (LoadFinish != null)
                {
                    LoadFinish(null);
                }
            }, null, false, GarreLor.FileCategory.Animation.ToString());

        return ret;
    }

    //编辑器模式下，可以播放别的对象上的镜头动画
    //guid是实体对象的guid，在SequenceMasterMain中存储有guid和对象的映射关系
    public override GameObject GetObjByGuid(string guid)
    {
        return SequenceMasterMain.SequenceMasterMain.singleton.GetGameObjectByGuid(guid);
    }

    #endregion
    
    #region AgentSystem相关的接口

    //LogicsEditor中输入外置Lua脚本功能
    public override void DoLuaString(GameObject obj, string luaStr)
    {
        // Wrapping the script as a function body lets it reach the agent through self; for example
        // "self.hp = 0" becomes "return function(self) self.hp = 0 end".
        string regString = "return function(self) " + luaStr + " end";

        // Running the chunk only returns the function built above, so the first result is that
        // function and the script itself has not run yet.
        object[] doRet = AgentSystem.AgentSystem.singleton._lua.DoString(regString, "chunk");

        var func = doRet[0] as LuaFunction;

        Agent agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(obj);
        if (agent!= null)
        {
            // The script runs once for a found agent, as a function on insTable.
            func.Call(agent.insTable);
        }
    }

    public override void CallLuaFunc(GameObject obj, string name, List<object> objs)
    {
        Agent agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(obj);
        if (agent != null)
            agent.CallLuaFunc(name, objs);
    }

    //创建Lua事件的时候枚举Lua脚本里的事件时调用
    public override List<string> GetAgentEvents(GameObject obj)
    {
        List<string> events = new List<string>();

        Agent agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(obj);
        if (agent == null)
        {
            UnityEngine.Debug.LogError("Agent is null");
            return events;
        }

        List<string> funcs = agent.GetAllFuncs();
        foreach (string func in funcs)
        {
            string s = func.ToString();
            // Only functions with this prefix count as sequence events, and the prefix is cut off:
            // "SeqEvt_OnHit" yields "OnHit", and a function named just "SeqEvt_" yields an empty
            // name.
            string pre = "SeqEvt_";

            if (s.StartsWith(pre))
            {
                string seqEvtName = s.Substring(pre.Length, s.Length - pre.Length);
                events.Add(seqEvtName);
            }
        }

        return events;
    }

    //绑定Agent和实体对象，增量级修改
    public override bool BindAgentWithObject(GameObject go, string guid, string agentClass)
    {
        // An agent already registered under this guid is torn down first, along with its
        // sequences, so rebinding replaces it. If the new instance then fails, the guid has no
        // agent and reflectDic keeps its old class.
        Agent findAgent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObjName(guid);
        if (findAgent != null)
        {
            SequenceControl.singleton.curEditScene.RemoveSequence(go, guid);
            findAgent.OnDestroy();
        }

        Agent agent = AgentSystem.AgentSystem.singleton.manager.InstanceOneAgent(agentClass, 0, null, true);
        if (agent == null)
        {
            UnityEngine.Debug.LogError("Agent create instance failed:" + agentClass);
            return false;
        }

        agent.agentObj = go;

        // An existing tag component is reused and pointed at the new agent, so AddComponent runs
        // only when the object has none.
        if (agent.agentObj.GetComponent<AgentTagComponent>() == null)
        {
            AgentTagComponent comTag = go.AddComponent<AgentTagComponent>();
            comTag.agent = agent;
        }
        else
        {
            agent.agentObj.GetComponent<AgentTagComponent>().agent = agent;
        }

        // reflectDic maps guid to agent class, and any earlier class for the guid is overwritten.
        if (!SequenceControl.singleton.curEditScene.reflectDic.ContainsKey(guid))
            SequenceControl.singleton.curEditScene.reflectDic.Add(guid, agentClass);
        else
        {
            SequenceControl.singleton.curEditScene.reflectDic[guid] = agentClass;
        }
        
        return true;
    }

    //解除绑定
    public override bool RemoveObjectBindAgent(GameObject go, string guid)
    {
        Agent agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObjByTag(guid);
        if (agent != null && agent.agentObj != null)
        {
            agent.OnDestroy();

            if (agent.agentObj.GetComponent<AgentTagComponent>() != null)
            {
                //解绑的时候如果碰到有动画事件存在,需要将动画事件移除掉,并且将其指向设置为空,只有这一个对象
                SequenceControl.singleton.curEditScene.RemoveSequence(go, guid);

                GameObject.Destroy(agent.agentObj.GetComponent<AgentTagComponent>());
            }

            agent = null;

            return true;
        }
        else
        {
            // With no live agent, only the reflectDic entry is dropped, and false reports that
            // nothing was unbound; removing a missing guid does nothing.
            SequenceControl.singleton.curEditScene.reflectDic.Remove(guid);

            return false;
        }
    }

    #endregion
    
    //保存镜头动画
    public override void toSave(Action successTips)
    {
        string dir = SequenceControl.singleton.RootFolderPath;
        string fileName = SequenceControl.singleton.curEditScene.curMgr.name;
        // For example, RootFolderPath "Seq" and a manager named "Intro" give "Seq/Intro.xml".
        string savePath = dir + "/" + fileName + ".xml";

        if (!System.IO.Directory.Exists(dir))
            System.IO.Directory.CreateDirectory(dir);

        UnityEngine.Debug.Log("savePath: " + savePath);

        // successTips runs before SerializeSequence, so it fires even if writing the file then
        // throws.
        if (successTips != null)
            successTips();
        SequenceControl.singleton.curEditScene.SerializeSequence(savePath, SequenceControl.singleton.curEditScene.curMgr);
    }
}
