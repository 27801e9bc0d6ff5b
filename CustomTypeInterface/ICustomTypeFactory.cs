using System;
using System.Collections.Generic;
using UnityEngine;

namespace CustomTypeInterface
{
    /// <summary>
    /// Builds the object of a custom scene-node type from its build parameter, and gives back that
    /// parameter and the resources the object depends on when the scene is saved or packed.
    /// </summary>
    public interface ICustomTypeFactory
    {
        void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null);

        string GetBuildParam(GameObject obj);

        List<string> GetDependResourceIDs(GameObject go);
    }
}
