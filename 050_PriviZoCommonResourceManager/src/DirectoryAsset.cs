/*
 * Entity asset for a copied directory tree; the manager deletes that whole tree once its count
 * reaches zero.
 */
using UnityEngine;

namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// 目录资产
    /// </summary>
    public class DirectoryAsset : EntityAsset
    {
        public DirectoryAsset(string uniqueId, string resPath)
            : base(uniqueId, resPath)
        {

        }
    }
}
