/*
 * Keeps a persistent object that adds LoadManager in Start, initialises the SDK with the editor
 * argument file, and forwards every frame to the SDK's Update.
 */
using UnityEngine;
using GameLogic;
using Context;
using GameUtil;
using VLRes;
using PririNia.QuataDor;
using PririNia.RestClient.RxApi;
using PririNia.RestClient.Service;
using ResTransfer;
using VLAuthorization;
using UI.ModuleUI.ScreenshotLogic;
using UI.ModuleUI.VideoRecord;
using ResTransfer.UserCenter;
using LitJson;
using NDUT;
using SimpleJSON;
using quadalia.Main;
using quadalia.MS;
using quadalia.Utility;

class ModuleLogic : MonoBehaviour
{

    void Awake()
    {
        //设置场景常驻
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        //添加Load模块
        gameObject.AddComponent<LoadManager>();
        // LoadManager's Awake runs inside AddComponent, before this Init, while its Start runs
        // later.
        quadalia.Main.EbGameSdk.Instance.Init(Application.isEditor, (Application.streamingAssetsPath + "/EbArgs/Launcher.temp"), 60);
    }

    // Update is called once per frame
    void Update()
    {
        quadalia.Main.EbGameSdk.Instance.Update();
    }
}
