/*
 * Acts as an entity holding a list of processor components, each bound back to it. AddComponent
 * builds, binds and starts a component, then stores it, and the lookups by type scan the list in
 * insertion order. OnDestroy calls Destroy on each component from a copied array. The ID defaults
 * to a new GUID string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalvoRo.ChemistryEngine.Core
{
    internal class EngineObject
    {
        protected List<EngineProcessor> components = new List<EngineProcessor>();

        public EngineObject()
        {
            this.ID = Guid.NewGuid().ToString();
        }

        public EngineObject(string id)
        {
            this.ID = id;
        }

        public string ID { get; private set; }

        public string Name { get; set; }

        public T AddComponent<T>() where T : EngineProcessor, new()
        {
            var com = new T();
            com.EgnObject = this;
            // Start runs before the component is added, so lookups made inside Start do not yet
            // see it.
            com.Start();
            components.Add(com);
            return com;
        }

        public T GetComponent<T>() where T : EngineProcessor
        {
            foreach (var component in components)
            {
                // Subclasses match too, so the first component assignable to T wins.
                if (component is T)
                    return component as T;
            }
            return null;
        }

        public IEnumerable<T> GetComponents<T>() where T : EngineProcessor
        {
            var typedComponents = new List<T>();
            var comps = components.Where(c => c is T);
            foreach (var comp in comps)
            {
                typedComponents.Add(comp as T);
            }
            return typedComponents;
        }

        public EngineProcessor[] GetAllComponents() => components.ToArray();


        public virtual void OnDestroy()
        {
            var comps = GetAllComponents();
            foreach (var comp in comps)
            {
                comp.Destroy();
            }
        }
    }
}
