/*
 * Brings up the client services. Awake reads server settings from ServerConfig.json, and Start
 * calls Init. Init first resolves the agent server and then starts the HTTP client components and
 * the resource transfer component with the access token, MAC key and time stamp from the
 * ApplicationContext bundle. The agent server depends on the package's GameBaseConfig.json:
 * stand-alone mode uses no server, LockIp uses the configured ServerIp and ServerPort, and
 * otherwise the login service is asked by HTTP POST for an ActionServer record. ActionServer
 * mirrors that JSON response for JsonUtility.
 */
using UnityEngine;
using GameLogic;
using Context;
using GameUtil;
using PririNia.QuataDor;
using PririNia.QUANONEXHttpClient;
using PririNia.RestClient.RxApi;
using PririNia.RestClient.Service;
using BestHTTP;
using Newtonsoft.Json.Linq;
using System.Text;
using System.IO;
using LitJson;
using ResTransfer;
using ResTransfer.UserCenter;
using quadalia.Config;

/// <summary>
/// JsonUtility maps JSON keys to fields by name, so these names must match the response exactly;
/// absent keys keep their default values.
/// </summary>
[System.Serializable]
public class ActionServer
{
    public string action_server_id;
    public string server_ip;
    public int port;
    public uint player_id;
    public string action_id;
    public int status;
}
public class LoadManager : MonoBehaviour
{


    bool LockIp;
    string LoginIp;
    int LoginPort;
    string ServerIp;
    int ServerPort;
    void Awake()
    {
        // If the file is missing, all five fields keep their defaults of false, null and 0.
        JsonData serverConfig = JsonData.ReadFromFile(Application.streamingAssetsPath + "/Config/ServerConfig.json");        
        if (serverConfig != null)
        {
            LockIp = serverConfig["LockIp"].AsBool;
            LoginIp = serverConfig["LoginIp"].AsString;
            LoginPort = serverConfig["LoginPort"].AsInt;
            ServerIp = serverConfig["ServerIp"].AsString;
            ServerPort = serverConfig["ServerPort"].AsInt;
        }
    }

    void Start()
    {
        Init();
    }

    public bool IsAgentInit;
    public bool Is3DPInit;

    void Init()
    {
        // RequestIntoGameWork runs first, but in the network case its answer arrives
        // asynchronously, so the initialisation below does not wait for the agent server.
        RequestIntoGameWork();

        string accessToken = GetBundleValue("Lannerex.AccessToken");
        string macKey = GetBundleValue("Lannerex.MacKey");
        // double.Parse throws when Lannerex.TimeStamp is absent, because GetBundleValue then returns
        // "".
        double timeStram = double.Parse(GetBundleValue("Lannerex.TimeStamp"));
        // Uses the same derivation as Launcher.Start: the server time is TimeStamp milliseconds
        // before the current local time.
        System.DateTime serverTime = System.DateTime.Now.AddMilliseconds(-timeStram);
        /*****************************************加载模块文件*******************************************/
        InitAgentSystem();
        InitPririNia();
        InitResTransferCompontent(accessToken, macKey, serverTime, GetBundleValue("Lannerex.UserId"));
        InitUIModule();
    }

    private void RequestIntoGameWork()
    {
        // Stand-alone mode stays off unless GameBaseConfig has an IsStandAlone value; bool.Parse
        // accepts only "true" or "false" in any letter case and throws on anything else.
        bool bIsStandAlong = false;
        string filePath = GetBundleValue("Lannerex.PackagePath") + "/Config/GameBaseConfig.json";
        string strValue = string.Empty;
        GameBaseConfigMgr.Instance.Init(filePath);
        if (GameBaseConfigMgr.Instance.GetValue("IsStandAlone", out strValue))
        {
            bIsStandAlong = bool.Parse(strValue);
        }
        if (bIsStandAlong)
        {
            InitAgentSystem("", 0, true, GetBundleValue("Lannerex.PackagePath") + "/Agent_Project");
        }
        else
        {
            // LockIp skips the HTTP lookup and returns before any request is built.
            if (LockIp)
            {
                InitAgentSystem(ServerIp, ServerPort, false, GetBundleValue("Lannerex.PackagePath") + "/Agent_Project");
                return;
            }

            // LoginIp is inserted as the URL authority, so it must hold a host with an optional
            // port and no scheme.
            var uri = new System.Uri("http://"
                                + (LoginIp + "/action_servers"));
            // The callback runs when the request finishes. HttpError returns a non-empty message
            // for a missing or unsuccessful response, and in that case the agent is not started.
            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, ((sendData, reponseData) => {
                string reusltStr = HttpError(sendData);
                if (!(string.IsNullOrEmpty(reusltStr)))
                {
                    Debug.LogError(("RequestIntoGameWork error : " + reusltStr));
                    return;
                }

                string reponseDataStr = reponseData.DataAsText;
                try
                {
                    // FromJson throws on malformed JSON, and the catch below logs the error with
                    // the URL and the raw text.
                    ActionServer actionServer = UnityEngine.JsonUtility.FromJson<ActionServer>(reponseDataStr);
                    if (actionServer == null)
                    {
                        Debug.LogError("ActionServer is null");
                        return;
                    }
                    Debug.Log("****************************** InitAgentSystem ip :"
                                            + (actionServer.server_ip + (", port :"
                                            + actionServer.port + " ******************************")));
                    InitAgentSystem(actionServer.server_ip, actionServer.port, false, GetBundleValue("Lannerex.PackagePath") + "/Agent_Project");
                    string agentParams = "AgentClinet = {gameId = " + (GetBundleValue("Lannerex.MapId") + (", playerId = "
                          + (GetBundleValue("Lannerex.PlayerId") + (", uid=" + (GetBundleValue("Lannerex.Uid") + "}")))));
                }
                catch (System.Exception e)
                {
                    string erroStr = "json reader error , url :" + (uri.AbsoluteUri + (", json Text:" + (reponseDataStr + (", error: " + e))));
                    Debug.LogError(erroStr);
                }
            }));
            // The body is a JSON object holding the bundle's PlayerId and MapId as strings, e.g.
            // {"player_id":"42","action_id":"7"}; it and the header are attached before Send
            // starts the request.
            JsonData jd = JsonData.CreateEmptyObj();
            jd["player_id"] = GetBundleValue("Lannerex.PlayerId");
            jd["action_id"] = GetBundleValue("Lannerex.MapId");
            request.RawData = Encoding.UTF8.GetBytes(jd.ToJson());
            request.AddHeader("Content-Type", "application/json");
            request.Send();
        }
    }

    private void InitAgentSystem(string server_ip, int port, bool bIsStandAlone = false, string projectLuaDir = "")
    {
    }

    string HttpError(HTTPRequest request)
    {
        // Returns an empty string on success. A null response yields the exception message or a
        // generic service error, and a non-success status yields the code, message and URL.
        string result = string.Empty;

        if (request.Response == null)
        {
            if (request.Exception != null)
                result = request.Exception.Message + ", url:" + request.CurrentUri;
            else
                result = "service error, url:" + request.CurrentUri;
        }
        else if (!request.Response.IsSuccess)
        {
            result = "error code :" + request.Response.StatusCode + ", message : " + request.Response.Message + ", url:" + request.CurrentUri;
        }
        if (!string.IsNullOrEmpty(result))
        {
            Debug.LogError("HttpError!!! , Msg:" + result);
        }

        return result;
    }

    /// <summary>
    /// 初始化agent对象
    /// </summary>
    void InitAgentSystem()
    {
    }

    /// <summary>
    /// 初始化HttpClient
    /// </summary>
    void InitPririNia()
    {
        Debug.Log("初始化HttpClient");
        ResInfoConfig.Instance.Init("zh-CN", "GB", "http://res-info.example");
        // Both HTTP components sit on one persistent GameObject so they survive scene changes.
        GameObject httpRoot = new GameObject("PririNiaComponent");
        DontDestroyOnLoad(httpRoot);
        httpRoot.AddComponent<RxBusinessServerAdapter>();
        httpRoot.AddComponent<FrontCategoryApiService>();
    }

    void InitResTransferCompontent(string accessToken, string macKey, System.DateTime serverTime, string userId)
    {
        Debug.Log("初始化ResTransferComponent");

        string cacheDir = Application.streamingAssetsPath + "/cache/";
        string ndrHost = "";
        string csHost = "";
        string ucHost = "";
        string resTransferConfigPath = Application.streamingAssetsPath + "/Config/ResTransferConfig.json";
        // When ResTransferConfig.json is missing, the three hosts stay empty and initialisation
        // still proceeds with them. A present file that lacks any of the three keys throws when
        // ToString is called on the null token.
        if (File.Exists(resTransferConfigPath))
        {
            string data = File.ReadAllText(resTransferConfigPath, Encoding.UTF8);
            JObject resTransferFConfig = JObject.Parse(data);
            ndrHost = resTransferFConfig["NdrHost"].ToString();
            csHost = resTransferFConfig["CsHost"].ToString();
            ucHost = resTransferFConfig["UcHost"].ToString();
        }
        else
        {
            Debug.LogError(resTransferConfigPath + " is not exist");
        }

        // The MAC token is set only inside this callback, from the values captured by this method
        // and not from the callback's own arguments.
        ResTransferCompontent.Instance.Init(ndrHost, csHost, ucHost, "", "", cacheDir, delegate (string userid, string error)
        {
            UcMacToken ucMac = new UcMacToken(accessToken, serverTime, macKey, userId);
            ResTransferCompontent.Instance.SetMacToken(ucMac);
        });
    }



    void InitUIModule()
    {
        Debug.Log("初始化UIEditor");
    }

    private string GetBundleValue(string key)
    {
        // Works like Launcher.GetBundleValue: it returns an empty string when the bundle or the
        // key is missing.
        Bundle bundle = ApplicationContext.Instance.GetBundle();
        if (bundle == null || bundle.GetValue(key) == null)
            return "";
        return bundle.GetValue(key).ToString();
    }
}
