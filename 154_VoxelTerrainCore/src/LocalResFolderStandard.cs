/*
 * Static helpers for local material and decoration folders. One checks a folder name against the
 * naming pattern and pulls out the resource name and tags, one finds a preview image in a folder,
 * and one builds the asset bundle path for a platform through TextureManager.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace VoxelTerrainCore
{
    /// <summary>
    /// 本地材质、装饰物的制作、获取标准
    /// 纹理和材质边坡若不做区分则材质文件夹要放最后一个图片
    /// </summary>
    public class LocalResFolderStandard
    {

        /// <summary>
        /// 平台类型
        /// </summary>
        public enum ResPlatform
        {
            PC = 1,
            ANDROID = 2,
            IOS = 3,
            WEB = 4,
            PSVR = 5,
            CROSS = 6
        }

       
        /// <summary>
        /// 用于分析文件夹名, 获取用于创建地形材质或者装饰物的名称和标签
        /// </summary>
        /// <param name="floderName">文件夹名</param>
        /// <param name="resName">材质名或者装饰物名字</param>
        /// <param name="tags">tag标签内容</param>
        /// <returns>输出的文件夹名是否合乎标准</returns>
        public static bool AnalysisFloderAndGetResDetail(string floderName, ref string resName , ref string tags)
        {
            // Matches an empty bracket pair, the name in brackets, the tags in brackets, then
            // another empty pair; for example 【】【Rock】【stone】【】 gives name Rock and tags stone.
            string reg = @"【】【(.*)】【(.*)】【】";
            Regex r = new Regex(reg);
            Match match = r.Match(floderName);
            // On failure, resName and tags keep the values the caller passed in.
            if (!match.Success || match.Groups.Count != 3)
            {
                return false;
            }
            resName = match.Groups[1].ToString();
            tags =  match.Groups[2].ToString();
            return true;
        }


        /// <summary>
        /// 获取用于显示的预览图路径
        /// </summary>
        /// <param name="resFolder">资源文件夹</param>
        /// <returns></returns>
        public static string GetLogoPath(string resFolder)
        {
            string logoPath = null;
            // Only files directly in the folder are checked, matching .jpg or .png
            // case-insensitively. The first match in listing order is returned with forward
            // slashes; null means the folder is missing or has no image.
            if(Directory.Exists(resFolder))
            {
                string[] files = Directory.GetFiles(resFolder);
                foreach(string file in files)
                {
                    if(file.ToLower().EndsWith(".jpg") || file.ToLower().EndsWith(".png"))
                    {
                        logoPath = file.Replace("\\", "/");
                        return logoPath;
                    }
                }
            }

            return logoPath;
        }

       
       
        /// <summary>
        /// 获取资源在本地的路径具体到assetbundle文件
        /// </summary>
        /// <param name="resFolder">资源文件夹</param>
        /// <returns>结合平台输出的资源路径</returns>
        public static string GetLocalResPath(string resFolder, ResPlatform platform)
        {
            // Each platform maps to a folder label; PSVR and any other value give null, which
            // callers treat as an error.
            string resPath = null;
            if(platform == ResPlatform.ANDROID)
            {
                resPath = TextureManager.GetLocalTextureAssetBundlePath(resFolder, "android");
            }else if(platform == ResPlatform.CROSS)
            {
                resPath = TextureManager.GetLocalTextureAssetBundlePath(resFolder, "UnityPackage");
            }
            else if(platform == ResPlatform.IOS)
            {
                resPath = TextureManager.GetLocalTextureAssetBundlePath(resFolder, "IOS");
            }
            else if(platform == ResPlatform.PC)
            {
                resPath = TextureManager.GetLocalTextureAssetBundlePath(resFolder, "windows");

            }else if(platform == ResPlatform.WEB)
            {
                resPath = TextureManager.GetLocalTextureAssetBundlePath(resFolder, "web");
            }

            return resPath;

        }


    }
}
