/*
 * Lazily creates a single shared object that holds a book GUID taken from a JSON config, plus a
 * play-mode flag. The first read of Instance builds the object and runs ReadConfig. On Android,
 * ReadConfig prefers a copy under persistentDataPath. If there is none, it loads the file packed
 * in the APK assets through WWW and writes it to persistentDataPath for later runs. On other
 * platforms it reads the file under streamingAssetsPath. The "BookId" value becomes the GUID. Both
 * backing fields are static, so setters replace the value read from the file for every user.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EBookPlugin.Scripts.Config
{
    public class EBookPlayMode
    {
        /// <summary>
        /// A jar:file URL into the APK's assets folder, which WWW can read but the File APIs
        /// cannot, because the path lies inside the archive.
        /// </summary>
        private static string rootPath = "jar:file://" + Application.dataPath + "!/assets";
        /// <summary>
        /// Appended both to the APK root and to persistentDataPath, so the cached copy uses the
        /// same relative layout.
        /// </summary>
        private static string filePath = "/EBook/Config/EBookMode.json";
        
        
        private static EBookPlayMode mInstance;
        public static EBookPlayMode Instance
        {
            get
            {
                // The file is read only on the first access; later accesses return the same object
                // without reading it again.
                if (mInstance == null)
                {
                    mInstance = new EBookPlayMode();
                    ReadConfig();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Stays empty when the non-Android config file is missing.
        /// </summary>
        private static string mBookGuid = string.Empty;
        public string BookGuid
        {
            set { mBookGuid = value; }
            get {
                
                return mBookGuid;
            }
        }

        private static bool isPlayMode;
        public bool IsPlayMode
        {
            get { return isPlayMode; }
            set { isPlayMode = value; }
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        private static void ReadConfig()
        {
            string json = string.Empty;
            //如果是安卓环境
            if (Util.IsAndroidPlat())
            {
                //读取安卓环境下的路径
                string persistentDataPath = Application.persistentDataPath + filePath;
                 //是否存在缓存的配置文件
                if (File.Exists(persistentDataPath))
                {
                    //如果有则加载缓存的配置文件
                    WWW www = new WWW(persistentDataPath);
                    while (!www.isDone) ;
                    // The loop above spins until the request finishes, so Instance's caller gets
                    // the text synchronously.
                    json = www.text;
                    
                    //如果未获取到数据，就直接读取缓存文件
                    if (string.IsNullOrEmpty(json))
                    {
                        // If the request gave no text, the cached file is read directly.
                        json = File.ReadAllText(persistentDataPath);
                    }
                }
                else
                {
                    //获取安卓环境下的streamingAssetsPath文件夹路径
                    string path = rootPath +filePath;
                    
                    //如果无缓存的文件则加载安装包里的配置文件
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Reads the packaged copy from inside the APK.
                        WWW www = new WWW(path);
                        while (!www.isDone);
                        json = www.text;
                    
                        //并将配置文件信息写入文件缓存
                        WriteFile(persistentDataPath, json);
                    }
                }
            }
            else {
                // Off Android the packaged file is a plain file on disk, so it is read directly.
                string path = Path.Combine(Application.streamingAssetsPath, "EBook/Config/EBookMode.json");
                if (!File.Exists(path))
                {
                    Debug.LogError("EBookMode.json文件不存在");
                    // Returning here skips parsing, and the GUID keeps its previous value.
                    return;
                }
                json = File.ReadAllText(path);
            }
            // JObject.Parse throws on empty or malformed text, and a missing BookId key gives null
            // from the indexer, so ToString then throws.
            JObject jb = JObject.Parse(json);
            mBookGuid = jb["BookId"].ToString();
            Debug.LogError("mBookGuid = " + mBookGuid);
        }
        /// <summary>  
        /// 将Json字符串写入文件中  
        /// </summary>  
        /// <param name="path">文件路径</param>  
        /// <param name="json">Json结构的数据</param>  
        /// <returns>true：写入成功，false：写入失败</returns>  
        private static bool WriteFile(string path,string json)
        {
            string fullPath = "";
            try
            {
                // The full path is only used to find and create the parent folder and to appear in
                // the error message; the stream opens the path as given.
                fullPath = Path.GetFullPath(path);
                string dirPath = Path.GetDirectoryName(fullPath);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                // FileMode.Create replaces any existing file.
                FileStream fileStream = new FileStream(path, FileMode.Create);
                StreamWriter sw = new StreamWriter(fileStream);
                // WriteLine adds a newline after the JSON.
                sw.WriteLine(json);
                sw.Close();
                fileStream.Close();
                return true;
            }
            catch (System.Exception ex)
            {
                // Any I/O exception is logged with both the given and the resolved paths, and
                // false is returned; ReadConfig does not check the return value.
                Debug.LogError(string.Format("WriteStringToFile fail, file=[{0}]->[{1}], Exception msg:[{2}]", path, fullPath, ex.ToString()));
                return false;
            }
        }
        
    }
}
