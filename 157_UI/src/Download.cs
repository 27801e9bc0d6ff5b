/*
 * Singleton that loads, by Guid, the assets listed in the package's PreloadAssetsConfig.json and
 * caches them in ObjectDic. Init sets up ResFactory with hosts and the StreamingAssets folder.
 * LoadAllAssets then requests each listed file: mp3, ogg and wav files are decoded from raw bytes
 * through CusAudioPlayer, and any other file goes through ResFactory.LoadResByPath. CurrentCount
 * also advances for skipped, missing and failed entries, so GetProgress can reach 1. Effect and
 * ReplaceDic read the cache through GetObj, which returns null for anything not loaded yet.
 */
using Context;
using HTTPClient;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GarreLor;
using WorldSearch.UI;
using File = System.IO.File;

public class Download
{

    public Image BG;
    public AudioSource ac;
    private static Download instance = null;
    public static Download Instance()
    {
        // Created on first call; every later call returns the same object.
        if (instance == null)
        {
            instance = new Download();
        }
        return instance;
    }

    public void Init()
    {
        string TestatoLab = "cs.res.example";
        string lab = "http://lifecycle.res.example";
        // The trailing slash lets the streaming assets path serve as a directory prefix.
        string RelativeDir = Application.streamingAssetsPath + "/";
        ResFactory.Instance.Init(TestatoLab, lab, RelativeDir, false, "lanbetec");
    }

    public string InitBasePath()
    {
        // Returns an empty string when there is no bundle or key, so paths built on it start at
        // "/Config/...".
        return GetBundleValue("Lannerex.PackagePath");
    }

    //json里面的素材集合
    private List<AssetData> assets = new List<AssetData>();

    /// <summary>
    /// 素材缓存
    /// </summary>
    public Dictionary<string, object> ObjectDic = new Dictionary<string, object>();

    /// <summary>
    /// 总数
    /// </summary>
    private double TotalCount = 0;

    /// <summary>
    /// 当前数量
    /// </summary>
    private double CurrentCount = 0;

    /// <summary>
    /// 加载所有配置的资源
    /// </summary>
    public void LoadAllAssets()
    {
        string TxtPath = GetBundleValue("Lannerex.PackagePath") + "/Config/PreloadAssetsConfig.json";
        JsonData jsonData = JsonData.ReadFromFile(TxtPath);

        // Returns before touching the counters, so an unreadable or non-array file leaves
        // TotalCount at its old value (0 at first) and progress at 1.0.
        if (jsonData.IsEmpty() || !jsonData.IsArray) return;

        // Only the list is replaced: ObjectDic and CurrentCount keep what earlier calls stored.
        assets = new List<AssetData>();
        TotalCount = jsonData.Count;

        // Zero entries load nothing, and GetProgress reports 1.0.
        if (TotalCount <= 0)
        {
        }
        else
        {
            //读取数据
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData item = jsonData[i];
                AssetData assetData = new AssetData();
                assetData.Guid = item["Guid"].AsString;
                assetData.ResType = item["ResType"].AsString;
                assets.Add(assetData);
            }

            foreach (var assetData in assets)
            {
                // An entry with an empty Guid is skipped but still counts toward progress.
                if (string.IsNullOrEmpty(assetData.Guid))
                {
                    CurrentCount++;
                    continue;
                }

                //加载资源
                ResFactory.Instance.GetAssetFile(assetData.Guid, (DownloadData info) =>
                {
                    // A missing download is still counted, so progress can finish.
                    if (info == null || string.IsNullOrEmpty(info.LocalPath))
                    {
                        Debug.LogError(" resource is not exist :" + assetData.Guid);
                        CurrentCount++;
                        return;
                    }
                    // Enum.Parse throws if ResType does not name a LoaderResType member, and the
                    // throw happens before that entry is counted.
                    LoaderResType type = (LoaderResType)Enum.Parse(typeof(LoaderResType), assetData.ResType);
                    Debug.Log("LoaderResType :" + type);
                    // Lowercasing lets ".MP3" and ".mp3" match the same case.
                    switch (System.IO.Path.GetExtension(info.LocalPath).ToLower())
                    {
                        case ".mp3":
                            CurrentCount++;
                            AudioClip clip = CusAudioPlayer.FromMp3Data(GetAudioByte(info.LocalPath));
                            // Dictionary.Add throws if the Guid is already cached; the count was
                            // raised just before.
                            ObjectDic.Add(assetData.Guid, clip);
                            break;
                        case ".ogg":
                            CurrentCount++;
                            AudioClip clip1 = CusAudioPlayer.FromOggData(GetAudioByte(info.LocalPath));
                            ObjectDic.Add(assetData.Guid, clip1);
                            break;
                        case ".wav":
                            CurrentCount++;
                            AudioClip clip2 = CusAudioPlayer.FromWavData(GetAudioByte(info.LocalPath));
                            ObjectDic.Add(assetData.Guid, clip2);
                            break;
                        default:
                            Debug.Log(info.LocalPath + "9999999999999999999999");
                            ResFactory.Instance.LoadResByPath(type, info.LocalPath, (ResLoaderData loadData) =>
                            {
                                // Counted before the null check, so a failed load still advances
                                // progress.
                                CurrentCount++;
                                var obj = loadData.Get();
                                if (obj == null)
                                {
                                    Debug.LogError(" resource can not be loaded, id :" + assetData.Guid + ", type :" + type + ", path :" + info.LocalPath);
                                    return;
                                }
                                // Here a Guid that is already cached keeps its first object.
                                if (!ObjectDic.ContainsKey(assetData.Guid))
                                {
                                    Debug.Log(assetData.Guid + " load success, progress :" + GetProgress()); ;
                                    ObjectDic.Add(assetData.Guid, obj);
                                }
                            });
                            break;
                    }
                }
                );
            }
        }
    }

    /// <summary>
    /// 等到文件的流读取文件
    /// </summary>
    /// <param name="audioPath"></param>
    /// <returns></returns>
    private Byte[] GetAudioByte(string audioPath)
    {
        System.IO.FileStream fileStream = new System.IO.FileStream(audioPath, System.IO.FileMode.Open);
        // The buffer is sized to the whole file so the audio decoders get every byte.
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, bytes.Length);
        fileStream.Close();
        return bytes;
    }
    
    /// <summary>
    /// 获取对象
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public object GetObj(string guid)
    {
        // Null when the Guid is unknown or not loaded yet; callers cast the result with "as".
        return ObjectDic.ContainsKey(guid) ? ObjectDic[guid] : null;
    }

    public double GetProgress()
    {
        // Avoids dividing by zero and treats an empty list as done.
        if (TotalCount == 0) return 1.0;
        // For example, 3 of 7 loaded gives 0.428..., which rounds to 0.43.
        return Math.Round(CurrentCount / TotalCount, 2);
    }


    private string GetBundleValue(string key)
    {
        Bundle bundle = ApplicationContext.Instance.GetBundle();
        // Missing bundle or key yields an empty string rather than null.
        if (bundle == null || bundle.GetValue(key) == null) return "";
        return bundle.GetValue(key).ToString();
    }

}
/// <summary>
/// 资源数据
/// </summary>
public class AssetData
{
    /// <summary>
    /// 资源唯一编号
    /// </summary>
    public string Guid
    {
        // Key used in ObjectDic; an empty Guid is skipped but counted.
        get;
        set;
    }

    /// <summary>
    /// 资源类型
    /// </summary>
    public string ResType
    {
        // Must name a LoaderResType member; it is parsed after the file arrives.
        get;
        set;
    }
}
