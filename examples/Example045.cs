using System;
using System.Collections.Generic;
using System.IO;
using GarreLor;
using ResTransfer;
using ResTransfer.UserCenter;
using UnityEngine;

namespace Examples
{
    // mono out/UnityPlayer.exe --load EBookToolPlugin --start Examples.Example045 SERVER
    // The host's part around 045's tools (the editor shell that loads the plug-in): the resource transfer and the resource
    // factory pointed at the resource platform's stand-in (mono out/LocalServer.exe PORT DATA &; SERVER is
    // http://localhost:PORT/: SERVER/res, SERVER/cs, SERVER/uc, caches under the persistent data path) and the signed-in
    // user "example". The plug-in's menu entries (FrameworkMenu/电子课本/...) open its dialogs; the file dialogs choose the
    // paths listed in the file COMDLG32_FILES names (one a dialog).
    public class Example045 : MonoBehaviour
    {
        void Start()
        {
            var args = new List<string>(Environment.GetCommandLineArgs());
            int at = args.IndexOf("Examples.Example045");
            string server = (args.Count > at + 1 ? args[at + 1] : "http://localhost:8084/").TrimEnd('/') + "/";
            ResTransferCompontent.Instance.Init(server + "res", server + "cs", server + "uc", "", "",
                Application.persistentDataPath + "/ResTransferCache", (user, error) => { if (!string.IsNullOrEmpty(error)) Debug.LogError(error); });
            ResTransferCompontent.Instance.SetMacToken(new UcMacToken("example", DateTime.Now, "example-key", "example"));
            ResFactory.Instance.Init(new Uri(server).Authority + "/cs", server + "res", Application.persistentDataPath + "/ResManagerCache/", false, "045");
            Debug.Log("resource platform: " + server);
        }
    }
}
