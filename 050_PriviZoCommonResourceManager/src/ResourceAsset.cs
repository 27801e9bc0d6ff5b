/*
 * Base class for registry entries. It holds the ID the manager matches on and a reference count
 * that the manager raises on each add and lowers on each release. Dispose is the hook that
 * subclasses override to release what they hold; the manager calls it just before unregistering
 * the entry.
 */
using UnityEngine;

namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// 资源资产基类
    /// </summary>
    public class ResourceAsset : System.IDisposable
    {
        #region 属性
        //引用计数
        private int refCount = 0;
        public int RefCount
        {
            get
            {
                return refCount;
            }
            set
            {
                refCount = value;
                // The count is never negative: any assignment below zero, for example a decrement
                // from 0 to -1, is stored as 0.
                if (refCount < 0)
                {
                    refCount = 0;
                }
            }
        }

        //资源的唯一标示符
        private string uniqueId = string.Empty;
        public string UniqueId
        {
            get
            {
                return uniqueId;
            }
            set
            {
                uniqueId = value;
            }
        }
        #endregion

        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uniqueId">资源的唯一标示符</param>
        public ResourceAsset(string uniqueId)
        {
            this.uniqueId = uniqueId;
        }

        //析构
        ~ResourceAsset() {}
        #endregion

        #region 清理资源
        /// <summary>
        /// 清理资源
        /// </summary>
        public virtual void Dispose()
        {
            
        }
        #endregion
    }
}
