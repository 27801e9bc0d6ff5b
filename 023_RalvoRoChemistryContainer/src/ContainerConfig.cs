/*
 * Loads a JSON array of container definitions from a file and indexes them by each entry's integer
 * ContainerType. Each entry is parsed as a combined container, a plain container or a pipe. It is
 * stored in the dictionary for its kind and also in ownerDatas, which holds all three kinds under
 * one key space. OnInit must run before the Get methods; until then, or for an unknown type, they
 * return null.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace RalvoRo.ChemistryContainer
{
    class ContainerConfig
    {
        protected Dictionary<int, ContainerData> containerData = new Dictionary<int, ContainerData>();
        protected Dictionary<int, PipeData> pipeData = new Dictionary<int, PipeData>();
        protected Dictionary<int, CombineContainerData> combineContainerData = new Dictionary<int, CombineContainerData>();
        /// <summary>
        /// Because every kind is also added here, a type number can be used by only one entry
        /// across all three kinds; a repeat makes Dictionary.Add throw ArgumentException.
        /// </summary>
        protected Dictionary<int, OwnerData> ownerDatas = new Dictionary<int, OwnerData>();//容器，管路，组合容器的哈希传递

        public ContainerConfig()
        {
        }

        internal void OnInit(string fileName)
        {
            // A missing file, empty text or null parse result logs an error and returns, leaving
            // the dictionaries as they were.
            if (!File.Exists(fileName))
            {
                Logger.ErrorLog("No Config File");
                return;
            }
            StreamReader reader = new StreamReader(fileName);
            string allContainerString = reader.ReadToEnd();
            reader.Close();
            if (string.IsNullOrEmpty(allContainerString))
            {
                Logger.ErrorLog("No Config Data");
                return;
            }
            JsonData jsonDatas = JsonMapper.ToObject(allContainerString);
            if (jsonDatas == null)
            {
                Logger.ErrorLog("No Config Data");
                return;
            }

            if (jsonDatas.IsArray && jsonDatas.Count > 0)
            {
                containerData.Clear();
                for (int i = 0; i < jsonDatas.Count; i++)
                {
                    JsonData oneContainerData = jsonDatas[i];
                    // -1 marks an entry with no ContainerType key; such an entry is still parsed
                    // but never stored.
                    int type = -1;
                    if (oneContainerData.ContainsKey("ContainerType"))
                    {
                        type = (int)oneContainerData["ContainerType"];
                    }
                    // The checks are exclusive and ordered, so an entry holding both
                    // CombineContainer and Container is read only as a combined container; an
                    // entry with none of the three keys is ignored.
                    if (oneContainerData.ContainsKey("CombineContainer"))
                    {
                        CombineContainerData CCData = new CombineContainerData(oneContainerData["CombineContainer"]);
                        if (type != -1)
                        {
                            combineContainerData.Add(type, CCData);
                            ownerDatas.Add(type, CCData);
                        }
                    }
                    else if (oneContainerData.ContainsKey("Container"))
                    {
                        ContainerData CData = new ContainerData(oneContainerData["Container"]);
                        if (type != -1)
                        {
                            containerData.Add(type, CData);
                            ownerDatas.Add(type, CData);
                        }
                    }
                    else if (oneContainerData.ContainsKey("Pipe"))
                    {
                        PipeData PData = new PipeData(oneContainerData["Pipe"]);
                        if (type != -1)
                        {
                            pipeData.Add(type, PData);
                            ownerDatas.Add(type, PData);
                        }
                    }
                }
            }
            else
            {
                Logger.ErrorLog("Config Data Error");
            }
        }

        internal ContainerData GetContainerDataByType(int type)
        {
            ContainerData data = null;
            containerData.TryGetValue(type, out data);
            return data;
        }

        internal CombineContainerData GetCombineContainerDataByType(int type)
        {
            CombineContainerData data = null;
            combineContainerData.TryGetValue(type, out data);
            return data;
        }
        internal PipeData GetPipeDataByType(int type)
        {
            PipeData data = null;
            pipeData.TryGetValue(type, out data);
            return data;
        }

        /// <summary>
        /// Returns the entry of any kind for the type; the caller can read DataType to tell which
        /// concrete class it is.
        /// </summary>
        internal OwnerData GetOwnerData(int type)
        {
            OwnerData data = null;
            ownerDatas.TryGetValue(type, out data);
            return data;
        }
    }
}
