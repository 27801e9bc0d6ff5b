/*
 * Loads a logo image for each texture ID and records which IDs have finished loading.
 * GetTextureLogo validates the ID through TextureManager. Local IDs go to a scan of the texture's
 * folder for the first .jpg or .png, and NDR IDs go to a download keyed by the texture's JSON
 * guid. GetTextureLogoSprite wraps the loaded texture in a centered Sprite. Resolved lookups add
 * the ID to one shared set, even when no image is found, and IsLogoLoaded and IsLogosLoaded read
 * that set so waiting code can stop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    /// <summary>
    /// 贴图Logo 管理类
    /// </summary>
    public class TextureLogoManager
    {
        //单例实现
        private static TextureLogoManager instance;
        public static TextureLogoManager Instance
        {
            get
            {
                // The single instance is created lazily on first access.
                if (null == instance)
                {
                    instance = new TextureLogoManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// 判定已加载纹理图片
        /// </summary>
        private readonly HashSet<uint> loadedLogoSet = new HashSet<uint>();

        private TextureLogoManager()
        {

        }

        public bool IsLogosLoaded(List<uint> listID)
        {
            // A null or empty list counts as fully loaded.
            if (null == listID || listID.Count <= 0)
            {
                return true;
            }

            foreach (var uID in listID)
            {
                // Returns false at the first ID not yet in the set, so every ID must be marked for
                // true.
                if (!IsLogoLoaded(uID))
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsLogoLoaded(uint uID)
        {
            return loadedLogoSet.Contains(uID);
        }

        /// <summary>
        /// 获取
        /// </summary>
        public void GetTextureLogoSprite(uint uID, Action<Sprite> onFinishedCallback)
        {
            // An invalid ID logs and returns without invoking the callback, so the caller gets no
            // reply.
            if (!TextureManager.Instance.IsValidID(uID))
            {
                Debug.LogError("GetTextureLogoSprite failed, uID = " + uID);
                return;
            }

            GetTextureLogo(uID, (logo) =>
            {
                Sprite logoSprite = null;
                // A null texture gives a null sprite. Otherwise the sprite covers the whole
                // texture with its pivot at the center.
                if (logo != null)
                {
                    logoSprite = Sprite.Create(logo, new Rect(0, 0, logo.width, logo.height), new Vector2(0.5f, 0.5f));
                }

                onFinishedCallback(logoSprite);
            });
        }

        public void GetTextureLogo(uint uID, Action<Texture2D> onFinishedCallback)
        {
            if (!TextureManager.Instance.IsValidID(uID))
            {
                Debug.LogError("GetTextureLogo failed.");
                return;
            }

            if (TextureManager.Instance.IsLocalID(uID))
            {
                GetLocalTextureLogo(uID, onFinishedCallback);
                return;
            }

            if (TextureManager.Instance.IsNDRID(uID))
            {
                GetNDRTextureLogo(uID, onFinishedCallback);
                return;
            }

            // IDs that are valid but neither local nor NDR throw instead of calling back.
            throw new Exception("Invalid uID, uID = " + uID);
        }

        void GetLocalTextureLogo(uint uID, Action<Texture2D> onFinishedCallback)
        {
            var strLocalLogoPath = GetLocalLogoPath(uID);
            if (strLocalLogoPath == null)
            {
                // On this path the callback is never invoked.
                loadedLogoSet.Add(uID);   // 先标记，Logo图片不存在。// 避免游戏卡死。
                var strName = TextureManager.Instance.GetTextureName(uID);
                Debug.LogError("GetLocalTextureLogo failed, strName = " + strName + "  uID = " + uID);
                return;
            }

            AssetBundleLoader.Instance.GetLoadLocalResource().LoadLocalLogo(strLocalLogoPath,
                (logo) =>
                {
                    if (logo == null)
                    {
                        Debug.LogError("GetLocalTextureLogo failed, strLocalLogoPath = " + strLocalLogoPath);
                    }

                    // The ID is marked before the callback runs, so the callback already sees
                    // IsLogoLoaded as true, even for a null logo.
                    loadedLogoSet.Add(uID);
                    onFinishedCallback(logo);
                });
        }

        private string GetLocalLogoPath(uint uID)
        {
            // 优先查询是否有配套的Logo
            var textureJsonGuid = TextureManager.Instance.GetTextureJsonGuid(uID);
            // Execution continues after this log. GetFiles then throws on a null or empty path,
            // the catch logs it, and null is returned.
            if (string.IsNullOrEmpty(textureJsonGuid))
            {
                Debug.LogError("GetLocalLogoPath failed, uID = " + uID);
            }

            string strPath = null;
            try
            {
                string[] Files = System.IO.Directory.GetFiles(textureJsonGuid);
                foreach (string f in Files)
                {
                    // Takes the first .jpg or .png in GetFiles order, with the extension compared
                    // case-insensitively. Backslashes become slashes, so "a\b.PNG" becomes
                    // "a/b.PNG".
                    if (f.ToLower().EndsWith(".jpg") || f.ToLower().EndsWith(".png"))
                    {
                        strPath = f.Replace("\\", "/");
                        return strPath;
                    }
                }
            }
            catch (System.Exception e)
            {
                // A missing or unreadable folder ends here and yields null.
                Debug.LogError("error : " + e.Message);
            }

            return strPath;
        }

        void GetNDRTextureLogo(uint uID, Action<Texture2D> onFinishedCallback)
        {
            var strJsonGuid = TextureManager.Instance.GetTextureJsonGuid(uID);
            if (string.IsNullOrEmpty(strJsonGuid))
            {
                Debug.LogError("GetNDRTextureLogo failed, uID = " + uID);
            }

            // Repeats the check above. A missing guid marks the ID and returns without invoking
            // the callback.
            if (string.IsNullOrEmpty(strJsonGuid))
            {
                loadedLogoSet.Add(uID);
                Debug.LogError("GetNDRTextureLogo, strJsonGuid is null.");
                return;
            }
            
            AssetBundleLoader.Instance.GetDownLoadResource().LoadLogoFromNDR(strJsonGuid,
                (logo) =>
                {
                    if (logo == null)
                    {
                        var strName = TextureManager.Instance.GetTextureName(uID);
                        Debug.LogError("GetNDRTextureLogo, strName = " + strName + ", strJsonGuid = " + strJsonGuid);
                    }

                    // As in the local loader, the ID is marked before the callback so any result,
                    // even null, counts as loaded.
                    loadedLogoSet.Add(uID);
                    onFinishedCallback(logo);
                });
        }
    }
}
