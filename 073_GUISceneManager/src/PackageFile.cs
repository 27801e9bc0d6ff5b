using System;
using UnityEngine;

namespace GUISceneManager
{
    /// <summary>
    /// A scene file opened from disk (140's QuanonexUIFactory turns a .ui file into its scene this way): LocalLoad
    /// loads the file into a new scene of the package (one is made if there is none) and Root is that scene's root
    /// object, with the file's nodes under it.
    /// </summary>
    public class PackageFile
    {
        public GameObject Root { get; private set; }

        public Scene Scene { get; private set; }

        /// <summary>loadFinished gets whether the file loaded, and the error message if not.</summary>
        public void LocalLoad(string filePath, Action<bool, string> loadFinished)
        {
            try
            {
                if (SceneManager.Instance.PackageInsts.Count == 0)
                    SceneManager.Instance.CreatePackage();
                Scene = SceneManager.Instance.CreateScene(false);
                Root = Scene.Root.RealObject;
                Scene.LoadFromLocalFile(filePath);
            }
            catch (Exception e)
            {
                if (loadFinished != null) loadFinished(false, e.Message);
                return;
            }
            if (loadFinished != null) loadFinished(true, null);
        }
    }
}
