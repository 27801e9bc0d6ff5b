/*
 * Small shared contracts: a node tree with a validity flag, an appended flag, and self-typed
 * Append, Combine and CombineSelf operations that take and return the implementing config type.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    public interface INodeInfo
    {
        IList<INodeInfo> GetChilds();

        bool Valid { get; }
    }

    public interface IAppendable
    {
        bool IsAppended { get; set; }
    }

    public interface IAppendableConfig<T> where T : IAppendableConfig<T>
    {
        T Append(T other);
    }

    public interface ICombineableConfig<T> where T : ICombineableConfig<T>
    {
        T Combine(T other);
        T CombineSelf();
    }
}
