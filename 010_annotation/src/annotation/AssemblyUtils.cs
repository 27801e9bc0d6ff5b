/*
 * Reflection helpers that collect a type's instance fields or properties by name, optionally
 * keeping only those that carry a given attribute, and that load an assembly from a file's bytes.
 * The annotation serializer walks an object's fields through GetClassFieldInfo.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace annotation
{
    public class AssemblyUtils
    {
        /// <summary>
        /// Walks every instance member, public or not, including fields and methods, and asks for a
        /// property with the same name. Members that are not properties still get an entry, whose
        /// value is null. Overloaded names overwrite the same key. The attribute lookup includes
        /// inherited attributes.
        /// </summary>
        public static Dictionary<string, PropertyInfo> GetClassPropertyInfo(Type type, Type containAttriubte = null)
        {
            Dictionary<string, PropertyInfo> retDictionary = new Dictionary<string, PropertyInfo>();

            MemberInfo[] memberInfos = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            for (int i = 0; i < memberInfos.Count(); ++i)
            {
                if (containAttriubte != null)
                {
                    if (memberInfos[i].GetCustomAttributes(containAttriubte, true).Length > 0)
                    {
                        PropertyInfo propertyInfo = type.GetProperty(memberInfos[i].Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        retDictionary[memberInfos[i].Name] = propertyInfo;
                    }
                }
                else
                {
                    PropertyInfo propertyInfo = type.GetProperty(memberInfos[i].Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    retDictionary[memberInfos[i].Name] = propertyInfo;
                }
            }
            return retDictionary;
        }
        public static Dictionary<string, FieldInfo> GetClassFieldInfo(Type type, Type containAttriubte = null)
        {
            Dictionary<string, FieldInfo>  retDictionary = new Dictionary<string, FieldInfo>();
            // GetFields with these flags does not return private fields declared in base classes,
            // so those never appear in the result.
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            for (int i = 0; i < fieldInfos.Count(); ++i)
            {
                if (containAttriubte != null)
                {
                    if (fieldInfos[i].GetCustomAttributes(containAttriubte, true).Length > 0)
                    {
                        // Add throws if a name is already present, unlike the indexer used in
                        // GetClassPropertyInfo.
                        retDictionary.Add(fieldInfos[i].Name, fieldInfos[i]);
                    }
                }
                else  
                {
                    retDictionary.Add(fieldInfos[i].Name, fieldInfos[i]);
                }
            }
            return retDictionary;
        }
        
        public static Assembly LoadAssemblyByPath(string strAssemblypath)
        {
            // ReadAllBytes runs outside the try, so a missing or unreadable file throws to the
            // caller. Only a failed Assembly.Load is logged and turned into null.
            var bytes = File.ReadAllBytes(strAssemblypath);
            if (bytes == null)
                return null;

            Assembly retAssembly = null;
            try
            {
                retAssembly = Assembly.Load(bytes);
            }
            catch(Exception e)
            {
                Debug.Log(strAssemblypath + "\n" +e);
            }

            if (retAssembly == null)
                return null;

            return retAssembly;
        }
    }
}
