using RalvoRo.ChemistryContainer.Events;
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer.Interface
{
    /// <summary>
    /// 组合容器接口扩展
    /// </summary>
    public interface ICombineOwner
    {
        string Name { get;}
        /// <summary>
        /// Key used to find this owner among the containers.
        /// </summary>
        string OwnerID { get; }

        /// <summary>
        /// 根据开关名字获取 ownerID
        /// </summary>
        string GetChildOwnerID(string childName);

        /// <summary>
        /// 获取子容器 根据ownerID
        /// </summary>
        Dictionary<string, IReactionOwner> GetChildOwners();
    }
}
