/*
 * Contract for loading a package from a UI file path and returning the dependent resources it
 * resolves.
 */
using System;
using System.Collections.Generic;

namespace GUISceneManager
{
    public interface IPackageFileResolver
    {
        void LoadPackage(string uiFilePath,Action<bool> callback);
        List<DependentResource> GetAllDependentResources();
        DependentResource GetDependentResourcesByIndex(int index);
        DependentResource GetAllUniqueDependentResources();
    }
}
