/*
 * Base for asynchronous actions driven by an ActionController. Play creates a fresh
 * ActionOperation handle, marks the action Running and calls OnStart. Subclasses usually start a
 * routine through RunActionCoroutine, which sets Stop when the routine ends. Every change into
 * Stop, whether by completion, Stop() or Dispose, runs OnStop and then raises OnComplete.
 * Parameters come from a lazily created nested Param class found by reflection.
 */
using System;
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace AgentSystemAction
{
    public abstract class AsyncActionBase : IAsyncAction
    {
        /// <summary>
        /// Controller that runs this action's coroutines and calls its OnUpdate; the constructor
        /// registers the action with the shared controller.
        /// </summary>
        internal ActionController actionController;

        /// <summary>
        /// ActionCoroutine状态
        /// 记录在执行具体Action的协程
        /// </summary>
        protected Coroutine mActionCoroutine;
        /// <summary>
        /// Operation the action's routine is currently waiting on, kept so that stopping this
        /// action can stop that one too.
        /// </summary>
        protected ActionOperation mActionCoroutineExecuting;

        protected ActionOperation mActionOper;

        private int id = 0;

        private static int curr_id = 1;
        /// <summary>
        /// Ids come from a shared counter starting at 1 and are assigned on the first read of Id,
        /// so they follow first-access order rather than creation order.
        /// </summary>
        private static int NextId { get { return curr_id++; } }

        public event Action<bool> OnComplete;

        public int Id
        {
            get
            {
                if (id == 0)
                {
                    id = NextId;
                }
                return id;
            }
        }

        ActionStatus mStatus;
        public ActionStatus Status
        {
            get
            {
                return mStatus;
            }
            protected set
            {
                // Setting the same value does nothing, so OnStop and OnComplete run only on a real
                // change into Stop; calling Stop() twice fires them once.
                if (mStatus == value)
                {
                    return;
                }
                mStatus = value;
                if (mStatus == ActionStatus.Stop)
                {
                    OnStop();
                    if (OnComplete != null)
                    {
                        OnComplete(true);
                    }
                }
            }
        }

        public AsyncActionBase()
        {
            actionController = ActionController.Instance;
            actionController.AddAction(this);
        }

        ParamBase m_pParam = null;
        /// <summary>
        /// 通过调用InstantiateParam，实现了对提供了对它的实例化
        /// </summary>
        public ParamBase TheParam
        {
            get
            {
                if (m_pParam == null)
                {
                    InstantiateParam();
                }
                return m_pParam;
            }
            set
            {
                if (value == m_pParam)
                {
                    return;
                }
                m_pParam = value;
            }
        }

        public T GetParam<T>() where T : ParamBase
        {
            T pParam = TheParam as T;
            if (pParam == null)
            {
                return null;
            }

            return pParam;
        }

        public virtual void InstantiateParam()
        {
            if (m_pParam != null)
            {
                return;
            }
            // Creates the type named by GetParamTypeFullName from the action's own assembly; if
            // creation fails, m_pParam stays null.
            m_pParam = Common.CreateObjectByClsName<ParamBase>(GetParamTypeFullName(),GetType().Assembly);
        }

        public virtual string GetParamTypeFullName()
        {
            Type t = this.GetType();
            string strParamCls = string.Empty;
            const string realCls = "ActionSystemCommon.ParamBase";
            // Nested types are named with '+', e.g. AgentSystemAction.RoutineAction+Param. A class
            // without such a nested type falls back to the fixed name above.
            strParamCls = t.FullName + "+Param";
            if (t.Assembly.GetType(strParamCls) == null)
            {
                return realCls;
            }
            return strParamCls;
        }

        public virtual string ParamToJsonData()
        {
            return TheParam.ToJsonData();
        }

        public virtual bool ParamFromJsonData(string objData)
        {
            // Overwrites the existing param object's fields in place. Null or empty JSON returns
            // false and leaves the fields unchanged.
            if (!TheParam.FromJsonDataOverwrite(objData))
            {
                return false;
            }

            var bakup = m_pParam;
            m_pParam = null;
            this.TheParam = bakup;
            return true;
        }

        public ActionOperation Play()
        {
            // The interrupt mode matters only for a replay while Running. NoInterupt returns the
            // current handle, DirectPlay starts again without stopping, and StopPrev runs OnStop
            // and OnComplete before restarting.
            if (mActionOper != null && Status == ActionStatus.Running)
            {
                switch (GetParam<ParamBase>().interuptMode)
                {
                    case InteruptMode.NoInterupt:
                        {
                            return mActionOper;
                        }
                    case InteruptMode.DirectPlay:
                        {
                            break;
                        }
                    case InteruptMode.StopPrev:
                        {
                            Stop();
                            break;
                        }
                }
            }

            // Each play gets a new handle. Status is set before OnStart, so a subclass that
            // finishes synchronously can move it to Stop.
            mActionOper = new ActionOperation(this);
            Status = ActionStatus.Running;
            OnStart();
            return mActionOper;
        }

        protected virtual void OnStart() { }

        protected virtual void OnRestart()
        {
            this.Stop();
        }

        public void Stop()
        {
            Status = ActionStatus.Stop;
        }

        protected virtual void OnStop()
        {
            if (mActionCoroutine != null)
            {
                StopCoroutine(mActionCoroutine);
            }

            // Stops the inner action only while its handle is still waiting, so a stop cascades
            // down nested actions such as the current child of a sequence.
            if (mActionCoroutineExecuting != null && mActionCoroutineExecuting.keepWaiting)
            {
                mActionCoroutineExecuting.Stop();
            }

            mActionCoroutine = null;
            mActionCoroutineExecuting = null;
        }

        protected internal virtual void OnUpdate(float deltaTime) { }

        protected virtual Coroutine StartCoroutine(IEnumerator routine)
        {
            return actionController.StartCoroutine(routine);
        }

        protected virtual void StopCoroutine(Coroutine routine)
        {
            actionController.StopCoroutine(routine);
        }

        /// <summary>
        /// 执行一段协程来实现Action，执行结束或调用Stop()后终止执行
        /// </summary>
        protected virtual void RunActionCoroutine(IEnumerator routine, bool syncActionStatus = true)
        {
            if (mActionCoroutine != null)
            {
                Debug.LogWarning("ActionCoroutine has already existed");
            }
            mActionCoroutine = StartCoroutine(ActionRoutine(routine, syncActionStatus));
        }

        IEnumerator ActionRoutine(IEnumerator routine, bool syncActionStatus = true)
        {
            object ret = null;
            // Steps the routine by hand so each yielded value is recorded. A yielded
            // ActionOperation is kept as the one a stop should cascade to.
            while (routine.MoveNext())
            {
                ret = routine.Current;
                mActionCoroutineExecuting = ret as ActionOperation;
                yield return ret;
            }
            // With syncActionStatus the last yielded value becomes the result; a routine ending
            // with yield return 5 gives result 5. Otherwise the action stays Running until it is
            // stopped.
            if (syncActionStatus)
            {
                mActionOper.result = ret;
                Status = ActionStatus.Stop;
            }
            mActionCoroutine = null;
        }


        bool disposedValue = false;
        /// <summary>
        /// 不再使用一个Action时，手动释放Action，以免发生内存泄漏
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing. Only Dispose(true) stops a running action
            // and asks the controller to drop it at its next update.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Status == ActionStatus.Running)
                    {
                        Stop();
                    }

                    actionController.RemoveAction(this);
                }

                disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
    }
}
