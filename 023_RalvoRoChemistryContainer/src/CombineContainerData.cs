/*
 * Builds a combined container from JSON: a numeric Type, a Name, a Containers array and a
 * LinkDatas array of connections between its parts. Each Containers entry is sorted into plain
 * containers or pipes by its own string Type. The constructor tags the record as CombineContainer
 * so it can sit in ContainerConfig's shared owner map, then fills the fields from whichever keys
 * are present.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace RalvoRo.ChemistryContainer
{
    class CombineContainerData : OwnerData
    {
        public int ContainerType;//容器类型
        public string ContainerName;//容器名称
        public ContainerData[] ContainerDatas;
        public PipeData[] PipeDatas;
        public ContainerLinkData[] LinkDatas;

        public CombineContainerData(JsonData jsonData)
        {
            DataType = OwnerDataType.CombineContainer;
            SetJsonData(jsonData);
        }


        public void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey("Type"))
            {
                ContainerType = (int)jsonDatas["Type"];
            }
            if (jsonDatas.ContainsKey("Name"))
            {
                ContainerName = (string)jsonDatas["Name"];
            }

            if (jsonDatas.ContainsKey("Containers"))
            {
                JsonData jsonContainerDatas = jsonDatas["Containers"];
                if (jsonContainerDatas.IsArray && jsonContainerDatas.Count > 0)
                {
                    List<ContainerData> tempCDatas = new List<ContainerData>();
                    List<PipeData> tempPDatas = new List<PipeData>();
                    // Walking backward puts both lists, and so both arrays, in reverse JSON order.
                    // For example, [A beaker, B pipe, C flask] gives ContainerDatas [C, A] and
                    // PipeDatas [B]. An entry without a Type key is skipped.
                    for (int i = jsonContainerDatas.Count - 1; i >= 0; i--)
                    {
                        JsonData oneContainerData = jsonContainerDatas[i];
                        if (oneContainerData.ContainsKey("Type"))
                        {
                            if (((string)oneContainerData["Type"]).Equals("Pipe"))
                            {
                                PipeData data = new PipeData(oneContainerData);
                                tempPDatas.Add(data);
                            }
                            else
                            {
                                ContainerData data = new ContainerData(oneContainerData);
                                tempCDatas.Add(data);
                            }
                        }
                    }
                    // An empty list leaves the array null rather than empty, so callers must check
                    // for null when no entry of that kind exists.
                    if (0 < tempCDatas.Count)
                    {
                        ContainerDatas = tempCDatas.ToArray();
                    }
                    if (0 < tempPDatas.Count)
                    {
                        PipeDatas = tempPDatas.ToArray();
                    }
                }
            }
            if (jsonDatas.ContainsKey("LinkDatas"))
            {
                JsonData jsonLinkDatas = jsonDatas["LinkDatas"];
                if (jsonLinkDatas.IsArray && jsonLinkDatas.Count > 0)
                {
                    LinkDatas = new ContainerLinkData[jsonLinkDatas.Count];
                    // Unlike the containers above, each link is stored at its own index i, so
                    // LinkDatas keeps JSON order despite the backward loop.
                    for (int i = jsonLinkDatas.Count - 1; i >= 0; i--)
                    {
                        ContainerLinkData data = new ContainerLinkData(jsonLinkDatas[i]);
                        LinkDatas.SetValue(data, i);
                    }
                }
            }
        }
    }
}
