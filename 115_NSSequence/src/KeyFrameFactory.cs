using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace NS_Sequence
{
    /// <summary>
    /// The keyframe types by short name, as SequenceTrackFactory holds the tracks: this assembly's and
    /// those of the extension assemblies handed to SequenceControl.Init.
    /// </summary>
    public class KeyFrameFactory
    {
        public static List<Type> keyFrameTypes = new List<Type>(
            Assembly.GetExecutingAssembly().GetTypes().Where(IsKeyFrameType));

        static bool IsKeyFrameType(Type type)
        {
            return !type.IsGenericType && !type.IsAbstract && type.IsSubclassOf(typeof(Track_KeyFrame));
        }

        public static void AddExtensions(List<Assembly> assems)
        {
            foreach (var assem in assems)
            {
                foreach (Type type in assem.GetTypes().Where(IsKeyFrameType))
                {
                    // Looked up by short name, like the tracks: a second type of the same name is skipped.
                    if (keyFrameTypes.Exists(key => key.Name == type.Name))
                    {
                        if (!keyFrameTypes.Contains(type))
                            Debug.LogWarning("duplicate keyframe:" + type.Name + ", rename it?");
                        continue;
                    }
                    keyFrameTypes.Add(type);
                }
            }
        }

        /// <summary>
        /// A new keyframe of the named type, or null for an unknown name.
        /// </summary>
        public static Track_KeyFrame CreateKeyFrame(string name)
        {
            Type type = keyFrameTypes.FirstOrDefault(t => t.Name == name);
            if (type == null)
                return null;
            return Activator.CreateInstance(type) as Track_KeyFrame;
        }
    }
}
