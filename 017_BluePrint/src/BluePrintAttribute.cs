/*
 * Attribute that tags a method as a blueprint node. It carries the node's method ID, display name,
 * menu path, comment text, resource-extension flag and run context. No constructor sets
 * MethodInfoCache, so it stays null until other code assigns it.
 */
using System;
using System.Reflection;

namespace BluePrint
{
    /// <summary>
    /// 蓝图方法特性类
    /// </summary>
    public class BluePrintAttribute : Attribute
    {
        public string MethodId;
        public MethodInfo MethodInfoCache;
        public bool isResExtend;
        private string menuCatalog;
        private string codeComments;
        public string NodeName { get; set; }
        /// <summary>
        /// 蓝图插件菜单目录
        /// 例如："Exapanple/Example" 
        /// 具体请看菜单插件例子
        /// </summary>
        public string MenuCatalog
        {
            get { return menuCatalog; }
            set { menuCatalog = value; }
        }

        public string CodeComments
        {
            get { return codeComments; }
            set { codeComments = value; }
        }

        /// <summary>
        /// 需要赋值
        /// </summary>
        public BPContextType context=BPContextType.Client;

        /// <summary>
        /// A call with only two strings binds to the exact (name, id) overload, since C# prefers a
        /// candidate with no omitted optional arguments. A third argument picks the overload by its
        /// type: a string selects this one, a bool selects the (name, id, bool) overload, and a
        /// bool followed by a string selects the next one.
        /// </summary>
        public BluePrintAttribute(string inNdName, string methodId, string menuCatalog = null, string codeComments = null)
        {
            MethodId = methodId;
            NodeName = inNdName;
            this.menuCatalog = menuCatalog;
            this.codeComments = codeComments;
            context = BPContextType.Client;
        }
        public BluePrintAttribute(string inNdName, string methodId, bool isResExtend = false, string codeComments = null)
        {
            MethodId = methodId;
            NodeName = inNdName;
            this.isResExtend = isResExtend;
            this.codeComments = codeComments;
            context = BPContextType.Client;
        }

        public BluePrintAttribute(string inNdName, string methodId, BPContextType context, string menuCatalog = null, string codeComments = null)
        {
            MethodId = methodId;
            NodeName = inNdName;
            this.menuCatalog = menuCatalog;
            this.codeComments = codeComments;
            this.context = context;
        }
        public BluePrintAttribute(string inNdName, string methodId)
        {
            MethodId = methodId;
            NodeName = inNdName;
            context = BPContextType.Client;
        }

        public BluePrintAttribute(string inNdName, string methodId,bool isResExtend)
        {
            MethodId = methodId;
            NodeName = inNdName;
            context = BPContextType.Client;
            this.isResExtend = isResExtend; 
        }
        
    }

}
