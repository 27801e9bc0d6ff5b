/*
 * Loads pipe definitions from a JSON array file into a dictionary keyed by each entry's integer
 * PipeType. GetDataByType serves them and returns null for an unknown type or before OnInit has
 * run.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace RalvoRo.ChemistryContainer
{
    class PipeConfig
    {
        private const string Key_TYPE = "PipeType";
        private const string Key_PIPE = "Pipe";

        protected Dictionary<int, PipeData> pipeData = new Dictionary<int, PipeData>();

        public PipeConfig()
        {
        }

        internal void OnInit(string fileName)
        {
            // A missing file returns silently, without the error log that ContainerConfig writes.
            if (!File.Exists(fileName))
            {
                return;
            }
            StreamReader reader = new StreamReader(fileName);
            string allDataString = reader.ReadToEnd();
            reader.Close();
            JsonData jsonData = JsonMapper.ToObject(allDataString);
            // The dictionary is cleared only when a non-empty array arrives, so an empty or
            // non-array file keeps earlier entries. Entries lacking PipeType are parsed but
            // dropped, and a repeated PipeType makes Dictionary.Add throw.
            if (jsonData != null && jsonData.IsArray && jsonData.Count > 0)
            {
                pipeData.Clear();
                for (int i = 0; i < jsonData.Count; i++)
                {
                    JsonData data = jsonData[i];
                    int type = -1;
                    if (data.ContainsKey(Key_TYPE))
                    {
                        type = (int)data[Key_TYPE];
                    }
                    if (data.ContainsKey(Key_PIPE))
                    {
                        PipeData pipedata = new PipeData(data[Key_PIPE]);
                        if (type != -1)
                        {
                            pipeData.Add(type, pipedata);
                        }
                    }
                }
            }
        }

        internal PipeData GetDataByType(int type)
        {
            if (!pipeData.ContainsKey(type))
            {
                return null;
            }
            return pipeData[type];
        }
    }
}
