/*
 * Collects IPlayable objects from every concrete type that AssemblyMgr reports as implementing
 * IPlayable across the loaded assemblies. A type with a public property of its own type, such as a
 * singleton Instance, contributes that property's static value. Any other type gets a new instance
 * from its parameterless constructor. ScenePlayer forwards Play, Stop, Pause and Resume to each
 * object in the list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AssemblyManager;
using CustomTypeInterface;
using System.Linq;
namespace GUISceneManager
{
    internal class PlayableTypeLoader
    {
        private static readonly object locker = new object();

        private static volatile PlayableTypeLoader instance = null;
        public static PlayableTypeLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        instance = new PlayableTypeLoader();
                    }
                }
                return instance;
            }
        }

        private List<IPlayable> loadedPlayableObjects = new List<IPlayable>();
        public List<IPlayable> LoadedPlayableObjects
        {
            get
            {
                // An empty list triggers a rescan on every access, so this also runs each time
                // when no IPlayable types are found.
                if (this.loadedPlayableObjects == null || this.loadedPlayableObjects.Count == 0)
                {
                    LoadPlayableObjects();
                }
                return this.loadedPlayableObjects;
            }
        }
        /// <summary>
        /// Appends to loadedPlayableObjects rather than replacing its contents.
        /// </summary>
        public void LoadPlayableObjects()
        {

            List<Type> subTypes = AssemblyMgr.Instance.GetTypeFromAssembly(AppDomain.CurrentDomain.GetAssemblies().ToList(), typeof(IPlayable));
            foreach (var type in subTypes)
            {
                if (type.IsInterface || type.IsAbstract)
                {
                    continue;
                }

                //Singleton object
                PropertyInfo instanceProp = GetInstance(type);
                if (instanceProp != null)
                {
                    // GetValue(null, null) reads the property as a static one, with no target
                    // object.
                    loadedPlayableObjects.Add(instanceProp.GetValue(null, null) as IPlayable);
                }
                else
                {
                    loadedPlayableObjects.Add(Activator.CreateInstance(type) as IPlayable);
                }

            }
        }

        private PropertyInfo GetInstance(Type type)
        {
            PropertyInfo[] infos = type.GetProperties();
            foreach (var info in infos)
            {
                // GetProperties() lists public properties only; the first one whose type equals
                // the inspected type is returned.
                if (info.PropertyType == type)
                {
                    return info;
                }
            }
            return null;
        }

    }
}
