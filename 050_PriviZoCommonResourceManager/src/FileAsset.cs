/*
 * Entity asset for one copied file; the manager deletes that file once its count reaches zero.
 */
using UnityEngine;

namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// 文件资产
    /// </summary>
    public class FileAsset : EntityAsset
    {
        public FileAsset(string uniqueId, string resPath)
            : base(uniqueId, resPath)
        {
            
        }
    }
}
