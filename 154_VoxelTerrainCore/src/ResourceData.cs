/*
 * Builds a resource record from a ResourceInfoData, copying title and ResourceID and resolving the
 * "config" entry's location through ResTransferCompontent into a download address, or an empty
 * string when that entry is missing or fails the location check.
 */
using System;
using System.Collections.Generic;
using ResTransfer;

namespace VoxelTerrainCore
{
    public struct ResourceData
    {
        public string name;
        public string guid;
        public string config;

        public ResourceData(ResourceInfoData info)
        {
            name = info.title;
            guid = info.ResourceID;
            config = GetResourceInfoData2Config(info);
        }
#region 处理spac信息
        // 从 ResTransfer.ResourceInfoData 中取出配置文件的下载地址
        static string GetResourceInfoData2Config(ResourceInfoData info)
        {
            Dictionary<string, TechInfoItem> dict = info.techInfoData;
            if (dict.ContainsKey("config") && IsLocationEnable(dict["config"].location))
            {
                return RealURL(dict["config"].location);
            }

            return "";
        }
        // 判断资源地址是否有效
        static bool IsLocationEnable(string location)
        {
            // Rejects empty locations, paths containing the temp resource segment, and any whose
            // last ".pkg" starts within the final five characters. For example, a 10-character
            // path ending in ".pkg" has index 6, which is not below 5, so it fails.
            return !string.IsNullOrEmpty(location) && location.LastIndexOf(".pkg") < location.Length - 5 && location.IndexOf("/ndr/resource/temp") < 0;
        }

        // 获取真实下载地址
        static string RealURL(string url)
        {
            return ResTransferCompontent.Instance.GetURLByFilePath(url);
        }

#endregion

    }
}
