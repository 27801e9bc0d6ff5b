/*
 * Central registry that owns the active axis components and answers axis queries for the whole
 * input system. Components are resolved from the dependency container by SRAxisComponentType,
 * attached to one shared event object, and kept in m_axisComponents. Load creates components from
 * a versioned JSON config and hands each entry to that component's UnSerialization. The query
 * methods walk m_axisComponents in order and then apply an optional response chain filter.
 * Components take themselves out of the list through RemoveAxisComData when destroyed.
 */
using System;
using System.Collections.Generic;
using Autofac;
using UnityEngine;
using LitJson;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;

namespace SRInputEventSystemLib
{
    [Register(Singleton = true)]
    public class SRAxisManager : ISRAxisManger
    {
        /// <summary>
        /// The order in which components are added decides whose value wins in GetAxis and
        /// GetAxisRaw.
        /// </summary>
        List<ISRAxisComponentBase> m_axisComponents = new List<ISRAxisComponentBase>();
        ISREventObject _eventObject = null;

        /// <summary>
        /// A config file must carry exactly this string under "Version", or Load rejects it.
        /// </summary>
        string Vresion
        {
            get
            {
                return "2.0.1";
            }
        }

        /// <summary>
        /// Lazily reuses the common event object. If there is none, it creates one with trigger
        /// type TriggerSolution and registers it as common, so every axis component ends up on the
        /// same object.
        /// </summary>
        ISREventObject eventObject
        {
            get
            {
                if (_eventObject == null)
                {
                    _eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
                    if (_eventObject == null)
                    {
                        _eventObject = SREventFacade.eventObjManager.CreateEventObj();

                        _eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;

                        SREventFacade.eventObjManager.SetCommonEventObj(_eventObject);
                    }
                }                
                return _eventObject;
            }
        }

        /// <summary>
        /// Returns true even when the file could not be opened, in which case nothing is loaded.
        /// </summary>
        public bool InitConfig(string fileName)
        {
            SRConfigLoader loader = new SRConfigLoader(fileName);
            if (loader.OpenConfigFile())
            {
                Load(loader.GetContext());
            }
            return true;
        }

        /// <summary>
        /// Logs and stops on a null document or a version mismatch. Each element of "AxisCom" has
        /// its "type" parsed case-insensitively into SRAxisComponentType, and the whole element is
        /// passed to that component's UnSerialization, which reads its own array such as
        /// "AxisClick".
        /// </summary>
        void Load(JsonData json)
        {
            if (json == null)
            {
                Debug.LogError("json 为空，请检查");
                return;
            }
            if (json["Version"] == null || !json["Version"].AsString.Equals(Vresion))
            {
                Debug.LogError("json 版本不一致，请检查");
                return;
            }
            if (json["AxisCom"].IsArray)
            {
                foreach (var axisData in json["AxisCom"])
                {
                    SRAxisComponentType axisType = (SRAxisComponentType)Enum.Parse(typeof(SRAxisComponentType), axisData["type"].AsString, true);
                    //可以创建成别的比如TouchScale 但是LoadJson成对应Json的参数就好了
                    ISRAxisComponentBase axisComponent = CreateAxisCompoment(axisType);
                    axisComponent.UnSerialization(axisData);
                }
            }
        }

        /// <summary>
        /// Only removes the list entry. Detaching from the event object is left to the caller, as
        /// in the components' Destroy.
        /// </summary>
        public void RemoveAxisComData(ISRAxisComponentBase com)
        {
            if (m_axisComponents.Contains(com))
            {
                m_axisComponents.Remove(com);
            }
        } 

        /// <summary>
        /// Returns any component already on the shared event object that is a T, whatever comType
        /// says. Otherwise it resolves by comType, casts to T, attaches the result and records it.
        /// </summary>
        public T CreateAxisCompoment<T>(SRAxisComponentType comType) where T : ISRAxisComponentBase
        {
            foreach (var com in eventObject.GetAllComponent())
            {
                if(com is T)
                {
                    return (T)com;
                }
            }

            T aixComponent = (T)DependencyInjection.Container.ResolveKeyed<ISRAxisComponentBase>(comType);

            SREventComponent eventSSComponent = aixComponent as SREventComponent;

            eventObject.AddEventComponent(eventSSComponent);

            m_axisComponents.Add(aixComponent);

            return aixComponent;
        }

        /// <summary>
        /// Resolves first and returns the instance unchanged if it is already in the list, so
        /// asking twice for a type that resolves to the same instance does not attach it twice.
        /// </summary>
        public ISRAxisComponentBase CreateAxisCompoment(SRAxisComponentType comType)
        {
            ISRAxisComponentBase aixComponent = DependencyInjection.Container.ResolveKeyed<ISRAxisComponentBase>(comType);

            if (m_axisComponents.Contains(aixComponent))
            {
                return aixComponent;
            }

            SREventComponent eventSSComponent = aixComponent as SREventComponent;

            eventObject.AddEventComponent(eventSSComponent);

            m_axisComponents.Add(aixComponent);

            return aixComponent;
        }

        /// <summary>
        /// Returns the first listed component that is a T. When none is, it logs a message and
        /// returns default(T).
        /// </summary>
        public T GetAxisCompoment<T>() where T : ISRAxisComponentBase
        {
            foreach (var com in m_axisComponents)
            {
                if(com is T)
                {
                    return (T)com ;
                }
            }
            Debug.Log("<color=red> Please Add AxisComponent </color>");
            return default(T);
        }

        /// <summary>
        /// The count is read once at the start, and each pass removes the current head of the list
        /// through RemoveAxisCom.
        /// </summary>
        public void ClearAxisComponent()
        {
            for (int i = m_axisComponents.Count; i > 0; i--)
            {
                RemoveAxisCom(m_axisComponents[0]);
            }
        }

        /// <summary>
        /// Returns 0 while the application is unfocused. Otherwise the first component giving a
        /// non-zero value wins. With responChainID -1 that value is returned as is; any other ID
        /// must equal the active response ID, or the result is 0. For example, if the mouse gives 0
        /// and the custom axis gives 1.5 for "Zoom", the result is 1.5 for -1 or the active ID, and
        /// 0 for any other ID.
        /// </summary>
        public float GetAxis(string axisName, int responChainID = -1)
        {
            float _value = 0;

            if (IgnoreAxisInput())
            {
                return _value;
            }
            
            foreach (var com in m_axisComponents)
            {
                _value = com.GetAxis(axisName);
                if (_value != 0)
                {
                    break;
                }
            }

            if(-1 == responChainID)
            {
                return _value;
            }

            if (responChainID != SRVLInputManager.GetActiveResponID())
            {
                return 0;
            }

            return _value;
        }

        /// <summary>
        /// Uses the same order, focus check and response chain filter as GetAxis, applied to raw
        /// values.
        /// </summary>
        public float GetAxisRaw(string axisName, int responChainID = -1)
        {
            float _value = 0;

            if (IgnoreAxisInput())
            {
                return _value;
            }

            foreach (var com in m_axisComponents)
            {
                _value = com.GetAxisRaw(axisName);
                if (_value != 0)
                {
                    break;
                }
            }

            if (-1 == responChainID)
            {
                return _value;
            }

            if (responChainID != SRVLInputManager.GetActiveResponID())
            {
                return 0;
            }

            return _value;
        }

        public void Init()
        {            
        }

        /// <summary>
        /// Matches by reference among the event object's components, detaches the match, and drops
        /// it from m_axisComponents.
        /// </summary>
        public void RemoveAxisCom(ISRAxisComponentBase com)
        {
            List<ISREventComponent> list = eventObject.GetAllComponent();
            for (int i= 0; i < list.Count;i++)            
            {
                if(list[i]==com)
                {
                    eventObject.RemoveEventComponent(list[i]);
                    if (m_axisComponents.Contains(com))
                    {
                        m_axisComponents.Remove(com);
                    }
                }
            }
        }

        /// <summary>
        /// The |= evaluates every component instead of stopping at the first true, so each
        /// component sees the query. This matters for components whose Down check updates their own
        /// state. Unlike GetAxis, there is no focus check here.
        /// </summary>
        public bool GetAxisDown(string axisName, int responChainID = -1)
        {           
            bool _value = false;            
            foreach (var com in m_axisComponents)
            {
                _value |= com.GetAxisDown(axisName);
            }

            if (-1 == responChainID)
            {
                return _value;
            }

            if (responChainID != SRVLInputManager.GetActiveResponID())
            {
                return false;
            }
            return _value;
        }

        /// <summary>
        /// Combined across all components as in GetAxisDown, with the same response chain filter.
        /// </summary>
        public bool GetAxisPress(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var com in m_axisComponents)
            {
                _value |= com.GetAxisPress(axisName);                
            }

            if (-1 == responChainID)
            {
                return _value;
            }

            if (responChainID != SRVLInputManager.GetActiveResponID())
            {
                return false;
            }
            return _value;
        }

        /// <summary>
        /// Combined across all components as in GetAxisDown, with the same response chain filter.
        /// </summary>
        public bool GetAxisUp(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var com in m_axisComponents)
            {
                _value |= com.GetAxisUp(axisName);
            }

            if(-1==responChainID)
            {
                return _value;
            }

            if (responChainID != SRVLInputManager.GetActiveResponID())
            {
                return false;
            }

            return _value;
        }

        /// <summary>
        /// Makes GetAxis and GetAxisRaw read zero whenever the application lacks focus.
        /// </summary>
        bool IgnoreAxisInput()
        {
            //应用程序没有聚焦
            if (!Application.isFocused)
            {
                return true;
            }
            return false;
        }
    }
}
