/*
 * Keeps the registry of track classes that tracks are created from by name. The static constructor
 * collects every non-generic type in the executing assembly that derives, directly or indirectly,
 * from SequenceTrackBase; the base itself is excluded. AddExtensions adds such types from other
 * assemblies and skips any whose simple name is already registered. CreateTrack looks a type up by
 * simple name and instantiates it with its parameterless constructor. UEditorXmlSerializer reads
 * the same list as known types.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace NS_Sequence
{
    public class SequenceTrackFactory
    {
        static Type BaseType;
        public static List<Type> trackTypes;

        static  SequenceTrackFactory()
        {
            BaseType = typeof(SequenceTrackBase);

            trackTypes = new List<Type>(from type in Assembly.GetExecutingAssembly().GetTypes()
                        where isinheritToType(type, BaseType)
                        select type);
        }

        //添加代码中声明SequenceTrackBase的继承类
        public static void AddExtensions(List<Assembly> assems)
        {
            foreach (var assem in assems)
            {
                Type[] types = assem.GetTypes();
                foreach (Type type in types)
                {
                    if (isinheritToType(type, typeof(SequenceTrackBase)))
                    {
                        // Lookup is by simple name only, so a second class with the same name in
                        // another namespace would be unreachable; it is logged and skipped
                        // instead.
                        if (trackTypes.Exists((key) => { return type.Name == key.Name; }))
                        {
                            Debug.LogWarning("duplicate track:" + type.Name + ", rename it?");
                            continue;
                        }
                        trackTypes.Add(type);
                    }
                }
            }
        }

        static bool isinheritToType(Type orgintype,Type basetype)
        {
            if (orgintype.IsGenericType)
                return false;

            // Starts from the parent type, so basetype itself is never counted as inheriting from
            // itself.
            Type t = orgintype.BaseType;
            while (t != null)
            {
                if (t.Equals(basetype))
                {
                    return true;
                }
                t = t.BaseType;
            }
            return false;
        }

        public static SequenceTrackBase CreateTrack(string name)
        {
            var type = trackTypes.FirstOrDefault(t => t.Name == name);

            if (type == null)
            {
                // An unknown name gives null rather than an exception.
                return null;
            }

            var track = type.Assembly.CreateInstance(type.FullName);

            return track as SequenceTrackBase;
        }
    }
}
