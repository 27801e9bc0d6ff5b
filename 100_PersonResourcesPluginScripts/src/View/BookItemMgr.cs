/*
 * Process-wide registry from book id to the MyBookItem cell showing that book, created eagerly and
 * reached through GetInstance. Cells register themselves in UpdateContent. FrontCategoryPresenter
 * clears the registry before each reload and walks it for toggles and selection. IsManaged tells
 * cells whether to show their check boxes.
 */
using PersonResourcesPlugin.Scripts.Common;
using System.Collections.Generic;
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.View
{
    public class BookItemMgr
    {
        private static BookItemMgr instance = new BookItemMgr();

        // <bookId, MyBookItem>
        Dictionary<string, MyBookItem> dicBookItem = new Dictionary<string, MyBookItem>();

        /// <summary>
        /// 资源管理状态
        /// </summary>
        public bool IsManaged { get; set; }

        private BookItemMgr()
        {
           
        }

        public static BookItemMgr GetInstance()
        {
            return instance;
        }

        public void AddBookItem(string guid, MyBookItem myBookItem)
        {
            // Null or empty ids are ignored, and so are null or destroyed cells, through Unity's
            // bool test on the object.
            if (string.IsNullOrEmpty(guid))
                return;

            // Duplicate ids replace the earlier entry, so the last cell added for an id stays registered.
            if (myBookItem)
            {
                dicBookItem[guid] = myBookItem;
            }
        }

        public void DelBookItem(string guid, MyBookItem myBookItem)
        {
            // Removes whatever cell is stored under guid; the passed cell is only checked for
            // being alive, not compared with the stored one.
            if (myBookItem && dicBookItem.ContainsKey(guid))
            {
                dicBookItem.Remove(guid);
            }
        }

        public bool ContainBookItem(string guid)
        {
            if (dicBookItem != null && dicBookItem.ContainsKey(guid))
            {
                return true;
            }
            return false;
        }

        public Dictionary<string, MyBookItem> GetBookItemDict()
        {
            // Returns the live dictionary, not a copy; callers remove entries from it directly.
            return dicBookItem;
        }

        public void DelAllBookItem()
        { 
            dicBookItem.Clear();
        }
    }
}
