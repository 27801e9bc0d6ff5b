/*
 * Drives a terrain material-replace tool. While the builder is in pick mode, each left click is
 * raycast onto the terrain and turned into a block coordinate and the texture under it. The tool
 * then flood-fills the connected cells that carry that texture, recording each resulting area as
 * an undo/redo command and drawing it as a blue quad overlay. Voxel terrain uses a six-neighbour
 * BFS coroutine; heightmap terrain uses a four-neighbour XZ search. Remove mode drops the overlay
 * and area under the click, and OnMaterialReplace writes the current texture into every selected
 * area through WorldRecorder. Init must run first, because it sets the block bounds the searches
 * rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using VoxelTerrainCore;
using VoxelTerrainCore.Utils;

namespace VoxTerrainLogic
{
    /// <summary>
    /// Not a MonoBehaviour, so Unity does not call its Update; some owner must call it every frame
    /// for clicks and shortcuts to be handled.
    /// </summary>
    public class MaterialReplaceController
    {
        /// <summary>
        /// All rebuilds the selection from every area of the clicked texture, Add appends the
        /// clicked area, and Remove drops any selected area under the click. SetEditMode treats
        /// None and Cancel alike: both leave pick mode.
        /// </summary>
        public enum OperationType
        {
            None,
            All,
            Add,
            Remove,
            Cancel
        }
        /// <summary>
        /// Backing field for the lazily created singleton.
        /// </summary>
        private static MaterialReplaceController _instance;
        /// <summary>
        /// 单例
        /// </summary>
        public static MaterialReplaceController Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (_instance == null)
                {
                    _instance = new MaterialReplaceController();
                }
                return _instance;
            }
        }


        #region 事件
        /// <summary>
        /// 材质球列表数据发生变化的事件
        /// </summary>
        public Action<List<int>> OnTextureListChangedEvent;
        /// <summary>
        /// 消息提示事件事件
        /// </summary>
        public Action<string> OnMessageEvent;
        #endregion

        #region 
        //判断邻居方式（上下左右）
        private readonly Vector3i[] neiburs = new Vector3i[] {
            Vector3i.left,
            Vector3i.right,
            Vector3i.forward,
            Vector3i.back,
            Vector3i.up,
            Vector3i.down
        };
        /// <summary>
        /// Only XZ offsets are used, because a heightmap has one surface height per column; the
        /// searches recompute y from that height for each neighbour.
        /// </summary>
        private readonly List<Vector3i> heightMapNeightBor = new List<Vector3i>() {
            Vector3i.left,
            Vector3i.right,
            Vector3i.forward,
            Vector3i.back,
        };
        /// <summary>
        /// Cursor images stored by Init and applied by AddSelect and RemoveSelect.
        /// </summary>
        private Texture2D m_CursorAddImg = null;
        private Texture2D m_CursorRemoveImg = null;
        /// <summary>
        /// Map half-extents in block units, symmetric about the origin; they stay 0 until Init
        /// runs, which pins the voxel search and the heightmap scan to a single column.
        /// </summary>
        private int min_x;
        private int max_x;
        private int min_z;
        private int max_z;
        private int min_y;
        private int max_y;
        /// <summary>
        /// Filled by reference from GetTextureIdByWorldPos on each accepted click.
        /// </summary>
        private int selectedTextureIndex;
        /// <summary>
        /// Block coordinate of the last click: the hit point divided by the unit and floored per
        /// axis.
        /// </summary>
        private Vector3i selectedBlockPos;
        private float strength;
        private BlockData currentBlock;
        /// <summary>
        /// Scratch block data refilled by GetBlockData for every block the voxel BFS visits.
        /// </summary>
        private BlockData nextBlock;
        /// <summary>
        /// Per-chunk visited bitmaps for the voxel BFS, keyed by chunk position; emptied at the
        /// start and end of each search.
        /// </summary>
        private Dictionary<Vector3i, bool[,,]> _collectedBlocks = new Dictionary<Vector3i, bool[,,]>();
        /// <summary>
        /// Texture index list per chunk, fetched lazily the first time the search touches a chunk.
        /// It persists across Add clicks, is copied into undo entries and is read by
        /// MaterialReplaceVoxel to choose which chunks to rewrite.
        /// </summary>
        private Dictionary<Vector3i, List<int>> _chunkTextureIndexs = new Dictionary<Vector3i, List<int>>();
        //收纳需要改变材质球的贴图id列表。
        private readonly List<int> needChangeTextureIndexs = new List<int>();
        /// <summary>
        /// Longest distance, in world units, that a click ray may travel to hit the terrain.
        /// </summary>
        private const float _maxRayDistance = 200f;
        //当前区域
        private HashSet<Vector3i> _currentArea = new HashSet<Vector3i>();
        /// <summary>
        /// Result of the latest search, one set per connected region; read by the Start* callbacks
        /// after the coroutine ends.
        /// </summary>
        private List<HashSet<Vector3i>> _currentAreas = new List<HashSet<Vector3i>>();
        /// <summary>
        /// BFS queue shared by every search; each search clears it before seeding.
        /// </summary>
        private Queue<Vector3i> _going = new Queue<Vector3i>();
        //所有区域
        private List<HashSet<Vector3i>> _Areas = new List<HashSet<Vector3i>>();
        //显示区域的obj
        private List<GameObject> _Objs = new List<GameObject>();

        /// <summary>
        /// Current voxel selection as undo data. Each command receives the new list and a copy of
        /// the previous one, and this field is then replaced by a new list.
        /// </summary>
        private List<MaterialReplaceDataUnRedo> currentUnRedoDataList = new List<MaterialReplaceDataUnRedo>();
        /// <summary>
        /// Heightmap counterpart of currentUnRedoDataList, kept in step with the overlays by the
        /// same commands.
        /// </summary>
        private List<MaterialReplaceDataHeightMapUnRedo> currentUnRedoDataHeightMapList = new List<MaterialReplaceDataHeightMapUnRedo>();
        #endregion    

        #region 私有属性和方法
        /// <summary>
        /// Latest raycast result, or null when the ray hit nothing.
        /// </summary>
        private Vector3? hit = null;
        /// <summary>
        /// Set before a search starts and reset in its callback, or at once if the clicked cell is
        /// already selected; clicks arriving while a search coroutine runs are ignored.
        /// </summary>
        private bool isSearching = false;
        /// <summary>
        /// operationType is the active mode. lastType is the mode last chosen with isClick true,
        /// which the Shift/Alt shortcut restores on key release.
        /// </summary>
        private OperationType operationType=OperationType.None;
        private OperationType lastType = OperationType.None;
        /// <summary>
        /// 判断当前点击的材质球是否已经框选过了
        /// </summary>
        /// <param name="blockPos"></param>
        /// <returns></returns>
        private bool isAllreadySelected(Vector3i blockPos)
        {
            // Linear scan over every selected area; stops at the first set that holds the
            // position.
            bool result = false;
            for (int i = 0; i < _Areas.Count;i++)
            {
                if(_Areas[i].Contains(blockPos))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 收集地形数据
        /// </summary>
        /// <param name="needCollectList">需要收集的贴图id列表</param>
        public void StartCollectHeightMapBlocks(int needCollectList,bool isAll=false)
        {
            // A search coroutine is still running, so this click is dropped.
            if (isSearching)
            {
                return;
            }

            isSearching = true;
            // A click inside an already selected area starts no new search. In All mode Update has
            // just called ClearData, so this test is always false there.
            bool exists = isAllreadySelected(selectedBlockPos);
            
            if (!exists)
            {
                // The coroutine spans several frames; the lambda runs once it finishes, with
                // status true only if at least one area was found.
                CoroutineSingleton.Instance.StartCoroutine(CollectHeightMapBlocks(selectedBlockPos, needCollectList, (status) =>
                {
                    if (status)
                    {
                        List<MaterialReplaceDataHeightMapUnRedo> lists = new List<MaterialReplaceDataHeightMapUnRedo>();
                        // All mode starts from an empty list, so the new command replaces the
                        // whole previous selection; other modes extend it.
                        if (!isAll)
                        {
                            lists.AddRange(currentUnRedoDataHeightMapList);
                        }
                        //_currentAreas 是搜集到的与blockPos相同区域
                        for (int i = 0; i < _currentAreas.Count; i++)
                        {
                            // The membership test below checks the clicked position against the
                            // previous selection, so its result is the same for every area in this
                            // loop.
                            bool inArea = false;
                            HashSet<Vector3i> one = _currentAreas[i];
                            for (int j = 0; j < currentUnRedoDataHeightMapList.Count; j++)
                            {
                                if (currentUnRedoDataHeightMapList[j].area.Contains(selectedBlockPos))
                                {
                                    inArea = true;
                                    break;
                                }
                            }

                            if (!inArea)
                            {
                                MaterialReplaceDataHeightMapUnRedo item = new MaterialReplaceDataHeightMapUnRedo();
                                item.selectPos = selectedBlockPos;
                                item.area = one;
                                lists.Add(item);
                            }
                            // Every found area gets an overlay, including one that was not added
                            // to the undo list.
                            ShowSelectArea(selectedBlockPos, one);
                        }

                        // The previous list is passed without a copy. This class only ever
                        // replaces currentUnRedoDataHeightMapList and never mutates it afterwards,
                        // so that object keeps the earlier selection for undo.
                        UnRedoMaterialReplaceHeightMapAction action = new UnRedoMaterialReplaceHeightMapAction(lists, currentUnRedoDataHeightMapList);
                        action.Init(EM_CommandSource.eCS_MaterialReplace, EM_CommandAction.eCA_Choose, "材质");
                        UndoRedo.singleton.AddCommand(action);
                        currentUnRedoDataHeightMapList = lists;
                        isSearching = false;
                    }
                    else 
                    {
                        isSearching = false;
                    }
                },isAll));
            }
            else
            {
                isSearching = false;
            }

        }
        /// <summary>
        /// 收集方块数据
        /// </summary>
        /// <param name="needCollectList">需要收集的贴图id列表</param>
        public void StartCollectVoxelBlocks(int needCollectList,bool isAll=false)
        {
            if (isSearching)
            {
                return;
            }

            isSearching = true;
            bool exists = isAllreadySelected(selectedBlockPos);
            if (!exists)
            {
                CoroutineSingleton.Instance.StartCoroutine(CollectVoxelBlocks(selectedBlockPos, needCollectList, (status)=> 
                {
                    if(status)
                    {
                        // Starts from a copy of the current selection; All mode swaps it for an
                        // empty list, so the command replaces everything.
                        List<MaterialReplaceDataUnRedo> lists = new List<MaterialReplaceDataUnRedo>(currentUnRedoDataList);
                        if (isAll)
                        { 
                            lists = new List<MaterialReplaceDataUnRedo>();
                        }

                        for(int i = 0; i < _currentAreas.Count;i++)
                        {
                            bool inArea = false;
                            // Tests against the list being built, so the clicked block is not
                            // recorded twice when an area already holds it.
                            for(int j = 0; j < lists.Count;j++)
                            {
                                if(lists[j].blocks.Contains(selectedBlockPos))
                                {
                                    inArea = true;
                                    break;
                                }
                            }

                            if(!inArea)
                            {
                                MaterialReplaceDataUnRedo item = new MaterialReplaceDataUnRedo();
                                // A HashSet has no defined first element, so ElementAt(0) yields
                                // some member of the area; that member is also the overlay origin.
                                item.clickBlockPos = _currentAreas[i].ElementAt(0);
                                item.blocks = new HashSet<Vector3i>(_currentAreas[i]);
                                item.textureIndex = needCollectList;
                                // Both collections are copied so that later edits to the fields do
                                // not alter this undo entry; the dictionary copy is shallow, so
                                // its per-chunk lists stay shared.
                                item.needChangeTextureIndexs = new List<int>(needChangeTextureIndexs);
                                item._chunkTextureIndexs = new Dictionary<Vector3i, List<int>>(_chunkTextureIndexs);
                                lists.Add(item);
                            }
                            ShowSelectArea(_currentAreas[i].ElementAt(0), _currentAreas[i]);
                        }

                        // GetRange gives a shallow copy of the previous list, used as the
                        // command's before state.
                        UndoRedoMaterialReplaceAction action = new UndoRedoMaterialReplaceAction(lists, currentUnRedoDataList.GetRange(0, currentUnRedoDataList.Count));
                        action.Init(EM_CommandSource.eCS_MaterialReplace, EM_CommandAction.eCA_Choose, "材质");
                        UndoRedo.singleton.AddCommand(action);
                        currentUnRedoDataList = new List<MaterialReplaceDataUnRedo>(lists);

                        
                        // Re-enables clicks only after the command is pushed and the overlays are
                        // drawn.
                        isSearching = false;
                    }else
                    {
                        isSearching = false;
                    }
                },isAll));
            }
            else 
            {
                isSearching = false;
            }
            
        }
        #endregion

        #region 接口


        /// <summary>
        /// 材质球替换功能初始化
        /// </summary>
        /// <param name="addImg">增加选择区域鼠标样式</param>
        /// <param name="removeImg">减少覆盖区域鼠标样式</param>
        public void Init(Texture2D addImg,Texture2D removeImg)
        {
            // Bounds are the half world size in blocks, rounded up. Example: size.x 101 with unit
            // 2 gives 25.25, which rounds to 26, so x runs from -26 to 26.
            Vector3 size = TerrainMap.GetInstance().MapWorldSize;
            float unit = TerrainMap.GetInstance().GetUnit();
            min_x = -(Mathf.CeilToInt(size.x / 2 / unit));
            max_x = (Mathf.CeilToInt(size.x / 2 / unit));
            min_z = -(Mathf.CeilToInt(size.z / 2 / unit));
            max_z = (Mathf.CeilToInt(size.z / 2 / unit));
            min_y = -(Mathf.CeilToInt(size.y / 2 / unit));
            max_y = (Mathf.CeilToInt(size.y / 2 / unit));

            // Only stored here; the cursors change when the Add or Remove modes are entered.
            m_CursorAddImg = addImg;
            m_CursorRemoveImg = removeImg;
        }



        /// <summary>
        /// 设置鼠标编辑模式
        /// </summary>
        /// <param name="type"></param>
        public void SetEditMode(OperationType type)
        {
            // Leaving the tool: a builder is created if none exists, then set to brush mode unless
            // its mode is None.
            if(type == OperationType.Cancel || type == OperationType.None)
            {
                //取消编辑
                if (Builder.Instance == null)
                {
                    Builder.CreateInstance();
                }
                if (Builder.Instance.editMode != EditMode.None)
                {
                    Builder.Instance.editMode = EditMode.BrushMode;
                }

                // ExitMaterialReplace runs only when the mode actually changes, so repeated Cancel
                // calls do not exit twice.
                if(operationType != type)
                {
                    WorldRecorder.Instance.ExitMaterialReplace();
                }
            }
            else
            {
                //替换编辑
                if (Builder.Instance == null)
                {
                    Builder.CreateInstance();
                }

                // Enter and brush hiding happen only on the way into pick mode; switching between
                // All, Add and Remove skips them.
                if (Builder.Instance.editMode != EditMode.PickMode)
                {
                    WorldRecorder.Instance.EnterMaterialReplace();

                    Builder.Instance.editMode = EditMode.PickMode;
                    BrushManager.Instance.Brush3D.Hide();
                }
            }
            operationType = type;
        }

        public void SelectAll(bool isClick=false)
        {
            // Only UI clicks pass true, so shortcut-driven calls do not overwrite the mode that
            // key release restores.
            if(isClick)
            {
                lastType = OperationType.All;
            }
            SetEditMode(OperationType.All);
            // All uses the default system cursor; Add and Remove force the software cursor so the
            // custom images appear.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        public void AddSelect(bool isClick=false)
        {
            if (isClick)
            {
                lastType = OperationType.Add;
            }
            SetEditMode(OperationType.Add);
            Cursor.SetCursor(m_CursorAddImg, Vector2.zero, CursorMode.ForceSoftware);
        }

        public void RemoveSelect(bool isClick=false)
        {
            if (isClick)
            {
                lastType = OperationType.Remove;
            }
            SetEditMode(OperationType.Remove);
            Cursor.SetCursor(m_CursorRemoveImg, Vector2.zero, CursorMode.ForceSoftware);
        }

        public void CancelSelect(bool isReplace = false)
        {
            // A user cancel pushes a command that clears the selection, so it can be undone; it is
            // skipped when nothing is shown. OnMaterialReplace passes true because the replace
            // already recorded its own action.
            if (!isReplace)
            {
                if(_Areas.Count > 0)
                {
                    UndoRedoMaterialReplaceAction action = new UndoRedoMaterialReplaceAction(new List<MaterialReplaceDataUnRedo>(), new List<MaterialReplaceDataUnRedo>(currentUnRedoDataList));
                    action.Init(EM_CommandSource.eCS_MaterialReplace, EM_CommandAction.eCA_Remove, "材质");
                    UndoRedo.singleton.AddCommand(action);
                }
            }
            // Both undo lists are emptied before the overlays and search caches go.
            currentUnRedoDataList.Clear();
            currentUnRedoDataHeightMapList = new List<MaterialReplaceDataHeightMapUnRedo>();
            SetEditMode(OperationType.Cancel);
            ClearData();
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
        public void ClearData()
        {
            // Overlays are destroyed together with the cleared _Areas, which keeps the two lists
            // parallel.
            if (_Objs.Count > 0)
            {
                for (int i = 0; i < _Objs.Count; i++)
                {
                    GameObject.Destroy(_Objs[i]);
                }
            }
            _Objs.Clear();
            _Areas.Clear();
            // Resets the texture bookkeeping, so the next Add search fetches chunk texture lists
            // afresh.
            needChangeTextureIndexs.Clear();
            _chunkTextureIndexs.Clear();
            _currentAreas.Clear();

        }

        public void SmoothOperation(bool isSmooth)
        {

        }

        public void Update()
        {
            // Runs only in pick mode. Shortcuts are handled first, so a modifier pressed this
            // frame already sets the mode used for this click.
            if (Builder.Instance != null && Builder.Instance.editMode == EditMode.PickMode)
            {
                this.Shortcut();
                // Clicks over UI elements never reach the terrain.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        hit = GetFireTarget();
                        if (hit.HasValue)
                        {
                            Vector3 hitValue = hit.Value;
                            // A hit with no texture id readable at that point is ignored entirely.
                            if (!TerrainMap.GetInstance().GetTextureIdByWorldPos(hitValue, ref this.selectedTextureIndex))
                            {
                                return;
                            }
                            float unit = TerrainMap.GetInstance().GetUnit();
                            // Example: hit (3.7, 1.2, -0.4) with unit 1 floors to block (3, 1,
                            // -1); negative values floor downward, not toward zero.
                            int x = Mathf.FloorToInt(hitValue.x / unit);
                            int y = Mathf.FloorToInt(hitValue.y / unit);
                            int z = Mathf.FloorToInt(hitValue.z / unit);
                            selectedBlockPos = new Vector3i(x, y, z);
                            switch (operationType)
                            {
                                // All needs a subscriber to OnTextureListChangedEvent and does
                                // nothing without one; it wipes the previous overlays before
                                // searching.
                                case OperationType.All:
                                    {
                                        if (OnTextureListChangedEvent != null)
                                        {
                                            ClearData();

                                            if (TerrainMap.GetInstance().terrainType == TerrainType.Voxel_Terrain)
                                            {
                                                StartCollectVoxelBlocks(selectedTextureIndex, true);
                                            }
                                            else
                                            {
                                                StartCollectHeightMapBlocks(selectedTextureIndex, true);
                                            }
                                            
                                        }
                                        break;
                                    }
                                // Add keeps the existing overlays and searches by terrain type,
                                // under the same subscriber condition.
                                case OperationType.Add:
                                    {
                                        if (OnTextureListChangedEvent != null)
                                        {
                                            if (TerrainMap.GetInstance().terrainType == TerrainType.Voxel_Terrain)
                                            {
                                                StartCollectVoxelBlocks(selectedTextureIndex);
                                            }
                                            else
                                            {
                                                StartCollectHeightMapBlocks(selectedTextureIndex);
                                            }
                                        }
                                        break;
                                    }
                                case OperationType.Remove:
                                    {
                                        // Removal needs a non-empty selection with overlays and
                                        // areas of equal count, since both are removed at the same
                                        // index.
                                        if (_Areas.Count > 0 && _Objs.Count > 0 && _Areas.Count == _Objs.Count)
                                        {
                                            // Iterates backwards so that RemoveAt does not shift
                                            // unvisited entries; every area holding the cell is
                                            // removed, and one undo command is pushed per match.
                                            for (int i = _Areas.Count - 1; i >= 0; i--)
                                            {
                                                if (_Areas[i].Contains(selectedBlockPos))
                                                {
                                                    if (TerrainMap.GetInstance().terrainType == TerrainType.Voxel_Terrain)
                                                    {
                                                        List<MaterialReplaceDataUnRedo> lists = new List<MaterialReplaceDataUnRedo>(currentUnRedoDataList);
                                                        // Only the first undo entry whose blocks contain the
                                                        // click is dropped from the new list.
                                                        for(int j = 0; j < lists.Count; j++)
                                                        {
                                                            if(lists[j].blocks.Contains(selectedBlockPos))
                                                            {
                                                                lists.RemoveAt(j);
                                                                break;
                                                            }
                                                        }

                                                        UndoRedoMaterialReplaceAction action = new UndoRedoMaterialReplaceAction(lists, currentUnRedoDataList.GetRange(0, currentUnRedoDataList.Count));
                                                        action.Init(EM_CommandSource.eCS_MaterialReplace, EM_CommandAction.eCA_Remove, "材质");
                                                        UndoRedo.singleton.AddCommand(action);
                                                        currentUnRedoDataList = new List<MaterialReplaceDataUnRedo>(lists);
                                                    }
                                                    else
                                                    {
                                                        // The heightmap entry is matched through its area
                                                        // set instead of a block list.
                                                        List<MaterialReplaceDataHeightMapUnRedo> hLists = new List<MaterialReplaceDataHeightMapUnRedo>(currentUnRedoDataHeightMapList);
                                                        for (int j = 0; j < hLists.Count; j++)
                                                        {
                                                            if (hLists[j].area.Contains(selectedBlockPos))
                                                            {
                                                                hLists.RemoveAt(j);
                                                                break;
                                                            }
                                                        }

                                                        UnRedoMaterialReplaceHeightMapAction hAction = new UnRedoMaterialReplaceHeightMapAction(hLists, currentUnRedoDataHeightMapList);
                                                        hAction.Init(EM_CommandSource.eCS_MaterialReplace, EM_CommandAction.eCA_Remove, "材质");
                                                        UndoRedo.singleton.AddCommand(hAction);
                                                        currentUnRedoDataHeightMapList = hLists;
                                                    }

                                                    // Overlay and area are removed at the same index so
                                                    // the lists stay parallel.
                                                    GameObject.Destroy(_Objs[i]);
                                                    _Objs.RemoveAt(i);
                                                    _Areas.RemoveAt(i);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Removing with nothing selected only posts a hint to
                                            // any message listener.
                                            if(OnMessageEvent != null)
                                            {
                                                OnMessageEvent("请先选择区域");
                                            }
                                        }
                                        
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }

        private void Shortcut()
        {
            // The mode check binds only to LeftShift, so RightShift switches to Add even when Add
            // is already active. Holding a key calls AddSelect again each frame; Alt below works
            // the same way.
            if ((operationType != OperationType.Add && Input.GetKey(KeyCode.LeftShift)) || Input.GetKey(KeyCode.RightShift)) //Shift加选
            {
                AddSelect();
            }
            else if ((operationType != OperationType.Remove && Input.GetKey(KeyCode.LeftAlt)) || Input.GetKey(KeyCode.RightAlt)) //Alt减选
            {
                RemoveSelect();
            }
            else if (operationType != lastType && (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift) || Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt)))//松开按键恢复之前的模式
            {
                switch(lastType)
                {
                    case OperationType.All:
                        SelectAll(); 
                        break;
                    case OperationType.Add:
                        AddSelect(); 
                        break;
                    case OperationType.Remove:
                        RemoveSelect();
                        break;
                }
            }
            else if (Input.GetKeyUp(KeyCode.Escape))//取消编辑
            {
                // Escape runs a user cancel, which pushes an undoable clear when an area is shown.
                CancelSelect();
            }
   
        }

        #endregion

        #region 收集方块数据实现
        /// <summary>
        /// Appends a texture index; duplicates are allowed because MaterialReplaceVoxel reads the
        /// list as a set. AddBlockPos also edits it by area position.
        /// </summary>
        private void CollectTextureIndexs( int needCollectList)
        {
            needChangeTextureIndexs.Add(needCollectList);
        }
        /// <summary>
        /// 收集地形数据过程
        /// </summary>
        /// <param name="blockPos"></param>
        /// <param name="needCollectList"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        private IEnumerator CollectHeightMapBlocks(Vector3i blockPos, int needCollectList, Action<bool> callback, bool isAll=false)
        {
            // Only with a listener: a short wait, the message, then a longer wait so the UI can
            // show it before the synchronous heightmap search blocks the frame.
            if (OnMessageEvent != null)
            {
                yield return new WaitForSeconds(0.02f);
                OnMessageEvent("正在努力搜集数据，请稍等...");
                yield return new WaitForSeconds(0.2f);
            }
            // Both searches run synchronously within this frame and leave their result in
            // _currentAreas.
            if (isAll)
            {
                StartSearchingAllAreaByHeightMap(needCollectList);
            }
            else
            {
                StartSearchingOneAreaByHeightMap(blockPos, needCollectList);
            }
            
            // The single-area search always adds one area, so that path always reports true.
            if (_currentAreas.Count > 0)
            {
                Debug.Log("已收集了" + _currentAreas.Count + "个area。");
                callback?.Invoke(true);
            }
            else
            {
                callback?.Invoke(false);
            }

        }


        /// <summary>
        /// 收集方块数据过程
        /// </summary>
        /// <param name="blockPos">点击的方块坐标</param>
        /// <param name="needCollectList">需要收集的贴图id列表</param>
        /// <param name="callback">收集回调</param>
        /// <returns></returns>
        private IEnumerator CollectVoxelBlocks(Vector3i blockPos, int needCollectList, Action<bool> callback,bool isAll = false)
        {

            // The texture index is recorded before the BFS; the nested coroutine is awaited, so
            // the callback sees the finished _currentAreas.
            CollectTextureIndexs( needCollectList);
            yield return CoroutineSingleton.Instance.StartCoroutine(StartSearchingAreaByVoxel(blockPos, needCollectList,isAll));

            if (_currentAreas.Count > 0)
            {
                Debug.Log("已收集了" + _currentArea.Count + "个block。");
                callback?.Invoke(true);
            }
            else
            {
                callback?.Invoke(false);
            }
        }
        #endregion

        #region 区域搜索获取--Heightmap
        /// <summary>
        /// Expands one cell: each in-range XZ neighbour is marked visited before the texture test,
        /// so failing cells are not tested again. y is snapped to the floored height of that column
        /// before the cell is stored.
        /// </summary>
        private void FindNextByHeightMap(Vector3i current, int texId,int texIndex,ref HashSet<Vector3i> collectArea, ref HashSet<Vector3i> alreadySearch, ref Queue<Vector3i> going)
        {
            for (int i = 0; i < heightMapNeightBor.Count; ++i)
            {
                Vector3i next = current + heightMapNeightBor[i];
                if (TerrainMap.GetInstance<HeightMapTerrain>().IsOutOfXZRange(next))
                {
                    continue;
                }
                if (alreadySearch.Contains(next))
                {
                    continue;
                }
                alreadySearch.Add(next);
                Vector3i coordinate = TerrainMap.GetInstance<HeightMapTerrain>().TransWorldPosToHeightMapCoordinate(next);
                next.y = Mathf.FloorToInt(TerrainMap.GetInstance<HeightMapTerrain>().GetHeightValue(coordinate.x, coordinate.z));
                // The texture is checked by its position in the terrain's texture list, not by its
                // id.
                bool isRight=TerrainMap.GetInstance<HeightMapTerrain>().CheckTexIdFactor(coordinate, texIndex);
                if (isRight)
                {
                    collectArea.Add(next);
                    going.Enqueue(next);
                }
            }
        }
        /// <summary>
        /// 划分区域by地形数据（高度地形和sf地形通用）
        /// </summary>
        /// <param name="texId">材质球基础id</param>
        /// <param name="texIndex">材质球索引</param>
        /// <param name="alreadySearch">已经搜索过的坐标点</param>
        /// <param name="going">点击点出发的坐标点</param>
        /// <param name="collectArea">需要划分的区域</param>
        /// <returns>划分出来的区域</returns>
        private HashSet<Vector3i> FragmentationAreaByHeightMap(int texId, int texIndex,HashSet<Vector3i> alreadySearch, Queue<Vector3i> going,ref HashSet<Vector3i> collectArea)
        {
            
            // Flood-fills one region from an arbitrary seed of collectArea. Each dequeued cell is
            // removed from collectArea, so every call shrinks it by at least the seed and the
            // calling loop terminates.
            going.Clear();
            alreadySearch.Clear();
            HashSet<Vector3i> area = new HashSet<Vector3i>();
            Vector3i first = collectArea.ElementAt(0);
            going.Enqueue(first);
            alreadySearch.Add(first);
            while (going.Count > 0)
            {
                // _going is the same queue passed in as going by the caller, so this dequeue pairs
                // with the enqueues below.
                first = _going.Dequeue();
                if(collectArea.Contains(first))
                {
                    collectArea.Remove(first);
                }
                for (int i = 0; i < heightMapNeightBor.Count; ++i)
                {
                    Vector3i next = first + heightMapNeightBor[i];
                    
                    if (alreadySearch.Contains(next))
                    {
                        continue;
                    }
                    alreadySearch.Add(next);

                    if (TerrainMap.GetInstance<HeightMapTerrain>().IsOutOfXZRange(next))//必须要有。不然不同大小的补丁下会出现，一个补丁找错位置的情况，
                    {
                        continue;
                    }
                    // The world cell is turned into heightmap coordinates before its height and
                    // texture weight are read.
                    Vector3i coordinate = TerrainMap.GetInstance<HeightMapTerrain>().TransWorldPosToHeightMapCoordinate(next);
                    next.y = Mathf.FloorToInt(TerrainMap.GetInstance<HeightMapTerrain>().GetHeightValue(coordinate.x, coordinate.z));
                    
                    bool isRight = TerrainMap.GetInstance<HeightMapTerrain>().CheckTexIdFactor(coordinate, texIndex);
                    
                    if (isRight)
                    {
                        area.Add(next);
                        going.Enqueue(next);
                    }
                }
            }

            return area;
        }
        /// <summary>
        /// 开始搜索同一材质球（不同材质分别划分）的整个区域
        /// </summary>
        /// <param name="texId"></param>
        private void StartSearchingAllAreaByHeightMap(int texId)
        {
            // IndexOf returns -1 when texId is not in the terrain's texture list, and that value
            // then goes to every texture check.
            HashSet<Vector3i> collectArea = new HashSet<Vector3i>();
            int texIndex = TerrainMap.GetInstance<HeightMapTerrain>().GetAllTexList().IndexOf(texId);
            

            // Scans every column inside the bounds. Example: bounds -50..50 on both axes means 101
            // × 101 = 10201 columns.
            for (int x = min_x; x <= max_x; x++)
            {
                for (int z = min_z; z <= max_z; z++)
                {
                    Vector3i sThis=new Vector3i(x, 0, z);
                    // The scan box is wider than the terrain's own XZ range, so columns outside
                    // that range are skipped before any lookup.
                    if (TerrainMap.GetInstance<HeightMapTerrain>().IsOutOfXZRange(sThis))
                    {
                        continue;
                    }
                    Vector3i coordinate = TerrainMap.GetInstance<HeightMapTerrain>().TransWorldPosToHeightMapCoordinate(sThis);
                    sThis.y = Mathf.FloorToInt(TerrainMap.GetInstance<HeightMapTerrain>().GetHeightValue(coordinate.x, coordinate.z));
                    bool isRight = TerrainMap.GetInstance<HeightMapTerrain>().CheckTexIdFactor(coordinate, texIndex);
                    if (isRight)
                    {
                        collectArea.Add(sThis);
                    }
                }
            }

            HashSet<Vector3i> alreadySearch = new HashSet<Vector3i>();
            this._going.Clear();
            _currentAreas.Clear();
            // Peels off one connected region per pass until every matching column is assigned;
            // empty regions are dropped.
            while (collectArea.Count > 0)
            {
                HashSet<Vector3i> area = FragmentationAreaByHeightMap(texId,texIndex, alreadySearch, this._going, ref collectArea);
                if (area.Count > 0)
                {
                    _currentAreas.Add(area);
                }
            }
        }
        /// <summary>
        /// 开始搜索单个地形的材质球区域
        /// </summary>
        /// <param name="blockPos"></param>
        /// <param name="needCollectList"></param>
        private void StartSearchingOneAreaByHeightMap(Vector3i blockPos, int needCollectList)
        {
            // Unlike the full scan, the result always holds exactly one area, seeded with the
            // clicked cell whatever its texture.
            _currentAreas.Clear();
            _going.Clear();

            Vector3i currentBlockPos = blockPos;
            _going.Enqueue(blockPos);
            HashSet<Vector3i> alreadySearch = new HashSet<Vector3i>();
            alreadySearch.Add(blockPos);
            HashSet<Vector3i> area = new HashSet<Vector3i>();
            area.Add(blockPos);
            // Texture id is converted to its list position, as in the full scan.
            int texIndex = TerrainMap.GetInstance<HeightMapTerrain>().GetAllTexList().IndexOf(needCollectList);
            while (_going.Count != 0)
            {
                currentBlockPos = _going.Dequeue();
                FindNextByHeightMap(currentBlockPos, needCollectList,texIndex ,ref area, ref alreadySearch, ref this._going);
            }
            _currentAreas.Add(area);
            
            _currentArea.Clear();
        }
        #endregion

        #region 成片方块
        /// <summary>
        /// BFS寻找成片方块 --协程
        /// </summary>
        /// <param name="blockPos"></param>
        /// <returns></returns>
        private IEnumerator StartSearchingAreaByVoxel(Vector3i blockPos, int needCollectList,bool isAll = false)
        {
            // The BFS covers every dequeued block; FindNextByVoxel enqueues neighbours through the
            // per-chunk visited bitmaps.
            Vector3i currentBlockPos = new Vector3i(0, 0, 0);
            Vector3i cPos = new Vector3i(0, 0, 0);
            Vector3i locPos = new Vector3i(0, 0, 0);
            Vector3i nextPos = new Vector3i(0, 0, 0);
            // No chunk cached yet: starting at chunk (0, 0, 0) left that chunk's first neighbours unrecorded and unvisited.
            Vector3i cacheCPos = new Vector3i(int.MinValue, int.MinValue, int.MinValue);
            bool[,,] cacheBools = new bool[8, 8, 8];
            _collectedBlocks.Clear();
            _currentAreas.Clear();
            _currentArea.Clear();
            _going.Clear();
            _going.Enqueue(blockPos);
            currentBlockPos = blockPos;
            // The start chunk's texture list is cached up front, because IsInChunkTextureList
            // reads only cached lists.
            cPos = VoxelMap.BlockPosToChunkPos(currentBlockPos);
            if (!this._chunkTextureIndexs.ContainsKey(cPos))
            {
                this._chunkTextureIndexs.Add(cPos, TerrainMap.GetInstance<VoxelTerrain>().GetTextureIndexListInChunk(cPos));
            }
            int count = 0;
            bool isLoading = false;
            float totalTime = Time.realtimeSinceStartup;
            while (_going.Count != 0)
            {
                ++count;
                currentBlockPos = _going.Dequeue();

                FindNextByVoxel(currentBlockPos, needCollectList, out cPos, out locPos, ref nextPos, ref cacheCPos, ref cacheBools,isAll);
                // After 5 s of real time a single progress message is posted; a later slow search
                // in the same run does not repeat it.
                if (!isLoading && (Time.realtimeSinceStartup - totalTime > 5f))
                {
                    isLoading = true;
                    if (OnMessageEvent != null)
                    {
                        yield return new WaitForSeconds(0.02f);
                        OnMessageEvent("正在努力搜集数据，请稍等...");
                        yield return new WaitForSeconds(0.2f);
                    }
                }

                // Yields once per 10000 dequeued blocks so frames keep rendering. Example: 35000
                // blocks give 3 yields.
                if (count % 10000 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            // Frees the visited bitmaps; _chunkTextureIndexs is kept because the undo entries and
            // the replace step need it.
            _collectedBlocks.Clear();
        }
        /// <summary>
        /// All-mode grouping: finds the distinct areas that touch the block on any of the six
        /// faces. With none it opens a new area; with one it joins it; with several it merges them.
        /// Example: touching A and B copies B into A, removes B and adds the block to A.
        /// </summary>
        private void AddBlockPos(Vector3i blockPos,int needCollect)
        {
            Vector3i nPos = blockPos;
            List<HashSet<Vector3i>> needGroups = new List<HashSet<Vector3i>>();
            List<int> index = new List<int>();
            for (int i=0;i<neiburs.Length;i++)
            {
                 nPos = blockPos +neiburs[i];
                for (int j=0;j< _currentAreas.Count;j++)
                {
                    if(_currentAreas[j].Contains(nPos))
                    {
                        // List.Contains compares the HashSet references, so an area touched
                        // through two faces is counted once.
                        if (needGroups.Contains(_currentAreas[j]))
                        {
                            break;
                        }
                        needGroups.Add(_currentAreas[j]);
                        index.Add(j);
                        break;

                    }
                }

            }

            if(needGroups.Count!=0)
            {
                if(needGroups.Count>1)
                {
                    for (int i=1;i<needGroups.Count;i++)
                    {
                        foreach (var item in needGroups[i])
                        {
                            needGroups[0].Add(item);
                        }
                        _currentAreas.Remove(needGroups[i]);
                        // Merged areas' index entries are marked -1 and removed in one pass, so
                        // earlier positions stay valid while the loop runs.
                        needChangeTextureIndexs[index[i]] = -1;
                    }
                    needChangeTextureIndexs.RemoveAll((n) => { return n == -1; });
                }

                needGroups[0].Add(blockPos);
            }
            else
            {
                CollectTextureIndexs(needCollect);
                _currentAreas.Add(new HashSet<Vector3i>() { blockPos });
            }

        }
        /// <summary>
        /// 搜索上下左右临近点
        /// </summary>
        /// <param name="currentBlock"></param>
        /// <param name="needCollectList"></param>
        private void FindNextByVoxel(Vector3i currentBlock, int needCollectList,out Vector3i cPos,out Vector3i locPos, ref Vector3i nextPos, ref Vector3i cacheCPos, ref bool[,,] cacheBools,bool isAll = false)
        {
            // Splits the block into chunk and local coordinates, then reads its texture index and
            // block data for the texture test.
            cPos = VoxelMap.BlockPosToChunkPos(currentBlock);
            locPos = VoxelMap.BlockPosToLocalBlockPos(currentBlock);
            int blockDataTextureIndex = 0;
            TerrainMap.GetInstance<VoxelTerrain>().GetBlockTextureIndex(cPos, locPos, ref blockDataTextureIndex);
            TerrainMap.GetInstance<VoxelTerrain>().GetBlockData(cPos, locPos, ref nextBlock);
            Vector3 vertexPos = Vector3.zero;
            // The boolean return of GetBlockVertexPos gates expansion; the vertex position itself
            // is not read.
            bool isNotBorder = TerrainMap.GetInstance<VoxelTerrain>().GetBlockVertexPos(cPos, locPos, ref vertexPos);

            //是否是需要收集方块球类型
            bool isAvailable = IsInChunkTextureList(cPos, nextBlock, blockDataTextureIndex, needCollectList);
            bool flag = isNotBorder && isAvailable;
            // All mode sorts matching blocks into separate regions; otherwise every match joins a
            // single area at index 0.
            if (isAvailable)
            {
                if (isAll)
                {
                    AddBlockPos(currentBlock, needCollectList);
                }
                else if (_currentAreas.Count == 0)
                {
                    _currentAreas.Add(new HashSet<Vector3i>() { currentBlock });
                }
                else
                {
                    _currentAreas[0].Add(currentBlock);
                }
            }

            // In All mode every non-border block expands whatever its texture, so the whole
            // reachable terrain is walked and disconnected regions are found. Single mode expands
            // only matching non-border blocks.
            if ((isNotBorder && isAll) || flag)
            {
                // Each neighbour is offered only if it stays within the Init bounds on its axis.
                if (currentBlock.x - 1 >= this.min_x)
                {
                    nextPos = currentBlock + Vector3i.left;
                    ColloectNeibur(nextPos, ref cacheCPos, ref cacheBools, ref _collectedBlocks, ref _chunkTextureIndexs, ref _going);
                }
                if (currentBlock.x + 1 <= this.max_x)
                {
                    nextPos = currentBlock + Vector3i.right;
                    ColloectNeibur(nextPos, ref cacheCPos, ref cacheBools, ref _collectedBlocks, ref _chunkTextureIndexs, ref _going);
                }
                if (currentBlock.z - 1 >= this.min_z)
                {
                    nextPos = currentBlock + Vector3i.back;
                    ColloectNeibur(nextPos, ref cacheCPos, ref cacheBools, ref _collectedBlocks, ref _chunkTextureIndexs, ref _going);
                }
                if (currentBlock.z + 1 <= this.max_z)
                {
                    nextPos = currentBlock + Vector3i.forward;
                    ColloectNeibur(nextPos, ref cacheCPos, ref cacheBools, ref _collectedBlocks, ref _chunkTextureIndexs, ref _going);
                }

                if (currentBlock.y - 1 >= this.min_y)
                {
                    nextPos = currentBlock + Vector3i.down;
                    ColloectNeibur(nextPos, ref cacheCPos, ref cacheBools, ref _collectedBlocks, ref _chunkTextureIndexs, ref _going);
                }
                if (currentBlock.y + 1 <= this.max_y)
                {
                    nextPos = currentBlock + Vector3i.up;
                    ColloectNeibur(nextPos, ref cacheCPos, ref cacheBools, ref _collectedBlocks, ref _chunkTextureIndexs, ref _going);
                }
            }
        }
        /// <summary>
        /// True only when the index is non-negative, the chunk's cached list contains it and the
        /// block's blend weight for it is non-zero; a chunk that is not cached gives false.
        /// </summary>
        private bool IsInChunkTextureList(Vector3i cPos,BlockData nextBlockData,int blockDataTextureIndex,int needCollectList)
        {
            bool isAvailable = false;
            if (needCollectList >= 0)
            {
                if (this._chunkTextureIndexs.Count > 0 && this._chunkTextureIndexs.ContainsKey(cPos))
                {
                    if (this._chunkTextureIndexs[cPos] != null && this._chunkTextureIndexs[cPos].Count>0)
                    {
                        for (int i = 0;i<this._chunkTextureIndexs[cPos].Count;i++)
                        {
                            if (needCollectList == this._chunkTextureIndexs[cPos][i])
                            {
                                // Guards the blend list read: the index must equal the block's own
                                // texture index or be within the list length.
                                if(needCollectList == blockDataTextureIndex || needCollectList< nextBlockData.blendColorList.Length)
                                {
                                    if (nextBlockData.blendColorList[needCollectList] != 0)
                                    {
                                        isAvailable = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return isAvailable;
        }
        /// <summary>
        /// Enqueues a neighbour at most once per search by setting its bit before enqueueing. The
        /// chunk texture list is cached here so the later texture test can find it.
        /// </summary>
        private void ColloectNeibur(Vector3i nextPos, ref Vector3i cacheCPos, ref bool[,,] cacheBools, ref Dictionary<Vector3i, bool[,,]> dic, ref Dictionary<Vector3i,List<int>> textureIndexs, ref Queue<Vector3i> query)
        {
            Vector3i next_cPos = VoxelMap.BlockPosToChunkPos(nextPos);
            Vector3i next_locPos = VoxelMap.BlockPosToLocalBlockPos(nextPos);
            if(!textureIndexs.ContainsKey(next_cPos))
            {
                textureIndexs.Add(next_cPos, TerrainMap.GetInstance<VoxelTerrain>().GetTextureIndexListInChunk(next_cPos));
            }
                // A new chunk: its bitmap is created with this bit set, or looked up, and it
                // becomes the cached chunk.
                if (cacheCPos != next_cPos)
                {
                    //不包含key说明没有跑到过这里。
                    if (!dic.ContainsKey(next_cPos))
                    {
                        bool[,,] near = new bool[VoxelMap.BlockNumPerAxisInAChunk, VoxelMap.BlockNumPerAxisInAChunk, VoxelMap.BlockNumPerAxisInAChunk];
                        near[next_locPos.x, next_locPos.y, next_locPos.z] = true;
                        dic.Add(next_cPos, near);
                        query.Enqueue(nextPos);
                    }
                    else
                    {
                        //批量的布尔值判断比较花时间。
                        if (!dic[next_cPos][next_locPos.x, next_locPos.y, next_locPos.z])
                        {
                            dic[next_cPos][next_locPos.x, next_locPos.y, next_locPos.z] = true;
                            query.Enqueue(nextPos);
                        }
                    }
                    cacheCPos = next_cPos;
                }
                else
                {
                    // Same chunk as the previous neighbour, whose bitmap already exists from the
                    // branch above.
                    if (dic.ContainsKey(cacheCPos))
                    {
                        if (!dic[cacheCPos][next_locPos.x, next_locPos.y, next_locPos.z])
                        {
                            dic[cacheCPos][next_locPos.x, next_locPos.y, next_locPos.z] = true;
                            query.Enqueue(nextPos);
                        }
                    }
                }
        }
        #endregion

        #region 材质球替换完成之后需要将的数据，更新tab的索引，然后还原的数据为替换之后的数据
        /// <summary>
        /// Undo/redo restore for heightmap areas: switches to Add mode and redraws the overlay;
        /// _currentAreas is left untouched.
        /// </summary>
        public void AddAreaByUnRedoDataHeightMap(Vector3i blockPos, HashSet<Vector3i> area)
        {
            SetEditMode(OperationType.Add);
            this.selectedBlockPos = blockPos;
            _currentArea = new HashSet<Vector3i>(area);
            ShowSelectArea(selectedBlockPos, _currentArea);
        }
        /// <summary>
        /// Voxel restore also reloads the texture bookkeeping that MaterialReplaceVoxel reads,
        /// taking copies so the undo entry is not shared.
        /// </summary>
        public void AddAreaByUnRedoData(Vector3i blockPos, HashSet<Vector3i> area, List<int> textureIndexs, Dictionary<Vector3i, List<int>> d_chunkTextureIndexs)
        {
            SetEditMode(OperationType.Add);
            this.selectedBlockPos = blockPos;
            _currentArea = new HashSet<Vector3i>(area);
            needChangeTextureIndexs.Clear();
            needChangeTextureIndexs.AddRange(textureIndexs);
            this._chunkTextureIndexs = new Dictionary<Vector3i, List<int>>(d_chunkTextureIndexs);
            ShowSelectArea(selectedBlockPos, _currentArea);
        }
        #endregion
        #region 区域显示
        //显示区域
        private void ShowSelectArea(Vector3i blockPos ,HashSet<Vector3i> area)
        {
            // Root object at blockPos × unit. SetParent keeps world position by default, so the
            // root sits at that world point under the terrain object.
            GameObject showArea = new GameObject();
            showArea.transform.name = "MaterialReplaceArea_" + blockPos;
            showArea.transform.localPosition = blockPos * TerrainMap.GetInstance().GetUnit();
            showArea.transform.localRotation = Quaternion.identity;
            showArea.transform.localScale = Vector3.one;
            showArea.transform.SetParent(TerrainMap.GetInstance().transform);
            // This layer is one of those GetFireTarget raycasts against, so later clicks can land
            // on the overlay colliders.
            showArea.layer = LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_Face);
            // A new material per area, tinted opaque blue.
            Material mat = new Material(TerrainMgr.Instance.ResLoader.FindShader("Custom/DoubleSide"));
            mat.color = new Color32(0, 0, 255, 255);

            this.SplitMesh(blockPos, area, showArea.transform, mat);
            // Object and area are appended together; Remove and ClearData rely on this index
            // pairing.
            _Objs.Add(showArea);
            _Areas.Add(area);
        }
        /// <summary>
        /// 分割mesh
        /// </summary>
        /// <param name="blockPos"></param>
        /// <param name="area"></param>
        /// <param name="parent"></param>
        /// <param name="mat"></param>
        /// <returns></returns>
        private List<GameObject> SplitMesh(Vector3i blockPos,HashSet<Vector3i> area,Transform parent,Material mat)
        {
            // Each child mesh holds at most 10000 cells, which is 40000 vertices, under Unity's
            // 65535-vertex limit for 16-bit index buffers. Example: 25000 cells give 3 children of
            // 10000, 10000 and 5000.
            int max = 10000;
            List<GameObject> tempArea = new List<GameObject>(); 
            for (int i = 0; i < area.Count;i+=max)
            {
                List<Vector3i> one = new List<Vector3i>();
                // Take and Skip enumerate the set from the start on each pass, relying on an
                // unmodified set enumerating in the same order every time.
                one = area.Take(i + max).Skip(i).ToList();
                GameObject go = new GameObject();
                go.transform.name = "Area_" + i;
                go.transform.SetParent(parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                MeshFilter mf = go.AddComponent<MeshFilter>();
                MeshRenderer mr = go.AddComponent<MeshRenderer>();
                MeshCollider mc = go.AddComponent<MeshCollider>();
                mf.mesh = GenerateMesh(blockPos, one);
                // The collider shares the render mesh, so clicks hit exactly the drawn quads.
                mc.sharedMesh = mf.mesh;
                mr.material = mat;
                tempArea.Add(go);
            }
            return tempArea;
        }
        private Mesh GenerateMesh(Vector3i center, List<Vector3i> area)
        {
            Mesh mesh = new Mesh();
            // One quad per cell: four vertices and six triangle indices.
            Vector3[] vertices = new Vector3[area.Count * 4];
            Vector3[] normals = new Vector3[area.Count * 4];
            Vector2[] uv = new Vector2[area.Count * 4];
            int[] triangles = new int[area.Count * 6];
            for (int i = 0; i < area.Count; i++)
            {
                Vector3[] vertecies;
                CreateGridMesh(center, area[i], out vertecies);
                vertices[i * 4] = vertecies[0];
                vertices[i * 4 + 1] = vertecies[1];
                vertices[i * 4 + 2] = vertecies[2];
                vertices[i * 4 + 3] = vertecies[3];
                normals[i * 4] = Vector3.up;
                normals[i * 4 + 1] = Vector3.up;
                normals[i * 4 + 2] = Vector3.up;
                normals[i * 4 + 3] = Vector3.up;
                uv[i * 4] = new Vector2(0, 0);
                uv[i * 4 + 1] = new Vector2(0, 1);
                uv[i * 4 + 2] = new Vector2(1, 0);
                uv[i * 4 + 3] = new Vector2(1, 1);
                // Two triangles per quad, (0,1,2) and (2,1,3), using the corner order that
                // CreateGridMesh produces.
                triangles[i * 6] = i * 4;
                triangles[i * 6 + 1] = i * 4 + 1;
                triangles[i * 6 + 2] = i * 4 + 2;
                triangles[i * 6 + 3] = i * 4 + 2;
                triangles[i * 6 + 4] = i * 4 + 1;
                triangles[i * 6 + 5] = i * 4 + 3;
            }

            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.uv = uv;
            mesh.triangles = triangles;
            // Normals are then recomputed from the triangle winding, replacing the assigned up
            // vectors.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }
        /// <summary>
        /// A flat square one unit wide, centred on the cell's XZ at height pos.y × unit, offset by
        /// center × unit so it is local to the root object. Example: unit 1, center (3,1,-1), pos
        /// (4,1,-1) gives corner 0 at (0.5, 0, -0.5).
        /// </summary>
        private void CreateGridMesh(Vector3i center, Vector3i pos, out Vector3[] vertecie)
        {
            float unit = TerrainMap.GetInstance().GetUnit();
            float halfUnit = unit / 2;
            vertecie = new Vector3[4];
            vertecie[0] = new Vector3(pos.x * unit - halfUnit, pos.y * unit, pos.z * unit - halfUnit) - center * unit;
            vertecie[1] = new Vector3(pos.x * unit - halfUnit, pos.y * unit, pos.z * unit + halfUnit) - center * unit;
            vertecie[2] = new Vector3(pos.x * unit + halfUnit, pos.y * unit, pos.z * unit - halfUnit) - center * unit;
            vertecie[3] = new Vector3(pos.x * unit + halfUnit, pos.y * unit, pos.z * unit + halfUnit) - center * unit;
        }

        #endregion

        #region 获取鼠标屏幕指向的世界坐标
        private Vector3? GetFireTarget()
        {
            // Casts from the mouse position through the main camera against the terrain map and
            // overlay layers.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray.origin, ray.direction, out hit, _maxRayDistance, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map, TerrainLayer.VoxelTerrain_Face)))
            {
                return hit.point;
            }
            return null;
        }
        #endregion

        #region 正式的材质球替换
        /// <summary>
        /// Voxel replace: records the before state of every cached chunk, collects the selected
        /// blocks per chunk, replaces their listed textures without rebuilding, records the after
        /// state, then rebuilds the map once.
        /// </summary>
        private void MaterialReplaceVoxel()
        {
            if (_Areas.Count != 0)
            {
                WorldRecorder.Instance.BeginDragAction();
                WorldRecorder.Instance.AddMaterialReplaceActionBefore(new List<Vector3i>(this._chunkTextureIndexs.Keys));

                MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
                // Set of the texture indexes gathered during selection; duplicates collapse here.
                HashSet<int> hashSet = new HashSet<int>(needChangeTextureIndexs);//待替换的材质球序列
                //key是chunk的坐标，value的第一项是该chunk内需要替换的方块，第二项是该chunk内待替换的材质球序列
                Dictionary<Vector3i, KeyValuePair<List<Vector3i>, List<int>>> dic = new Dictionary<Vector3i, KeyValuePair<List<Vector3i>, List<int>>>();
                foreach (var item in _chunkTextureIndexs)
                {
                    if (item.Value != null)
                    {
                        // Keeps only the chunk's indexes that were selected; chunks with none get
                        // no entry and are left alone.
                        List<int> temp = item.Value.FindAll(hashSet.Contains);
                        if (temp.Count > 0)
                        {
                            dic.Add(item.Key, new KeyValuePair<List<Vector3i>, List<int>>(new List<Vector3i>(), temp));
                        }
                    }
                }

                // Blocks lying in chunks without a dictionary entry are skipped.
                for (int i = 0; i < _Areas.Count; i++)
                {
                    foreach (Vector3i pos in _Areas[i])
                    {
                        Vector3i cPos = VoxelMap.BlockPosToChunkPos(pos);
                        if (dic.ContainsKey(cPos))
                        {
                            Vector3i locPos = VoxelMap.BlockPosToLocalBlockPos(pos);
                            dic[cPos].Key.Add(locPos);
                        }
                    }
                }
                foreach (KeyValuePair<Vector3i, KeyValuePair<List<Vector3i>, List<int>>> keyValue in dic)
                {
                    Vector3i cPos = keyValue.Key;
                    List<Vector3i> blocks = keyValue.Value.Key;
                    List<int> list = keyValue.Value.Value;
                    // The target texture is removed from each chunk's list so it is not replaced
                    // with itself.
                    list.RemoveAll((textureIndex) => { return textureIndex == MaterialMgr.Instance.m_nCurTextureIndex; });
                    TerrainMap.GetInstance<VoxelTerrain>().ReplaceTextureWithoutUpdate(cPos, blocks, list, MaterialMgr.Instance.m_nCurTextureIndex);
                }
                WorldRecorder.Instance.AddMaterialReplaceActionAfter(new List<Vector3i>(this._chunkTextureIndexs.Keys));
                // A single map update after all chunks are written, instead of one per chunk.
                TerrainMap.GetInstance<VoxelTerrain>().UpdateVoxelMap(true);
                WorldRecorder.Instance.EndDragAction(
                    EM_CommandSource.eCS_MaterialReplace, EM_CommandAction.eCA_Replace, "材质");
                List<int> texIndexList = TerrainMap.GetInstance<VoxelTerrain>().GetAllChunkTexList();
                int materialLimitCount = BrushData.Instance.MatLimitCount;

                // Posts a notice when the terrain now uses more textures than the brush limit,
                // unless MatCountLimit is set.
                if (texIndexList.Count > materialLimitCount && !BrushData.Instance.MatCountLimit)
                {
                    NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_ExceedMaterialCountByReplace);
                }
            }
        }
        /// <summary>
        /// Heightmap replace: captures the control maps of the selected areas, sets every cell to
        /// the current texture within the blend limit, processes once and captures again for undo.
        /// </summary>
        private void MaterialReplaceHeightMap()
        {
            if (_Areas.Count != 0)
            {
                WorldRecorder.Instance.BeginDragAction();
                
                MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);

                List<Vector3> d_vertexs = new List<Vector3>();
                List<List<Color>> d_control = new List<List<Color>>();
                List<int> d_textureIndexs = new List<int>();
                // The before state is read before any control value changes; the same lists are
                // refilled for the after state.
                TerrainMap.GetInstance<HeightMapTerrain>().GetControlMaps(_Areas, ref d_vertexs, ref d_control, ref d_textureIndexs);
                WorldRecorder.Instance.AddDragActionBefore(d_vertexs, d_control, d_textureIndexs);



                int texIndex = MaterialMgr.Instance.m_nCurTextureIndex;
                //block的贴图融合上限值
                float blendUpperLimit = TerrainMap.GetInstance<HeightMapTerrain>().GetBlendUpperLimit();
                //遍历区域
                for (int i = 0; i < _Areas.Count; i++)
                {
                    foreach (Vector3i pos in _Areas[i])
                    {
                        Vector3i coordinate = TerrainMap.GetInstance<HeightMapTerrain>().TransWorldPosToHeightMapCoordinate(pos);
                        TerrainMap.GetInstance<HeightMapTerrain>().SetControlValue(coordinate.x, coordinate.z, texIndex, blendUpperLimit);
                    }
                }


                TerrainMap.GetInstance<HeightMapTerrain>().ProcessImmediately(true);


                TerrainMap.GetInstance<HeightMapTerrain>().GetControlMaps(_Areas,  ref d_vertexs, ref d_control, ref d_textureIndexs);
                WorldRecorder.Instance.AddDragActionAfter(d_vertexs, d_control, d_textureIndexs);

                WorldRecorder.Instance.EndDragAction(
                EM_CommandSource.eCS_MaterialReplace, EM_CommandAction.eCA_Replace, "材质");
            }
        }

        /// <summary>
        /// The arguments are not read. Pick mode is left before the replace, and CancelSelect(true)
        /// then clears the selection without a separate undo command.
        /// </summary>
        public void OnMaterialReplace(params object[] objects)
        {
            SetEditMode(OperationType.Cancel);
            if (TerrainMap.GetInstance().terrainType == TerrainType.Voxel_Terrain)
            {
                MaterialReplaceVoxel();
            }
            else
            {
                MaterialReplaceHeightMap();
            }
            CancelSelect(true);
            

        }

        #endregion

    }
}
