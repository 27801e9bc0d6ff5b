/*
 * Declares downloading a resource by id to a save path and uploading a local file under an id,
 * each reporting its outcome through success and fail callbacks.
 */
using System.IO;
using System;
using Autofac;
using UIEditor.File;
using UnityEngine;
using UIEditor.QuanonexResourceFactory;

namespace UIEditor.File
{
    public interface IQuanonexFileManager
    {
        void Download(string resourceId, string savePath, System.Action<string, string> success, System.Action<string> fail);
        void Upload(string resourceId, string uploadFilePath, System.Action<string> success, System.Action<string> fail);
    }
}
