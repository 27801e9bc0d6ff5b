/*
 * Eagerly created singleton that maps resource ids to Book instances. It creates and loads one
 * book per id and unloads books as they are removed.
 */
using System;
using System.Collections.Generic;
using EBookViewPlugin;
using UnityEngine;
using GarreLor;

namespace EBookEntityPlugin
{
    public class BookMgr
    {
        private Dictionary<string, Book> mDictBook = new Dictionary<string, Book>();
        private static readonly BookMgr instance = new BookMgr();

        //构造函数私有化
        private BookMgr(){}
    

        //外部访问单实例的唯一方法
        public static BookMgr GetInstance()
        {return instance;}
        
        /// <summary>
        /// A duplicate id logs an error and returns false. The book is registered before loading
        /// starts, so it stays in the map even when LoadBookByGuid returns false for an empty id. A
        /// null id throws from the dictionary lookup.
        /// </summary>
        public bool CreateBookByGuid(string resID, Action<float> OnLoadProgress, Action<bool> OnCreateFinish, EBookViewType eBookViewType = EBookViewType.View_2Pages)
        {
            if (mDictBook.ContainsKey(resID))
            {
                Debug.LogError("mDictBook is contain this book,the guid is " + resID);
                return false;
            }
            Book book = new Book();
            AddBook(resID, book);
            return book.LoadBookByGuid(resID, OnLoadProgress, OnCreateFinish, eBookViewType);
        }

        public bool CreateBookByPath(string resId, Action<float> OnLoadProgress, Action OnCreateFinish)
        {
            return false;
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public Book GetBook(string mGuid)
        {
            if (mDictBook.ContainsKey(mGuid))
            {
                return mDictBook[mGuid];
            }
            return null;
        }

        private void AddBook(string mGuid, Book mBook)
        {
            mDictBook.Add(mGuid, mBook);
        }

        public void DelBook(string mGuid)
        {
            // Unknown ids are ignored; a known book is unloaded before it leaves the map.
            if (mDictBook.ContainsKey(mGuid))
            {
                mDictBook[mGuid].UnLoadBook();
                mDictBook.Remove(mGuid);
            }
        }

        public void DelAllBook()
        {
            // Unloads every book, like DelBook, then clears the map.
            foreach (Book book in mDictBook.Values)
            {
                book.UnLoadBook();
            }
            mDictBook.Clear();
        }

        public int GetBookCount()
        {
            return mDictBook.Count;
        }
    }
}
