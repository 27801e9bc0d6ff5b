/*
 * Builds and drives the table-of-contents window for an open EPUB book. InitCatalogue must be
 * called first to store the parsed navigation data; OpenCatalogue then opens a HierarchyList
 * window, flattens the nested nav points into tree nodes linked by generated GUIDs, and subscribes
 * to item selection. A GUID-to-nav-point map built alongside the node list lets a clicked tree
 * item be turned back into an href and anchor, which are passed to clickNacAction. On mobile the
 * window header gets the book's cover, name and author; elsewhere a ClickOutside helper hides the
 * window when the user clicks outside the tree.
 */
using EBookPlugin.Scripts.EBookUI;
using EBookPlugin.Scripts.Utils;
using EBookWindow.Scripts;
using EPubParserMgr;
using HierarchyPlugin.HierarchyPlugin;
using NDPluginsKit.UISystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using utils;

namespace EBookPlugin.Scripts.BookCatalogue
{
    public class CatalogueMgr
    {
        /// <summary>
        /// Created on first GetInstance call and reused for the life of the program.
        /// </summary>
        private static CatalogueMgr instance;
        private CatalogueMgr()
        {
        }

        public static CatalogueMgr GetInstance()
        {
            if (instance == null)
            {
                instance = new CatalogueMgr();
            }
            return instance;
        }

        /// <summary>
        /// Navigation data read by CatalogueDataList; stays null until InitCatalogue runs, in which
        /// case the window opens with a null data list.
        /// </summary>
        private EPubNcx mEPubNcx;

        /// <summary>
        /// 初始化目录数据
        /// </summary>
        /// <param name="ePubNcx"></param>
        public void InitCatalogue(EPubNcx ePubNcx)
        {
            mEPubNcx=ePubNcx;
        }

        /// <summary>
        /// 打开目录
        /// </summary>
        public void OpenCatalogue()
        {
            var wnd = FrameworkUIManager.GetInstance().OpenWnd<HierarchyPlugin.HierarchyPlugin.HierarchyList>() as
                HierarchyPlugin.HierarchyPlugin.HierarchyList;
            if (wnd)
            {
                // Selection and click handling are wired before the mobile or desktop extras.
                wnd.SetDefaultSelectType(1);
                wnd.OnAddObjectList(CatalogueDataList());
                // OnLeftClickAction resolves the clicked GUID against mDictionary, which was
                // rebuilt by the CatalogueDataList call on the line above.
                wnd.OnSelectItemAction += OnLeftClickAction;

                if (EBookUtils.isMobile)
                {
                    InitCoverAndTitle();
                }
                else
                {
                    InitOutsideScript();
                }
            }
        }

        /// <summary>
        /// 关闭目录
        /// </summary>
        public void CloseCatalogue()
        {
            FrameworkUIManager.GetInstance().CloseWnd<HierarchyPlugin.HierarchyPlugin.HierarchyList>();
        }
        
        /// <summary>
        /// 显示|隐藏目录
        /// </summary>
        public void ShowOrHideCatalogue()
        {
            var list=FrameworkUIManager.GetInstance().GetPDType<HierarchyPlugin.HierarchyPlugin.HierarchyList>();
            if (list!=null)
            {
                // Flips active state, so a hidden window is shown and a shown one hidden; nothing
                // happens if the window was never opened.
                list.gameObject.SetActive(!list.isActiveAndEnabled);
            }
        }

        #region 目录数据转换

        /// <summary>
        /// Flat node list and GUID lookup, both rebuilt on every CatalogueDataList call so they
        /// always match the tree last handed to the window.
        /// </summary>
        private List<VLTreeViewDataNode> mDataList;
        private Dictionary<string,EPubNavPoint> mDictionary;
        /// <summary>
        /// 目录数据解析
        /// </summary>
        /// <returns></returns>
        private List<VLTreeViewDataNode> CatalogueDataList()
        {
            // Both collections are reset before the null checks, so an empty NCX also clears any
            // lookup left from an earlier open.
            mDataList = new List<VLTreeViewDataNode>();
            mDictionary=new Dictionary<string, EPubNavPoint>();
            if (mEPubNcx == null)
            {
                return null;
            }

            if (mEPubNcx.listNav == null || mEPubNcx.listNav.Count == 0)
            {
                return null;
            }

            List<EPubNavPoint> epubList = mEPubNcx.listNav;
            for (int i = 0; i < epubList.Count; i++)
            {
                // Top-level entries get an empty parent id, which marks them as roots.
                CreateNavNode(epubList[i], "");
            }


            return mDataList;
        }

        /// <summary>
        /// 目录子集数据
        /// </summary>
        /// <param name="curNode"></param>
        /// <param name="parentId"></param>
        private void CreateNavNode(EPubNavPoint curNode, string parentId)
        {
            if (curNode == null)
            {
                return;
            }

            // Depth-first: a parent is added before its children, so node order follows reading
            // order. For A containing A1 and A2, then B, the list is A, A1, A2, B, with A1 and A2
            // carrying A's GUID as ParentId.
            VLTreeViewDataNode node = new VLTreeViewDataNode();
            // A fresh GUID serves as both Id and dictionary key, so entries with the same title or
            // href never collide.
            node.Guid = Guid.NewGuid().ToString();
            node.Id = node.Guid;
            node.ParentId = parentId;
            node.Name = curNode.title;
            mDataList.Add(node);
            mDictionary.Add(node.Guid,curNode);

            if (curNode.subNavPoints != null)
            {
                List<EPubNavPoint> epubList = curNode.subNavPoints;
                for (int i = 0; i < epubList.Count; i++)
                {
                    CreateNavNode(epubList[i], node.Guid);
                }
            }
        }
        #endregion


        public Action<string,string> clickNacAction;
        /// <summary>
        /// 左侧树形图章节点击事件
        /// </summary>
        /// <param name="guid"></param>
        private void OnLeftClickAction(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }

            // Uses the indexer, so the guid must come from the tree built by the most recent
            // CatalogueDataList call.
            EPubNavPoint navPoint = mDictionary[guid];
            if (navPoint == null)
            {
                return;
            }

            if (clickNacAction != null)
            {
                // Passes the target file path and in-page anchor so the caller can jump to that
                // chapter position.
                clickNacAction(navPoint.href,navPoint.anchor);
            }
        }


        /// <summary>
        /// 添加辅助脚本，监听目录外部的点击事件
        /// </summary>
        private void InitOutsideScript()
        {
            var go = FrameworkUIManager.GetInstance().GetPDType<HierarchyPlugin.HierarchyPlugin.HierarchyList>();
            // The click-outside helper is attached to the "VLTreeView" child rather than the whole
            // window, so clicks on the tree itself count as inside.
            if (go == null || go.transform.Find("VLTreeView") == null)
            {
                return;
            }
            RectTransform rect = go.transform.Find("VLTreeView").GetComponent<RectTransform>();
            if (rect == null)
            {
                return;
            }

            ClickOutside scriptOutside = rect.gameObject.AddComponent<ClickOutside>();
            
            // Clicking outside hides the window through ShowDlg instead of closing it, so the
            // built tree is kept for the next toggle.
            scriptOutside.clickOutside = () =>
                { FrameworkUIManager.GetInstance().ShowDlg<HierarchyPlugin.HierarchyPlugin.HierarchyList>(false); };
            // The UI camera is passed so the helper can test screen clicks against the tree's
            // rect.
            scriptOutside.Init(rect, EBookCamera.Instance.Get(EBookWindow.Scripts.CameraType.UI));
        }


        /// <summary>
        /// 初始化目录顶部的封面、书名和作者
        /// </summary>
        void InitCoverAndTitle()
        {
            var bind=new FrameworkUIBind(FrameworkUIManager.GetInstance().GetPDType<HierarchyPlugin.HierarchyPlugin.HierarchyList>().transform);
            var icon = bind.GetComponent<Image>( "TopCover");
            // The default cover image is kept when no sprite is available for the current book.
            if (icon && EBookPlugin.Scripts.EBookUI.DlgWindowMgr.GetInstance().CurrentBookCoverSprite)
            {
                icon.sprite = EBookPlugin.Scripts.EBookUI.DlgWindowMgr.GetInstance().CurrentBookCoverSprite;
            }

            var bookName = bind.GetComponent<Text>( "TopCoverBookName");
            if (bookName)
            {
                bookName.text = EBookMain.Instance.GetBookInfo().Name;
            }

            var bookAuthor =bind.GetComponent<Text>( "TopCoverAuthorName");
            if (bookAuthor)
            {
                bookAuthor.text = EBookMain.Instance.GetBookInfo().Author;
            }
        }
    }
}
