/*
 * Describes a single container read from JSON: name, string type, shape, capacity, heat rate,
 * height and an array of channels. The constructor tags the record as Container and then copies
 * each key that is present; absent keys leave fields null or zero.
 */
using System;
using LitJson;

namespace RalvoRo.ChemistryContainer
{
    class ContainerData : OwnerData
    {
        /// <summary>
        /// Stored as a string here, while CombineContainerData reads its Type as an int.
        /// </summary>
        public string ContainerType;//容器类型
        public string ContainerName;//容器名称
        public ContainerShape Containershape;
        public double MaxVolume;
        public ChannelData[] ChannelDatas;
        public double HeatRate;
        public double Height;

        public ContainerData(JsonData jsonData)
        {
            DataType = OwnerDataType.Container;
            SetJsonData(jsonData);
        }

        public void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey("Name"))
            {
                ContainerName = (string)jsonDatas["Name"];
            }
            if (jsonDatas.ContainsKey("Type"))
            {
                ContainerType = (string)jsonDatas["Type"];
            }
            if (jsonDatas.ContainsKey("MaxVolume"))
            {
                // MaxVolume, HeatRate and Height accept both integer and decimal literals in the
                // JSON.
                MaxVolume = ReadDouble(jsonDatas["MaxVolume"]);
            }
            if (jsonDatas.ContainsKey("HeatRate"))
            {
                HeatRate = ReadDouble(jsonDatas["HeatRate"]);
            }
            if (jsonDatas.ContainsKey("Height"))
            {
                Height = ReadDouble(jsonDatas["Height"]);
            }
            if (jsonDatas.ContainsKey("Shape"))
            {
                JsonData jsonShape = jsonDatas["Shape"];
                Containershape = new ContainerShape(jsonShape);
            }
            if (jsonDatas.ContainsKey("Channels"))
            {
                JsonData jsonChannelDatas = jsonDatas["Channels"];
                // A missing, non-array or empty Channels value leaves ChannelDatas null; otherwise
                // each channel is stored at its own index, so the order matches the JSON.
                if (jsonChannelDatas.IsArray && jsonChannelDatas.Count > 0)
                {
                    ChannelDatas = new ChannelData[jsonChannelDatas.Count];
                    for (int i = jsonChannelDatas.Count - 1; i >= 0; i--)
                    {
                        ChannelData data = new ChannelData(jsonChannelDatas[i]);
                        ChannelDatas.SetValue(data, i);
                    }
                }
            }
        }

        /// <summary>
        /// Widens LitJson integer values to double, so 500 becomes 500.0 while 2.5 passes through
        /// unchanged. A value of any other JSON type reaches the double cast, which LitJson rejects
        /// with InvalidCastException.
        /// </summary>
        private static double ReadDouble(JsonData data)
        {
            if (data.IsInt) return (int)data;
            if (data.IsLong) return (long)data;
            return (double)data;
        }
    }
}
