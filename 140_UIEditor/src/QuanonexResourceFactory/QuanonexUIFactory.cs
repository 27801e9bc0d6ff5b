/*
 * Factory for ".ui" package files: Handle loads the package from disk through PackageFile and
 * passes its root object to the callback.
 */
using System;
using Autofac;
using GUISceneManager;
using UnityEngine;

namespace UIEditor.QuanonexResourceFactory
{
    [Register(ServiceType = typeof(IQuanonexResourceFactory))]
    class QuanonexUIFactory : IQuanonexResourceFactory
    {
        public bool CanHandle(string extension)
        {
            // Matches only ".ui", exactly and case-sensitively.
            return extension == ".ui";
        }

        /// <summary>
        /// loadFinished is not checked for null here, unlike in QuanonexControlFactory.
        /// </summary>
        void IQuanonexResourceFactory.Handle(string filePath, Action<bool, GameObject> loadFinished)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            var file = new PackageFile();

            // The callback runs on both success and failure. On failure the error is logged, and
            // loadFinished still receives false together with whatever file.Root holds at that
            // point.
            file.LocalLoad(filePath, (isSuccess, error) =>
            {
                if(!isSuccess)
                {
					Debug.LogError(string.Format("error:{0}, filePath:{1}", error, filePath));
                }

                loadFinished(isSuccess, file.Root);
            });
        }
    }
}
