/*
 * Action tied to a GameObject. It runs its coroutines on the object's own ActionController, adding
 * one if missing, and stops itself once the object is destroyed.
 */
using UnityEngine;

namespace AgentSystemAction
{
    public abstract class GOAsyncActionBase : AsyncActionBase
    {
        /// <summary>
        /// 执行异步方法的物体
        /// </summary>
        GameObject owner;
        public GameObject Owner { get { return owner; } protected set { owner = value; } }

        public GOAsyncActionBase(GameObject owner)
        {
            Owner = owner;
            actionController = Owner.GetComponent<ActionController>();
            if (actionController == null)
            {
                actionController = Owner.AddComponent<ActionController>();
            }
            actionController.AddAction(this);
        }

        protected internal override void OnUpdate(float deltaTime)
        {
            // Unity's == treats a destroyed GameObject as null, so destroying the owner stops a
            // running action at its next update.
            if (Owner == null && Status == ActionStatus.Running)
            {                                
                Stop();
                return;
            }

            base.OnUpdate(deltaTime);
        }
    }
}
