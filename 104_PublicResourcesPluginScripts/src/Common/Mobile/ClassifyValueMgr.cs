/*
 * Loads a JSON file from StreamingAssets through Init and exposes its four category values as
 * read-only properties. LoadConfig returns the file text, or null on any failure. Init keeps the
 * current values when it gets null and otherwise replaces them with the parsed object. Before
 * Init, or when the file is missing, every property returns null because the default
 * ClassifyKeyValue has unset fields.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace PublicResourcesPlugin.Scripts.Common.Mobile
{
    public class ClassifyValueMgr : SingleTon<ClassifyValueMgr>
    {
        private readonly string classifyValueConfig = "/EBook/ClassifyValueConfig.json";
        /// <summary>
        /// Starts as an empty instance so the properties can be read before Init; parsing the JSON
        /// literal null would set it to null, which is why each getter checks it.
        /// </summary>
        private ClassifyKeyValue classifyKeyValue = new ClassifyKeyValue();

        public string NormalValue {
            get {
                if (classifyKeyValue == null)
                    return null;
                return classifyKeyValue._NormalValue;
            }
        }
        public string GuessYouLikeValue
        {
            get
            {
                if (classifyKeyValue == null)
                    return null;
                return classifyKeyValue._GuessYouLikeValue;
            }
        }
        public string SystemValue
        {
            get
            {
                if (classifyKeyValue == null)
                    return null;
                return classifyKeyValue._SystemValue;
            }
        }
        public string RecommendedForYouValue
        {
            get
            {
                if (classifyKeyValue == null)
                    return null;
                return classifyKeyValue._RecommendedForYouValue;
            }
        }

        public void Init() {
            string content = LoadConfig();
            if (content == null)
                return;
            // A key absent from the file leaves its field null, and keys with no matching field
            // are ignored under Json.NET defaults.
            classifyKeyValue = JsonConvert.DeserializeObject<ClassifyKeyValue>(content);
        }


        private string LoadConfig()
        {
            try
            {
                // File.Exists works only where StreamingAssets is a plain directory; on Android it
                // sits inside the package and is read through UnityWebRequest.
                string path = Application.streamingAssetsPath + classifyValueConfig;

                if (Application.platform == RuntimePlatform.Android)
                {
                    using (UnityWebRequest request = UnityWebRequest.Get(path))
                    {
                        var operation = request.SendWebRequest();
                        // This loop blocks the calling thread until the request completes, so on
                        // Android Init returns only after the file has been read.
                        while (!operation.isDone) { }
                        // Any request error yields null, which makes Init keep its previous
                        // values.
                        return string.IsNullOrEmpty(request.error) ? request.downloadHandler.text : null;
                    }
                }

                if (!File.Exists(path))
                {
                    return null;
                }

                StreamReader reader = new StreamReader(path);
                string content = reader.ReadToEnd();
                reader.Close();

                return content;
            }
            catch (Exception e)
            {
                // The exception is swallowed and callers see only null, so Init leaves the current
                // values in place.
                Debug.Log("read settingconfig fail");
                return null;
            }
        }
    }
}
