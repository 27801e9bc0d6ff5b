/*
 * Keeps a settable list of dependent resources and can write them to, or read them from, a cache
 * at a given path.
 */
using System.Collections.Generic;
using Tomato;

namespace GUISceneManager
{
    //收集场景资产依赖的所有的外置资产
    public interface IResourceCollector
    {
        string DependentExternalFile { get; }

        List<DependentResource> Resources { get; set; }

        bool UpdateCache { get; set; }

        void WriteToCache(string savePath);
        void ReadFromCache(string savePath);
    }
}
