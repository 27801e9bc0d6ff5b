using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace NS_Sequence
{
    ///<summary>
    /// 录制控制器: lives while a sequence records (Sequence.BeginRecord to EndRecord) and is updated
    /// with it; a controller from a RecordControllerExtension assembly drives the object being
    /// recorded. This base one drives nothing: the object is moved by the user or the host.
    ///</summary>
    public class RecordController
    {
        protected Sequence sequence;

        public virtual void Init(Sequence sequence)
        {
            this.sequence = sequence;
        }

        public virtual void Update(double deltaTime)
        {
        }

        public virtual void OnDestroy()
        {
        }
    }

    /// <summary>
    /// The record controllers by short name: this assembly's and those of the assemblies handed to
    /// SequenceControl.Init.
    /// </summary>
    public class RecordControllerFactory
    {
        public static List<Type> controllerTypes = new List<Type> { typeof(RecordController) };

        public static void AddExtensions(List<Assembly> assems)
        {
            foreach (var assem in assems)
            {
                foreach (Type type in assem.GetTypes())
                {
                    if (type.IsAbstract || type.IsGenericType || !type.IsSubclassOf(typeof(RecordController)))
                        continue;
                    if (controllerTypes.Exists(t => t.Name == type.Name))
                    {
                        if (!controllerTypes.Contains(type))
                            Debug.LogWarning("duplicate record controller:" + type.Name + ", rename it?");
                        continue;
                    }
                    controllerTypes.Add(type);
                }
            }
        }

        /// <summary>
        /// The controller of that name; an unknown or empty name gives the base controller.
        /// </summary>
        public static RecordController CreateController(string type)
        {
            Type found = controllerTypes.FirstOrDefault(t => t.Name == type) ?? typeof(RecordController);
            return (RecordController)Activator.CreateInstance(found);
        }
    }
}
