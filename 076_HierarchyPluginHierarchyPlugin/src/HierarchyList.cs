/*
 * Presents scene objects and folders as an interactive tree, wrapping a VLTreeViewSoDataMgr (node
 * data) and a VLTreeViewController (tree edits, selection, view). Awake builds both, finds child
 * transforms, adds the tree components and hands the data manager to the controller. OnEnable then
 * subscribes handlers to the controller's events, and OnDisable removes them. Each handler updates
 * the controller, invokes the matching public Action and broadcasts a named MessageHelper message.
 * The public methods add, remove, reparent and select nodes, and save or restore folder layouts
 * through the VLEditorConfigMgr singleton. Search text is applied as a filter from Update on the
 * frame after it changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Localization.Loc;
using NDPluginsKit.UISystem;
using MessageHelper = Welrazo.MessageHelper;

namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// 场景对象列表
    /// </summary>
    [UIResource("HierarchyPlugin/Prefabs/HierarchyList")]
    public class HierarchyList : FrameworkBaseDlg
    {
        /// <summary>
        /// Node data store, created in Awake and passed to the controller in InitSortData;
        /// RefreshObject, config restore and keyword filtering also read from it directly.
        /// </summary>
        private VLTreeViewSoDataMgr soTreeviewDataMgr;
        /// <summary>
        /// Every tree edit and selection change goes through this controller; Awake creates it,
        /// every event handler needs it, and OnDestroy sets it back to null.
        /// </summary>
        private VLTreeViewController treeViewController;

        /// <summary>
        /// Hierarchy树
        /// </summary>
        [SerializeField]
        private VLTreeView uiTreeView;
        /// <summary>
        /// 关键字输入框
        /// </summary>
        [SerializeField]
        private InputField keywordInput;
        /// <summary>
        /// 搜索没有找到Tip
        /// </summary>
        [SerializeField]
        private GameObject searchTip;
        /// <summary>
        /// ObjectList显示的物体
        /// </summary>
        [SerializeField]
        private GameObject objectListGO;
        /// <summary>
        /// Show按钮显示的物体
        /// </summary>
        [SerializeField]
        private GameObject showBtnGO;
        /// <summary>
        /// 设置面板
        /// </summary>
        [SerializeField]
        private GameObject settingPanel;
        /// <summary>
        /// 鼠标拖入window工具栏item回调
        /// </summary>
        public OnDragItemDelegate DragItemDelegate;

        /// <summary>
        /// 拖拽节点回调
        /// </summary>
        public delegate bool OnDragItemDelegate(string targetId, List<string> ids);

        /// <summary>
        /// 鼠标右键抬起调用方法
        /// </summary>
        public Action<string> OnRightUpClickAction;
        /// <summary>
        /// 双击调用方法
        /// </summary>
        public Action<string> OnDoubleClickAction;
        /// <summary>
        /// 右击调用方法
        /// </summary>
        public Action<string> OnRightItemClickAction;

        /// <summary>
        /// 增加在Hierarchy 选择了节点的事件（区分lua与else）
        /// 用于此工具，是为了向unity广播，开发者可以自定OnSelectItemAction
        /// </summary>
        public Action<string> OnSelectItemAction;
        /// <summary>
        ///Lock按钮状态变化
        /// </summary>
        public Action<string, bool> OnLockItemClickAction;
        /// <summary>
        ///节点状态变化
        /// </summary>
        public Action<string, List<string>> NodeChangeAction;
        /// <summary>
        /// 增加在Hierarchy 的根节点的事件（区分lua与else）
        /// 用于此工具，是为了向unity广播，开发者可以自定OnDoubleClickAction
        /// </summary>
        public Action<string> RootNodeAction;
        /// <summary>
        /// Invoked by OnRemoveObject with the id before the controller removes the node;
        /// RegisterEvent in Start also adds its value at that moment to the data manager's own
        /// DelNodeAction.
        /// </summary>
        public Action<string> DelNodeAction;
        /// <summary>
        /// ShowHide按钮状态变化
        /// </summary>
        public Action<string, bool> OnShowHideItemClickAction;
        /// <summary>
        /// 重命名回调
        /// </summary>
        public Action<string, string> OnRenameAction;
        /// <summary>
        /// 鼠标进入Item回调
        /// </summary>
        public Action<string> OnPointerEnterAction;
        /// <summary>
        /// 聚焦Item回调
        /// </summary>
        public Action<string> OnFocusClickAction;        
        /// <summary>
        /// Height added to the tree's sizeDelta.y and to the show button's anchored y when
        /// OnMinimapOpen(false) runs; with a stored height of 400 the tree becomes 598 tall.
        /// </summary>
        [SerializeField]
        private float miniMapChangeHeight = 198;
        /// <summary>
        /// 右键菜单位置偏移
        /// </summary>
        private readonly Vector3 tipsOffset = new Vector3(0.6f, -0.35f, 0);

        /// <summary>
        /// 排序方式-名称/日期
        /// </summary>
        private SortMode curSortMode = SortMode.SortByDate;

        /// <summary>
        /// 排序方式-名称/日期
        /// </summary>
        private enum SortMode
        {
            /// <summary>
            /// Initial value of curSortMode.
            /// </summary>
            SortByDate,
            /// <summary>
            /// Chosen by OnSortByName.
            /// </summary>
            SortByName
        }

        /// <summary>
        /// ObjectList显示的物体
        /// </summary>
        public GameObject ObjectListPanel
        {
            // Returns the VLTreeView object after InitView, because InitView replaces the
            // serialized reference with the found child.
            get { return objectListGO; }
        }

        /// <summary>
        /// Anchor rect for the display-mode sub panel, taken from the setting panel's ModeButton in
        /// InitView.
        /// </summary>
        private RectTransform modeRectTrans;
        /// <summary>
        /// Anchor rect for the sort sub panel, taken from the setting panel's SortButton.
        /// </summary>
        private RectTransform sortRectTrans;
        /// <summary>
        /// Popup list that OnModeClick and OnSortClick fill; InitView adds it as a component and
        /// gives it its rect, toggle group and item prefab.
        /// </summary>
        private VLTreeViewSubSettingPanel subSettPanel;

        /// <summary>
        /// With zero, Update applies a changed keyword on the first frame after the change, because
        /// timer minus deltaTime is already at or below zero.
        /// </summary>
        private const float KEYWORD_SEARCH_INTERVAL = 0f;
        /// <summary>
        /// 关键字搜索定时器
        /// </summary>
        private float keywordSearchTimer = 0f;
        /// <summary>
        /// 关键字改变并进行定时拖延刷新
        /// </summary>
        private bool keywordChanged = false;
        /// <summary>
        /// 列表基本设置
        /// </summary>
        [Serializable]
        public class ObjectListParm
        {
            /// <summary>
            /// 是否以文字模式显示
            /// </summary>
            public bool isTextMode = false;
            /// <summary>
            /// 列表显示状态
            /// </summary>
            public bool isExpand = true;            
        }
        /// <summary>
        /// ObjectList参数
        /// </summary>
        private ObjectListParm objParm = null;
        /// <summary>
        /// 搜索文字
        /// </summary>
        private string searchKeyword = string.Empty;
        /// <summary>
        /// View窗口
        /// </summary>
        private RectTransform treeViewRect = null;
        /// <summary>
        /// Show按钮
        /// </summary>
        private RectTransform showBtnRect = null;
        /// <summary>
        /// ObjectList是否最大化
        /// </summary>
        private bool isMaximize = true;
        /// <summary>
        /// 树的范围
        /// </summary>
        private Vector2 treeViewRectSize = Vector2.zero;
        /// <summary>
        /// show按钮的位置
        /// </summary>
        private Vector2 showBtnPos = Vector2.zero;
        /// <summary>
        /// 显示状态
        /// </summary>
        private VLTreeViewItemShowState showState = VLTreeViewItemShowState.MULTI;
        /// <summary>
        /// 添加节点接口
        /// </summary>
        public bool OnAddObject(VLTreeViewDataNode objNode)
        {
            // Rejects a null node or a node without both a guid and an id, returning false without
            // touching the tree.
            if (objNode == null || string.IsNullOrEmpty(objNode.Guid) || string.IsNullOrEmpty(objNode.Id))
            {
                Debug.LogWarning("Add Object is failed, because this node(or guid ,or Id) is null.");
                return false;
            }
            // Ids must be unique: a node whose id the controller already holds is refused, so
            // calling this twice with the same node adds it once.
            if (treeViewController.Contains(objNode.Id))
            {
                Debug.LogWarning("Add Object failed, because this objNode is exits.(id:" + objNode.Id + ",name:" + objNode.Name + ")");
                return false;
            }
            // The node is first added on its own and only then attached to its parent, so a node
            // with no ParentId stays at the top level.
            treeViewController.AddObject(objNode);

            // For a parented node the attach call depends on what the parent currently is in the
            // view: a folder item uses AddToFolder, and anything else, including an id with no
            // item, uses AddToObject.
            if (!string.IsNullOrEmpty(objNode.ParentId))
            {
                List<string> addList = new List<string>();
                addList.Add(objNode.Id);
                if (IsFolderNode(objNode.ParentId))
                {
                    treeViewController.AddToFolder(objNode.ParentId, addList);
                }
                else
                {
                    treeViewController.AddToObject(objNode.ParentId, addList);
                }
            }
            return true;
        }

        /// <summary>
        /// Folder counterpart of OnAddObject, using AddFolder, with the same validation, uniqueness
        /// check and parent routing; config restore calls it.
        /// </summary>
        private bool OnAddFolder(VLTreeViewFolderNode objNode)
        {
            if (objNode == null || string.IsNullOrEmpty(objNode.Guid) || string.IsNullOrEmpty(objNode.Id))
            {
                Debug.LogWarning("Add Folder is failed, because this FolderNode(or guid ,or Id) is null.");
                return false;
            }
            if (treeViewController.Contains(objNode.Id))
            {
                Debug.LogWarning("Add Folder failed, because this FolderNode is exits.(id:" + objNode.Id + ",name:" + objNode.Name + ")");
                return false;
            }
            treeViewController.AddFolder(objNode);

            if (!string.IsNullOrEmpty(objNode.ParentId))
            {
                List<string> addList = new List<string>();
                addList.Add(objNode.Id);
                if (IsFolderNode(objNode.ParentId))
                {
                    treeViewController.AddToFolder(objNode.ParentId, addList);
                }
                else
                {
                    treeViewController.AddToObject(objNode.ParentId, addList);
                }
            }
            return true;
        }


        /// <summary>
        /// 批量添加物体
        /// </summary>
        /// <param name="sortDataBases"></param>
        public void OnAddObjectList(List<VLTreeViewDataNode> sortDataBases)
        {
            // A null or empty list is only logged.
            if (sortDataBases == null || sortDataBases.Count <= 0)
            {
                Debug.LogWarning("Add Object list is failed, because this object list is null, or count is 0");
                return;
            }

            // Nodes are added one at a time in list order; each result is ignored, so invalid or
            // duplicate entries are logged and skipped while the rest still go in.
            for (int i = 0; i < sortDataBases.Count; i++)
            {
                OnAddObject(sortDataBases[i]);
            }
        }
        
        /// <summary>
        /// 移除文件夹
        /// </summary>
        /// <param name="id">文件夹ID</param>
        /// <param name="isDeleteChilds">是否删除文件夹下的子物体</param>
        public void OnRemoveFolder(string id, bool isDeleteChilds = false)
        {
            // Forwards to the controller without checking the id; isDeleteChilds chooses whether
            // the folder's children go too.
            treeViewController.RemoveFolder(id, isDeleteChilds);
        }

        /// <summary>
        /// 移除对象
        /// </summary>
        /// <param name="id">Object ID</param>
        public bool OnRemoveObject(string id)
        {
            // An empty id or an id the controller does not hold only logs a warning and returns
            // false, so no callback fires.
            if (string.IsNullOrEmpty(id))
            {
                Debug.LogWarning("Object removal failed, because id is null.");
                return false;
            }
            if (!treeViewController.Contains(id))
            {
                Debug.LogWarning("Object removal failed, because this Object is not exits. (id:" + id + ")");
                return false;
            }
            // 释放时
            if (this.DelNodeAction != null)
            {
                // The removal callback runs before the controller removes the node.
                this.DelNodeAction(id);
            }
            treeViewController.RemoveObject(id);
            // SetScrollBarValue is an iterator, so it runs as a Unity coroutine after the removal
            // instead of completing inside this call.
            StartCoroutine(treeViewController.SetScrollBarValue());
            return true;
        }
        /// <summary>
        /// 清空Hierarchy列表
        /// </summary>
        public void Clear()
        {
            // Safe to call before Awake or after OnDestroy; each store is cleared only if it
            // exists.
            if (treeViewController != null)
            {
                treeViewController.ClearData();
            }
            if (soTreeviewDataMgr != null)
            {
                soTreeviewDataMgr.ClearData();
            }
        }

        /// <summary>
        /// 刷新物体
        /// </summary>
        /// <param name="id">Object ID</param>
        public bool RefreshObject(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                Debug.LogWarning("Object refresh failed, because id is null.");
                return false;
            }
            if (!treeViewController.Contains(id))
            {
                Debug.LogWarning("Object refresh failed, because this Object is not exits. (id:" + id + ")");
                return false;
            }
            // The stored data is refreshed first, and the on-screen item is updated only when the
            // view has one for this id.
            soTreeviewDataMgr.RefreshObject(id);
            VLTreeViewItemBase item = treeViewController.treeView.GetItemById(id);
            if (item != null)
            {
                item.UpdateDisplay();
                // Fills the item's sprite cache only while it is empty; CacheSprite copies the
                // node's icon if it has one.
                if (!item.HasSpriteCache())
                {
                    CacheSprite(item);
                }
                // The tip is reset after the display update.
                ResetItemTip(item);
            }
            return true;
        }

        /// <summary>
        /// 设置父节点，如果parentId为空，则设置为根节点
        /// </summary>
        public bool SetNodeParent(string nodeId, string parentId, int index = -1)
        {
            // An empty id or one the controller does not hold returns false and changes nothing.
            if (string.IsNullOrEmpty(nodeId))
            {
                return false;
            }
            if (!treeViewController.Contains(nodeId))
            {
                return false;
            }
            // Single-element list because AddToFolder and AddToObject take a list of ids.
            List<string> addList = new List<string>();
            addList.Add(nodeId);
            // 非父节点 --- treeview
            if (string.IsNullOrEmpty(parentId))
            {
                // 设置为顶级节点
                treeViewController.SelectTargetRoot(nodeId, false, index);
                // The root case returns here, so the folder and object branches below only run for
                // a non-empty parent.
                return true;
            }
            // 父节点为文件夹
            else if (IsFolderNode(parentId))
            {
                // The index is passed through as given; its default is -1.
                treeViewController.AddToFolder(parentId, addList, index);
            }
            else
            {
                treeViewController.AddToObject(parentId, addList, index);
            }
            return true;
        }

        /// <summary>
        /// Returns false for a null sprite, an empty id or a missing controller; otherwise the
        /// controller's result is returned.
        /// </summary>
        public bool SetNodeIcon(string nodeId, Sprite sprite)
        {
            if (sprite == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(nodeId))
            {
                return false;
            }
            if (treeViewController == null)
            {
                return false;
            }
            return treeViewController.SetNodeIcon(nodeId, sprite);
        }

        /// <summary>
        /// 获取DataNode上的所有树节点信息
        /// </summary>
        public List<VLTreeViewGroupNode> GetAllNodeInfo()
        {
            // Returns the controller's group nodes; OnUpdateEditorConfig converts the same list
            // when saving.
            return treeViewController.GetGroupNodeBases();
        }

        /// <summary>
        /// 根据节点ID，获取树节点的数据
        /// </summary>
        public VLTreeViewNodeBase GetNodeInfoByGuid(string id)
        {
            // Looks the node up by the id passed in, despite the method name.
            return treeViewController.GetGroupNodeById(id);
        }

        /// <summary>
        /// 将id节点设置为选中状态
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool SetSelectItem(string id)
        {
            // Unlike the other methods this requires a view item, not just a stored node, before
            // selecting.
            if (string.IsNullOrEmpty(id))
            {
                Debug.LogWarning("SetObjectSelected failed, because id is null.");
                return false;
            }
            if (treeViewController.treeView.GetItemById(id) == null)
            {
                Debug.LogWarning("SetObjectSelected failed, because this Object is not exits. (id:" + id + ")");
                return false;
            }
            // Replaces any current selection with this single item.
            treeViewController.ClearAllSelectAndSelectItem(id);
            return true;
        }

        /// <summary>
        /// 清空树上选中态的Item
        /// </summary>
        public void ClearAllSelected()
        {
            if (this.treeViewController != null)
            {
                // Only the multi-select handler is cleared.
                this.treeViewController.multiSelectHandler.Clear();
            }
        }

        /// <summary>
        /// 设置Hierarchy点击文件夹索要展开文件夹的方式
        /// </summary>
        /// <param name="value"></param>
        public void SetDefaultSelectType(int value)
        {
            // Ignored before the controller exists; otherwise the int is passed on unchanged.
            if (treeViewController == null)
            {
                return;
            }
            this.treeViewController.SetDefaultSelectType(value);
        }

        /// <summary>
        /// 设置Hierarchy是否被最大化
        /// </summary>
        /// <param name="value"></param>
        public void SetObjectListMaximize(bool value)
        {
            // The flag is stored even when the objects are missing, so GetObjectListMaximize
            // reports the request either way.
            isMaximize = value;
            if (objectListGO == null || showBtnGO == null)
            {
                return;
            }
            // List and show button are always toggled opposite each other.
            objectListGO.SetActive(value);
            showBtnGO.SetActive(!value);
        }

        /// <summary>
        /// 获取Hierarchy是否被最大化
        /// </summary>
        /// <returns></returns>
        public bool GetObjectListMaximize()
        {
            return isMaximize;
        }
        /// <summary>
        /// 获取名字是否为GroupName
        /// </summary>
        /// <returns></returns>
        public bool IsFolderNode(string id)
        {
            // True only when the view has an item for the id and that item is a VLTreeViewFolder;
            // an unknown id gives false.
            return treeViewController.treeView.GetItemById(id) is VLTreeViewFolder;
        }
        /// <summary>
        /// 通过Id找Item然后显示重命名Input
        /// </summary>
        public void ShowRenameInput(string id)
        {
            treeViewController.ShowRenameInput(id);
        }
        /// <summary>
        /// 加载某一个配置的入口
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool LoadFileConfig(string filePath)
        {
            // An empty path leaves result false, so the method returns false without loading.
            bool result = false;
            if (!string.IsNullOrEmpty(filePath))
            {
                result = VLEditorConfigMgr.Instance().LoadConfig(filePath);
                if (result)
                {
                    // After a successful load the folders described by the loaded config are
                    // rebuilt on top of the nodes already in the tree.
                    VLEditorConfig config = VLEditorConfigMgr.Instance().Config;
                    List<VLTreeViewDataNode> sortList = soTreeviewDataMgr.GetItemDatas();
                    RestoreConfig(sortList, config);
                }
                else
                {
                    return false;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据读取的config配置，恢复文件夹结构
        /// </summary>
        /// <param name="sortList"></param>
        /// <param name="config"></param>
        private void RestoreConfig(List<VLTreeViewDataNode> sortList, VLEditorConfig config)
        {
            // A missing config or root list, or a null data list, restores nothing.
            if (config == null || config.treeviewRootList == null)
            {
                return;
            }
            if (sortList == null)
            {
                return;
            }
            VLEditorTreeviewNode node = null;
            for (int i = 0; i < config.treeviewRootList.Count; i++)
            {
                node = config.treeviewRootList[i];
                // Only root entries of folder type are processed; CreateFolderNode then walks
                // their children recursively.
                if (node != null && node.type == VLEditorTreeViewDefine.TYPE_FOLDER)
                {
                    CreateFolderNode(node, string.Empty);
                }
            }
        }
        /// <summary>
        /// 按照config文件格式保存配置
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveFileConfig(string filePath)
        {
            // The stored config is first rebuilt from the live tree, so the file matches what is
            // on screen.
            OnUpdateEditorConfig();
            VLEditorConfigMgr.Instance().SaveConfig(filePath);
        }

        /// <summary>
        /// 获得当前配置
        /// </summary>
        /// <returns></returns>
        public string GetCurConfig()
        {
            // Same refresh as SaveFileConfig, so the returned config reflects the current tree.
            OnUpdateEditorConfig();
            return VLEditorConfigMgr.Instance().GetCurConfig();
        }
        /// <summary>
        /// 设置当前配置
        /// </summary>
        /// <param name="cur"></param>
        public void SetCurConfig(string cur)
        {
            // An empty string changes nothing.
            if (string.IsNullOrEmpty(cur))
            {
                return;
            }
            // The whole tree is cleared first, so every folder and object is rebuilt from the
            // config, unlike RestoreConfig, which only creates folders around existing objects.
            this.Clear();
            VLEditorConfigMgr.Instance().SetCurConfig(cur);
            VLEditorConfig config = VLEditorConfigMgr.Instance().Config;
            if (config != null && config.treeviewRootList != null)
            {
                VLEditorTreeviewNode node = null;
                for (int i = 0, max = config.treeviewRootList.Count; i < max; i++)
                {
                    node = config.treeviewRootList[i];
                    if(node != null)
                    {
                        // Root entries get an empty parent id, so they become top-level nodes.
                        CreateNode(node, string.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// 根据一个节点，创建FolderNode
        /// </summary>
        /// <param name="curNode"></param>
        /// <param name="parentId"></param>
        private void CreateFolderNode(VLEditorTreeviewNode curNode, string parentId)
        {
            // Folder entries are created as new folder nodes with every stored field copied,
            // attached to parentId.
            if (curNode.type == VLEditorTreeViewDefine.TYPE_FOLDER)
            {
                VLTreeViewFolderNode newNode = new VLTreeViewFolderNode(curNode);
                newNode.Guid = curNode.guid;
                newNode.Id = curNode.id;
                newNode.OldId = curNode.oldId;
                newNode.Index = curNode.index;
                newNode.Name = curNode.name;
                newNode.IsExpand = curNode.isExpand;
                newNode.IsHide = curNode.isHide;
                newNode.CanHide = curNode.canHide;
                newNode.IsLock = curNode.isLock;
                newNode.HideLock = curNode.hideLock;
                newNode.ParentId = parentId;
                
                // The folder is added before its children are processed, so each child is attached
                // after its parent exists.
                this.OnAddFolder(newNode);
                for (int i = 0; i < curNode.childrenList.Count; i++)
                {
                    // Children receive this entry's guid as their parent id and are processed
                    // depth first.
                    CreateFolderNode(curNode.childrenList[i], curNode.guid);
                }
            }
            else if (1 == curNode.type)
            {
                // Type 1 entries are not created here; the existing object with that id is moved
                // under parentId, or to the root when parentId is empty.
                SetNodeParent(curNode.id, parentId);
            }
        }
        /// <summary>
        /// 根据读取的config配置，创建一个节点（参数为根节点，parentId==""）
        /// </summary>
        /// <param name="curNode"></param>
        /// <param name="parentId"></param>
        private void CreateNode(VLEditorTreeviewNode curNode, string parentId)
        {
            // Null entries are skipped.
            if(curNode == null)
            {
                return;
            }
            if (curNode.type == VLEditorTreeViewDefine.TYPE_FOLDER)
            {
                // Folder entries copy every stored field into a new folder node, as in
                // CreateFolderNode.
                VLTreeViewFolderNode newNode = new VLTreeViewFolderNode(curNode);
                newNode.Guid = curNode.guid;
                newNode.Id = curNode.id;
                newNode.OldId = curNode.oldId;
                newNode.Index = curNode.index;
                newNode.Name = curNode.name;
                newNode.IsExpand = curNode.isExpand;
                newNode.IsHide = curNode.isHide;
                newNode.CanHide = curNode.canHide;
                newNode.IsLock = curNode.isLock;
                newNode.HideLock = curNode.hideLock;
                newNode.ParentId = parentId;
                
                // Added before recursing, so the folder exists when its children are attached.
                this.OnAddFolder(newNode);
                for (int i = 0; i < curNode.childrenList.Count; i++)
                {
                    CreateNode(curNode.childrenList[i], curNode.guid);
                }
            }
            else if (1 == curNode.type)
            {
                // Type 1 entries become new data nodes with the same copied fields; unlike
                // CreateFolderNode, they are created here rather than moved.
                VLTreeViewDataNode newNode = new VLTreeViewDataNode();
                newNode.Guid = curNode.guid;
                newNode.Id = curNode.id;
                newNode.OldId = curNode.oldId;
                newNode.Index = curNode.index;
                newNode.Name = curNode.name;
                newNode.IsExpand = curNode.isExpand;
                newNode.IsHide = curNode.isHide;
                newNode.CanHide = curNode.canHide;
                newNode.IsLock = curNode.isLock;
                newNode.HideLock = curNode.hideLock;
                newNode.ParentId = parentId;

                this.OnAddObject(newNode);
                // Object entries may have children too, and those children get this entry's guid
                // as their parent.
                for (int i = 0; i < curNode.childrenList.Count; i++)
                {
                    CreateNode(curNode.childrenList[i], curNode.guid);
                }
            }
        }
        
        /// <summary>
        /// Order matters: localization is loaded first for OnModeClick, InitView finds uiTreeView
        /// and the child objects, InitListener wires buttons to them, and InitData then initializes
        /// the controller with the data manager and uiTreeView.
        /// </summary>
        private void Awake()
        {
            InitLanguage();
            soTreeviewDataMgr = new VLTreeViewSoDataMgr();
            this.treeViewController = new VLTreeViewController();
            InitView();
            InitListener();
            InitData();
        }

        private void OnEnable()
        {
            // Unity runs Awake before OnEnable, so the controller already exists when these
            // handlers are attached.
            treeViewController.OnSingleSelectItem += OnSelectSingleItem;
            treeViewController.OnMultiSelectItem += OnSelectMultiItem;
            treeViewController.OnUnSelectItem += OnSelectRemoveItem;
            treeViewController.OnTargetItem += OnSelectTargetItem;
            treeViewController.OnDoubleClickItem += OnDoubleClickItem;
            treeViewController.OnFocus += OnFocusClick;
            treeViewController.OnRightClickItem += OnRightClickItem;
            treeViewController.OnRightUpClickItem += OnRightUpClickItem;
            treeViewController.OnLeftClickItem += OnLeftClickItem;
            treeViewController.OnRenameClick += OnRenameItemStart;
            treeViewController.OnPointerEnterItem += OnPointerEnterItem;
            treeViewController.OnRenameFinish += OnRenameItemFinish;
            treeViewController.OnClickShowState += OnShowHideItem;
            treeViewController.OnClickLockState += OnLockItem;
            treeViewController.OnExpandChange += OnExpandChange;
            treeViewController.OnRootSelectItems += OnSelectTargetRoot;
            // Paired with RemoveFocusListen in OnDisable.
            treeViewController.AddFocusListen();
        }
        private void Start()
        {
            // Delegates are copied into the data manager here, so only callbacks assigned before
            // Start reach it.
            RegisterEvent();
        }
        private void Update()
        {
            // A left or right mouse press while the setting panel is open closes it, unless the
            // EventSystem's selected object is the panel or one of its descendants.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                if (settingPanel.activeSelf)
                {
                    GameObject obj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                    if (obj == null || !obj.transform.IsChildOf(settingPanel.transform))
                    {
                        settingPanel.SetActive(false);
                    }
                }
            }
            // Debounce: OnSearchInputChanged sets the flag and timer, and the keyword is applied
            // once the timer runs out.
            if (keywordChanged)
            {
                keywordSearchTimer -= Time.deltaTime;
                if (keywordSearchTimer <= 0)
                {
                    // The flag is cleared before applying, so one change produces one filter pass.
                    keywordChanged = false;
                    ApplyKeyWord(searchKeyword);
                }
            }
        }
        private void OnDisable()
        {
            // Unsubscribes everything OnEnable added; Unity calls OnDisable before OnDestroy,
            // while the controller still exists.
            treeViewController.RemoveFocusListen();
            treeViewController.OnSingleSelectItem -= OnSelectSingleItem;
            treeViewController.OnMultiSelectItem -= OnSelectMultiItem;
            treeViewController.OnUnSelectItem -= OnSelectRemoveItem;
            treeViewController.OnTargetItem -= OnSelectTargetItem;
            treeViewController.OnDoubleClickItem -= OnDoubleClickItem;
            treeViewController.OnFocus -= OnFocusClick;
            treeViewController.OnRightClickItem -= OnRightClickItem;
            treeViewController.OnLeftClickItem -= OnLeftClickItem;
            treeViewController.OnRenameClick -= OnRenameItemStart;
            treeViewController.OnPointerEnterItem -= OnPointerEnterItem;
            treeViewController.OnRenameFinish -= OnRenameItemFinish;
            treeViewController.OnClickShowState -= OnShowHideItem;
            treeViewController.OnClickLockState -= OnLockItem;
            treeViewController.OnExpandChange -= OnExpandChange;
            treeViewController.OnRootSelectItems -= OnSelectTargetRoot;
            treeViewController.OnRightUpClickItem -= OnRightUpClickItem;
        }

        private void OnDestroy()
        {
            if (treeViewController != null)
            {
                // The controller is cleared and dropped, so any later call that uses it without a
                // null check would fail.
                treeViewController.Clear();
                treeViewController = null;
            }
            if (soTreeviewDataMgr != null)
            {
                // Callbacks are reset only inside this branch, that is, when the data manager
                // exists.
                soTreeviewDataMgr.NodeChangeAction = null;
                soTreeviewDataMgr.RootNodeAction = null;
                soTreeviewDataMgr.DelNodeAction = null;
                OnRightItemClickAction = null;
                OnSelectItemAction = null;
                NodeChangeAction = null;
                RootNodeAction = null;
                OnShowHideItemClickAction = null;
                OnRenameAction = null;
                OnFocusClickAction = null;
                OnPointerEnterAction = null;
            }
        }

        public override void OnEnter()
        {
            // The base dialog entry runs before the buttons are wired.
            base.OnEnter();

            // Each listener is attached by child path under this transform: the settings button,
            // the create-folder button and the mode button.
            NDPluginsKit.UISystem.UIAddListener.AddButtonListener(this.transform, "VLTreeView/ToolBar/SettingBtn", OnSettingButtonClick);		
			NDPluginsKit.UISystem.UIAddListener.AddButtonListener(this.transform, "VLTreeView/SettingPanel/CreateFolderButton", OnCreateFolderClick);	
			NDPluginsKit.UISystem.UIAddListener.AddButtonListener(this.transform, "VLTreeView/SettingPanel/ModeButton", OnModeClick);
        }

        /// <summary>
        /// 初始化静态数据
        /// </summary>
        private void InitData()
        {
            // Starts with an empty list; nodes are added later through the public methods.
            InitSortData(new List<VLTreeViewDataNode>());
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitView()
        {
            // Each lookup below is guarded, so a missing child leaves the field as serialized.
            Transform viewTf = this.transform.Find("VLTreeView");
            if (viewTf)
            {
                // A new VLTreeView component is added at runtime and replaces the serialized
                // reference.
                uiTreeView = viewTf.gameObject.AddComponent<VLTreeView>();
                objectListGO = viewTf.gameObject;
            }

            Transform searchBarTf = this.transform.Find("VLTreeView/ToolBar/SearchBar");
            if (searchBarTf)
            {
                keywordInput = searchBarTf.GetComponent<InputField>();
            }
            Transform notFoundTf = this.transform.Find("VLTreeView/SearchTip");
            if (notFoundTf)
            {
                searchTip = notFoundTf.gameObject;
            }
            Transform showBtnTf = this.transform.Find("Btn-Show-Bg");
            if (showBtnTf)
            {
                showBtnGO = showBtnTf.gameObject;
            }

            Transform settingTf = this.transform.Find("VLTreeView/SettingPanel");
            if (settingTf)
            {
                settingPanel = settingTf.gameObject;
            }

            Transform dropMarkerTf = this.transform.Find("VLTreeView/TreeView/DropMarker");
            if (dropMarkerTf)
            {
                dropMarkerTf.gameObject.AddComponent<VLTreeViewDropMarker>();
            }

            Transform focusGroupTf = this.transform.Find("VLTreeView/TreeView/FocusGroup");
            if (focusGroupTf)
            {
                focusGroupTf.gameObject.AddComponent<VLTreeViewFocusPanel>();
            }

            Transform subPanelTf = this.transform.Find("VLTreeView/SettingPanel/SubPanel");
            if (subPanelTf)
            {
                // The sub panel is configured with its own RectTransform, ToggleGroup and the
                // SubPanelItem child as the row prefab.
                subSettPanel = subPanelTf.gameObject.AddComponent<VLTreeViewSubSettingPanel>();
                subSettPanel.SetRectTrans(subPanelTf.GetComponent<RectTransform>());
                subSettPanel.SetToggleGroup(subPanelTf.GetComponent<ToggleGroup>());
                subSettPanel.SetItemPrefab(subPanelTf.Find("SubPanelItem").gameObject);
            }

            // From here on the code assumes the setting panel, show button, tree view and search
            // tip were found or serialized.
            modeRectTrans = settingPanel.transform.Find("ModeButton").GetComponent<RectTransform>();
            sortRectTrans = settingPanel.transform.Find("SortButton").GetComponent<RectTransform>();

            Text showText = showBtnGO.GetComponentInChildren<Text>();
            treeViewRect = uiTreeView.GetComponent<RectTransform>();
            showBtnRect = showBtnGO.GetComponent<RectTransform>();
            // Original tree size and show button position are stored so OnMinimapOpen(true) can
            // restore them.
            treeViewRectSize = this.treeViewRect.sizeDelta;
            showBtnPos = this.showBtnRect.anchoredPosition;

            // Both popups start hidden.
            settingPanel.SetActive(false);            
            searchTip.SetActive(false);

            // The tree view calls OnRentItem for an item so its tip and sprite cache can be
            // prepared.
            uiTreeView.OnRentItem = OnRentItem;
        }
        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEvent()
        {
            if(this.soTreeviewDataMgr != null)
            {
                // += adds the delegate value held now; a null field adds nothing, and later
                // reassignment of this class's field does not change the data manager's copy.
                soTreeviewDataMgr.NodeChangeAction += this.NodeChangeAction;
                soTreeviewDataMgr.RootNodeAction += this.RootNodeAction;
                soTreeviewDataMgr.DelNodeAction += this.DelNodeAction;
            }
        }
        /// <summary>
        /// 初始化事件监听
        /// </summary>
        private void InitListener()
        {
            Transform closeTf = this.transform.Find("VLTreeView/CloseBtn");
            if (closeTf)
            {
                Button closeBtn = closeTf.GetComponent<Button>();
                if (closeBtn)
                {
                    closeBtn.onClick.AddListener(OnObjectListHideClicked);
                }
            }
            if (showBtnGO)
            {
                Button showBtn = showBtnGO.GetComponent<Button>();
                if (showBtn)
                {
                    showBtn.onClick.AddListener(OnObjectListShowClicked);
                }
            }
            if (keywordInput)
            {
                // Each text change starts the debounce handled in Update, while end of edit
                // applies immediately.
                keywordInput.onValueChanged.AddListener(OnSearchInputChanged);
                keywordInput.onEndEdit.AddListener(OnSearchInputEndEdit);
            }
        }

        /// <summary>
        /// 根据排序方式 初始化场景对象列表数据
        /// </summary>
        private void InitSortData(List<VLTreeViewDataNode> sortDataBases)
        {
            // A null list is replaced by an empty one.
            if (sortDataBases == null)
            {
                sortDataBases = new List<VLTreeViewDataNode>();
            }
            // The data manager is initialized before the controller receives it.
            soTreeviewDataMgr.InitSortData(sortDataBases);
            treeViewController.Init(uiTreeView, soTreeviewDataMgr);
        }
                
        public Localization.Loc.LocalizationInstance localizationInstance;
        
        /// <summary>
        /// 初始化插件语言
        /// </summary>
        private void InitLanguage()
        {
            // The CSV is read from StreamingAssets and registered under the module name that
            // GetModuleInstance then looks up.
            string csvPath = Application.streamingAssetsPath + "/HierarchyPlugin/Localization_HierarchyPlugin.csv";
            LocalizationManager.RegisterModule("HierarchyPlugin", csvPath);
            localizationInstance = LocalizationManager.GetModuleInstance("HierarchyPlugin");
        }
        /// <summary>
        /// 更新插件配置文件数据
        /// </summary>
        private void OnUpdateEditorConfig()
        {
            // Converts the controller's group nodes into an editor config and stores it in the
            // data manager, ready for SaveConfig or GetCurConfig.
            VLEditorConfig file = VLTreeViewCommonFunc.ConvertTreeview2EditorConfig(treeViewController.GetGroupNodeBases());
            soTreeviewDataMgr.UpdateEditorConfig(file);
        }
        /// <summary>
        /// 鼠标进入树节点方法
        /// </summary>
        private void OnPointerEnterNode(VLTreeViewItemBase item)
        {
            // Writes the display name at error log level.
            if(item.TreeViewComponent != null)
            {
                Debug.LogError(item.TreeViewComponent.DisplayName);
            }
        }

        /// <summary>
        /// 鼠标退出树节点方法
        /// </summary>
        private void OnPointerExitNode(VLTreeViewItemBase item)
        {
            if (item.TreeViewComponent != null)
            {
                Debug.LogError(item.TreeViewComponent.DisplayName);
            }
        }

        /// <summary>
        /// 聚焦节点
        /// </summary>
        private void OnFocusClick(string id)
        {
            // Pattern shared by the handlers below: the optional public callback runs first, then
            // the named message is broadcast with the same id.
            if(this.OnFocusClickAction != null)
            {
                this.OnFocusClickAction(id);
            }

            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_On_Focus_Item", id);
        }
        /// <summary>
        /// undo redo
        /// </summary>
        private void OnUnDoReDo()
        {
            // Redraws the view from the controller's current state.
            this.treeViewController.UpdateView();
        }
        private void ModifyObject(string id)
        {
            // Removal happens three seconds later through the coroutine below; if the GameObject
            // is deactivated or destroyed first, Unity stops the coroutine and nothing is removed.
            StartCoroutine(Mod(id));
        }
        private System.Collections.IEnumerator Mod(string id)
        {
            yield return new WaitForSeconds(3);
            OnRemoveObject(id);
        }

        private void OnRemoveVLObject(string id)
        {
            // Goes straight to the controller, so there is no id check, no DelNodeAction and no
            // scroll bar update, unlike OnRemoveObject.
            treeViewController.RemoveObject(id);
        }

        private void OnFuncLineMax(bool isMax)
        {
            // When maximized the tree is hidden; otherwise its visibility follows isExpand in
            // objParm.
            if (isMax)
            {
                uiTreeView.gameObject.SetActive(false);
                return;
            }
            uiTreeView.gameObject.SetActive(objParm.isExpand);
        }
        private void OnMinimapOpen(bool open)
        {
            if (open)
            {
                // Open restores the stored size and position; closed grows both by
                // miniMapChangeHeight, and CheckDisplay is then called on the tree view.
                treeViewRect.sizeDelta = treeViewRectSize;
                showBtnRect.anchoredPosition = showBtnPos;
            }
            else
            {
                treeViewRect.sizeDelta = new Vector2(treeViewRectSize.x, treeViewRectSize.y + miniMapChangeHeight);
                showBtnRect.anchoredPosition = new Vector2(showBtnPos.x, showBtnPos.y + miniMapChangeHeight);
            }
            uiTreeView.CheckDisplay();
        }
        
        private void OnSelectSceneObject(string id)
        {
            // Focuses the matching tree item, passing null as the second argument.
            treeViewController.FocusOn(id, null);
        }
        private void OnSelectVLGameObject(string id)
        {
            treeViewController.FocusOn(id, null);
        }

        /// <summary>
        /// 选中单个物体
        /// </summary>
        private void OnSelectSingleItem(IVLTreeViewMultiSelectItem item)
        {
            // The item is passed on to the controller only when non-null, and its info is read as
            // a string id for the callback and the broadcast.
            if (item != null)
            {
                treeViewController.SelectSingleItem(item);
            }

            string id = item.GetItemInfo() as string;
            if (this.OnSelectItemAction != null)
            {
                this.OnSelectItemAction(id);
            }

            // Broadcast whether or not a callback is set.
            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Select_Item", id);
        }
        /// <summary>
        /// 选中物体群
        /// </summary>
        private void OnSelectMultiItem(IVLTreeViewMultiSelectItem item, bool isDrag)
        {
            if (item != null)
            {
                // isDrag is passed through unchanged.
                treeViewController.SelectMultiItem(item, isDrag);
            }
        }
        /// <summary>
        /// 取消选中物体
        /// </summary>
        private void OnSelectRemoveItem(IVLTreeViewMultiSelectItem item)
        {
            if (item != null)
            {
                // Only non-null items are removed from the selection.
                treeViewController.SelectRemoveItem(item);
            }
        }
        /// <summary>
        /// 目标选中物体
        /// </summary>
        private void OnSelectTargetItem(IVLTreeViewMultiSelectItem targetItem, VLTreeViewUIHandlerEventData eventData)
        {
            // A drop on a row moves the selection before, into or after it, by the band of the row hit.
            treeViewController.SelectTargetItem(targetItem, eventData);
        }

        /// <summary>
        /// 根目录节点回调
        /// </summary>
        /// <param name="data"></param>
        private void OnSelectTargetRoot(VLTreeViewUIHandlerEventData data)
        {
            // The event data is not used; the controller's root handling receives true and -1.
            treeViewController.SelectTargetRoot(true, -1);
        }

        /// <summary>
        /// 双击回调
        /// </summary>
        /// <param name="guidStr"></param>
        private void OnDoubleClickItem(string guidStr)
        {
            // 清除
            treeViewController.ClearAllSelectAndSelectItem(guidStr);
            // 节点双击时
            if (this.OnDoubleClickAction != null)
            {                
                // Runs after the selection has been reduced to this item.
                this.OnDoubleClickAction(guidStr);
            }

            // The double-click message carries the same id as the callback.
            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Double_Click", guidStr);
        }

        /// <summary>
        /// 右键抬起回调
        /// </summary>
        private void OnRightUpClickItem(string guidStr)
        {
            // 清除
            treeViewController.ClearAllSelectAndSelectItem(guidStr);
            // Selection is already reset to this item when the callback and broadcast run.
            if (this.OnRightUpClickAction != null)
            {
                this.OnRightUpClickAction(guidStr);
            }
            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Right_Up_Click", guidStr);
        }

        /// <summary>
        /// 右键回调
        /// </summary>
        /// <param name="guidStr"></param>
        private void OnRightClickItem(string guidStr)
        {
            // Right press selects only this item before the callback.
            treeViewController.ClearAllSelectAndSelectItem(guidStr);
            // 右键时
            if (this.OnRightItemClickAction != null)
            {
                this.OnRightItemClickAction(guidStr);
            }

            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Right_Item_Click", guidStr);

        }

        private void OnLeftClickItem(string idStr)
        {
            // Left click only changes the selection; it has no callback or broadcast.
            treeViewController.ClearAllSelectAndSelectItem(idStr);
        }

        /// <summary>
        /// 鼠标进入节点
        /// </summary>
        /// <param name="guidStr"></param>
        private void OnPointerEnterItem(string guidStr)
        {
            // Hover raises the callback and a broadcast but does not change the selection.
            if (this.OnPointerEnterAction != null)
            {
                this.OnPointerEnterAction(guidStr);
            }

            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_On_Pointer_Item", guidStr);
        }

        /// <summary>
        /// 目标重命名物体开始
        /// </summary>
        /// <param name="idStr"></param>
        private void OnRenameItemStart(string idStr)
        {
            // Same entry point as the public ShowRenameInput.
            treeViewController.ShowRenameInput(idStr);
        }
        
        /// <summary>
        /// 目标重命名物体结束
        /// </summary>
        private void OnRenameItemFinish(string guidStr, string name)
        {
            // The controller renames first so the tip reset below reads the new name; the callback
            // and broadcast then receive both id and name.
            treeViewController.RenameNode(guidStr, name);
            // 重命名以后，更改提示
            VLTreeViewItemBase item = treeViewController.treeView.GetItemById(guidStr);
            if (item != null)
            {
                ResetItemTip(item);
            }

            if (this.OnRenameAction != null)
            {
                this.OnRenameAction(guidStr, name);
            }

            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_On_Rename_Item", guidStr, name);
        }

        /// <summary>
        /// 设置目标物体显示隐藏状态
        /// </summary>
        private void OnShowHideItem(string guidStr, bool isHide)
        {
            // The controller's state changes before listeners hear of it, so they see the updated
            // node.
            treeViewController.ShowHideNode(guidStr, isHide);

            if (this.OnShowHideItemClickAction != null)
            {
                this.OnShowHideItemClickAction(guidStr, isHide);
            }

            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Show_Or_Hide_Click", guidStr, isHide);
        }

        /// <summary>
        /// 设置目标物体的锁定与否
        /// </summary>
        /// <param name="guidStr"></param>
        /// <param name="isLock"></param>
        private void OnLockItem(string guidStr, bool isLock)
        {
            // Lock state changes in the controller first, then the callback and broadcast carry
            // the same flag.
            treeViewController.LockUnlockNode(guidStr, isLock);

            if (this.OnLockItemClickAction != null)
            {
                this.OnLockItemClickAction(guidStr, isLock);
            }

            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Lock_Item_Click", guidStr, isLock);
        }

        /// <summary>
        /// 节点折叠状态的改变
        /// </summary>
        private void OnExpandChange(string id, bool isExpand)
        {
            // Expand changes are only stored in the controller; no callback or message.
            treeViewController.SetExpand(id, isExpand);
        }

        #region 文件夹操作

        private void OnOpenMenu(string folderId)
        {
        }
        private void OnDeleteFolder(string guid)
        {
        }
        private void OnRenameFolder(string guid)
        {
            // Starts rename on the node through the controller.
            treeViewController.StartNodeRename(guid);
        }

        #endregion

        #region 过滤关键字

        /// <summary>
        /// 过滤关键字
        /// </summary>
        /// <param name="keyword"></param>
        private void ApplyKeyWord(string keyword)
        {
            // A non-empty keyword filters the data manager's groups and shows the not-found tip
            // when nothing matches; an empty keyword restores the full view and hides the tip.
            if (!string.IsNullOrEmpty(keyword))
            {
                List<VLTreeViewGroupNode> result = VLTreeViewCommonFunc.FilterGroups(soTreeviewDataMgr.GetDatas(), keyword);
                treeViewController.FilterView(result);
                searchTip.SetActive(result.Count <= 0);
            }
            else
            {
                treeViewController.ResetView();
                searchTip.SetActive(false);
            }
        }

        #endregion


        #region 设置菜单

        /// <summary>
        /// 弹出设置菜单
        /// </summary>
        private void OnSettingButtonClick()
        {
            // Toggles the settings panel and always closes any open sub panel.
            settingPanel.gameObject.SetActive(!settingPanel.gameObject.activeSelf);
            subSettPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        private void OnCreateFolderClick()
        {
            // The controller's parameterless AddFolder creates the folder, and the menu then
            // closes.
            treeViewController.AddFolder();

            settingPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        private void OnCreateFolderHover()
        {
            // Hides the sub panel.
            subSettPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// 创建空物体
        /// </summary>
        private void OnCreateEmptyGo()
        {
            // Closes the settings panel if it exists.
            if (settingPanel)
            {
                settingPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 显示模式
        /// </summary>
        private void OnModeClick()
        {
            // Labels come from the localization module loaded in Awake, so without it the menu is
            // not built.
            if (this.localizationInstance == null)
            {
                Debug.LogError("localizationInstance is null");
                return;
            }
            List<VLTreeViewSubSettingParam> modeParams = new List<VLTreeViewSubSettingParam>();

            // Each option is a localized label, a click action and a flag marking the current
            // mode, taken from showState.
            modeParams.Add(new VLTreeViewSubSettingParam(
                this.localizationInstance.Get("CheckByIconAndText"),
               OnIconAndTextMode,
                null, showState == VLTreeViewItemShowState.MULTI));
            modeParams.Add(new VLTreeViewSubSettingParam(
               this.localizationInstance.Get("CheckByText"),
                OnTextMode,
                null, showState == VLTreeViewItemShowState.SIMPLE));

            // The sub panel is positioned relative to the mode button and then shown.
            subSettPanel.Setup(modeParams, modeRectTrans);
            subSettPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// 排序模式
        /// </summary>
        private void OnSortClick()
        {
            List<VLTreeViewSubSettingParam> sortOptions = new List<VLTreeViewSubSettingParam>();

            subSettPanel.Setup(sortOptions, sortRectTrans);
            subSettPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// 同时显示名字和图标
        /// </summary>
        private void OnIconAndTextMode()
        {
            // Switches only on an actual change, so picking the current mode does not redraw the
            // tree.
            if (showState != VLTreeViewItemShowState.MULTI)
            {
                showState = VLTreeViewItemShowState.MULTI;
                uiTreeView.SwitchDisplayState(showState);
            }
        }

        /// <summary>
        /// 只显示名字
        /// </summary>
        private void OnTextMode()
        {
            // Same guard for text-only mode.
            if (showState != VLTreeViewItemShowState.SIMPLE)
            {
                showState = VLTreeViewItemShowState.SIMPLE;
                uiTreeView.SwitchDisplayState(showState);
            }
        }

        /// <summary>
        /// 按时间排序(使用树结构时不可按时间排序，接口可用，逻辑不可用)
        /// </summary>
        private void OnSortByDate()
        {
            // The field changes only when the mode differs, and the change is written to the error
            // log.
            if (curSortMode != SortMode.SortByDate)
            {
                curSortMode = SortMode.SortByDate;
                Debug.LogError("SortByDate");
            }
        }

        /// <summary>
        /// 按名字排序(使用树结构时不可按名字排序，接口可用，逻辑不可用)
        /// </summary>
        private void OnSortByName()
        {
            // Same guard for name order.
            if (curSortMode != SortMode.SortByName)
            {
                curSortMode = SortMode.SortByName;
                Debug.LogError("SortByName");
            }
        }

        #endregion

        #region 搜索

        /// <summary>
        /// 搜索输入
        /// </summary>
        /// <param name="searchContent"></param>
        private void OnSearchInputChanged(string searchContent)
        {
            // Each real change restarts the timer and stores the new text; the stored keyword is
            // what Update later applies.
            if (searchKeyword != keywordInput.text)
            {
                keywordSearchTimer = KEYWORD_SEARCH_INTERVAL;
                keywordChanged = true;
                searchKeyword = keywordInput.text;
            }
        }
        
        /// <summary>
        /// 结束编辑输入
        /// </summary>
        /// <param name="searchContent"></param>
        private void OnSearchInputEndEdit(string searchContent)
        {
            // onValueChanged has usually stored the text already, so this applies the filter only
            // when the stored keyword still differs from the field.
            if (searchKeyword != keywordInput.text)
            {
                searchKeyword = keywordInput.text;
                ApplyKeyWord(keywordInput.text);
            }
        }

        #endregion

        #region 列表显示/隐藏

        /// <summary>
        /// 最大化
        /// </summary>
        private void OnObjectListShowClicked()
        {
            // Same effect as SetObjectListMaximize(true), without its null checks.
            isMaximize = true;
            objectListGO.SetActive(true);
            showBtnGO.SetActive(false);
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void OnObjectListHideClicked()
        {
            // Same effect as SetObjectListMaximize(false).
            isMaximize = false;
            objectListGO.SetActive(false);
            showBtnGO.SetActive(true);
        }

        #endregion

        #region 回调

        /// <summary>
        /// 替换树里的单个节点回调
        /// </summary>
        void OnRentItem(VLTreeViewItemBase item)
        {
            // The tip is reset and, if the item's sprite cache is empty, filled from its node's
            // icon.
            ResetItemTip(item);
            if (!item.HasSpriteCache())
            {
                CacheSprite(item);
            }
        }
        void ResetItemTip(VLTreeViewItemBase item)
        {
            if (item.TreeViewComponent)
            {
            }
        }

        void CacheSprite(VLTreeViewItemBase item)
        {
            // The cache is set only from a non-null icon, so an item without one stays uncached
            // and is tried again on the next refresh or rent.
            VLTreeViewNodeBase nodeValue = item.GetNodeBase();
            if(nodeValue.SpriteIcon != null)
            {
                item.SetSpriteCache(nodeValue.SpriteIcon);
            }
        }
        #endregion

    }
}
