/*
 * Runs registered async actions each frame. Update calls OnUpdate on every Running action, then
 * applies the additions and removals queued since the last frame. Because changes are queued,
 * actionList stays unchanged while it is iterated, so code inside OnUpdate may construct or remove
 * actions. Instance lazily creates a persistent shared controller, and GameObjects may also carry
 * their own.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Linq;

namespace AgentSystemAction
{
    /*
     * 控制器，作为异步方法是否执行的容器
    */
    public class ActionController : MonoBehaviour
    {
        /// <summary>
        /// Active list; addList and removeList hold changes until the end of the next Update.
        /// </summary>
        List<AsyncActionBase> actionList = new List<AsyncActionBase>();
        List<AsyncActionBase> addList = new List<AsyncActionBase>();
        List<AsyncActionBase> removeList = new List<AsyncActionBase>();

        static ActionController instance;

        public static ActionController Instance
        {
            get
            {
                // Unity's == also treats a destroyed controller as null, so a new one is created
                // in that case too.
                if (instance == null)
                {
                    var go = new GameObject("ActionController");
                    GameObject.DontDestroyOnLoad(go);
                    instance = go.AddComponent<ActionController>();
                }

                return instance;
            }
        }

        public void AddAction(AsyncActionBase action)
        {
            addList.Add(action);
        }

        public void RemoveAction(AsyncActionBase action)
        {
            removeList.Add(action);
        }


        public T GetAction<T>() where T : AsyncActionBase
        {
            AsyncActionBase result;
            // Searches active actions first, then those still waiting to be added, so an action
            // can be found right after it is constructed. Actions already queued for removal are
            // still returned.
            result = actionList.FirstOrDefault(x => x is T);
            if (result != null)
                return result as T;

            result = addList.FirstOrDefault(x => x is T);
            if (result != null)
                return result as T;

            return default(T);
        }

        public AsyncActionBase GetAction(string actionClass)
        {
            AsyncActionBase result;
            // Compares the short type name without namespace, e.g. LuaFunctionAction.
            result = actionList.FirstOrDefault(x => x.GetType().Name == (actionClass));
            if (result != null)
                return result;

            result = addList.FirstOrDefault(x => x.GetType().Name == (actionClass));
            if (result != null)
                return result;

            return null;
        }

        public List<T> GetActions<T>() where T : AsyncActionBase
        {
            List<T> list = new List<T>();
            list.AddRange(actionList.OfType<T>());
            list.AddRange(addList.OfType<T>());
            return list;
        }


        public List<AsyncActionBase> GetActions(string actionClass)
        {
            List<AsyncActionBase> list = new List<AsyncActionBase>();
            list.AddRange(actionList.Where(x =>
                    x.GetType().GetTypeInfo().Name == (actionClass)));

            list.AddRange(addList.Where(x =>
                            x.GetType().GetTypeInfo().Name == (actionClass)));

            return list;
        }
        
        void Update()
        {
            float deltaTime = Time.deltaTime;
            for (var i = 0; i < actionList.Count; ++i)
            {
                if (actionList[i].Status == ActionStatus.Running)
                {
                    actionList[i].OnUpdate(deltaTime);
                }
            }

            // Additions are applied before removals, so an action added and removed in the same
            // frame ends up absent. A new action gets its first OnUpdate on the following frame.
            for (var i = 0; i < addList.Count; ++i)
            {
                actionList.Add(addList[i]);
            }

            for (var i = 0; i < removeList.Count; ++i)
            {
                actionList.Remove(removeList[i]);
            }

            addList.Clear();
            removeList.Clear();
        }

        void OnDestroy()
        {
            // Disposing each action stops any that are still running.
            foreach (var action in actionList)
                action.Dispose();

            actionList = null;
        }
    }
}
