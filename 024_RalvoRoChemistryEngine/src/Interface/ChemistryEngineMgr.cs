/*
 * Runs the chemistry engine as a lazily created singleton. It keeps every chemistry component in
 * one dictionary keyed by component ID and drives the simulation on a background thread. Creating
 * the instance loads chemical data, pushes the time step into EngineConfig, initialises a Reactor
 * and starts the thread, so the loop runs from first access on. The create, recover and destroy
 * methods add to or remove from the dictionary under a lock on its SyncRoot, and StartReaction and
 * SetSpeedRate fan out to the container components in it. Each loop pass runs the ReactorManager
 * and reactor update phases in a fixed order, then sleeps for the rest of the time step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Container;
using RalvoRo.ChemistryEngine.Core;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Interface
{
    /// <summary>
    /// 化学引擎管理
    /// </summary>
    public class ChemistryEngineMgr
    {
        #region 单例
        /// <summary>
        /// Created on first access to Instance; there is one instance for the process.
        /// </summary>
        private static ChemistryEngineMgr _instance;

        private static readonly object instanceLock = new object();

        /// <summary>
        /// 获取实例对象
        /// </summary>
        public static ChemistryEngineMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Double-checked locking. The outer test skips the lock once the instance
                    // exists. The inner test stops two threads that both saw null from each
                    // constructing a manager and starting two engine threads.
                    lock (instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ChemistryEngineMgr();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion 单例

        #region 属性
        /// <summary>
        /// All chemistry components by ID. Writers and the fan-out methods lock
        /// ((ICollection)componentDict).SyncRoot, so new code that changes the dictionary must take
        /// the same lock.
        /// </summary>
        private readonly Dictionary<string, ChemistryComponentBase> componentDict = new Dictionary<string, ChemistryComponentBase>();

        /// <summary>
        /// Loop flag for the engine thread. It is cleared by StopReaction, or by an exception in
        /// the thread that owns the loop.
        /// </summary>
        private bool isRunning = false;

        /// <summary>
        /// Seconds per loop pass, kept within 0.04 to 0.5 by the ReactionTimestep setter.
        /// </summary>
        private double reactionTimestep = Constants.REACTION_TIMESTEP;

        /// <summary>
        /// The thread that currently owns the loop. A loop running on any other thread exits.
        /// </summary>
        private Thread thread = null;

        private Reactor reactor = null;

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        private ChemistryEngineMgr()
        {
            // DatabaseRoot reads DatabaseConfig.DBRoot, so this line writes the current value
            // back. The data is loaded by the explicit Load call, not through the property setter.
            DatabaseConfig.DBRoot = DatabaseRoot;
            ChemDataInstance.Instance.Load();
            // The getter returns the field's initial value, which reaches EngineConfig without
            // passing through the setter's clamp.
            EngineConfig.TimeStep = ReactionTimestep;

            reactor = new Reactor();
            // The reactor must be initialised before the thread starts, because every Execute pass
            // calls its update phases.
            reactor.Init();

            //starting thread management
            StartEngineThread();
        }

        #region 化学组件，器材组件操作
        /// <summary>
        /// 创建化学组件
        /// </summary>
        /// <returns>组件对象</returns>
        public ContainerComponent CreateContainerComponent()
        {
            ContainerComponent container = new ContainerComponent();
            if (container != null)
            {
                // A fresh GUID is used as the component ID, so the dictionary add is not expected
                // to meet an existing key.
                var componentId = Guid.NewGuid().ToString();
                container.OnCreate(componentId);
                AddComponent(componentId, container);
                return container;
            }
            return null;
        }

        /// <summary>
        /// 创建化学物品组件
        /// </summary>
        /// <param name="drugId">药品ID</param>
        /// <param name="amount">药品量</param>
        /// <param name="unitType">药品量单位类型</param>
        /// <returns>化学物品组件</returns>
        public ArtifactComponent CreateArtifactComponent(int drugId, double amount, ArtifactUnitType unitType)
        {
            // An amount rejected by ReactionContainer.CheckAmount returns null before any
            // component is built.
            if (!ReactionContainer.CheckAmount(drugId, amount, unitType))
            {
                return null;
            }
            ArtifactComponent artifactComponent = new ArtifactComponent();
            if (artifactComponent != null)
            {
                var componentId = Guid.NewGuid().ToString();
                artifactComponent.OnCreate(componentId, drugId, amount, unitType);
                AddComponent(componentId, artifactComponent);
                return artifactComponent;
            }
            return null;
        }

        /// <summary>
        /// 将Artifact还原成Artifact组件
        /// </summary>
        /// <param name="artifactRecord">Artifact存档</param>
        /// <returns>组件对象</returns>
        public ArtifactComponent RecoverArtifactComponent(ChemArtifactRecord artifactRecord)
        {
            ArtifactComponent artifactComponent = new ArtifactComponent();
            if (artifactComponent != null)
            {
                // The component is registered under the record's guid. If that ID is already in
                // the dictionary, AddComponent keeps the existing entry, and the returned
                // component cannot be found through GetComponentById.
                artifactComponent.OnRecover(artifactRecord);
                AddComponent(artifactRecord.guid, artifactComponent);
                return artifactComponent;
            }
            return null;
        }

        /// <summary>
        /// 根据组件ID销毁一个化学组件
        /// </summary>
        /// <param name="componentId">要销毁的组件</param>
        public bool DestroyComponent(string componentId)
        {
            return RemoveComponent(componentId);
        }

        /// <summary>
        /// 强制销毁所有组件，调用有风险，谨慎使用！
        /// </summary>
        public void RemoveAllComponents()
        {
            // Keys are copied first, and OnRemove is called on each entry while the dictionary is
            // unchanged. The whole dictionary is then cleared at once, all under the same lock
            // used by add and remove.
            lock (((ICollection)componentDict).SyncRoot)
            {
                List<string> componentIds = new List<string>();
                foreach (var keyValuePair in componentDict)
                {
                    componentIds.Add(keyValuePair.Key);
                }
                for (int i = componentIds.Count - 1; i >= 0; --i)
                {
                    componentDict[componentIds[i]].OnRemove();
                }
                componentDict.Clear();
                componentIds.Clear();
            }
        }

        /// <summary>
        /// 销毁一个化学组件
        /// </summary>
        /// <param name="component">要销毁的化学组件</param>
        public bool DestroyComponent(ChemistryComponentBase component)
        {
            if (component == null)
            {
                return false;
            }
            return DestroyComponent(component.ComponentID);
        }

        /// <summary>
        /// 根据ID获取化学组件
        /// </summary>
        /// <param name="componentId">组件id</param>
        /// <returns>组件对象</returns>
        public ChemistryComponentBase GetComponentById(string componentId)
        {
            return GetComponent(componentId);
        }

        /// <summary>
        /// 连接两个化学容器
        /// </summary>
        /// <param name="containerA">container ID A</param>
        /// <param name="containerB">container ID B</param>
        /// <returns>两个化学容器组件是否连接成功</returns>
        public bool ConnectContainer(string containerA, string containerB)
        {
            if (string.IsNullOrEmpty(containerA) || string.IsNullOrEmpty(containerB))
            {
                return false;
            }
            ContainerComponent componentA = GetComponent(containerA) as ContainerComponent;
            ContainerComponent componentB = GetComponent(containerB) as ContainerComponent;
            if (componentA == null || componentB == null)
            {
                return false;
            }
            // Each side stores the other's engine container. A side holds a single link, so
            // connecting a container again replaces its previous partner on that side only.
            componentA.ConnectContainer = componentB.EngineContainer;
            componentB.ConnectContainer = componentA.EngineContainer;
            return true;
        }

        /// <summary>
        /// 断开两个化学容器的连接
        /// </summary>
        /// <param name="containerA">container ID A</param>
        /// <param name="containerB">container ID B</param>
        /// <returns>两个化学容器组件是否断开成功</returns>
        public bool DisconnectContainer(string containerA, string containerB)
        {
            if (string.IsNullOrEmpty(containerA) || string.IsNullOrEmpty(containerB))
            {
                return false;
            }
            ContainerComponent componentA = GetComponent(containerA) as ContainerComponent;
            ContainerComponent componentB = GetComponent(containerB) as ContainerComponent;
            if (componentA == null || componentB == null)
            {
                return false;
            }
            // Both links are cleared whether or not the two containers were connected to each
            // other.
            componentA.ConnectContainer = null;
            componentB.ConnectContainer = null;
            return true;
        }

        /// <summary>
        /// 设置日志
        /// </summary>
        /// <param name="logger">logger</param>
        public void SetLogger(ILogger logger)
        {
            Logger.SetLogger(logger);
        }

        /// <summary>
        /// 获取或设置数据库根目录
        /// </summary>
        public static string DatabaseRoot
        {
            get
            {
                return DatabaseConfig.DBRoot;
            }
            // Every set reloads the chemical data from the new root.
            set
            {
                DatabaseConfig.DBRoot = value;
                ChemDataInstance.Instance.Load();
            }
        }

        /// <summary>
        /// 获取或设置反应模拟步长
        /// </summary>
        public double ReactionTimestep
        {
            get
            {
                return reactionTimestep;
            }

            set
            {
                // Clamped to [0.04, 0.5] seconds: 1.0 becomes 0.5, 0.01 becomes 0.04, and 0.2
                // stays. EngineConfig gets the clamped value, and the loop reads it on its next
                // pass.
                reactionTimestep = Math.Min(0.5, Math.Max(value, 0.04));
                EngineConfig.TimeStep = reactionTimestep;
            }
        }
        #endregion 化学组件，器材组件操作

        #region 反应控制
        /// <summary>
        /// 开始反应
        /// </summary>
        public void StartReaction()
        {
            Logger.LogInfo("[EngineMgr] start reaction.");
            // Each registered container is started under the dictionary lock, then the reactor is
            // started. Last comes the thread, which is only created if the loop is not already
            // running.
            lock (((ICollection)componentDict).SyncRoot)
            {
                foreach (var component in componentDict.Values)
                {
                    if (component is ContainerComponent)
                    {
                        ((component as ContainerComponent)).StartReaction();
                    }
                }
            }
            reactor.Start();
            StartEngineThread();
        }

        /// <summary>
        /// 暂停反应
        /// </summary>
        public void StopReaction()
        {
            // Only clears the loop flag. The current pass finishes, containers are not told to
            // stop, and StartReaction can start a new thread later.
            StopEngineThread();
        }

        /// <summary>
        /// 设置反应速度，反应速度为正常反应速度乘以speedRate。speedRate为[0.01, 10]的浮点型。
        /// </summary>
        /// <param name="speedRate">反应速度比率</param>
        public void SetSpeedRate(double speedRate)
        {
            // Clamped to [0.01, 10]: 20 becomes 10 and 0 becomes 0.01. Only containers registered
            // at the time of the call receive it.
            speedRate = Math.Min(10, Math.Max(0.01, speedRate));
            lock (((ICollection)componentDict).SyncRoot)
            {
                foreach (var component in componentDict.Values)
                {
                    if (component is ContainerComponent)
                    {
                        ((component as ContainerComponent)).SpeedRate = speedRate;
                    }
                }
            }
        }
        #endregion 反应控制

        #region 内部操作
        internal int ComponentCount
        {
            get
            {
                return componentDict.Count;
            }
        }

        /// <summary>
        /// 通过ID创建化学物品组件
        /// </summary>
        /// <param name="containerId">化学物品所在的容器组件ID</param>
        /// <param name="engineArtifact">化学物品</param>
        /// <returns>化学物品组件</returns>
        internal ArtifactComponent CreateArtifactComponent(string containerId, BaseArtifact engineArtifact)
        {
            // The artifact's own Guid becomes the component ID, so the engine artifact and its
            // component share one ID. A null artifact or an empty Guid yields null.
            if (engineArtifact == null || string.IsNullOrEmpty(engineArtifact.Guid))
            {
                return null;
            }
            ArtifactComponent artifactComponent = new ArtifactComponent();
            if (artifactComponent != null)
            {
                var componentId = engineArtifact.Guid;
                artifactComponent.OnCreate(componentId, engineArtifact);
                AddComponent(componentId, artifactComponent);
                return artifactComponent;
            }
            return null;
        }

        /// <summary>
        /// 添加化学组件
        /// </summary>
        /// <param name="component">添加的组件</param>
        /// <returns>是否添加成功</returns>
        private bool AddComponent(string componentId, ChemistryComponentBase component)
        {
            if (string.IsNullOrEmpty(componentId))
            {
                return false;
            }
            if (component == null)
            {
                return false;
            }
            lock (((ICollection)componentDict).SyncRoot)
            {
                // An existing ID is never overwritten: the call returns false and the dictionary
                // keeps the earlier component.
                if (!componentDict.ContainsKey(componentId))
                {
                    componentDict[componentId] = component;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 根据component ID移除组件
        /// </summary>
        /// <param name="componentId">希望移除的组件ID</param>
        /// <returns>是否移除成功</returns>
        private bool RemoveComponent(string componentId)
        {
            if (string.IsNullOrEmpty(componentId))
            {
                return false;
            }
            lock (((ICollection)componentDict).SyncRoot)
            {
                if (componentDict.ContainsKey(componentId))
                {
                    // OnRemove runs before the entry leaves the dictionary, both inside the lock.
                    componentDict[componentId].OnRemove();
                    componentDict.Remove(componentId);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 根据组件ID获取组件
        /// </summary>
        /// <param name="componentId">组件ID</param>
        /// <returns>若组件存在，返回组件对象，否则为null</returns>
        private ChemistryComponentBase GetComponent(string componentId)
        {
            // A null ID makes Dictionary.ContainsKey throw ArgumentNullException rather than
            // return null.
            if (componentDict.ContainsKey(componentId))
            {
                return componentDict[componentId];
            }
            return null;
        }

        /// <summary>
        /// Engine processors live in the reactor, not in componentDict; these generic forms only
        /// forward to it.
        /// </summary>
        internal T AddComponent<T>() where T : EngineProcessor, new()
        {
            return reactor.AddComponent<T>();
        }

        internal T GetComponent<T>() where T : EngineProcessor
        {
            return reactor.GetComponent<T>();
        }
        #endregion 内部操作

        #region 线程管理

        /// <summary>
        /// 反应过程是否在执行
        /// </summary>
        public bool IsRunning => isRunning;

        /// <summary>
        /// 启动反应线程
        /// </summary>
        private void StartEngineThread()
        {
            if (isRunning == false)
            {
                isRunning = true;
                // The new thread first joins the previous one, so an old loop that has not yet
                // noticed the change finishes its pass before the new loop starts. Replacing the
                // field before Start makes the old loop's identity test fail.
                Thread previous = thread;
                thread = new Thread(new ThreadStart(() =>
                {
                    if (previous != null)
                    {
                        previous.Join();
                    }
                    EngineUpdate();
                }))
                {
                    // A background thread does not keep the process alive when it exits.
                    IsBackground = true
                };
                thread.Start();
            }
        }

        /// <summary>
        /// 停止反应线程
        /// </summary>
        private void StopEngineThread()
        {
            if (isRunning)
            {
                isRunning = false;
            }
        }

        /// <summary>
        /// 反应线程每循环一次执行步骤如下：
        /// 1、获取当前时间，
        /// 2、执行反应执行，
        /// 3、获取反应执行完后时间，
        /// 4、求解反应执行前后时间差值，
        /// 5、将线程挂起，挂起时间为反应模拟步长【EngineConfig.TimeStep】减去第4步获得的时间差值(转化成毫秒)。
        /// </summary>
        private void EngineUpdate()
        {
            // Both tests are needed. The flag stops the loop after StopReaction, and the identity
            // test stops a loop that a later StartEngineThread replaced even though the flag is
            // true again.
            while (isRunning && thread == Thread.CurrentThread)
            {
                try
                {
                    if (ChemDataInstance.Instance.LoadState != ChemDataInstance.LoadingState.Done)
                    {
                        // While the chemical data is still loading, the pass waits 50 ms and then
                        // still calls Execute.
                        Thread.Sleep(50);
                    }
                    Execute();
                }
                catch (Exception ex)
                {
                    // Only the thread that owns the loop clears the flag, so an exception in a
                    // replaced loop does not stop the newer one. In both cases this loop ends.
                    if (thread == Thread.CurrentThread)
                    {
                        isRunning = false;
                    }
                    LogException(ex);
                }
            }
        }

        private void Execute()
        {
            DateTime start = DateTime.Now;
            // Order matters: ReactorManager's PreUpdate and Update run before the reactor's three
            // phases, and its PosUpdate runs after them, so the reactor's work sits inside the
            // manager's pass.
            ReactorManager.Instance.PreUpdate();
            ReactorManager.Instance.Update();
            reactor.PreUpdate();
            reactor.Update();
            reactor.PosUpdate();
            ReactorManager.Instance.PosUpdate();
            // Example with a 0.1 s step: a pass taking 0.03 s sleeps (0.1 - 0.03) * 1000 = 70 ms.
            // A pass longer than the step does not sleep, and the next pass starts at once.
            double ts = (DateTime.Now - start).TotalSeconds;
            if (ts < EngineConfig.TimeStep)
            {
                Thread.Sleep((int)((EngineConfig.TimeStep - ts) * 1000));
            }
        }

        private void LogException(Exception ex)
        {
            // The message and stack trace go to the configured logger as an error.
            Logger.LogError("------------------------ Reactor update exception: {0}\n{1}", ex.Message, ex.StackTrace);
        }
        #endregion 线程管理
    }
}
