/*
 * Builds and maintains a scrollable, pooled tree view in Unity UI. Awake finds the template rows,
 * content node and scroll view under fixed child paths, then builds one pool per row kind and a
 * display handler; this must happen before any public method is called. Each VLTreeViewGroup holds
 * one root row and the rows beneath it. groupList, the outer layoutGroup and displayHandler all
 * mirror the same set of groups and are rebuilt together by ClearNoUsedGroup. Edits such as
 * moving, removing or re-rooting rows shift items between groups, drop groups left empty, then
 * call ResizeGroups to refit sizes from the inner groups outward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HierarchyPlugin.HierarchyPlugin;

namespace HierarchyPlugin.HierarchyPlugin {

    /// <summary>
    /// 树形结构视图管理
    /// </summary>
    public class VLTreeView : MonoBehaviour
    {



        //################Protected Member################
        #region Protected_Member
        [SerializeField]
        private float indentOffset = 17f;

        //Components
        [SerializeField]
        private GameObject groupTempItem;         //组节点
        /// <summary>
        /// Template rows: InitView overwrites these with objects found under TreeView/TempNode, so
        /// Inspector values only remain when that path is missing. Their sizeDelta later sets the
        /// layout size of every row.
        /// </summary>
        [SerializeField]
        protected GameObject folderTempItem;        //文件夹项
        [SerializeField]
        protected GameObject treeviewTempItem;      //树形成员项
        /// <summary>
        /// Parent of the group objects built by the group pool's creator; InitView takes it from
        /// TreeView/Viewport/Content.
        /// </summary>
        [SerializeField]
        protected RectTransform contentNode;        //内容节点
        /// <summary>
        /// Given to every pool at construction; InitView takes it from TreeView/TempNode, the same
        /// parent as the templates.
        /// </summary>
        [SerializeField]
        private RectTransform containerNode;      //组件池
        [SerializeField]
        private ScrollRect scrollRect;      //滚动文本组件
        /// <summary>
        /// Vertical scrollbar of scrollRect, read and written by GetScrollBarValue and
        /// SetScrollBarValue.
        /// </summary>
        private Scrollbar sbVertical;
        /// <summary>
        /// The running scroll animation, kept so a new scroll or OnDisable can stop it.
        /// </summary>
        private Coroutine scrollCoroutine;

        private VLTreeViewItemObjectPool objectPool;  //树形菜单项对象池

        /// <summary>
        /// Copied onto every item of each group created by InitView(List), AddObject and AddFolder.
        /// Items moved into groups built by SetObjectRoot or SetFolderRoot keep the value they
        /// already had.
        /// </summary>
        public Action<VLTreeViewItemBase> OnRentItem;//当树形菜单项被取出的回调


        /// <summary>
        /// Every live group. ClearNoUsedGroup replaces this list and drops groups with no items,
        /// and GetItemById searches it in order.
        /// </summary>
        protected List<VLTreeViewGroup> groupList = new List<VLTreeViewGroup>();
        /// <summary>
        /// Outer layout that stacks the group layouts. It is created by InitView(List), so the
        /// methods that use it need that call first.
        /// </summary>
        protected VLTreeViewLayoutGroup layoutGroup;
        /// <summary>
        /// Tracks groups and items for visibility checks; it is created in Awake only when this
        /// object has a RectTransform.
        /// </summary>
        protected VLTreeViewDisplayHandler displayHandler;
        /// <summary>
        /// The scroll view's RectTransform; its height is the visible window that ScrollRectToItem
        /// measures against.
        /// </summary>
        private RectTransform maskRect;
        /// <summary>
        /// Copied into layoutGroup.LeftTopOffset only when InitView(List) runs.
        /// </summary>
        public Vector2 groupBorder = Vector2.zero;             //组节点和容器节点的距离

        //A Prefab的文件夹项的Size
        protected Vector2 folderSize;

        //B Prefab的树形成员项的Size
        protected Vector2 itemSize;

        /// <summary>
        /// Read only by InitView(List) as the outer layout's ItemOffset, so a later change takes
        /// effect on the next InitView(List) call.
        /// </summary>
        public float groupSpacing = 0f;                        //组节点和组节点的间距
        public float itemSpacing = 0f;                        //树形成员项和树形成员项的间距
        public Vector2 itemBorder = Vector2.zero;              //树形成员项和树形成员项的间距
        #endregion
        //################Public Member################
        #region Public_Member
        /// <summary>
        /// 显示模式
        /// </summary>
        private VLTreeViewItemShowState currentShowState = VLTreeViewItemShowState.MULTI;
        public float IndentOffset { get { return indentOffset; } }
        public VLTreeViewItemObjectPool ObjectPool { get { return objectPool; } }
        /// <summary>
        /// Must be set before InitView(List) and the edit methods, which pass it to new groups and
        /// query its treeViewDataMgr.
        /// </summary>
        public VLTreeViewController TreeViewController { get; set; }
        public Vector2 FolderSize { get { return folderSize; } }
        public Vector2 ItemSize { get { return itemSize; } }
        /// <summary>
        /// The last mode passed to SwitchDisplayState; starts as MULTI.
        /// </summary>
        public VLTreeViewItemShowState CurrentShowState { get { return currentShowState; } }
        #endregion
        //################System Callback################
        void Awake()
        {
            // Runs first because the pools and display handler below need the templates,
            // contentNode and containerNode that it finds.
            InitView();

            InitObjectPool();
            var tr = this.transform as RectTransform;
            if (tr)
            {
                // If this object has no RectTransform, displayHandler stays null. CheckDisplay and
                // AddGroupToDisplayHandler allow for that, but most other methods call it directly
                // and need it.
                displayHandler = new VLTreeViewDisplayHandler(this.contentNode.gameObject, tr);
                displayHandler.SetOffset(10);
            }
            else
                Debug.LogError(" VLTreeViewDisplayHandler Init Failed, MaskRect No Found !!! ");
            // Needs scrollRect, which InitView only sets when the TreeView child exists.
            maskRect = scrollRect.gameObject.GetComponent<RectTransform>();

        }

        private void InitView()
        {

            // Each lookup is optional: a missing child leaves the serialized field as it was.
            Transform groupNode = transform.Find("TreeView/TempNode/TreeViewGroup");
            if (groupNode)
            {
                groupTempItem = groupNode.gameObject;
                // Components added to a template here are carried to each clone, because the
                // creators instantiate the template itself.
                groupTempItem.AddComponent<VLTreeViewUIHandler>();
                // 添加UI组件相关的事件
                groupTempItem.AddComponent<VLTreeViewGroupComponet>();
            }

            Transform folder = transform.Find("TreeView/TempNode/TreeViewFolder");
            if (folder)
            {
                folderTempItem = folder.gameObject;

                // Folder rows get the same drag settings as item rows below, so both behave alike
                // when dragged.
                var item = folderTempItem.AddComponent<VL_DragItem>();
                item.isResetPos = true;
                item.ResetOffset = new Vector2(0, -35f);
                item.moveAreaRect = null;
                // 添加接受消息的UI组件
                folderTempItem.AddComponent<VLTreeViewFolderComponet>();
            }

            Transform itemNode = transform.Find("TreeView/TempNode/TreeViewItem");
            if (itemNode)
            {
                treeviewTempItem = itemNode.gameObject;

                var item = treeviewTempItem.AddComponent<VL_DragItem>();
                item.isResetPos = true;
                item.ResetOffset = new Vector2(0, -35f);
                item.moveAreaRect = null;
                // 添加UI组件相关的事件
                treeviewTempItem.AddComponent<VLTreeViewItemComponet>();
            }

            Transform viewContent = transform.Find("TreeView/Viewport/Content");
            if (viewContent)
            {
                contentNode = viewContent.GetComponent<RectTransform>();
            }


            Transform containerNode = transform.Find("TreeView/TempNode/");
            if (containerNode)
            {
                this.containerNode = containerNode.GetComponent<RectTransform>();
            }


            Transform scrollView = transform.Find("TreeView");
            if (scrollView)
            {
                scrollRect = scrollView.GetComponent<ScrollRect>();
                // Every scroll movement calls OnScrowTreeView, which rechecks visibility and
                // refits the layout.
                scrollRect.onValueChanged.AddListener(OnScrowTreeView);
                sbVertical = scrollRect.verticalScrollbar.GetComponent<Scrollbar>();
            }


            // The drop marker only receives a component here; nothing else in this class refers to
            // it.
            Transform DropMarker = transform.Find("TreeView/Viewport/DropMarker");
            if (DropMarker)
            {
                DropMarker.gameObject.AddComponent<VLTreeViewDropMarker>();
            }
        }

        void OnEnable()
        {
            // The viewport (contentNode's parent) gets a UI handler whose OnTargetItem reports to
            // OnSetRoot. The handler is added on the first enable and reused after that.
            VLTreeViewUIHandler handler = contentNode.parent.GetComponent<VLTreeViewUIHandler>();
            if (!handler)
            {
                handler = contentNode.parent.gameObject.AddComponent<VLTreeViewUIHandler>();
            }
            handler.OnTargetItem = OnSetRoot;
        }

        void OnDisable()
        {
            VLTreeViewUIHandler handler = containerNode.GetComponent<VLTreeViewUIHandler>();
            if (handler)
            {
                handler.OnTargetItem = null;
            }
            // Stops a scroll in progress; that scroll's OnFinish callback will not run.
            if (scrollCoroutine != null)
            {
                StopCoroutine(scrollCoroutine);
                scrollCoroutine = null;
            }
        }
        void OnDestroy()
        {

            ObjectPool.FolderPool.Clear();
            ObjectPool.GroupPool.Clear();
            ObjectPool.ItemPool.Clear();
            ObjectPool.FolderPool = null;
            ObjectPool.GroupPool = null;
            ObjectPool.ItemPool = null;
        }
        //################Private Method################
        #region Private_Method
        /// <summary>
        /// 对象池初始化
        /// </summary>
        private void InitObjectPool()
        {
            // All three pools share containerNode. Only the group creator receives contentNode, so
            // new group objects are parented there; the folder and item creators get only their
            // templates.
            objectPool = new VLTreeViewItemObjectPool();
            var objectCreaterForGroup = new VLTreeViewGroupCreater();
            var objectCreaterForFolder = new VLTreeViewItemCreater();
            var objectCreaterForTreeViewItem = new VLTreeViewItemCreater();
            objectCreaterForGroup.ContentNode = contentNode;
            objectCreaterForGroup.TempItem = groupTempItem;
            objectCreaterForFolder.TempItem = folderTempItem;
            objectCreaterForTreeViewItem.TempItem = treeviewTempItem;
            var groupPool = new VLGameObjectPool(objectCreaterForGroup, containerNode);
            var folderPool = new VLGameObjectPool(objectCreaterForFolder, containerNode);
            var itemPool = new VLGameObjectPool(objectCreaterForTreeViewItem, containerNode);
            // objectPool is new at this point, so each null check passes and all three pools are
            // assigned.
            if (ObjectPool.GroupPool == null)
            {
                ObjectPool.GroupPool = groupPool;
            }
            if (ObjectPool.FolderPool == null)
            {
                ObjectPool.FolderPool = folderPool;
            }
            if (ObjectPool.ItemPool == null)
            {
                ObjectPool.ItemPool = itemPool;
            }
        }
        #endregion
        //################Public Method################
        #region Public_Method
        /// <summary>
        /// 用给定的树形菜单数据初始化树形结构视图
        /// </summary>
        /// <param name="datas">数据列表</param>
        public virtual void InitView(List<VLTreeViewGroupNode> datas)
        {
            // Builds a fresh outer layout on each call without clearing groupList, so calling this
            // again without ClearView adds new groups alongside the old ones.
            layoutGroup = new VLTreeViewLayoutGroup();
            layoutGroup.ItemOffset = groupSpacing;
            layoutGroup.LeftTopOffset = groupBorder;
            layoutGroup.SetContent(contentNode);

            // First pass: one group per root data node, ordered in layoutGroup by that node's
            // Index.
            for (int i = 0; i < datas.Count; i++)
            {
                var rootNode = datas[i];
                VLTreeViewGroup group = new VLTreeViewGroup(TreeViewController);
                group.Init(rootNode);
                groupList.Add(group);
                group.Layout.Index = rootNode.Index;
                layoutGroup.Add(group.Layout);
                for (int j = 0; j < group.Items.Count; j++)
                {
                    group.Items[j].OnRentItem = OnRentItem;
                }
            }

            // Row sizes come from the templates' sizeDelta: folders get folderSize and every other
            // item gets itemSize.
            folderSize = folderTempItem.GetComponent<RectTransform>().sizeDelta;
            itemSize = treeviewTempItem.GetComponent<RectTransform>().sizeDelta;

            for (int i = 0; i < groupList.Count; i++)
            {
                VLTreeViewGroup group1 = groupList[i];
                for (int j = 0; j < group1.Items.Count; j++)
                {
                    if (group1.Items[j] is VLTreeViewFolder)
                    {
                        group1.Items[j].Layout.RectSize = folderSize;
                    }
                    else
                    {
                        group1.Items[j].Layout.RectSize = itemSize;
                    }
                }
                // Each group's layout is fitted to its rows, and the group takes that fitted size
                // before the outer layout is fitted.
                group1.LayoutGroup.Fit();
                group1.Layout.RectSize = group1.LayoutGroup.Size;
                AddGroupToDisplayHandler(group1);
            }

            // Puts the content at local zero, so a newly built view starts unscrolled.
            contentNode.transform.localPosition = Vector2.zero;

            // Order: the outer fit gives positions, visibility is checked, rows refresh, then
            // ResizeGroups refits everything and stretches the groups to the outer width.
            layoutGroup.Fit();
            displayHandler.CheckDisplay();
            UpdateView();
            ResizeGroups();

        }
        /// <summary>
        /// 清空视图
        /// </summary>
        public void ClearView()
        {
            // Each group clears its own rows before the list, outer layout and display handler are
            // emptied; a later InitView(List) rebuilds from data.
            for (int i = 0; i < groupList.Count; i++)
            {
                groupList[i].ClearView();
            }
            groupList.Clear();
            layoutGroup.Clear();
            displayHandler.Clear();
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        public void UpdateView()
        {
            // Refreshes every item of every group, visible or not; OnScrowTreeView calls this on
            // each scroll change.
            for (int i = 0; i < groupList.Count; i++)
            {
                for (int j = 0; j < groupList[i].Items.Count; j++)
                {
                    groupList[i].Items[j].UpdateDisplay();
                }
            }
        }

        /// <summary>
        /// 检索方法
        /// </summary>
        /// <param name="datas"></param>
        public void FilterView(List<VLTreeViewGroupNode> datas)
        {
            // Hides all rows, then shows each matched node with its subtree. Each node in datas
            // must have a row in the view.
            for (int i = 0; i < groupList.Count; i++)
            {
                groupList[i].FilterView(false);
            }

            for (int i = 0; i < datas.Count; i++)
            {
                VLTreeViewGroupNode node = datas[i];
                VLTreeViewItemBase item = GetItemById(node.Data.Id);
                // The matched row's group takes the filter result's Index, so filtered groups are
                // ordered by that value.
                item.ParentGroup.Layout.Index = datas[i].Index;
                FilterViewShowNodes(item.ParentGroup, node.Data);
            }
            ResizeGroups();
            // Scrolls the content back to the origin over 0.2 seconds.
            ScrollRectTo(Vector2.zero, 0.2f);
        }

        /// <summary>
        /// Shows the node, then recurses into each node returned by GetAllChilds, all within the
        /// one group.
        /// </summary>
        private void FilterViewShowNodes(VLTreeViewGroup group, VLTreeViewNodeBase node)
        {
            group.FilterView(node.Id, true);
            List<VLTreeViewNodeBase> childs = node.GetAllChilds();
            for (int i = 0; i < childs.Count; i++)
            {
                FilterViewShowNodes(group, childs[i]);
            }
        }

        /// <summary>
        /// 重置视图
        /// </summary>
        public void ResetView()
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                VLTreeViewGroup group = groupList[i];
                // Restores each group's Index from the data manager and shows all its rows again,
                // undoing FilterView.
                var node = TreeViewController.treeViewDataMgr.GetGroupNodeById(group.RootId);
                group.Layout.Index = node.Index;
                group.FilterView(true);
            }
            ResizeGroups();
        }

        /// <summary>
        /// 定位目标
        /// </summary>
        /// <param name="id">目标ID</param>
        public void FocusOn(string id, Action OnFinish = null)
        {
            // An unknown id only logs, and OnFinish is not called in that case.
            VLTreeViewItemBase targetItem = GetItemById(id);
            if (targetItem == null)
            {
                Debug.Log("FocusOn Target Not Found !!!");
                return;
            }

            // For a row that is not its group's root, the root is expanded and the group redrawn
            // before positions are read for scrolling.
            if (targetItem.Id != targetItem.ParentGroup.RootId)
            {
                SetExpand(targetItem.ParentGroup.RootId, true);
                targetItem.ParentGroup.UpdateDisplay();
            }
            ScrollRectToItem(targetItem, OnFinish);
        }

        private void ScrollRectToItem(VLTreeViewItemBase targetItem, Action OnFinish = null)
        {
            // Positions are measured downward as negative y. With content y at 100 and a 300-high
            // mask, the view spans -100 to -400. An item at -450 with height 30 gives offset -400
            // + 450 + 30 = 80, so content moves to 180 and the item's bottom lands on the view's
            // bottom edge.
            float itemTop = targetItem.ParentGroup.Layout.Position.y + targetItem.Layout.Position.y;
            float itemHeight = targetItem.Layout.RectSize.y;
            float scrowViewTop = -scrollRect.content.transform.localPosition.y;
            float scrowViewBottom = scrowViewTop - maskRect.rect.height;
            // Zero means the row is already fully visible. When the row is taller than the view,
            // both checks pass and the bottom alignment wins.
            float offset = 0;
            if (itemTop > scrowViewTop)
                offset = scrowViewTop - itemTop;
            if ((itemTop - itemHeight) < scrowViewBottom)
                offset = scrowViewBottom - itemTop + itemHeight;
            // With no scroll needed, OnFinish runs at once; otherwise it runs when the 0.2 s
            // animation ends.
            if (!offset.Equals(0))
            {
                var contentPos = scrollRect.content.transform.localPosition.y + offset;
                Vector2 endPos = new Vector2(scrollRect.content.transform.localPosition.x, contentPos);
                ScrollRectTo(endPos, 0.2f, OnFinish);
            }
            else
            {
                if (OnFinish != null)
                {
                    OnFinish();
                }
            }
        }

        /// <summary>
        /// 显示状态检测
        /// </summary>
        public void CheckDisplay()
        {
            // Public entry for a visibility pass; it does nothing before displayHandler exists.
            if (displayHandler != null)
            {
                displayHandler.CheckDisplay();
            }
        }

        private void ScrollRectTo(Vector2 targetPos, float duaration = 0.2f, Action OnFinish = null)
        {
            // Only one scroll animation runs at a time. Starting a new one stops the old one,
            // whose OnFinish is then skipped.
            if (scrollCoroutine != null)
            {
                StopCoroutine(scrollCoroutine);
            }
            scrollCoroutine = StartCoroutine(UpdateScrollRectTrans(scrollRect.content.transform.localPosition, targetPos, duaration, OnFinish));
        }


        IEnumerator UpdateScrollRectTrans(Vector2 beginPos, Vector2 endPos, float duaration, Action OnFinish = null)
        {
            // Moves linearly from beginPos to endPos, with the fraction capped at 1 so the last
            // frame lands exactly on endPos. With duration 0.2 and 0.05 s frames, this takes about
            // five frames. Assigning a Vector2 to localPosition sets z to 0.
            float timer = 0;
            while (timer <= duaration)
            {
                timer += Time.deltaTime;
                scrollRect.content.transform.localPosition = Vector2.Lerp(beginPos, endPos, Mathf.Min(1, timer / duaration));
                yield return null;
            }
            // OnFinish runs one frame after the last position is set.
            if (OnFinish != null)
            {
                OnFinish();
            }
        }

        /// <summary>
        /// 添加单个Object
        /// </summary>
        /// <param name="id">目标Object的ID</param>
        public void AddObject(string id)
        {
            // Ids the data manager lacks are ignored. Otherwise the group is built as in
            // InitView(List), then the outer layout and the groups are refitted.
            VLTreeViewGroupNode rootNode = TreeViewController.treeViewDataMgr.GetGroupNodeById(id);
            if (rootNode == null)
            {
                return;
            }
            VLTreeViewGroup group = new VLTreeViewGroup(TreeViewController);
            group.Init(rootNode);
            groupList.Add(group);
            group.Layout.Index = rootNode.Index;
            layoutGroup.Add(group.Layout);
            for (int j = 0; j < group.Items.Count; j++)
            {
                group.Items[j].OnRentItem = OnRentItem;
            }
            // Sizes are read again from the templates into locals; the folderSize and itemSize
            // fields are left as they were.
            Vector2 folderRectSize = folderTempItem.GetComponent<RectTransform>().sizeDelta;
            Vector2 itemRectSize = treeviewTempItem.GetComponent<RectTransform>().sizeDelta;
            for (int j = 0; j < group.Items.Count; j++)
            {
                if (group.Items[j] is VLTreeViewFolder)
                {
                    group.Items[j].Layout.RectSize = folderRectSize;
                }
                else
                {
                    group.Items[j].Layout.RectSize = itemRectSize;
                }
            }
            group.LayoutGroup.Fit();
            group.Layout.RectSize = group.LayoutGroup.Size;
            AddGroupToDisplayHandler(group);
            layoutGroup.Fit();
            displayHandler.CheckDisplay();
            ResizeGroups();
        }

        /// <summary>
        /// 移除单个Object
        /// </summary>
        /// <param name="id">目标Object的ID</param>
        public void RemoveObject(string id)
        {
            // Descendants are removed first, depth first, each through this same method, so every
            // level of recursion also runs ClearNoUsedGroup.
            VLTreeViewNodeBase node = TreeViewController.treeViewDataMgr.GetDataById(id);
            if (node == null)
            {
                return;
            }
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                // 清除子节点
                RemoveObject(node.ChildNodes[i].Id);
            }
            // A data node with no row in the view stops here, after its children have been
            // handled.
            VLTreeViewItemBase item = GetItemById(id);
            if (item == null)
            {
                return;
            }
            if (item.ParentGroup != null)
            {
                item.ParentGroup.RemoveItem(item);
            }

            item.ReleaseItem();
            item.ParentGroup = null;
            // The item leaves its group, goes through ReleaseItem and is dropped from the display
            // handler; ClearNoUsedGroup then discards any group this left empty.
            displayHandler.RemoveItem(item as IVLTreeViewDisplayItem);
            item = null;
            ClearNoUsedGroup();
        }

        /// <summary>
        /// 移入目标根节点
        /// </summary>
        /// <param name="targetId">目标ID</param>
        /// <param name="childRootNodes">要移入的根节点列表</param>
        public void MoveToObject(string targetId, List<string> childRootNodes, int index)
        {
            // Only plain items (VLTreeViewItem) pass this cast; any other target just logs a
            // warning.
            VLTreeViewItem targetItem = GetItemById(targetId) as VLTreeViewItem;
            if (targetItem == null)
            {
                Debug.LogWarning("VLTreeViewItem Move Warning targetItem is not exist");
                return;
            }

            for (int i = 0; i < childRootNodes.Count; ++i)
            {
                // Each listed root row, and every row from its GetAllChilds, is appended to the
                // end of the target's group.
                VLTreeViewItem rootItem = GetItemById(childRootNodes[i]) as VLTreeViewItem;
                VLTreeViewGroup beforeGroup = rootItem != null ? rootItem.ParentGroup : null;
                if (rootItem != null)
                {
                    rootItem.ParentGroup.RemoveItem(rootItem);
                    targetItem.ParentGroup.AddItem(rootItem, -1);
                    rootItem.UpdateDisplay();
                }
                // Each listed id must exist in the data manager, even when it has no row.
                List<VLTreeViewNodeBase> childs = TreeViewController.treeViewDataMgr.GetDataById(childRootNodes[i]).GetAllChilds();
                for (int j = 0; j < childs.Count; ++j)
                {
                    VLTreeViewItem childItem = GetItemById(childs[j].Id) as VLTreeViewItem;
                    if (childItem != null)
                    {
                        childItem.ParentGroup.RemoveItem(childItem);
                        targetItem.ParentGroup.AddItem(childItem, -1);
                        childItem.UpdateDisplay();
                    }
                }
                // The source and target groups re-sort their layout indices after each moved root.
                if (beforeGroup != null)
                    beforeGroup.SortLayoutIndex();
                targetItem.ParentGroup.SortLayoutIndex();
            }
            // After all moves, emptied source groups are dropped and sizes are refitted.
            targetItem.UpdateDisplay();
            ClearNoUsedGroup();
            ResizeGroups();
        }

        /// <summary>
        /// 设置指定对象的展开方式
        /// </summary>
        /// <param name="id">目标ID</param>
        /// <param name="isExpand">是否展开</param>
        public void SetExpand(string id, bool isExpand)
        {
            // The id must have a row. The row is refreshed, its group applies the expand state,
            // then all groups are resized because their heights change.
            VLTreeViewItemBase item = GetItemById(id);
            item.UpdateDisplay();
            item.ParentGroup.SetExpand(id, isExpand);
            ResizeGroups();
        }

        /// <summary>
        /// 添加文件夹
        /// </summary>
        /// <param name="node"></param>
        public void AddFolder(VLTreeViewGroupNode node)
        {
            // Unlike InitView(List), every item here is sized as a folder, and the group's own
            // layout is fitted later by ResizeGroups.
            VLTreeViewGroupNode rootNode = node;
            VLTreeViewGroup group = new VLTreeViewGroup(TreeViewController);
            group.Init(rootNode);
            groupList.Add(group);
            group.Layout.Index = rootNode.Index;
            layoutGroup.Add(group.Layout);

            // Registered with the display handler before the sizes are set in the loop below.
            AddGroupToDisplayHandler(group);
            folderSize = folderTempItem.GetComponent<RectTransform>().sizeDelta;
            for (int j = 0; j < group.Items.Count; j++)
            {
                group.Items[j].Layout.RectSize = folderSize;
            }
            for (int j = 0; j < group.Items.Count; j++)
            {
                group.Items[j].OnRentItem = OnRentItem;
            }
            layoutGroup.Fit();
            displayHandler.CheckDisplay();
            ResizeGroups();
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="id">文件夹ID</param>
        /// <param name="isDeleteChild">是否删除子节点，为false会将子节点移动到上级文件夹</param>
        public void RemoveFolder(string id, bool isDeleteChild = false)
        {
            // Folders only; a missing row or data node logs an error and changes nothing.
            VLTreeViewFolder folderItem = GetItemById(id) as VLTreeViewFolder;
            if (folderItem == null)
            {
                Debug.LogError("VLTreeViewFolder Move Error !!!");
                return;
            }
            VLTreeViewNodeBase folderData = TreeViewController.treeViewDataMgr.GetDataById(id);
            VLTreeViewGroup beforeFolder = folderItem.ParentGroup;
            if (folderData == null)
            {
                Debug.LogError("Folder Node No Found");
                return;
            }
            // Expanding the folder first makes its children visible before they are removed or
            // moved.
            beforeFolder.SetExpand(id, true);

            List<VLTreeViewNodeBase> allChildNode = folderData.GetAllChilds();
            // With isDeleteChild, every node from GetAllChilds that has a grouped row is taken out
            // of its group and released.
            if (isDeleteChild)
            {
                for (int i = 0; i < allChildNode.Count; ++i)
                {
                    VLTreeViewItemBase childItem = GetItemById(allChildNode[i].Id);
                    if (childItem != null && childItem.ParentGroup != null)
                    {
                        childItem.ParentGroup.RemoveItem(childItem);
                        childItem.ReleaseItem();
                        childItem = null;
                    }
                }
            }
            else
            {
                // Otherwise each direct child moves up one level: into the parent folder when
                // there is one, or else to root (objects through SetObjectRoot, folders through
                // SetFolderRoot). Each of those calls runs its own cleanup and resize.
                for (int i = 0; i < folderData.ChildNodes.Count; ++i)
                {
                    if (folderData.ChildNodes[i] as VLTreeViewDataNode != null)
                    {
                        if (folderData.ParentNode != null &&
                            folderData.ParentNode as VLTreeViewFolderNode != null)
                        {
                            List<string> childNodes = new List<string>();
                            childNodes.Add(folderData.ChildNodes[i].Id);
                            MoveToFolder(folderData.ParentId, childNodes, -1);
                        }
                        else
                        {
                            SetObjectRoot(folderData.ChildNodes[i].Id, -1);
                        }
                    }
                    if (folderData.ChildNodes[i] as VLTreeViewFolderNode != null)
                    {
                        if (folderData.ParentNode != null &&
                            folderData.ParentNode as VLTreeViewFolderNode != null)
                        {
                            List<string> childNodes = new List<string>();
                            childNodes.Add(folderData.ChildNodes[i].Id);
                            MoveToFolder(folderData.ParentId, childNodes, -1);
                        }
                        else
                        {
                            SetFolderRoot(folderData.ChildNodes[i].Id, -1);
                        }
                    }
                }
            }
            // The folder row itself is removed last, after its children have left, then empty
            // groups are dropped and the layout refreshed.
            beforeFolder.RemoveItem(folderItem);
            folderItem.ReleaseItem();
            folderItem = null;
            ClearNoUsedGroup();
            layoutGroup.Fit();
            displayHandler.CheckDisplay();
            ResizeGroups();
        }

        /// <summary>
        /// 移入文件夹
        /// </summary>
        /// <param name="targetId">目标文件夹ID</param>
        /// <param name="childRootNodes">要移入的根节点列表</param>
        public void MoveToFolder(string targetId, List<string> childRootNodes, int index)
        {

            // The destination must be a folder row. Moved rows are appended to the folder's group
            // and ordered later by SortLayoutIndex.
            VLTreeViewFolder dstFolderItem = GetItemById(targetId) as VLTreeViewFolder;
            if (dstFolderItem == null)
            {
                Debug.LogError("VLTreeViewFolder Move Error !!!");
                return;
            }
            for (int i = 0; i < childRootNodes.Count; ++i)
            {
                VLTreeViewItemBase childRootItem = GetItemById(childRootNodes[i]);
                VLTreeViewGroup beforeFolder = childRootItem != null ? childRootItem.ParentGroup : null;
                if (childRootItem != null)
                {
                    childRootItem.ParentGroup.RemoveItem(childRootItem);
                    dstFolderItem.ParentGroup.AddItem(childRootItem, -1);
                    childRootItem.UpdateDisplay();
                }
                // Every row from GetAllChilds follows its root, so the moved subtree's rows all
                // end up in the destination group.
                List<VLTreeViewNodeBase> childItems = TreeViewController.treeViewDataMgr.GetDataById(childRootNodes[i]).GetAllChilds();
                for (int j = 0; j < childItems.Count; ++j)
                {
                    VLTreeViewItemBase childItem = GetItemById(childItems[j].Id);
                    if (childItem != null)
                    {
                        childItem.ParentGroup.RemoveItem(childItem);
                        dstFolderItem.ParentGroup.AddItem(childItem, -1);
                        childItem.UpdateDisplay();
                    }
                }
                dstFolderItem.UpdateDisplay();
                if (beforeFolder != null)
                    beforeFolder.SortLayoutIndex();
                dstFolderItem.ParentGroup.SortLayoutIndex();
            }
            // Redraws the whole destination group once, then drops emptied groups and resizes.
            dstFolderItem.ParentGroup.UpdateDisplay();
            ClearNoUsedGroup();
            ResizeGroups();
        }

        /// <summary>
        /// Called by the viewport's UI handler; forwards the event to the controller's
        /// OnRootSelectItems when both are set.
        /// </summary>
        public void OnSetRoot(VLTreeViewUIHandlerEventData data)
        {
            if (TreeViewController != null && TreeViewController.OnRootSelectItems != null)
            {
                TreeViewController.OnRootSelectItems(data);
            }
        }

        /// <summary>
        /// 左移对象使之成为根节点
        /// </summary>
        /// <param name="objectId">对象ID</param>
        public void SetObjectRoot(string objectId, int index = -1)
        {
            // Only plain items. A row that is already root only triggers a re-sort of indices.
            VLTreeViewItem item = GetItemById(objectId) as VLTreeViewItem;
            if (item == null)
            {
                Debug.LogWarning("VLTreeViewItem Move Warning targetItem is not exist");
                return;
            }

            if (item.IsRoot())
            {
                ResetGroupIndex();
                return;
            }

            // The old group is fully expanded before any rows leave it.
            item.ParentGroup.SetAllExpand(true);

            // The new group goes into groupList first, so ClearNoUsedGroup below keeps it and
            // registers it with displayHandler. It receives the item and each row from its
            // GetAllChilds, then Init(item) makes the item its root.
            VLTreeViewGroup newGroup = new VLTreeViewGroup(TreeViewController);
            groupList.Add(newGroup);
            item.ParentGroup.RemoveItem(item);
            newGroup.AddItem(item);
            VLTreeViewDataNode itemData = TreeViewController.treeViewDataMgr.GetDataById(objectId) as VLTreeViewDataNode;
            if (itemData != null)
            {
                var allChilds = itemData.GetAllChilds();
                for (int i = 0; i < allChilds.Count; i++)
                {
                    var childId = allChilds[i].Id;
                    var childItem = GetItemById(childId) as VLTreeViewItem;
                    if (childItem != null)
                    {
                        childItem.ParentGroup.RemoveItem(childItem);
                        newGroup.AddItem(childItem);
                    }
                }
            }

            newGroup.Init(item);
            // ClearNoUsedGroup rebuilds the outer layout right after this and drops the old group
            // if it is now empty.
            layoutGroup.Add(newGroup.Layout);

            ClearNoUsedGroup();
            layoutGroup.Fit();
            displayHandler.CheckDisplay();
            ResizeGroups();
        }
        /// <summary>
        /// 设置内容的实时Index排序
        /// </summary>
        public void ResetGroupIndex()
        {
            // Re-sorts the rows inside each group by layout index, then resizes.
            for (int i = 0; i < groupList.Count; i++)
            {
                groupList[i].SortLayoutIndex();
            }
            ResizeGroups();
        }

        /// <summary>
        /// 左移文件夹使之成为根文件夹
        /// </summary>
        /// <param name="folderId">文件夹ID</param>
        /// <returns>是否操作成功</returns>
        public bool SetFolderRoot(string folderId, int index = -1)
        {
            // Works like SetObjectRoot but for folders, without expanding the old group first; it
            // returns false only when the id is not a folder row.
            VLTreeViewFolder folderItem = GetItemById(folderId) as VLTreeViewFolder;
            if (folderItem == null)
            {
                Debug.LogError("VLTreeViewFolder Move Error !!!");
                return false;
            }
            if (folderItem.IsRoot())
            {
                ResetGroupIndex();
                return true;
            }

            VLTreeViewGroup newGroup = new VLTreeViewGroup(TreeViewController);
            groupList.Add(newGroup);
            folderItem.ParentGroup.RemoveItem(folderItem);
            newGroup.AddItem(folderItem);

            VLTreeViewNodeBase folderData = TreeViewController.treeViewDataMgr.GetDataById(folderId);
            if (folderData != null)
            {
                List<VLTreeViewNodeBase> childItems = folderData.GetAllChilds();
                for (int i = 0; i < childItems.Count; ++i)
                {
                    var childId = childItems[i].Id;
                    var childItem = GetItemById(childId);
                    if (childItem != null)
                    {
                        childItem.ParentGroup.RemoveItem(childItem);
                        newGroup.AddItem(childItem);
                    }
                }
            }

            newGroup.Init(folderItem);
            layoutGroup.Add(newGroup.Layout);
            ClearNoUsedGroup();
            layoutGroup.Fit();
            displayHandler.CheckDisplay();
            ResizeGroups();
            return true;
        }

        /// <summary>
        /// 根据ID获取树结构视图中所有组中对应的ID节点
        /// </summary>
        /// <param name="id">目标ID</param>
        /// <returns></returns>
        public VLTreeViewItemBase GetItemById(string id)
        {
            VLTreeViewItemBase resultItem = null;
            // Linear scan over groups in list order: the first row with a matching id wins, and
            // null means no row has that id.
            for (int i = 0; i < groupList.Count; i++)
            {
                List<VLTreeViewItemBase> items = groupList[i].Items;
                for (int j = 0; j < items.Count; j++)
                {
                    if (items[j].Id == id)
                    {
                        resultItem = items[j];
                        break;
                    }
                }

                if (resultItem != null)
                {
                    break;
                }
            }
            return resultItem;
        }

        /// <summary>
        /// Stores the mode and pushes it to each group present at this moment.
        /// </summary>
        public void SwitchDisplayState(VLTreeViewItemShowState state)
        {
            currentShowState = state;
            for (int i = 0; i < groupList.Count; ++i)
            {
                if (groupList[i] != null)
                {
                    groupList[i].SwitchDisplayState(state);
                }
            }
        }

        public void OnScrowTreeView(Vector2 offset)
        {
            // Skipped until InitView(List) has created layoutGroup.
            if (displayHandler != null &&
                layoutGroup != null)
            {
                displayHandler.CheckDisplay();
                layoutGroup.Fit();
                UpdateView();
            }
        }

        public void ResizeGroups()
        {
            // Works inside out: each group recomputes and fits its rows and takes that size, the
            // outer layout fits the groups, then every group is widened to the outer width.
            FitsubGroups();
            layoutGroup.Fit();
            ResizeSubGroupLayouts(layoutGroup.Size.x);
        }

        public float GetScrollBarValue()
        {
            // Returns 0 when no vertical scrollbar was found.
            if (!sbVertical)
            {
                return 0;
            }
            return sbVertical.value;
        }


        public void SetScrollBarValue(float value)
        {
            // Ignored while the scrollbar is inactive or disabled.
            if (sbVertical && sbVertical.gameObject.activeSelf && sbVertical.enabled)
            {
                sbVertical.value = value;
            }
        }

        public void ClearNoUsedGroup()
        {
            // Rebuilds layoutGroup and displayHandler from scratch with only the groups that still
            // have items, re-sorting each. Empty groups are nulled and disappear when groupList is
            // replaced, and the remaining groups keep their order.
            List<VLTreeViewGroup> list = new List<VLTreeViewGroup>();
            layoutGroup.Clear();
            displayHandler.Clear();
            for (int i = 0; i < groupList.Count; i++)
            {
                if (groupList[i].Items.Count != 0)
                {
                    var group = groupList[i];
                    list.Add(group);
                    group.SortLayoutIndex();
                    layoutGroup.Add(group.Layout);
                    displayHandler.AddItem(group);
                    for (int j = 0; j < group.Items.Count; ++j)
                    {
                        VLTreeViewItemBase item = group.Items[j];
                        displayHandler.AddItem(item as IVLTreeViewDisplayItem);
                    }
                }
                groupList[i] = null;
            }
            groupList = list;
        }
        #endregion
        private void FitsubGroups()
        {
            for (int i = 0; i < groupList.Count; ++i)
            {
                // CalculateLayoutRealsizes runs before Fit, so the group's fitted size reflects
                // its current rows.
                groupList[i].CalculateLayoutRealsizes();
                groupList[i].LayoutGroup.Fit();
                groupList[i].Layout.RectSize = groupList[i].LayoutGroup.Size;
            }
        }

        private void ResizeSubGroupLayouts(float width)
        {
            for (int i = 0; i < groupList.Count; ++i)
            {
                // Only the width changes; each group's height stays as fitted.
                groupList[i].LayoutGroup.Size = new Vector2(width, groupList[i].LayoutGroup.Size.y);
                groupList[i].LayoutGroup.ResizeChildrenToContentWidth();
            }
        }
        protected void AddGroupToDisplayHandler(VLTreeViewGroup group)
        {
            // Does nothing when Awake could not create the display handler.
            if (displayHandler == null)
            {
                return;
            }
            // The group and each of its items are registered separately.
            displayHandler.AddItem(group);
            var items = group.Items;
            for (int j = 0; j < items.Count; ++j)
            {
                displayHandler.AddItem(items[j] as IVLTreeViewDisplayItem);
            }
        }
    }
}
