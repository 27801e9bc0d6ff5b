/*
 * Reads a JSON config file and copies its area, language, host and project values into
 * ResInfoConfig's static settings. On Android the file is read from inside the app package through
 * WWW, and on other platforms from StreamingAssets. A missing or empty file leaves every setting
 * at its default, and only non-empty values overwrite one. ISingleton supplies the lazily created
 * shared instance that callers use to reach ReadData.
 */
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using UnityEngine;

using ResClassify;

namespace ResClassify
{
    /// <summary>
    /// The instance is created with the parameterless constructor on the first access to Instance
    /// and reused for every later access.
    /// </summary>
    public class ISingleton<T> where T : new()
    {
        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = new T();
                return instance;
            }
        }

        private static T instance;
    }

    public class ResClassifyConfig : ISingleton<ResClassifyConfig>
    {
        //config
        private string strPath = "ResClassify/ResClassifyConfig.json";
        
        private string jsonData = string.Empty; // 配置的Json文件

        private string Area;
        private string Language;
        private string BsHost;
        private string CsHost;
        private string LobbyHost;
        private string ProjectId;

        private bool IsOfflineMode;
        

        //load config
        public void ReadData()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                // Android keeps StreamingAssets inside the APK, so the path uses the jar:file URL
                // form and is loaded through WWW instead of File.
                string path = "jar:file://" + Application.dataPath + "!/assets/";
                string url = path + strPath;
                WWW www = new WWW(url);
                while (!www.isDone) { };
                jsonData = www.text;
                if (string.IsNullOrEmpty(jsonData))
                {
                    return;
                }
            }
            else
            {
                string filePath = Application.streamingAssetsPath + "/" + strPath;
                if (File.Exists(filePath))
                {
                    jsonData = File.ReadAllText(filePath, Encoding.UTF8);
                }
                else
                {
                    return;
                }
            }
            
            // Each of the six keys is read with the indexer and then ToString, so every one of
            // them must be present in the JSON.
            JObject jo = JObject.Parse(jsonData);

            Area = jo["Area"].ToString();
            Language = jo["Language"].ToString();
            BsHost = jo["BsHost"].ToString();
            CsHost = jo["CsHost"].ToString();
            LobbyHost = jo["LobbyHost"].ToString();
            ProjectId = jo["ProjectId"].ToString();

            if (!string.IsNullOrEmpty(Area))
            {
                ResInfoConfig.Instance.SetArea(Area);
            }
            if (!string.IsNullOrEmpty(Language))
            {
                ResInfoConfig.Instance.SetLanguage(Language);
            }
            if (!string.IsNullOrEmpty(BsHost))
            {
                ResInfoConfig.Instance.SetServerHost(BsHost);
            }
            if (!string.IsNullOrEmpty(CsHost))
            {
                ResInfoConfig.Instance.SetCsHost(CsHost);
            }
            if (!string.IsNullOrEmpty(LobbyHost))
            {
                ResInfoConfig.Instance.SetLobbyHost(LobbyHost);
            }
            if (!string.IsNullOrEmpty(ProjectId))
            {
                ResInfoConfig.Instance.SetProjectId(ProjectId);
            }
        }

    }
}
