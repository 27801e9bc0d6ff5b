/*
 * Loads plug-in assemblies from files and picks types out of them through AssemblyMgr. A lazily
 * created singleton holds the shared state: the filter type of the latest filter call, which
 * GetAndLoadAssembly reads to add that type's own assembly, and a cache of assemblies loaded from
 * bytes, keyed by full path. TraverseLoadAndFilter and LoadAndFilter set the filter type first and
 * then gather assemblies through a folder scan. Both scans end in LoadAssemblyByPath, which reuses
 * an assembly already in the app domain or in the cache before it reads the file. The remaining
 * methods query AssemblyMgr's type list or look up a public instance method by name.
 */
using GUIEngine.Core.GUIObj;
using GUIEngine.Core.GUIUnit;
using GUIEngine.Core.GUIUtility;
using AssemblyManager; // AssemblyMgr: the company AssemblyManager library (074, 017 and 036 import it there)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GUISceneManager
{
    public class DynamicLoader
    {
        private static DynamicLoader instance;
        public static DynamicLoader Instance
        {
            get
            {
                if (instance == null)
                    instance = new DynamicLoader();
                // The single instance is created on first use, but the static assembly path is set
                // again on every access: Plugins/ThirdPlugins under the data folder in the editor,
                // and Managed under it in a player.
                if (UnityEngine.Application.isEditor)
                {
                    EnvAssemblyPath = UnityEngine.Application.dataPath + "/Plugins/ThirdPlugins/";
                }
                else
                {
                    EnvAssemblyPath = UnityEngine.Application.dataPath + "/Managed/";
                }
                return instance;
            }
        }

        /// <summary>
        /// Each filter call overwrites this and GetAndLoadAssembly reads it, so GetAndLoadAssembly
        /// needs a filter call first; with null here, Assembly.GetAssembly throws
        /// ArgumentNullException.
        /// </summary>
        private Type filteredType;

        /// <summary>
        /// Returns what AssemblyMgr.Filter gives for the filter type's own assembly plus every .dll
        /// under the folder and its subfolders; an empty or null folder path yields an empty
        /// assembly list, without even the filter type's assembly.
        /// </summary>
        public List<Type> TraverseLoadAndFilter(string folderPath, Type filterType)
        {
            filteredType = filterType;
            AssemblyMgr assembyMgr = AssemblyMgr.Instance;
            List<System.Reflection.Assembly> lAssemblys = GetAndLoadAssembly(folderPath);
            List<Type> filteredTypes = new List<Type>();
            filteredTypes.Add(filterType);
            return assembyMgr.Filter(lAssemblys, filteredTypes);
        }

        public Type LoadAndFilter(string assemblyPath, Type filterType)
        {
            filteredType = filterType;
            List<System.Reflection.Assembly> lAssemblys = new List<System.Reflection.Assembly>();

            // The path is split into directory and file name, e.g. Plugins/x/Foo.dll gives
            // Plugins/x and Foo.dll; the directory is searched recursively, so a same-named file
            // in a subfolder can match as well.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(assemblyPath);

            System.Reflection.Assembly ass = LoadAssemblyBySearchAllPath(fileInfo.DirectoryName, fileInfo.Name);
            // Unlike the folder scan, the filter type's own assembly is not added here, so only
            // the types of this one file reach Filter.
            if (ass == null)
            {
                return null;
            }
            lAssemblys.Add(ass);
            AssemblyMgr assembyMgr = AssemblyMgr.Instance;
            List<Type> filteredTypes = new List<Type>();
            filteredTypes.Add(filterType);
            List<Type> ls = assembyMgr.Filter(lAssemblys, filteredTypes);
            // Only the first filtered type is returned; a null or empty result becomes null.
            if (ls == null||ls.Count==0)
            {
                return null;
            }
            else
            {
                return ls[0];

            }

        }

        private static string EnvAssemblyPath;
        /// <summary>
        /// Assembly.Load from bytes gives an assembly with an empty Location, so the app domain
        /// scan can't find it again; this cache, keyed by full path, returns the same instance when
        /// that file is loaded again.
        /// </summary>
        private readonly Dictionary<string, System.Reflection.Assembly> loadedFromBytes = new Dictionary<string, System.Reflection.Assembly>();
        public List<System.Reflection.Assembly> GetAndLoadAssembly(string strDllPath)
        {
            List<System.Reflection.Assembly> lAssemblys = new List<System.Reflection.Assembly>();
            if (string.IsNullOrEmpty(strDllPath))
            {
                return lAssemblys;
            }

            // The filter type's own assembly goes in first and is included whenever the path is
            // non-empty, even if the folder does not exist.
            System.Reflection.Assembly zAss = System.Reflection.Assembly.GetAssembly(filteredType);
            if (zAss != null)
            {
                lAssemblys.Add(zAss);
            }
            if (System.IO.Directory.Exists(strDllPath))
            {
                string[] files = System.IO.Directory.GetFiles(strDllPath, "*.dll", System.IO.SearchOption.AllDirectories);

                for (int i = 0; i < files.Length; i++)
                {
                    // This checks the length of the path string, not the file size.
                    if (files[i].Length <= 0)
                    {
                        continue;
                    }
                    System.Reflection.Assembly ass = LoadAssemblyByPath(files[i]);
                    if (ass != null)
                    {
                        lAssemblys.Add(ass);
                    }
                }
            }
            return lAssemblys;
        }

        public System.Reflection.Assembly LoadAssemblyByPath(string strAssemblypath)
        {
            // An assembly the program has already loaded from this very file (the player loads every assembly of its
            // folder at start), or this loader from its bytes, is used as it is: a second copy from the bytes would
            // hold second copies of its types, which a part that references the plug-in (101 references 097) could not use.
            string fullPath = System.IO.Path.GetFullPath(strAssemblypath);
            if (loadedFromBytes.ContainsKey(fullPath))
            {
                return loadedFromBytes[fullPath];
            }
            foreach (var loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Dynamic assemblies are skipped because reading Location on them can throw
                // NotSupportedException; both paths are normalised and then compared ordinally, so
                // paths that differ only in letter case do not match.
                if (!(loaded is System.Reflection.Emit.AssemblyBuilder) && !string.IsNullOrEmpty(loaded.Location)
                    && string.Equals(System.IO.Path.GetFullPath(loaded.Location), fullPath, StringComparison.Ordinal))
                {
                    return loaded;
                }
            }
            byte[] readdata = null;
            try
            {
                readdata = System.IO.File.ReadAllBytes(strAssemblypath);
            }
            catch (Exception)
            {
                // A read failure is logged as a warning and yields null; nothing is cached, so a
                // later call tries the file again.
                Logger.LogWarning(string.Format("Load Assembly Failed {0}", strAssemblypath));
                return null;
            }
            System.Reflection.Assembly zAss = null;
            try
            {
                zAss = System.Reflection.Assembly.Load(readdata);
            }
            catch (Exception e)
            {
                Debug.Log(strAssemblypath + "\n" + e.ToString());
            }
            // A failed Assembly.Load is only logged and returns null, again uncached.
            if (zAss == null)
            {
                    return null;
            }
            loadedFromBytes[fullPath] = zAss;
            return zAss;
        }

        public System.Reflection.Assembly LoadAssemblyBySearchAllPath(string strDllPath, string strAssemblyName)
        {
            if (string.IsNullOrEmpty(strDllPath))
            {
                return null;
            }

            if (System.IO.Directory.Exists(strDllPath))
            {
                string[] files = System.IO.Directory.GetFiles(strDllPath, "*.dll", System.IO.SearchOption.AllDirectories);

                for (int i = 0; i < files.Length; i++)
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(files[i]);

                    if (files[i].Length <= 0) { continue; }
                    // The match is exact and case-sensitive on the file name with its extension,
                    // so strAssemblyName must include .dll; the first matching file that loads
                    // ends the search, and one that fails moves on to the next match.
                    if (fileInfo.Name!=strAssemblyName)
                    {
                        continue;
                    }
                    System.Reflection.Assembly ass = LoadAssemblyByPath(files[i]);
                    if (ass != null)
                    {
                        return ass;
                    }
                }
            }
            return null;
        }

        public List<Type> GetClassByType()
        {
            return AssemblyMgr.Instance.GetClassTypeList();
        }

        public List<Type> GetClassByType<T>()
        {
            return AssemblyMgr.Instance.GetClassTypeList<T>();
        }

        public List<Type> GetClassByType(Type typeClass)
        {
            List<Type> lType = AssemblyMgr.Instance.GetClassTypeList();
            List<Type> lRtnType = new List<Type>();
            // A null list from AssemblyMgr or a null typeClass yields an empty list, never null.
            if (lType == null || typeClass == null)
            {
                return lRtnType;
            }
            for (int i = 0; i < lType.Count; i++)
            {
                if (lType[i] == null)
                {
                    continue;
                }
                // IsSubclassOf counts only strict descendants: typeClass itself and interfaces are
                // never kept, e.g. passing MonoBehaviour would drop MonoBehaviour if listed but
                // keep components derived from it.
                if (!lType[i].IsSubclassOf(typeClass))
                {
                    continue;
                }
                lRtnType.Add(lType[i]);
            }
            return lRtnType;
        }

        public System.Reflection.MethodInfo GetMethod(System.Type type, string methodName)
        {
            // IgnoreCase lets onclick match OnClick; only public instance methods are considered.
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.IgnoreCase |
                                                    System.Reflection.BindingFlags.Instance |
                                                    System.Reflection.BindingFlags.Public;
            System.Reflection.MethodInfo minfo = null;
            if (type == null)
            {
                return null;
            }
            minfo = type.GetMethod(methodName, flags);
            if (minfo == null)
            {
                // If nothing is found, the search repeats on the base type and ends with null once
                // BaseType is null above System.Object.
                return GetMethod(type.BaseType, methodName);
            }
            return minfo;
        }

    }
}
