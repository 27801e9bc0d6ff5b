/*
 * Exposes sequence playback to the agent system and forwards each call to the PlayerManager
 * singleton. Each public method carries an attribute that marks it for Lua access and for telling
 * the server. PlaySequence finds its sequences through the scene node that holds the owner's agent
 * object. PlaySequenceMgr instead looks the manager up in the scene currently held by
 * SequenceControl.
 */
using AgentAttributeInCSharp;
using NS_Sequence;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using SequenceMasterMain;
using SequencePlayer;
using UnityEngine;
using AgentSystem;

namespace AgentSystemExtension
{
    internal class AgentComponent_Sequence : AgentComponentBase
    {
        public bool bInitOk = false;

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.CL_TellServer)]
        public void PlaySequence(string SequenceName, SequenceMgrRunnner.MgrRunOver OnFinish = null)
        {
            // Prefers the scene root of the node that holds the owner's object. When that root is
            // null, the node itself is cast to SceneDescriptor and used instead.
            SceneDescriptor sd = SceneManager.Instance.FindSceneNode(Owner.agentObj).SceneRoot;
            if (sd == null)
            {
                Debug.Log("是根节点了");
                sd = SceneManager.Instance.FindSceneNode(Owner.agentObj) as SceneDescriptor;
            }
            string relativePath = sd.GetInfo("seq");

            // The scene's sequences are loaded from the chosen descriptor. The named manager is
            // then taken from them and played, with OnFinish as its completion callback.
            SceneSequences sequence = SequenceMasterMain.SequenceMasterMain.singleton.LoadSceneSequenceForPlay(sd);

            SequenceMgr sequenceMgr = sequence.GetSequenceMgrByName(SequenceName);

            PlayerManager.singleton.PlaySequenceMgr(sequenceMgr, null, OnFinish);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.CL_TellServer)]
        public void StopSequence()
        {
            // StopAll is called with no filter, so it is not limited to sequences started through
            // this component.
            PlayerManager.singleton.StopAll();
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.CL_TellServer)]
        public void PlaySequenceMgr(string mgrName, SequenceMgrRunnner.MgrRunOver OnFinish = null)
        {
            SequenceMgr sequenceMgrByName = NS_Sequence.SequenceControl.singleton.curEditScene.GetSequenceMgrByName(mgrName);
            // Stop is issued on the same manager before play, so each call asks the player to
            // start that manager anew.
            PlayerManager.singleton.StopSequenceMgr(sequenceMgrByName);
            PlayerManager.singleton.PlaySequenceMgr(sequenceMgrByName, null, OnFinish);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.CL_TellServer)]
        public void PauseMgr(SequenceMgr mgr, bool bPause = true)
        {
            PlayerManager.singleton.PauseSequenceMgr(mgr, bPause);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.CL_TellServer)]
        public void StopSequenceMgr(SequenceMgr mgr, bool bPause = true)
        {
            PlayerManager.singleton.StopSequenceMgr(mgr);
        }
    }
}
