/*
 * Lazily created singleton. On first access it finds the Content child of the object tagged
 * BookCanvas and keeps both the child and its RectTransform; deleting books is passed on to
 * BookMgr.
 */
using System;
using BookCurl;
using EBookViewPlugin;
using ResFactory;
using UnityEngine;
using GarreLor;

namespace EBookEntityPlugin
{
    public class BookFactory
    {
        static BookFactory instance;
        static GameObject mContent;
        static RectTransform mRect;

        event Action createBookFinished;

        private BookFactory()
        {
        }

        /// <summary>
        /// 获取BookFactory，如果没有创建会自动创建
        /// </summary>
        /// <returns>返回BookFactory实例</returns>
        public static BookFactory GetInstance()
        {
            // GetContent runs only when the instance is first made. If the canvas or its Content
            // child is missing at that moment, mContent and mRect stay null and are never looked
            // up again.
            if (instance == null)
            {
                GetContent();
                instance = new BookFactory();
            }
            return instance;
        }

        /// <summary>
        /// 创建一本书
        /// </summary>
        /// <param name="mGuid">书的guid，，需保证唯一</param>
        /// <param name="createdFindish">创建完成后的回调函数</param>
        public void CreateBook(string mGuid, Action<float> OnLoadProgress = null, Action createdFindish = null)
        {
            Book mBook = new Book();
            // Assigning replaces any handler that a previous call registered.
            this.createBookFinished = createdFindish;
        }

        /// <summary>
        /// 删除一本书
        /// </summary>
        /// <param name="mGuid">书的guid</param>
        public void DelBook(string mGuid)
        {
            // Deletion is left to BookMgr, which unloads the book and ignores unknown ids.
            BookMgr.GetInstance().GetBook(mGuid);
            BookMgr.GetInstance().DelBook(mGuid);
        }

        private void OnLoadFinished(string guid)
        {
            // Only logs an error when no book is registered under guid.
            if (BookMgr.GetInstance().GetBook(guid) == null)
            {
                Debug.LogError("OnLoadFinished:GetBook failed,the book is null.");
                return;
            }
        }

        static void GetContent()
        {
            GameObject obj = GameObject.FindGameObjectWithTag("BookCanvas");
            if (obj == null)
                return;
            Transform contentTrans = obj.transform.Find("Content");
            if (contentTrans == null)
                return;
            mContent = contentTrans.gameObject;
            if (mContent == null)
                return;
            mRect = mContent.GetComponent<RectTransform>();
        }
    }
}
