using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ActionSystemShell;
using AgentAttributeInCSharp;
using NLua;
using UnityEngine;

namespace AgentSystem
{
    /// <summary>
    /// The agent system: one Lua state (_lua) holding the agent classes (Lua files, one class a file, named by the
    /// file), the agents made of them (manager), and the optional link between two processes of the program
    /// (StartServer / ConnectToServer: bServer, ConnectionPlayerID, game). Each frame it makes an agent for every
    /// switched-on AgentScriptBinder of the scene (its luaScript: a class file, looked up in ScriptFolders when
    /// relative) and ends the agents whose binder is switched off or gone, starts new agents, runs the Lua async
    /// runs and updates the agents.
    /// </summary>
    public class AgentSystem : MonoBehaviour
    {
        static AgentSystem _ins;
        public static AgentSystem singleton
        {
            get
            {
                if (_ins == null)
                {
                    var go = new GameObject("AgentSystem");
                    DontDestroyOnLoad(go);
                    _ins = go.AddComponent<AgentSystem>();
                }
                return _ins;
            }
        }

        /// <summary>The player id the server gave this client's connection (0 before, and on the server).</summary>
        public static int ConnectionPlayerID;

        Lua lua;
        public Lua _lua
        {
            get
            {
                if (lua == null)
                    InitLua();
                return lua;
            }
        }

        public AgentManager manager = new AgentManager();
        public AgentGame game = new AgentGame();
        public bool bServer;
        /// <summary>Agent class configuration files (AgentClassConfig.xml) of downloaded elements.</summary>
        public List<string> CompConfigPaths = new List<string>();
        /// <summary>Where relative agent script names are looked up, first to last; the working folder after them.</summary>
        public List<string> ScriptFolders = new List<string> { Path.Combine(Application.streamingAssetsPath, "AgentScripts") };

        readonly Dictionary<string, LuaTable> agentClasses = new Dictionary<string, LuaTable>();
        readonly Dictionary<AgentScriptBinder, Agent> bound = new Dictionary<AgentScriptBinder, Agent>();
        List<Type> componentTypes;
        int assemblyCount;

        ILinkWrapper link;
        AgentNetMsgNotifyer toServer;
        readonly List<AgentNetMsgNotifyer> clients = new List<AgentNetMsgNotifyer>();
        int nextPlayerId = 1;
        static readonly ConcurrentQueue<Action> linkEvents = new ConcurrentQueue<Action>();

        void InitLua()
        {
            lua = new Lua();
            lua.State.Encoding = Encoding.UTF8;
            lua.RegisterFunction("__AgentPrint", null, typeof(AgentSystem).GetMethod("LuaPrint"));
            lua.RegisterFunction("__AgentError", null, typeof(AgentSystem).GetMethod("LuaError"));
            using (var stream = typeof(AgentSystem).Assembly.GetManifestResourceStream("AgentSystem.AgentBase.lua"))
            using (var reader = new StreamReader(stream))
                lua.DoString(reader.ReadToEnd(), "AgentBase");
        }

        public static void LuaPrint(string text)
        {
            Debug.Log(text);
        }

        public static void LuaError(string text)
        {
            Debug.LogError("Lua: " + text);
        }

        public static void printException(string format, Exception e)
        {
            log4net.ActionLogger.Error(format, e.Message);
        }

        /// <summary>The agent component types of the loaded assemblies: concrete AgentComponentBase classes with [AgentAttriInFunction] methods.</summary>
        public List<Type> ComponentTypes
        {
            get
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (componentTypes == null || assemblies.Length != assemblyCount)
                {
                    assemblyCount = assemblies.Length;
                    string self = typeof(AgentSystem).Assembly.GetName().Name;
                    // An assembly loaded twice (once more from another path) counts once: its first load.
                    componentTypes = assemblies
                        .Where(a => a == typeof(AgentSystem).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == self))
                        .GroupBy(a => a.FullName).Select(g => g.First())
                        .SelectMany(LoadableTypes)
                        .Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(AgentComponentBase)) && AgentComponentBase.LuaMethods(t).Count > 0)
                        .OrderBy(t => t.FullName)
                        .ToList();
                }
                return componentTypes;
            }
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Loads agent class files (each returns its class table, or sets a global of the file's name); a class
        /// loaded before is replaced when bReplace is set, else kept.
        /// </summary>
        public static void AddAddtiveAgentClass(List<string> files, bool bReplace)
        {
            foreach (var file in files)
                singleton.LoadAgentClass(file, bReplace);
        }

        string LoadAgentClass(string file, bool bReplace)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (agentClasses.ContainsKey(name) && !bReplace)
                return name;
            var results = _lua.DoString(File.ReadAllText(file), name);
            var classTable = (results != null && results.Length > 0 ? results[0] : _lua[name]) as LuaTable;
            if (classTable == null)
                throw new InvalidDataException("Agent class file " + file + " makes no class table");
            agentClasses[name] = classTable;
            return name;
        }

        public LuaTable GetAgentClass(string className)
        {
            LuaTable classTable;
            return className != null && agentClasses.TryGetValue(className, out classTable) ? classTable : null;
        }

        internal object[] CallLua(string function, params object[] args)
        {
            return ((LuaFunction)_lua[function]).Call(args);
        }

        /// <summary>The class a binder's script names, loaded from its file the first time.</summary>
        string ScriptClass(string luaScript)
        {
            string name = Path.GetFileNameWithoutExtension(luaScript);
            if (agentClasses.ContainsKey(name))
                return name;
            var candidates = Path.IsPathRooted(luaScript) ? new[] { luaScript }
                : ScriptFolders.Select(f => Path.Combine(f, luaScript)).Concat(new[] { Path.GetFullPath(luaScript) });
            string file = candidates.FirstOrDefault(File.Exists);
            if (file == null)
                throw new FileNotFoundException("Agent script not found: " + luaScript);
            return LoadAgentClass(file, false);
        }

        void BindScripts()
        {
            foreach (var binder in FindObjectsOfType<AgentScriptBinder>())
            {
                if (!binder.enabled || bound.ContainsKey(binder) || string.IsNullOrEmpty(binder.luaScript))
                    continue;
                Agent agent = null;
                try
                {
                    agent = manager.InstanceOneAgent(ScriptClass(binder.luaScript), 0, null, false);
                    if (agent != null)
                        agent.agentObj = binder.gameObject;
                }
                catch (Exception e)
                {
                    printException("Agent script " + binder.luaScript + " not bound: {0}", e);
                }
                bound[binder] = agent;
            }
            foreach (var pair in bound.ToList())
            {
                if (pair.Key == null || !pair.Key.enabled || !pair.Key.gameObject.activeInHierarchy)
                {
                    bound.Remove(pair.Key);
                    if (pair.Value != null)
                        Run(pair.Value, pair.Value.OnDestroy);
                }
            }
        }

        static void Run(Agent agent, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                printException("Agent " + agent.className + " " + agent.id + ": {0}", e);
            }
        }

        void Update()
        {
            Action linkEvent;
            while (linkEvents.TryDequeue(out linkEvent))
                linkEvent();
            BindScripts();
            foreach (var agent in manager.Agents.Where(a => !a.started))
                Run(agent, agent.Start);
            if (lua != null)
                CallLua("__AgentTickRuns");
            foreach (var agent in manager.Agents)
            {
                if (!agent.destroyed)
                    Run(agent, () => agent.OnUpdate(Time.deltaTime));
            }
        }

        void OnDestroy()
        {
            foreach (var agent in manager.Agents)
                Run(agent, agent.OnDestroy);
            CloseLink();
            if (_ins == this)
                _ins = null;
        }

        #region link

        public bool IsClient { get { return link != null && !bServer; } }

        /// <summary>The clients connected to this server.</summary>
        public int ClientCount { get { return clients.Count; } }

        /// <summary>Listens at ws://*:port/Connect for clients; this program becomes the server.</summary>
        public void StartServer(int port)
        {
            CloseLink();
            bServer = true;
            link = new WebSocketWrapper();
            link.StartServer("", port, typeof(AgentNetMsgNotifyer));
        }

        /// <summary>Connects to a server's ws://ip:port/Connect; this program becomes its client.</summary>
        public void ConnectToServer(string ip, int port)
        {
            CloseLink();
            bServer = false;
            toServer = new AgentNetMsgNotifyer();
            link = new WebSocketWrapper();
            link.ConnectToServer(ip, port, toServer);
        }

        public void CloseLink()
        {
            link?.Close();
            link = null;
            toServer = null;
            clients.Clear();
        }

        internal static void Post(Action linkEvent)
        {
            linkEvents.Enqueue(linkEvent);
        }

        internal void OnLinkOpen(AgentNetMsgNotifyer notifyer)
        {
            if (!bServer)
                return;
            notifyer.playerId = nextPlayerId++;
            clients.Add(notifyer);
            log4net.ActionLogger.Info("Player " + notifyer.playerId + " connected from " + notifyer.Ip);
            var control = new ControlProtocol { ownerId = notifyer.playerId };
            notifyer.Send(Frame(ChannelType.CHTYPE_CONTROL, null, control));
        }

        internal void OnLinkClose(AgentNetMsgNotifyer notifyer)
        {
            if (!bServer)
                return;
            clients.Remove(notifyer);
            log4net.ActionLogger.Info("Player " + notifyer.playerId + " left");
            foreach (var player in manager.Agents.OfType<PlayerControl>().Where(p => p.ownerID == notifyer.playerId))
            {
                var comp = player.GetReconnectionComp();
                if (comp != null && notifyer.Ip != null)
                    game.AddReconnectComp(notifyer.Ip, comp);
            }
        }

        internal void OnLinkMessage(AgentNetMsgNotifyer notifyer, byte[] msg)
        {
            try
            {
                var channel = (ChannelType)BitConverter.ToInt32(msg, 0);
                if (channel == ChannelType.CHTYPE_CONTROL)
                {
                    var control = ControlProtocol.FromBytes(msg.Skip(4).ToArray());
                    if (!bServer)
                    {
                        ConnectionPlayerID = control.ownerId;
                        log4net.ActionLogger.Info("Connected as player " + control.ownerId);
                    }
                    return;
                }
                int agentId = BitConverter.ToInt32(msg, 4);
                var rpc = RPCProtocol.FromBytes(msg.Skip(8).ToArray());
                string funcName = Encoding.UTF8.GetString(rpc.funcName);
                var values = rpc.listParams.Select(p => p.ToObject()).ToArray();
                log4net.ActionLogger.Info("Call from the link: agent " + agentId + " " + funcName + "(" + string.Join(", ", values.Select(v => v ?? "nil")) + ")");
                var agent = manager.GetAgentById(agentId);
                string[] names = funcName.Split('.');
                AgentComponentBase comp;
                if (agent == null || names.Length != 2 || !agent.componentList.TryGetValue(names[0], out comp))
                {
                    log4net.ActionLogger.Error("No agent component for " + agentId + " " + funcName);
                    return;
                }
                comp.Caller.Call(names[1], values, true);
            }
            catch (Exception e)
            {
                printException("Link message not handled: {0}", e);
            }
        }

        static byte[] Frame(ChannelType channel, int? agentId, IPerProcessProtocol protocol)
        {
            var bytes = new List<byte>(BitConverter.GetBytes((int)channel));
            if (agentId != null)
                bytes.AddRange(BitConverter.GetBytes(agentId.Value));
            bytes.AddRange(protocol.ToBytes());
            return bytes.ToArray();
        }

        /// <summary>
        /// Whether a component call runs in this program, sending it over the link as its mode says: without a
        /// link every call runs here; RunOnServer runs on the server (a client sends it there), RunOnClient on the
        /// clients (the server sends it to them), Broadcast on the server and every client (a client sends it to
        /// the server, which runs it and sends it on); Normal runs where it is called. A call from the link runs.
        /// </summary>
        internal bool RunsHere(AgentComponentBase comp, string method, FUNCNETPRO mode, object[] values, bool fromLink)
        {
            var kind = (int)mode > 3 ? (FUNCNETPRO)((int)mode - 3) : mode;
            if (fromLink)
            {
                if (bServer && kind == FUNCNETPRO.Broadcast)
                    SendToClients(comp, method, values);
                return true;
            }
            if (link == null || kind == FUNCNETPRO.Normal)
                return true;
            switch (kind)
            {
                case FUNCNETPRO.RunOnServer:
                    if (bServer)
                        return true;
                    SendToServer(comp, method, values);
                    return false;
                case FUNCNETPRO.RunOnClient:
                    if (!bServer)
                        return true;
                    SendToClients(comp, method, values);
                    return false;
                default:
                    if (!bServer)
                    {
                        SendToServer(comp, method, values);
                        return false;
                    }
                    SendToClients(comp, method, values);
                    return true;
            }
        }

        static byte[] CallFrame(AgentComponentBase comp, string method, object[] values)
        {
            var name = Encoding.UTF8.GetBytes(comp.Name + "." + method);
            var rpc = new RPCProtocol { funcName = name, funcNameLength = name.Length, agentId = comp.Owner.id };
            rpc.listParams = values.Select(ValueProtocol.FromObject).ToList();
            return Frame(ChannelType.CHTYPE_AGENT, comp.Owner.id, rpc);
        }

        void SendToServer(AgentComponentBase comp, string method, object[] values)
        {
            toServer?.Send(CallFrame(comp, method, values));
        }

        void SendToClients(AgentComponentBase comp, string method, object[] values)
        {
            var frame = CallFrame(comp, method, values);
            foreach (var client in clients)
                client.Send(frame);
        }

        #endregion
    }
}
