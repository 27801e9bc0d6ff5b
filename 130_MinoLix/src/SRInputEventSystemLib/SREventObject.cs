/*
 * Holds the event components attached to one GameObject and manages their lifecycle. Adding a
 * component rejects one whose type is already present as the same or a derived type. The component
 * is then hooked to the global event dispatcher if it handles global events, bound to this object,
 * initialised, and only then stored. Lookups and removals search the list in insertion order and
 * act on the first match. Removal detaches the global listener and unregisters per-update
 * processing before the component's own Destroy runs, and because Destroy can call back into
 * RemoveEventComponent(Type), the removal loops check whether the list has already shrunk.
 */
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using MinoLix.VLEventSystems;
using System.Collections.Generic;
using System;
using System.Reflection;

namespace SRInputEventSystemLib
{

    sealed class SREventObject : ISREventObject
    {
        /// <summary>
        /// This list is public and GetAllComponent returns it directly, so outside code can change
        /// it without the checks in AddEventComponent.
        /// </summary>
        public List<ISREventComponent> m_listComponent = new List<ISREventComponent>();

        private UnityEngine.GameObject _gameobject;
        public UnityEngine.GameObject gameobject
        {
            get
            {
                return _gameobject;
            }

            set
            {
                _gameobject = value;
            }
        }

        private int m_InteractableType = 31;
        public int eventTriggerType
        {
            get { return m_InteractableType; }
            set { m_InteractableType = value; }
        }

        public bool AllowUpcast { get;  set; }

        public void AddEventComponent(ISREventComponent component)
        {
            Type type = component.GetType();
            // CheckType is true when an existing component is an instance of the new type. Adding
            // a base type therefore fails if a subclass is already present, while adding a
            // subclass of a present base type succeeds.
            if (CheckType(type))
            {
                return;
            }
            AddListener(component);

            component.gameobject = gameobject;
            component.eventobject = this;          
            // Init runs before the component joins the list, so lookups on this object made from
            // inside Init do not find it.
            component.Init();
            m_listComponent.Add(component);

        }

        public void AddEventComponent(ISREventComponent component,string strobjPath,string param)
        {
            Type type = component.GetType();
            if (CheckType(type))
            {
                return;
            }
            AddListener(component);

            component.gameobject = gameobject;
            component.eventobject = this;
            // The parameter and path are assigned before Init, so Init can read them.
            component.strParam = param;
            component.objPath=strobjPath;

            component.Init();
            m_listComponent.Add(component);

        }

        /// <summary>
        /// m_listComponent中是否包含指定类
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool CheckType(Type type)
        {
            for (int i = 0; i < m_listComponent.Count; i++)
            {
                if (type.IsInstanceOfType(m_listComponent[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public void Destroy()
        {
            if (m_listComponent.Count == 0)
            {
                return;
            }
            RemoveAllEvent();
        }

        public T GetEventComponent<T>() where T : ISREventComponent
        {
            // Returns the first instance of T in insertion order. When nothing matches, null is
            // cast to T.
            Type type = typeof(T);
            ISREventComponent result=null;
            for (int i = 0; i < m_listComponent.Count; i++)
            {
                if (type.IsInstanceOfType(m_listComponent[i]))
                {
                    return (T)m_listComponent[i];
                }               
            }
            return (T)result;
        }

        public ISREventComponent GetEventComponent(Type type)
        {
            ISREventComponent result=null;
            for(int i = 0; i < m_listComponent.Count; i++)
            {
                if (type.IsInstanceOfType(m_listComponent[i]))
                {
                    return m_listComponent[i];
                }

            }
            return result;
        }
        /// <summary>
        /// Matches only the short name of the exact runtime type, so base type names and namespaces
        /// are not considered.
        /// </summary>
        public ISREventComponent GetEventComponent(string strType)
        {
            for (int i = 0; i < m_listComponent.Count; i++)
            {
                if (m_listComponent[i].GetType().Name == strType)
                {
                    return  m_listComponent[i];
                }
            }

            return null;
        }

        public void Init()
        {
            
        }

        /// <summary>
        /// Detaches and unregisters the first match without calling its Destroy.
        /// SREventComponent.Destroy uses this overload, which keeps removal from recursing.
        /// </summary>
        public void RemoveEventComponent(Type type)
        {
            for (int i = 0; i < m_listComponent.Count; i++)
            {
                if (type.IsInstanceOfType(m_listComponent[i]))
                {

                    RemoveListener(m_listComponent[i]);
                    SREventFacade.eventObjManager.UnRegistProcess(m_listComponent[i]);
                    m_listComponent.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveEventComponent(ISREventComponent component)
        {
            // Matching uses the argument's runtime type, so the entry removed is the first one of
            // that type and not necessarily the same instance.
            Type type = component.GetType();
            int count = m_listComponent.Count;
            for (int i = 0; i < count; i++)
            {
                if (type.IsInstanceOfType(m_listComponent[i]))
                {
                    RemoveListener(m_listComponent[i]);
                    SREventFacade.eventObjManager.UnRegistProcess(m_listComponent[i]);
                    m_listComponent[i].Destroy();
                    // Destroy may already have removed the entry through
                    // RemoveEventComponent(Type), for example shrinking the count from 3 to 2.
                    // Removing again at i would then take a different component, so the loop
                    // stops.
                    if (m_listComponent.Count != count)
                    {
                        break;
                    }
                    m_listComponent.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveEventComponent<T>() where T : ISREventComponent
        {
            Type type = typeof(T);
            int count = m_listComponent.Count;
            for (int i = 0; i < count; i++)
            {
                if (type.IsInstanceOfType(m_listComponent[i]))
                {
                    RemoveListener(m_listComponent[i]);
                    SREventFacade.eventObjManager.UnRegistProcess(m_listComponent[i]);
                    m_listComponent[i].Destroy();
                    if (m_listComponent.Count != count)
                    {
                        break;
                    }
                    m_listComponent.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveAllEvent()
        {
            int count = m_listComponent.Count;
            for (int i = 0; i < count; i++)
            {
                // Always takes the head entry. Each pass removes it, either inside Destroy or in
                // the check below, so the next component moves to index 0. The loop runs the
                // original count of times, and Clear removes anything left over.
                ISREventComponent component  = m_listComponent[0];
                RemoveListener(component);
                SREventFacade.eventObjManager.UnRegistProcess(component);
                component.Destroy();
                if (component != null&& m_listComponent.Contains(component))
                {
                    m_listComponent.Remove(component);
                }
                
            }
            m_listComponent.Clear();
        }

        public void RemoveListener(ISREventComponent component)
        {
            // Only global-event handlers are registered with SRGlobalExecuteEvents, so other
            // components need no detach.
            if (component is ISRGlobalEventSystemHandler)
            {
                SRGlobalExecuteEvents.RemoveListener((ISRGlobalEventSystemHandler)component);
            }
        }

        public void AddListener(ISREventComponent component)
        {
            if (component is ISRGlobalEventSystemHandler)
            {
                // IgnoreGlobalEvent is read only at add time, so changing it later neither adds
                // nor removes the listener.
                if (component.IgnoreGlobalEvent)
                {
                    return;
                }
                SRGlobalExecuteEvents.AddListener((ISRGlobalEventSystemHandler)component);
            }
        }

        public List<ISREventComponent> GetAllComponent()
        {
            return m_listComponent;
        }
    }
}
