/*
 * Loads every .png and .jpg file in one folder as Texture2D pages through WWW requests and reports
 * completion through a callback. LoadImagesByPath starts one request per matching file and sets
 * the loading flag. Update then polls each frame until every request is done, rebuilds the texture
 * list from the successful ones and invokes the callback. GetPage and GetPageAmount see the new
 * pages only after that point; until then they return the previous load's textures. Only one load
 * may run at a time.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

namespace EBookConvertPlugin.Scripts.BookFormat
{
    /// <summary>
    /// 图片集装载器
    /// 将小书的图片放在指定文件夹下
    /// </summary>
    public class ImageAtlasLoader : MonoBehaviour
    {
        /// <summary>
        /// 存储 Texture 数据
        /// </summary>
        private List<Texture2D> m_listTexture = new List<Texture2D>();

        /// <summary>
        /// 存储 WWW 数据，每张图片一条数据
        /// </summary>
        private List<WWW> m_listWWW = new List<WWW>();

        /// <summary>
        /// 是否正在装载图片
        /// </summary>
        protected bool m_bLoading;

        /// <summary>
        /// 装载图片的回调函数
        /// </summary>
        protected Action m_cbLoadFinish = null;

        // Update is called once per frame
        void Update()
        {
            ProcessCheckLoadFinish();
        }

        /// <summary>
        /// 指定文件夹路径，搜索并装载文件夹中存储的所有 jpg，png 格式的图片文件
        /// </summary>
        public void LoadImagesByPath(string strFolder, Action cbLoadFinish)
        {
            // A second call while loading is rejected with an error log and leaves the running
            // load and its callback unchanged.
            if (m_bLoading)
            {
                Debug.LogError("ImageAtlasObject.LoadImagesByPath error: Last load task is not finish!");
                return;
            }

            m_cbLoadFinish = cbLoadFinish;
            m_listWWW.Clear();
            DirectoryInfo di = new DirectoryInfo(strFolder);
            // If the folder is missing, the loading flag stays false, so Update never fires the
            // callback for this call.
            if (!di.Exists)
            {
                return;
            }

            // 取得当前目录下，所有图片文件
            FileInfo[] fileInfo = di.GetFiles();
            if (fileInfo == null)
            {
                return;
            }

            // The extension test is case-sensitive, so a file named PAGE.PNG is skipped.
            foreach (FileInfo fi in fileInfo)
            {
                if (fi == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(fi.FullName))
                {
                    continue;
                }

                // 只装载 jpg，png 图片
                if (!fi.FullName.EndsWith(".png") && !fi.FullName.EndsWith(".jpg"))
                {
                    continue;
                }

                // 这里没做 文件名的排序处理，请确保小册子文件的文件结构正确
                var www = new WWW("file://" + fi.FullName);
                // This list is cleared at the start of each call.
                m_listWWW.Add(www);
            }

            // Set once all requests exist, even when no file matched. In that case Update finds
            // nothing pending and finishes on the next frame with zero pages, still calling the
            // callback.
            m_bLoading = true;
        }

        /// <summary>
        /// 指定页码，获取对应页的数据
        /// </summary>
        /// <param name="nPageIndex"></param>
        /// <returns></returns>
        public Texture2D GetPage(int nPageIndex)
        {
            // Callers must pass a non-negative index; only indexes at or past the page count
            // return null.
            if (nPageIndex >= m_listTexture.Count)
            {
                return null;
            }

            return m_listTexture[nPageIndex];
        }

        /// <summary>
        /// 获取图片的总张数
        /// </summary>
        /// <returns></returns>
        public int GetPageAmount()
        {
            return m_listTexture.Count;
        }

        /// <summary>
        /// 检查是否已经加载完图片，若加载成功，触发回调函数
        /// </summary>
        private void ProcessCheckLoadFinish()
        {
            if (!m_bLoading)
            {
                return;
            }

            foreach (var web in m_listWWW)
            {
                if (!web.isDone)
                {
                    return;
                }
            }

            // The flag is cleared before the textures are rebuilt and the callback runs, so the
            // callback itself may start a new load.
            m_bLoading = false;
            OnWWWLoadFinish();

            // 确定 load 图片已经全部完成
            if (m_cbLoadFinish != null)
            {
                m_cbLoadFinish();
            }
        }

        /// <summary>
        /// 回调函数，缓冲已经全部加载成功的图片
        /// </summary>
        private void OnWWWLoadFinish()
        {
            // 清空之前的所有图片
            m_listTexture.Clear();

            // 更新所有图片
            foreach (var web in m_listWWW)
            {
                // Failed requests are dropped, so later files shift down. With three files where
                // the second fails, the third becomes page 1 and the count is 2.
                if (web.isDone && string.IsNullOrEmpty(web.error))
                {
                    Texture2D tex = web.texture;
                    if (tex)
                    {
                        m_listTexture.Add(tex);
                    }
                }
            }
        }
    }
}
