/*
 * Reads an introduction page's title, menu order and a two-level grid of content items from JSON.
 * It builds one LabContentData per inner element and fills each through its SetJsonData.
 */
using System.Collections.Generic;
namespace OldLabData
{
    /// <summary>
    /// 实验数据文件(仿真简介部分)
    /// </summary>
    public class LabParticleIntroduceData
    {
        //简介标题
        public string Title = "";

        //简介内容数据
        public List<List<LabContentData>> ContentDataList;

        //二级菜单的显示顺序
        public int orderIndex;

        public virtual void SetJsonData(LitJson.JsonData jsonData)
        {
            OldLabDataAccessor.SetData(jsonData, ref this.Title, "Title");
            OldLabDataAccessor.SetData(jsonData, ref this.orderIndex, "orderIndex");

            string key = "ContentDataList";
            if (jsonData.ContainsKey(key))
            {
                LitJson.JsonData pagej = jsonData[key];

                // The list is reused across calls: it is created on first use and emptied
                // otherwise, so repeated loads do not append. If the key is absent, the old list
                // stays as it was, null included.
                if (ContentDataList == null)
                {
                    ContentDataList = new List<List<LabContentData>>();
                }
                else
                {
                    ContentDataList.Clear();
                }

                // If ContentDataList is not an array, or is an empty array, the list stays empty.
                if (pagej.IsArray && pagej.Count > 0)
                {
                    for (int i = 0; i < pagej.Count; i++)
                    {
                        LitJson.JsonData linej = pagej[i];
                        List<LabContentData> rowData = new List<LabContentData>();
                        // A non-array or empty inner entry still yields an empty row. For example,
                        // [[a,b],[]] gives two rows holding 2 and 0 items.
                        if (linej.IsArray && linej.Count > 0)
                        {
                            for (int j = 0; j < linej.Count; j++)
                            {
                                LitJson.JsonData contentj = linej[j];
                                // This is always the base LabContentData, so subclass overrides of
                                // its virtual SetJsonData are not used here.
                                var contentData = new LabContentData();
                                contentData.SetJsonData(contentj);
                                rowData.Add(contentData);
                            }
                        }
                        ContentDataList.Add(rowData);
                    }
                }
            }
        }
    }
}
