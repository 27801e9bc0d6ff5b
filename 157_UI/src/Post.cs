/*
 * Sends signed requests to a key-value store: SaveMsg posts an app id, key and value to the
 * saveData action, and GetMsg posts an app id and key to getDataByKey. Both use the host read from
 * GameSetting's MmoSever entry in WordConfig.json. Each call rereads the config, serialises a
 * SaveData or GetData object with LitJson, adds an Authorization header built for the POST path
 * and host, and reports through the callback.
 */
using UnityEngine;
using BestHTTP;
using UI.NodeFuncPanelControl;
using WorldSearch.UI;
using System;
using LitJson;
using VLAuthorization;
using SimpleJSON;

public class Post : MonoBehaviour
{
    public static void SaveMsg(string app_id, string store_key, string store_value, Action<bool, string,int> callBack)
    {
        JsonData tempJD;
        string basePath = Download.Instance().InitBasePath();
        string filePath = basePath + "/Config/WordConfig.json";
        tempJD = JsonData.ReadFromFile(filePath);
        string url = "http://" + tempJD["GameSetting"][0]["MmoSever"].ToString() + "/";
        SaveData saveData = new SaveData();
        saveData.app_id = app_id;
        saveData.store_key = store_key;
        saveData.store_value = store_value;

        string fullUri = string.Format("{0}v0.1/api/dataStore/dataStore/actions/saveData", url);
        Uri port = new Uri(fullUri);
        UnityEngine.Debug.Log(port);

        // The callback gets false, "NoServer" and 0 only when no response exists. Any response,
        // including an error status, is passed as true with its text and status code, so callers
        // must check the code.
        HTTPRequest request = new HTTPRequest(port, HTTPMethods.Post, (sendData, reponseData) =>
        {
            if (reponseData == null)
            {
                callBack.Invoke(false, "NoServer", 0);
            }
            else
            {
                callBack.Invoke(true, reponseData.DataAsText, reponseData.StatusCode);
            }
            return;
        });
        string formDatas = JsonMapper.ToJson(saveData);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(formDatas);
        request.AddHeader("Content-Type", "application/json");
        // The header is computed over this URI's path and host, so the request must go to exactly
        // this URI.
        request.AddHeader("Authorization", Authorization.Instance.GetAuthorization("POST", port.PathAndQuery, port.Host));
        // Connection attempts time out after 20 seconds.
        request.ConnectTimeout = new TimeSpan(0, 0, 20);
        request.Send();
    }

    public static void GetMsg(string app_id, string store_key, Action<bool, string, int> callBack)
    {
        JsonData tempJD;
        string basePath = Download.Instance().InitBasePath();
        string filePath = basePath + "/Config/WordConfig.json";
        tempJD = JsonData.ReadFromFile(filePath);
        string url = "http://" + tempJD["GameSetting"][0]["MmoSever"].ToString() + "/";
        GetData getData = new GetData();
        getData.app_id = app_id;
        getData.store_key = store_key;
        string fullUri = string.Format("{0}v0.1/api/dataStore/dataStore/actions/getDataByKey", url);
        Uri port = new Uri(fullUri);
        UnityEngine.Debug.Log(port);
        // Responses are reported the same way as in SaveMsg.
        HTTPRequest request = new HTTPRequest(port, HTTPMethods.Post, (sendData, reponseData) =>
        {
            if (reponseData == null)
            {
                callBack.Invoke(false, "NoServer", 0);
            }
            else
            {
                callBack.Invoke(true, reponseData.DataAsText, reponseData.StatusCode);
            }
            return;
        });
        string formDatas = JsonMapper.ToJson(getData);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(formDatas);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Authorization", Authorization.Instance.GetAuthorization("POST", port.PathAndQuery, port.Host));
        request.ConnectTimeout = new TimeSpan(0, 0, 20);
        request.Send();
    }


}



/// <summary>
/// JsonMapper uses these field names as the JSON keys of the request body, so they must match the
/// names the server expects.
/// </summary>
public class SaveData
{
    public string app_id;
    public string store_key;
    public string store_value;
}

public class GetData
{
    public string app_id;
    public string store_key;
}
