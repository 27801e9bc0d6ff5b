/*
 * Base for bridge objects that wrap one chemistry engine component and pass its value changes on
 * to a registered callback. A derived class sets engineComp in BindComponent and then calls
 * BindValueChangedEvent. From then on, OnComponentValueChanged turns each engine change event into
 * ValueChangedEventArgs for the callback stored under the component's ID. Callbacks are keyed by
 * the current ID, so they can only be registered after binding.
 */
using DallaVio;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;
using System;
using System.Collections.Generic;

namespace LanteVia
{
    public abstract class BaseChemistryAction : ASETool.CKVCClass, IBaseChemistryAction
    {
        protected class ValueChangeCallback
        {
            public string componentId;
            public EventHandler<ValueChangedEventArgs> handler;
        }

        protected List<ValueChangeCallback> valueChangedCallbacks = new List<ValueChangeCallback>();

        protected ChemistryComponentBase engineComp;

        /// <summary>
        /// This is empty while no component is bound, which makes callback registration a no-op.
        /// </summary>
        public virtual string ID
        {
            get
            {
                if (engineComp != null)
                {
                    return engineComp.ComponentID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public abstract void UnbindComponent();
        public abstract bool BindComponent(string componentId);

        public void RegisterValueChangeCallback(EventHandler<ValueChangedEventArgs> callback)
        {
            if (string.IsNullOrEmpty(ID))
            {
                return;
            }

            // At most one callback is kept per component ID; a later registration with a different
            // handler is ignored and the first one stays.
            if(valueChangedCallbacks.Find(cb => cb.componentId == ID) == null)
            {
                valueChangedCallbacks.Add(new ValueChangeCallback { componentId = ID, handler = callback });
            }
        }

        public void UnregisterValueChangeCallback(EventHandler<ValueChangedEventArgs> callback)
        {
            if (string.IsNullOrEmpty(ID))
            {
                return;
            }

            // The handler argument is not compared, so every callback stored under the current ID
            // is removed.
            valueChangedCallbacks.RemoveAll(cb => cb.componentId == ID);
        }
        protected void BindValueChangedEvent()
        {
            if (engineComp != null)
            {
                engineComp.RegisterValueChangeHandler(OnComponentValueChanged);
            }
        }

        protected void UnbindValueChangedEvent()
        {
            if (engineComp != null)
            {
                engineComp.UnRegisterValueChangeHandler(OnComponentValueChanged);
            }
        }

        private void OnComponentValueChanged(object sender, ChemistryValueChangeEventArgs eventArgs)
        {
            // Changes for a component ID with no registered callback are dropped.
            ValueChangeCallback cb = valueChangedCallbacks.Find(c => c.componentId == eventArgs.componentId);

            if (cb != null)
            {
                ValueChangedEventArgs chemistryEventArgs = new ValueChangedEventArgs(eventArgs.componentId);
                chemistryEventArgs.mList = new List<ValueChangedEventArgs.ParamObject>();
                // Each changed datum is copied into a ParamObject with its property name, old
                // value and new value, in the engine's order.
                for (int i = 0; i < eventArgs.changedDatas.Length; i++)
                {
                    DataStruct item = eventArgs.changedDatas[i];
                    chemistryEventArgs.mList.Add(new ValueChangedEventArgs.ParamObject(item.PropName, item.OldValue, item.NewValue));
                }
                cb.handler(this, chemistryEventArgs);
            }
        }

        object IBaseChemistryAction.Get(string attrName)
        {
            return base.Get(attrName);
        }

        void IBaseChemistryAction.Set(string attrName, object attrValue)
        {
            base.Set(attrName, attrValue);
        }
    }
}
