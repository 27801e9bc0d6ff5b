/*
 * Event object that holds ISREventComponent instances and exposes one settable GameObject.
 * Components are added with or without an object path and parameter. They are fetched by Type, by
 * generic type or by type-name string, and removed singly, by type or all together.
 */
namespace SRInputEventSystemLib
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public interface ISREventObject
    {
        void AddEventComponent(ISREventComponent component);
        void AddEventComponent(ISREventComponent component, string strobjPath, string param);
        void Destroy();
        List<ISREventComponent> GetAllComponent();
        ISREventComponent GetEventComponent(System.Type type);
        T GetEventComponent<T>() where T: ISREventComponent;
        ISREventComponent GetEventComponent(string strType);
        void Init();
        void RemoveAllEvent();
        void RemoveEventComponent(ISREventComponent component);
        void RemoveEventComponent(System.Type type);
        void RemoveEventComponent<T>() where T: ISREventComponent;

        UnityEngine.GameObject gameobject { get; set; }

        bool AllowUpcast { get; set; }

        int eventTriggerType { get; set; }
    }
}
