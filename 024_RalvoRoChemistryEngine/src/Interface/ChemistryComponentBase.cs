/*
 * Base for chemistry components that holds the id given by OnCreate and a value-change event.
 * RegisterValueChangeHandler adds a handler only once, UnRegisterValueChangeHandler removes it,
 * RaiseValueChangedEvent sends the id and the changed data to every handler, and OnRemove drops
 * them all. OnCreate should run before any raise, otherwise the event arguments carry a null id.
 */
using System;
using RalvoRo.ChemistryEngine.Events;

namespace RalvoRo.ChemistryEngine.Interface
{
    public abstract class ChemistryComponentBase
    {
        private string componentId;
        private readonly ChemistryComponentType componentType;

        public string ComponentID { get { return componentId; } }
        public virtual ChemistryComponentType ComponentType { get { return componentType; }}
        internal abstract bool RegisterAffair(Action affair);

        #region events
        /// <summary>
        /// Fires after component changed
        /// </summary>
        protected event EventHandler<ChemistryValueChangeEventArgs> OnValueChanged;
        #endregion

        #region range events
        /// <summary>
        /// register for ChemistryComponent information operation event
        /// </summary>
        /// <param name="handler">reaction event handler</param>
        public void RegisterValueChangeHandler(EventHandler<ChemistryValueChangeEventArgs> handler)
        {
            // Delegates compare by target and method, so registering the same handler twice leaves
            // just one subscription.
            if (OnValueChanged != null)
            {
                Delegate[] evs = OnValueChanged.GetInvocationList();
                foreach (var ev in evs)
                {
                    if (handler == ev)
                    {
                        return;
                    }
                }
                OnValueChanged += handler;
            }
            else
            {
                OnValueChanged += handler;
            }
        }

        /// <summary>
        /// unRegister for ChemistryComponent information operation event
        /// </summary>
        /// <param name="handler">reaction event handler</param>
        public void UnRegisterValueChangeHandler(EventHandler<ChemistryValueChangeEventArgs> handler)
        {
            if (OnValueChanged != null)
            {
                bool isFind = false;
                Delegate[] evs = OnValueChanged.GetInvocationList();
                foreach (var ev in evs)
                {
                    if (handler == ev)
                    {
                        isFind = true;
                        break;
                    }
                }
                // A handler that was never registered leaves the event unchanged.
                if (isFind)
                {
                    OnValueChanged -= handler;
                }
            }
        }
        #endregion

        internal virtual void OnCreate(string componentId)
        {
            this.componentId = componentId;
        }

        internal virtual void OnRemove()
        {
            // Clearing the event detaches every subscriber at once, so a removed component stops
            // notifying them.
            OnValueChanged = null;
        }

        internal void RaiseValueChangedEvent(DataStruct[] changedDatas)
        {
            // Handlers run synchronously on the caller's thread in subscription order, with this
            // component as sender.
            if (OnValueChanged != null)
            {
                OnValueChanged(this, new ChemistryValueChangeEventArgs(this.componentId, changedDatas));
            }
        }
    }
}
