/*
 * Creates modifier data, loader proxies and loader workers by reflection, from a modifier type or
 * a type name. Each factory method builds a full type name and checks its own static cache list
 * first. On a miss it searches the executing assembly's types and adds the hit to that cache. It
 * then instantiates the type through its parameterless constructor. For proxies and workers it
 * also injects the owner, the input and a callback, matched by property name or by field type.
 * Each method returns null on a rejected input, an unknown type or a failed cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonUtility;
using GZFramework;
using Render.Arm;
using UnityEngine;

namespace HDAvatarEditer
{
    public class ModifierFactory
    {
        private static Type[] IModifierDataType = LoadTypes(typeof(IModifierData));

        private static Type[] LoadProxyTypes = LoadTypes(typeof(ILoaderProxy));
        /// <summary>
        /// Snapshot of the executing assembly's types, taken once at type initialisation; the name
        /// searches below look only here, so types in other assemblies are never found.
        /// </summary>
        private static Type[] AllTypes = Assembly.GetExecutingAssembly().GetTypes();

        /// <summary>
        /// Caches filled by the Create methods on first success; later calls find the type here by
        /// exact FullName and skip the assembly scan.
        /// </summary>
        private static List<Type> LoaderProxyTypes = new List<Type>();
        private static List<Type> ModifierDataTypes = new List<Type>();
        private static List<Type> LoaderWorkerTypes = new List<Type>();

        /// <summary>
        /// Collects every type whose base-class chain contains basetype, walking BaseType only.
        /// With C : B : A, LoadTypes(A) returns B and C but not A itself, and implemented
        /// interfaces are never compared.
        /// </summary>
        public static Type[] LoadTypes(Type basetype)
        {
            List<Type> types = null;

            types = new List<System.Type>(Assembly.GetExecutingAssembly().GetTypes().Where(type =>
           {
               var ancestor = type.BaseType;
               while (ancestor != null)
               {
                   if (ancestor.Equals(basetype))
                       return true;
                   ancestor = ancestor.BaseType;
               }

               return false;

           }));

            return types.ToArray();
        }

        public static IModifierData CreateImodifierData(MODIFIER_TYPE modifytype)
        {
            if (modifytype == MODIFIER_TYPE.max)
            {
                Debug.LogFormat("cannot find modifytype ：{0} in IModifierData", modifytype);
                return null;
            }

            // Example: a member named Foo gives "HDAvatarEditer.ModifierDataFoo".
            string typename = string.Format("HDAvatarEditer.{0}{1}", "ModifierData", modifytype);
            Type objectType = null;
            if (ModifierDataTypes != null && ModifierDataTypes.Count > 0)
            {
                objectType = ModifierDataTypes.Find(m => m.FullName == typename);
            }
            if (objectType == null)
            {
                var fullnames = AllTypes.Select(x => x.FullName).ToList();
                // Matching uses EndsWith, so a type in a namespace that merely ends with this text
                // also qualifies; the first such type in AllTypes order wins.
                int index = fullnames.FindIndex(name => name.EndsWith(typename));
                if (index == -1)
                {
                    Debug.LogWarningFormat(("CreateModifier failed!: {0} ").ToRed(), modifytype);
                    return null;
                }
                objectType = AllTypes[index];
                ModifierDataTypes.AddIfNotExsit(objectType);
            }

            if (objectType == null) return null;
            // Assembly.CreateInstance needs a public parameterless constructor. The as cast then
            // yields null if the type does not implement IModifierData.
            var refobj = objectType.Assembly.CreateInstance(objectType.FullName);
            if (refobj == null || refobj == null) return null;
            return refobj as IModifierData;
        }

        public static ILoaderProxy CreateLoaderProxy(MODIFIER_TYPE modifytype, IModifierData data, CharacterBase owner,
            Action loadfinished)
        {
            if (modifytype == MODIFIER_TYPE.max)
            {
                Debug.Log("[CreateLoaderProxy:] modifiertype is MODIFIER_TYPE.max cannot create!!");
                return null;
            }

            if (owner == null)
            {
                Debug.Log("[CreateLoaderProxy:] owner is null!!");
                return null;
            }

            // Example: a member named Foo gives "HDAvatarEditer.LoaderFooProxy"; the lookup then
            // follows the same cache-then-scan path as CreateImodifierData.
            string Typename = string.Format("HDAvatarEditer.Loader{0}Proxy", modifytype.ToString());
            Type objectType = null;
            if (LoaderProxyTypes != null && LoaderProxyTypes.Count > 0)
            {
                objectType = LoaderProxyTypes.Find(t => t.FullName == Typename);
            }

            if (objectType == null)
            {
                var fullnames = AllTypes.Select(x => x.FullName).ToList();
                if (fullnames == null)
                {
                    Debug.Log("[CreateLoaderProxy:] fullnames is null cannot create!!");
                    return null;
                }

                int index = fullnames.FindIndex(name => name.EndsWith(Typename));
                if (index == -1)
                {
                    Debug.LogWarningFormat(("CreateLoaderProxy failed!: {0} ").ToRed(), modifytype);
                    return null;
                }

                objectType = AllTypes[index];
                LoaderProxyTypes.AddIfNotExsit(objectType);
            }

            if (objectType == null || string.IsNullOrEmpty(objectType.FullName) || objectType.Assembly == null)
            {
                Debug.LogWarningFormat(("[CreateLoaderProxy:] CreateModifier failed!: {0} ").ToRed(), Typename);
                return null;
            }

            var refobj = objectType.Assembly.CreateInstance(objectType.FullName);
            if (refobj == null || refobj == null) return null;
            var objtype = refobj.GetType();
            if (objtype == null)
            {
                Debug.LogWarningFormat(("[CreateLoaderProxy:] Create Modifier failed :  objtype is null!  {0} ").ToRed(),
                    objectType.FullName);
                return null;
            }

            // Values are injected by property name: Owner, InputData and LoadFinished receive
            // owner, data and loadfinished, and data is set even when null. Other properties keep
            // their defaults, and SetValue throws if a matched property has no setter or an
            // incompatible type.
            var datainfos = objtype.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var info in datainfos)
            {
                if (info.Name == "Owner")
                    info.SetValue(refobj, owner, null);
                else if (info.Name == "InputData")
                    info.SetValue(refobj, data, null);
                else if (info.Name == "LoadFinished")
                    info.SetValue(refobj, loadfinished, null);
            }


            return refobj as ILoaderProxy;
        }

        public static MODIFIER_TYPE GetModifierTypeByName(string ModifiertypeStr)
        {
            // The matching position i is cast straight to the enum, so this holds when the
            // members' values run 0, 1, 2… in the order Enum.GetNames lists them. Matching is
            // exact and case-sensitive, and no match returns max.
            string[] nums = Enum.GetNames(typeof(MODIFIER_TYPE));
            for (int i = 0; i < nums.Length; i++)
            {
                if (ModifiertypeStr == nums[i])
                    return (MODIFIER_TYPE)i;
            }

            return MODIFIER_TYPE.max;
        }

        public static ILoaderWorkerInterface CreateLoaderWorker(string Typename, CharacterBase owner,
            LoaderWorkerInfo inputinfo, Action<string> del)
        {
            if (string.IsNullOrEmpty(Typename))
            {
                Debug.LogWarning("the Typename is Empty!in  CreateLoaderWorker");
                return null;
            }


            Type basetype = typeof(ResLoaderWorkerBase<,>);
            Type objectType = null;
            if (LoaderWorkerTypes != null && LoaderWorkerTypes.Count > 0)
            {
                objectType = LoaderWorkerTypes.Find(t => t.FullName == Typename);
            }

            if (objectType == null)
            {
                // Assembly.GetType needs the namespace-qualified name and returns null when no
                // such type exists in this assembly.
                objectType = Assembly.GetExecutingAssembly().GetType(Typename);
                LoaderWorkerTypes.AddIfNotExsit(objectType);
            }


            if (objectType == null)
            {
                Debug.LogWarningFormat("this type does not exist ! pls check it! {0} ", Typename);
                return null;
            }

            // Activator.CreateInstance needs a parameterless constructor on the worker type.
            var refobj = Activator.CreateInstance(objectType);
            if (refobj == null)
            {
                Debug.LogWarningFormat("this type does not exist ! pls check it! {0} ", Typename);
                return null;
            }

            var type = refobj.GetType();
            // Fields are filled by comparing their declared type's FullName, and every matching
            // field is set. The owner test runs first, so a field that could match both owner and
            // inputinfo gets owner. owner, inputinfo and del must be non-null, because GetType is
            // called on each of them for every field.
            var members = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            foreach (var member in members)
            {
                var mtype = member.FieldType;
                // Only the owner's exact runtime type or its direct base type matches. With owner
                // of type D : M : CharacterBase, a field typed CharacterBase stays unset.
                if (mtype.FullName == owner.GetType().FullName || mtype.FullName == owner.GetType().BaseType.FullName)
                {
                    member.SetValue(refobj, owner);
                }
                else if (mtype.FullName == inputinfo.GetType().FullName)
                {
                    member.SetValue(refobj, inputinfo);
                }
                else if (mtype.FullName == del.GetType().FullName)
                {
                    member.SetValue(refobj, del);
                }
            }

            // The as cast yields null if the created worker does not implement
            // ILoaderWorkerInterface.
            return refobj as ILoaderWorkerInterface;
        }
    }
}
