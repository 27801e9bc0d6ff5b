/*
 * Resolves a type from its name in three steps: Type.GetType, then the VLabAssemblyMgr singleton,
 * then a scan of loaded assemblies whose full name begins with "VLab".
 */
using System;
using System.Linq;
using System.Reflection;

namespace RalvoRo
{
    public static class LabTypeHelper
    {
        /// <summary>
        /// Filled on the first fallback lookup and never refreshed, so assemblies loaded later are
        /// not scanned.
        /// </summary>
        private static Assembly[] AssemblyArray;

        /// <summary>
        /// 加载名称以VLab开头的程序集
        /// </summary>
        private static void LoadAssembly()
        {
            AssemblyArray = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.FullName.StartsWith("VLab")).ToArray();
        }

        private static Type FindTypeFromAssembly(string typeName)
        {
            if (AssemblyArray == null)
            {
                LoadAssembly();
            }

            if (AssemblyArray != null)
            {
                for (int i = 0; i < AssemblyArray.Length; i++)
                {
                    // Expects a namespace-qualified name; the first assembly that knows it wins.
                    Type aimType = AssemblyArray[i].GetType(typeName);
                    if (aimType != null)
                    {
                        return aimType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 按类型名查找实验类型
        /// </summary>
        /// <returns>The find labtype.</returns>
        /// <param name="typeName">Type name.</param>
        public static Type FindLabType(string typeName)
        {
            // Without an assembly-qualified name this searches only the executing assembly and the
            // core library, hence the fallbacks.
            Type type = Type.GetType(typeName);

            if (type == null)
            {
                type = Singleton<VLabAssemblyMgr>.Instance.GetType(typeName);

                if (type == null)
                {
                    type = FindTypeFromAssembly(typeName);
                }
            }

            return type;
        }
    }
}
