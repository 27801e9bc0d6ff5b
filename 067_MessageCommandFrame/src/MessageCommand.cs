// System is not imported: its IObservable would clash with UniRx's own.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using Common;

namespace MessageCommandFrame
{
    public class MessageCommand
    {
        /// <summary>
        /// Synchronous actions; Build turns the first of each type into an Observable.Start task.
        /// </summary>
        private List<IAction> actionList = new List<IAction>();
        /// <summary>
        /// Coroutine actions; Build wraps the first of each type with Observable.FromCoroutine.
        /// </summary>
        private List<IActionCoroutine> coroutineActionList = new List<IActionCoroutine>();
        private string id;
        /// <summary>
        /// Selects which CommandQueue runs this command; an empty name makes the invoker ignore it.
        /// </summary>
        private string queueName = "default";
        private string tag = "";//用以标注命令的类型
        ///<summary>
        ///用于判断是否插队，已有命令能否打断该命令
        ///</summary>
        private bool _interruptable = true;
        /// <summary>
        /// Set only by OnEnd. Once it is true, Cancel does nothing and OnCancel skips the action
        /// callbacks.
        /// </summary>
        private bool _cmdComplete = false;
        /// <summary>
        /// Null until Build finds at least one action; Invoke refuses to run without it.
        /// </summary>
        private IObservable<Unit> task;
        /// <summary>
        /// The live subscription. Disposing it stops the running tasks and raises OnCancel through
        /// DoOnCancel.
        /// </summary>
        private System.IDisposable taskProcess;
        private Dictionary<string, string> customAttribute = new Dictionary<string, string>();//指令自定义属性

        public Dictionary<string, string> CustomAttribute
        {
            get => customAttribute;
        }

        public int ActionCount
        {
            // CommandQueue and MessageCommandListManager treat 0 as nothing to run.
            get { return this.actionList.Count + this.coroutineActionList.Count; }
        }

        public string QueueName
        {
            set { this.queueName = value; }
            get { return this.queueName; }
        }
        /// <summary>
        /// 提示是否允许打断
        /// </summary>
        public bool Interruptable
        {
            get { return _interruptable; }
            set { _interruptable = value; }
        }
        /// <summary>
        /// 提示指令是否已经完成过
        /// </summary>
        public bool CmdComplete
        {
            get { return _cmdComplete; }
            set { _cmdComplete = value; }
        }
        public string Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }
        public UnityAction<MessageCommand> OnCommandComplete;
        public UnityAction<MessageCommand> OnCommandStart;
        public UnityAction<MessageCommand> OnCommandCancel;
        public MessageCommand()
        {
            // The id is the object's hash code as text, so it is not guaranteed to be unique among
            // commands.
            this.id = this.GetHashCode().ToString();
        }

        public MessageCommand(string tag)
        {
            this.id = this.GetHashCode().ToString();
            this.tag = tag;
        }
        public void AddAction(IAction action)
        {
            if (action != null)
            {
                MessageCommand msgCmd = this;
                // BuildCommand gets a ref to a local copy of this, so assigning a different
                // command there does not replace this one. It runs before the action joins the
                // list.
                action.BuildCommand(ref msgCmd);
                this.actionList.Add(action);
            }
        }
        public void AddAction(IActionCoroutine action)
        {
            if (action != null)
            {
                MessageCommand msgCmd = this;
                action.BuildCommand(ref msgCmd);
                this.coroutineActionList.Add(action);
            }
        }
        /// <summary>
        /// 判断该命令是否包含指定action
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        public bool IsActionContain(string actionName)
        {
            bool flag = false;
            foreach (var item in actionList)
            {
                Common._Log.Info(this, item.GetType().Name);
                // Matches on the simple type name, so "AppHideAction" matches that class in any
                // namespace. Each checked name is logged.
                if (item.GetType().Name.CompareTo(actionName) == 0)
                {
                    flag = true;
                    break;
                }
            }
            foreach (var item in coroutineActionList)
            {
                Common._Log.Info(this, item.GetType().Name);
                if (item.GetType().Name.CompareTo(actionName) == 0)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        public void Build()
        {
            // The pre-build hook runs first, so it can still add or remove actions that the
            // grouping below will see.
            if (MessageCommandManager.Instance.PreBuildExternal != null)
                MessageCommandManager.Instance.PreBuildExternal(this);
            if (this.actionList.Count > 0 || this.coroutineActionList.Count > 0)
            {
                Dictionary<string, IObservable<Unit>> CmdList = new Dictionary<string, IObservable<Unit>>();
                string orderKey = string.Empty;
                for (int i = 0; i < this.actionList.Count; i++)
                {
                    // Actions are grouped by type name, so one order-map key covers every action
                    // of that type.
                    orderKey = this.actionList[i].GetType().Name;
                    //这里添加代码限制字典中商大量重复操作
                    if (CmdList.ContainsKey(orderKey))
                    {
                        // A later action of the same type runs after the earlier one completes.
                        // For actions X1, Y, X2 this gives entry X = Start(X1) followed by X2, and
                        // entry Y = Start(Y).
                        CmdList[orderKey] = CmdList[orderKey].DoOnCompleted(this.actionList[i].Do);
                    }
                    else
                    {
                        IObservable<Unit> task = Observable.Start(this.actionList[i].Do);
                        CmdList.Add(orderKey, task);
                    }
                }
                for (int i = 0; i < this.coroutineActionList.Count; i++)
                {
                    orderKey = this.coroutineActionList[i].GetType().Name;
                    if (CmdList.ContainsKey(orderKey))
                    {
                        // Coroutine actions of the same type are chained with SelectMany, which
                        // starts the next coroutine for each value the previous chain emits.
                        CmdList[orderKey] = CmdList[orderKey].SelectMany(this.coroutineActionList[i].DoCoroutine);
                    }
                    else
                    {
                        IObservable<Unit> task = Observable.FromCoroutine(this.coroutineActionList[i].DoCoroutine);
                        CmdList.Add(orderKey, task);
                    }
                }
                // The groups are then chained or run in parallel according to the order map.
                // Calling Build again replaces task with a fresh build from the current lists.
                task = CommandUtility.GetOrderedTask(CmdList);
            }
            else
            {
                Debug.LogError("Action List is empty! please add action before build");
            }
        }
        /// <summary>
        /// 开始执行
        /// </summary>
        public void Invoke()
        {
            if (task != null)
            {
                // OnCommandStart fires before subscribing, so start handlers run ahead of any
                // action.
                this.OnStart();
                // Completion raises OnEnd, and disposal of taskProcess raises OnCancel.
                taskProcess = task.DoOnCompleted(this.OnEnd).DoOnCancel(this.OnCancel).Subscribe();
            }
            else
            {
                Debug.LogError("task is null please build before invoke!");
            }
        }

        /// <summary>
        /// 立即停止执行
        /// </summary>
        public void Cancel()
        {
            if (taskProcess != null)
            {
                // A completed command ignores Cancel, and a command that was never invoked has no
                // subscription, so in both cases the call does nothing.
                if (_cmdComplete == false)
                {
                    taskProcess.Dispose();
                }
            }
        }

        #region Interface_Method

        private void OnStart()
        {
            if (this.OnCommandStart != null)
                OnCommandStart(this);
        }

        private void OnEnd()
        {
            // Completion also re-allows interruption, so a queue treats this finished command as
            // interruptable.
            _cmdComplete = true;
            _interruptable = true;
            if (OnCommandComplete != null)
                OnCommandComplete(this);
        }

        private void OnCancel()
        {
            // Interruptable is reset whether or not the command had completed. Only an unfinished
            // command notifies its actions and its OnCommandCancel listeners.
            _interruptable = true;
            if (!_cmdComplete)
            {
                //防止出现无法Cancel的情况

                for (int i = 0; i < this.actionList.Count; i++)
                {
                    this.actionList[i].OnCancel();
                }
                for (int i = 0; i < this.coroutineActionList.Count; i++)
                {
                    this.coroutineActionList[i].OnCancel();
                }
                if (OnCommandCancel != null)
                    OnCommandCancel(this);
            }
        }
        #endregion

        public bool ContainsAction<T>(out T target)
        {
            target = default(T);
            // Matches by simple type name and casts the first hit to T; synchronous actions are
            // checked before coroutine ones.
            string targetTypeName = typeof(T).Name;
            for (int i = 0; i < this.actionList.Count; i++)
            {
                string typeName = actionList[i].GetType().Name;
                if (typeName == targetTypeName)
                {
                    target = (T)actionList[i];
                    return true;
                }
            }
            for (int i = 0; i < this.coroutineActionList.Count; i++)
            {
                string typeName = coroutineActionList[i].GetType().Name;
                if (typeName == targetTypeName)
                {
                    target = (T)coroutineActionList[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 移除Action
        /// </summary>
        /// <param name="action"></param>
        public void RemoveActionCoroutine(IActionCoroutine action)
        {
            // Removing an action after Build changes ActionCount and the lookups, but not the
            // already built task, which still runs that action.
            if (coroutineActionList.Contains(action))
            {
                coroutineActionList.Remove(action);
            }
        }
        public void RemoveAction(IAction action)
        {
            if (actionList.Contains(action))
            {
                actionList.Remove(action);
            }
        }
    }
}
