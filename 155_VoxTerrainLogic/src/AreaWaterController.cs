/*
 * Lets the user create, select, delete and refresh patches of area water on voxel terrain with the
 * mouse. In edit mode, each Update casts the mouse ray at the terrain and the water layer and
 * moves a sphere brush, blue where water may be created and red where it may not. A left click
 * starts creation, a left release selects, and a still right click asks for delete confirmation.
 * Terrain edits collect changed block positions in _currentBlocks. Waters whose ConnectArea
 * contains those positions go into _NeedToUpdate and are updated one at a time through chained
 * callbacks, guarded by isUpdating. At the end of a batch, overlapping waters are deleted and
 * their creation positions kept, so RecoverAreaForReUndo can regenerate them later.
 */
using System;
using System.Linq;

namespace VoxTerrainLogic {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using VoxelTerrainCore;
    using VoxelTerrainCore.Ceto;
    using TerrainCommon;

    /// <summary>
    /// Awake stores the component in the static _Instance, and other code reaches the shared
    /// selection, editor and update-queue collections through it.
    /// </summary>
    public class AreaWaterController : MonoBehaviour {
        /*
        |--------------------------------------------------------------------------
        | 生成区域水的所有判定全部发生在客户端
        |--------------------------------------------------------------------------
        | 1.玩家涂抹范围时实时判定
        | 2.地块更新时对区域水进行判定是否要重新生成
        |--------------------------------------------------------------------------
        |
        */
        /// <summary>
        /// 射线长度
        /// </summary>
        private const float _maxRayDistance = 200;
        /// <summary>
        /// 静态实例
        /// </summary>
        public static AreaWaterController _Instance;
        /// <summary>
        /// All placement tests go through this helper: CanCreateAreaWater for the brush,
        /// TryGenerateAreaWater for new or recovered water, and TryUpdateAreaWater for existing
        /// water after terrain changes.
        /// </summary>
        readonly AreaWaterHelper areaWaterHelper = new AreaWaterHelper();
        /// <summary>
        /// Update sets this to red on each edit-mode frame and turns it blue only when the terrain
        /// ray hits and _isCanCreate is true.
        /// </summary>
        private Color _curColor = Color.blue;
        /// <summary>
        /// 需要更新的水
        /// </summary>
        public Dictionary<GameObject, AreaWater> _NeedToUpdate = new Dictionary<GameObject, AreaWater>();
        /// <summary>
        /// 水集合
        /// </summary>
        public Dictionary<AreaWater, AreaWaterEditor> _editors = new Dictionary<AreaWater, AreaWaterEditor>();
        /// <summary>
        /// 当前选中的区域水
        /// </summary>
        public List<AreaWater> _currentWater = new List<AreaWater>();
        /// <summary>
        /// 当前的区域标记集合
        /// </summary>
        public List<AreaWaterSign> _signs = new List<AreaWaterSign>();

        private float updateTime = 1f;

        /// <summary>
        /// Compared with _IsShowSign in Update so that sign visibility is pushed to every sign only
        /// on the frame the flag changes.
        /// </summary>
        private bool _lastIsShowSign; //上一次是否显示标记

        /// <summary>
        /// 允许区域水在表面覆盖整个地图的方块数量占总方块的最大比例
        /// </summary>
        public float _maxAreaPercent = 0.5f;
        /// <summary>
        /// 允许区域水体积占总方块的最大比例
        /// </summary>
        public float _maxVolumePercent = 0.5f;

        /// <summary>
        /// The manager events are subscribed only if AreaWaterManager._Instance already exists when
        /// this Awake runs; otherwise creation callbacks and highlight rebinding never reach this
        /// component.
        /// </summary>
        private void Awake() {
            _Instance = this;

            if (AreaWaterManager._Instance != null) {
                AreaWaterManager._Instance._CreateAreaWaterCallBackEvent += CreateAreaWaterCallBack;
                AreaWaterManager._Instance._ReBindHighlightingEvent += OnReBindHighlighting;
                Debug.Log("注册AreaWaterManager监听事件");
            }
        }

        /// <summary>
        /// Deletes every area water through the manager, leaves edit mode and drops all
        /// _UpdateAreaWaterEvent subscribers; the manager instance is used without a null check
        /// here.
        /// </summary>
        void OnDestroy() {
            AreaWaterManager._Instance.DelAllAreaWater();
            AreaWaterManager._Instance._IsEditMode = false;
            _UpdateAreaWaterEvent = null;

        }

        /// <summary>
        /// 获取射线打中地面的位置
        /// </summary>
        /// <returns></returns>
        private Vector3? GetFireTarget(out RaycastHit outHit) {
            // Casts from the main camera through the mouse position against the terrain map layer
            // only, up to 200 units; returns the hit point, or null on a miss, with outHit holding
            // the default struct.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;


            int mask = LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map);
            bool result = Physics.Raycast(ray.origin, ray.direction, out raycastHit, _maxRayDistance, mask);
            if (result) {
                outHit = raycastHit;
                return raycastHit.point;
            } else {
                outHit = raycastHit;
                return null;
            }
        }

        /// <summary>
        /// 判断射线打中水的坐标（之前发现与地形的碰撞检测错乱，所以射线只检测水的Layer）
        /// </summary>
        /// <param name="_hit"></param>
        /// <returns></returns>
        private bool IsHitAreaWater(out RaycastHit _hit) {
            //计算射线的终点
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Tests only the ocean layer, up to 1000 units. On a hit, the editor is taken from the
            // parent of the hit transform, so the water collider must be a child of the object
            // carrying AreaWaterEditor. On a miss, the earlier _areaWaterEditor is left as it was.
            bool result = Physics.Raycast(ray.origin, ray.direction, out _hit, 1000f, 1 << LayerMask.NameToLayer(Ocean.OCEAN_LAYER));
            if (result) {
                //判断是区域水的表面
                _areaWaterEditor = _hit.transform.parent.GetComponent<AreaWaterEditor>();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 绘制射线落点（绘制刷子）
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="color"></param>
        private void SetBrushLine(Vector3 pos, Color color) {
            // The brush sphere is created once, on first use, and parented under the terrain map;
            // later calls only recolor and move it.
            if (course == null) {
                course = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                course.name = "course";
                course.transform.SetParent(TerrainMap.GetInstance().transform);
            }

            // Reading .material gives this renderer its own material instance, so the color change
            // affects only the brush.
            course.GetComponent<MeshRenderer>().material.color = color;
            course.transform.localPosition = pos;
        }

        /// <summary>
        /// Restores highlighting only for waters that have a registered editor; any other water is
        /// ignored.
        /// </summary>
        void OnReBindHighlighting(AreaWater water) {
            if (_editors.ContainsKey(water)) {
                _editors[water].ReAddHightLightEffect();
            }
        }

        /// <summary>
        /// 创建区域水的系列回调
        /// </summary>
        /// <param name="type"></param>
        private void CreateAreaWaterCallBack(AreaWaterManager.CallBackType type, params object[] objs) {
            // Overflow and loading types become OnMessageEvent messages. EndLoading and any other
            // unlisted type fall to default and do nothing.
            switch (type) {
                case AreaWaterManager.CallBackType.OverflowSurface:
                    OnMessageEvent?.Invoke(CreateAreaWaterMsg.SURFACE_AREA_EXCEED_LIMIT);
                    break;
                case AreaWaterManager.CallBackType.OverflowVolume:
                    OnMessageEvent?.Invoke(CreateAreaWaterMsg.VOLUME_AREA_EXCEED_LIMIT);
                    break;
                case AreaWaterManager.CallBackType.ShowLoading:
                    OnMessageEvent?.Invoke(CreateAreaWaterMsg.CREATING);
                    break;
                case AreaWaterManager.CallBackType.CreateComplete:
                    // On mobile, CreateComplete does nothing. If the object already carries an
                    // editor, nothing happens either: no _editors entry, no sign and no undo
                    // command.
                    if (!PlatformUtils.IsMobile()) {
                        AreaWater water = (AreaWater)objs[0];

                        AreaWaterEditor tmp = water._obj.GetComponent<AreaWaterEditor>();
                        if (tmp == null) {
                            tmp = water._obj.AddComponent<AreaWaterEditor>();

                            if (_editors != null) {
                                if (!_editors.ContainsKey(water)) {
                                    _editors.Add(water, tmp);
                                }
                            }

                            //标记脚本
                            tmp._sign = CreateSign(water._area.First(), water._obj);
                            // The undo entry is added only when the water is the sole argument.
                            // StartReCoverAreaWater attaches the editor before it reaches this
                            // case, so the tmp == null branch, and with it the undo entry, does
                            // not run for recovered water.
                            if (objs.Length == 1) {
                                UnRedoAreaWaterAction action = new UnRedoAreaWaterAction(water, true);
                                action.Init(EM_CommandSource.eCS_AreaWater, EM_CommandAction.eCA_Add, "区域水");
                                UndoRedo.singleton.AddCommand(action);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The cube gets its local transform while it still has no parent, so that transform is its
        /// world position. SetParent keeps the world position by default. Example: block (3,5,2)
        /// with unit 0.5 gives world (1.5,2.5,1). Its initial visibility follows _isShowSign.
        /// </summary>
        private GameObject CreateSign(Vector3i position, GameObject areaWaterObj) {
            var tmpObj = GameObject.CreatePrimitive(PrimitiveType.Cube);

            tmpObj.transform.localScale = Vector3.one;
            tmpObj.transform.localRotation = Quaternion.identity;
            tmpObj.transform.localPosition = position * TerrainMap.GetInstance().GetUnit();
            tmpObj.transform.name = "sign" + position.ToString();

            tmpObj.transform.GetComponent<MeshRenderer>().material.color = Color.red;

            tmpObj.SetActive(_isShowSign);

            tmpObj.transform.SetParent(areaWaterObj.transform);

            return tmpObj;
        }

        void Update() {
            // When the manager asks for a rebind, an editor is added to each water object that
            // lacks one, and the flag is then cleared. The flag stays set while _AreaWaters is
            // null. Editors added here are not entered into _editors and get no sign.
            if (AreaWaterManager._Instance._IsNeedReBindScript) {
                //修复当值为1时，重复连接水的areaWater流程
                if (AreaWaterManager._Instance._AreaWaters != null) {
                    foreach (var kv in AreaWaterManager._Instance._AreaWaters) {
                        var tmp = kv.Value._obj.GetComponent<AreaWaterEditor>();
                        if (!tmp) {
                            kv.Value._obj.AddComponent<AreaWaterEditor>();
                        }
                    }
                    AreaWaterManager._Instance._IsNeedReBindScript = false;
                }
            }

            //显示关闭标记 - 更新标记的位置（水更新之后标记也要随着水更新）
            if (_editors != null && _editors.Count != 0) {
                // Each frame, every registered sign is moved to the first cell of its water's
                // _area, so it follows the water after updates; visibility is written only when
                // the flag changed since the previous frame.
                foreach (var kv in _editors) {
                    if (kv.Value._sign != null) {
                        if (_lastIsShowSign != _IsShowSign) {
                            kv.Value._sign.SetActive(_IsShowSign);
                        }
                        kv.Value._sign.transform.position = kv.Key._area.First();
                    }
                }
            }

            // Remembered for the next frame's comparison, after all signs have been processed.
            _lastIsShowSign = _IsShowSign;
            //编辑器关闭时隐藏刷子
            if (course != null) {
                // The brush is shown only in edit mode and is toggled only when its state differs,
                // so SetActive isn't called every frame.
                if (course.activeSelf != AreaWaterManager._Instance._IsEditMode) {
                    course.SetActive(AreaWaterManager._Instance._IsEditMode);
                }
            }

            //开启编辑器时可创建区域水
            if (AreaWaterManager._Instance._IsEditMode) {
                // While the pointer is over UI, all remaining edit-mode handling is skipped,
                // including creation, pending deletes, click detection and selection.
                if (EventSystem.current.IsPointerOverGameObject()) {
                    return;
                }

                _curColor = Color.red;
                //检测右键点击开始的时间
                if (Input.GetMouseButtonDown(1)) {
                    isClick = false;
                    mousePos = Input.mousePosition;
                    posOffset = 0;
                }

                hit = GetFireTarget(out raycastHit);
                if (hit != null) {
                    // Ceil conversion is used for creation, while IsHitAreaWaterFrontTerain uses
                    // Floor. targetPos is passed by ref to CanCreateAreaWater and may come back
                    // adjusted.
                    Vector3i targetPos = (VoxelMap.WorldPosToBlockPosCeil(hit.Value));
                    //刷子检测是否脱离水面（有水时才有水面）
                    var isInOceanQueue = CetoWaterMannager.Instance == null ||
                                         CetoWaterMannager.Instance.oceanInstance == null ||
                                         targetPos.y > CetoWaterMannager.Instance.oceanInstance.level;

                    // IsHitAreaWaterFrontTerain runs first and re-casts both rays, overwriting
                    // hit, raycastHit and _areaWaterEditor. When water is in front, && stops
                    // before CanCreateAreaWater is called.
                    _isCanCreate = !IsHitAreaWaterFrontTerain() && areaWaterHelper.CanCreateAreaWater(TerrainMap.GetInstance(), hit.Value, ref targetPos) && isInOceanQueue;
                    _curColor = _isCanCreate ? Color.blue : Color.red;

                    // A left press with a valid target starts creation. The coroutine waits 0.2 s
                    // before generating, using the possibly adjusted targetPos.
                    if (_isCanCreate && Input.GetMouseButtonDown(0)) {
                        StartCoroutine(StartCreateAreaWater(targetPos));
                    }

                    _lastHitPos = targetPos;
                    SetBrushLine(hit.Value, _curColor);
                }

                // _needToDelete is set by the confirmation callback below. The delete is applied
                // on a later edit-mode frame, and the undo command is recorded before DeleteSelf
                // so it still holds the AreaWater.
                if (_areaWaterEditor != null) {
                    if (_areaWaterEditor._needToDelete) {
                        UnRedoAreaWaterAction water = new UnRedoAreaWaterAction(_areaWaterEditor._areaWater, false);
                        water.Init(EM_CommandSource.eCS_AreaWater, EM_CommandAction.eCA_Delete, "区域水");
                        UndoRedo.singleton.AddCommand(water);
                        _areaWaterEditor.DeleteSelf();
                    }
                }

                //1.有区域水时右击删除鼠标点击打中的那个
                if (Input.GetMouseButton(1)) {
                    // Each frame the right button is held, the distance from the press position is
                    // added. Example: three frames at 0.2 px away sum to 0.6, so the release
                    // doesn't count as a click. Holding exactly still adds 0.
                    posOffset += Mathf.Abs(Vector3.Distance(Input.mousePosition, mousePos));
                }

                if (Input.GetMouseButtonUp(1)) {
                    // A release counts as a click only if the summed offset stays under 0.5
                    // pixels.
                    if (posOffset < 0.5f) {
                        isClick = true;
                    }
                    posOffset = 0;
                }

                // The click flag is consumed once. A right click handled this frame suppresses
                // left-release selection handling for the same frame.
                if (isClick) {
                    isClick = false;

                    // Deletion needs water in front of the terrain and a known editor. The handler
                    // decides, and calling the callback with true marks the editor for the delete
                    // step above.
                    if (IsHitAreaWaterFrontTerain() && _areaWaterEditor != null) {
                        OnDeleteAreaWaterEvent?.Invoke(_areaWaterEditor._areaWater, (status) => {
                            _areaWaterEditor._needToDelete = status;
                        });
                    }
                } else {
                    if (Input.GetMouseButtonUp(0)) {
                        if (IsHitAreaWaterFrontTerain()) {
                            //按住Ctrl时为多选
                            if (Input.GetKey(KeyCode.LeftControl)) {
                                if (_areaWaterEditor == null || _areaWaterEditor._areaWater == null) {
                                    return;
                                }
                                if (!_currentWater.Contains(_areaWaterEditor._areaWater)) {
                                    _areaWaterEditor.SelecteSelf();
                                } else {
                                    _areaWaterEditor.CancelSelecte();
                                }

                                _UpdateUIEvent?.Invoke();
                                _UpdateWaterTemplateUIEvent?.Invoke(); //更新右侧信息栏
                            } else {
                                //击中了区域，却没有区域水
                                if (_areaWaterEditor == null || _areaWaterEditor._areaWater == null) {
                                    return;
                                } else {
                                    //单选
                                    if (!_currentWater.Contains(_areaWaterEditor._areaWater))//当前选择不存在列表，清空选择
                                    {
                                        ClearSelect();
                                        _areaWaterEditor.SelecteSelf(); //添加
                                        _UpdateUIEvent?.Invoke();
                                    }
                                    else if (_currentWater.Count > 1)
                                    {
                                        ClearSelect();
                                        _areaWaterEditor.SelecteSelf(); //添加
                                        _UpdateUIEvent?.Invoke();
                                    }
                                    else
                                    {
                                        _areaWaterEditor.CancelSelecte();
                                    }

                                    _UpdateWaterTemplateUIEvent?.Invoke(); //更新右侧信息栏
                                }
                            }
                        }
                    }
                }
            }
            updateTime -= Time.deltaTime;
        }

        /// <summary>
        /// 射线检测，判断鼠标落点，打中的区域水（是离摄像机最近的那个）
        /// </summary>
        /// <returns></returns>
        private bool IsHitAreaWaterFrontTerain() {
            // Terrain ray first, then water ray. d is the terrain distance minus the water
            // distance, so d >= 0 means the water is at least as close. Example: terrain 30 and
            // water 25 give d = 5, which is true. If the terrain ray misses, d stays 0 and any
            // water hit counts.
            hit = GetFireTarget(out raycastHit); //地形，鼠标落点
            if (hit != null) {
                var targetPos = (VoxelMap.WorldPosToBlockPosFloor(hit.Value));
            }

            if (IsHitAreaWater(out raycastHit)) //区域水
            {
                float d = 0;
                if (hit != null) {
                    var targetPos = (VoxelMap.WorldPosToBlockPosFloor(hit.Value));

                    d = Vector3.Distance(Camera.main.transform.localPosition, hit.Value) - Vector3.Distance(Camera.main.transform.localPosition, raycastHit.point);//镜头位置到点2的距离-镜头位置到点1的距离
                }
                //d>=0判断射线打中的距离，选择离摄像机最近的那个

                if (d >= 0) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 根据射击击中的区域水删除，删除区域水集合中的值
        /// 删除_AreaWaters 里区域水
        /// 删除_AreaWaters 里的_editors（Aream对应的脚本）
        /// 删除_AreaWaters 里的_currentWater（当前选中的水）
        /// 删除CetoWaterManager里的水
        /// 删除场景里区域水游戏物体
        /// </summary>
        /// <param name="hitObj"></param>
        public void DeleteAreaWaterByObj(GameObject hitObj) {
            // Does nothing unless the object is a key of _AreaWaters. Sign and editor entry go
            // first, then the selection, the UponWater/InToWater lists, the manager and Ceto
            // registries, and last the object itself. Unity's Destroy takes effect at the end of
            // the frame.
            if (hitObj != null && AreaWaterManager._Instance._AreaWaters != null) {
                if (AreaWaterManager._Instance._AreaWaters.ContainsKey(hitObj)) {
                    if (_editors.ContainsKey(AreaWaterManager._Instance._AreaWaters[hitObj])) {
                        Destroy(_editors[AreaWaterManager._Instance._AreaWaters[hitObj]]._sign);
                        _editors.Remove(AreaWaterManager._Instance._AreaWaters[hitObj]);
                    }

                    if (_currentWater.Contains(AreaWaterManager._Instance._AreaWaters[hitObj])) {
                        _currentWater.Remove(AreaWaterManager._Instance._AreaWaters[hitObj]);
                    }

                    if (AreaWaterManager._Instance.UponWater.Contains(hitObj.transform.gameObject)) {
                        AreaWaterManager._Instance.UponWater.Remove(hitObj.transform.gameObject);
                    }

                    if (AreaWaterManager._Instance.InToWater.Contains(hitObj.transform.gameObject)) {
                        AreaWaterManager._Instance.InToWater.Remove(hitObj.transform.gameObject);
                    }

                    AreaWaterManager._Instance._AreaWaters.Remove(hitObj);
                    CetoWaterMannager.Instance.waterInstances.Remove(hitObj);
                    Destroy(hitObj);

                    _UpdateWaterTemplateUIEvent?.Invoke(); //更新右侧信息栏
                }
            }
        }

        /// <summary>
        /// 选择所有区域水
        /// </summary>
        public void SelectAll() {
            //全选
            if (_editors.Count > _currentWater.Count) {
                foreach (var wat in _editors.Values) {
                    wat.SelecteSelf();
                }
            } //全部撤消
            else if (_editors.Count == _currentWater.Count) {
                foreach (var wat in _editors.Values) {
                    wat.CancelSelecte();
                }
            }
        }

        /// <summary>
        /// 撤消所有选择
        /// </summary>
        public void ClearSelect() {
            //全部撤消
            foreach (var wat in _editors) {
                wat.Value.CancelSelecte();
            }
        }

        /// <summary>
        /// UpdateBorder runs every frame, even outside edit mode. A pending undo/redo recovery runs
        /// only while no batch is running; otherwise OnAreaWaterUpdateCompleted handles it after
        /// the batch.
        /// </summary>
        public void LateUpdate() {
            UpdateBorder();
            //操作完成再进行恢复（做最后一次UnRedo的操作）更新insert/delete的连通区域
            if (recoverAreaWaterForUnRedo && !isUpdating) {
                RecoverAreaForReUndo();
                recoverAreaWaterForUnRedo = false;
            }
        }
        /// <summary>
        /// 恢复被挤出去的区域水区域水
        /// </summary>
        public void RecoverAreaForReUndo() {
            // Recovers one position per step. Setting recoverAreaWater makes a successful
            // StartReCoverAreaWater remove that position, and the callback then recurses. Example:
            // [A,B] recovers A, leaving [B], then B, leaving [], and stops. If generation fails,
            // the callback isn't invoked and the chain ends.
            if (recoverableAreaWaterPos.Count == 0) return;
            recoverAreaWater = true;
            RecoverAreaWater(recoverableAreaWaterPos[0], status => {
//递归一次回收一个被合并的区域水
                if (recoverableAreaWaterPos.Count > 0) {
                    RecoverAreaForReUndo();
                }
            });
        }

        //存储上次操作更新的region,用来恢复更新区域水
        private List<List<Vector3i>> needToUpdateBlocks = new List<List<Vector3i>>();
        /// <summary>
        /// A copy is queued because UpdateAreaWater(list) clears the list it receives. Queued lists
        /// are taken first-in first-out, one per finished batch.
        /// </summary>
        public void AddAreaWaterToUpdateList(List<Vector3i> blockPosList) {
            needToUpdateBlocks.Add(blockPosList.GetRange(0, blockPosList.Count)); //复制数据，避免被调用时被清空
        }

        /// <summary>
        /// Runs at the end of each batch. Queued block lists start further batches one at a time,
        /// and recovery waits until the queue is empty.
        /// </summary>
        private void OnAreaWaterUpdateCompleted() {
            if (needToUpdateBlocks.Count > 0) {
                var areas = needToUpdateBlocks[0];
                needToUpdateBlocks.RemoveAt(0);
                UpdateAreaWater(areas);
            } else if (recoverAreaWaterForUnRedo) {
                //在所有地块结束后进行恢复区域水
                RecoverAreaForReUndo();
                recoverAreaWaterForUnRedo = false;
            }
        }

        /// <summary>
        /// The list is assigned by reference, so the Clear below also empties the caller's list.
        /// The blocks are first merged into _currentBlocks, and the coroutine reads only that set
        /// after waiting out any running batch.
        /// </summary>
        public void UpdateAreaWater(List<Vector3i> blockPosList) {

            ConnectedArea._Instance._currentBlocks = blockPosList;
            GetCurrentBlocks();

            StartCoroutine(UpdateAreaWater());
            ConnectedArea._Instance._currentBlocks.Clear();
        }

        /// <summary>
        /// 得到当更新地图时，所涂抹的范围，当前最新的涂抹细节
        /// 有关区域水的更新，当松开鼠标时，可以不按照当前的连接去更新区域水，而实时更新区域水
        /// </summary>
        public void GetCurrentBlocks() {
            // Merges the blocks ConnectedArea currently reports into _currentBlocks; as a hash
            // set, repeated positions from painting over the same blocks are kept once.
            if (ConnectedArea._Instance._currentBlocks.Count != 0) {
                foreach (var pos in ConnectedArea._Instance._currentBlocks) //修改的地块列表
                {
                    if (!_currentBlocks.Contains(pos)) {
                        _currentBlocks.Add(pos); //最终的列表
                    }
                }
            }
        }

        /// <summary>
        /// 框选放开更新边界区域水时，检测
        /// </summary>
        public void UpdateBorder() {
            // A left press not over UI marks a terrain paint stroke. While the button is held,
            // changed blocks are gathered each frame. On release, one update runs over everything
            // gathered. The flag resets on every release.
            if (Input.GetMouseButtonDown(0)) {
                if (!EventSystem.current.IsPointerOverGameObject()) {
                    mouseDownOnTerrain = true;
                }
            }

            if (Input.GetMouseButton(0)) {
                //涂抹状态，的地块
                if (mouseDownOnTerrain && AreaWaterManager._Instance._AreaWaters.Count > 0) {
                    GetCurrentBlocks();
                }
            }

            if (Input.GetMouseButtonUp(0)) {
                if (mouseDownOnTerrain && AreaWaterManager._Instance._AreaWaters.Count > 0) {
                    StartCoroutine(UpdateAreaWater());
                }

                mouseDownOnTerrain = false;
            }
        }

        /// <summary>
        /// 更新方法一(更新场景里所有的区域水),最简单粗暴的方式
        /// </summary>
        public void UpdateAllAreaWater() {
            // While a batch is running, the whole call waits and runs once that batch finishes.
            if (isUpdating) {
                StartCoroutine(UpdateAllAreaWaterWhenIdle());
                return;
            }
            foreach (var kv in AreaWaterManager._Instance._AreaWaters) {
                var water = kv.Key;
                var area = kv.Value;
                var waterKey = area.ConnectArea;
                if (!_NeedToUpdate.ContainsKey(water)) {
                    _NeedToUpdate.Add(water, area);
                }
            }

            if (_NeedToUpdate != null && _NeedToUpdate.Count > 0) {
                StartUpdateBatch();
            }
        }
        private IEnumerator UpdateAllAreaWaterWhenIdle() {
            yield return new WaitUntil(() => !isUpdating);
            UpdateAllAreaWater();
        }
        /// <summary>
        /// Filled with each updated water's creation position during a batch. These positions are
        /// checked at the end of the batch to find waters that now overlap.
        /// </summary>
        private List<Vector3i> _currentCreatePos = new List<Vector3i>(); //当前创建的区域水坐标列表，用于判断区域水是否重合
        private List<GameObject> _currentObjs = new List<GameObject>();//用于存储当前接触的区域水
        /// <summary>
        /// Changed block positions gathered since the last UpdateAreaWater run; consumed and
        /// cleared in one step at its start.
        /// </summary>
        private HashSet<Vector3i> _currentBlocks = new HashSet<Vector3i>();
        /// <summary>
        /// 更新方法二(从需要更新的地方，根据之前连接的水，只更新这些区域)
        /// </summary>
        /// <returns></returns>
        public IEnumerator UpdateAreaWater() {
            // The set is copied and cleared after the wait, so blocks gathered while this batch
            // runs go to the next one.
            yield return new WaitUntil(() =>
            {
                return !isUpdating;
            });
//获取当前一组块列表中区域水之外的的新地块
            Vector3i[] blockPosList = _currentBlocks.ToArray();
            _currentBlocks.Clear();
            // Each changed block is moved to the height of the water's first ConnectArea cell
            // before the membership test. Example: first cell at y = 4 and changed block (10,7,3)
            // checks (10,4,3). Cost grows with blocks times waters.
            for (int i = 0; i < blockPosList.Length; i++) {
                //1根据不被_currentBlocks区域内的来更新连通的区域水，
                foreach (var kv in AreaWaterManager._Instance._AreaWaters) {
                    var water = kv.Key;
                    var area = kv.Value;
                    var waterKey = area.ConnectArea;
                    if (waterKey.Count > 0) {
                        var toCheckChanged = waterKey.ElementAt(0);

                        //modify height
                        var tmpBlockPos = blockPosList[i];
                        tmpBlockPos.y = toCheckChanged.y;
                        if (waterKey.Contains(tmpBlockPos)) {
                            if (!_NeedToUpdate.ContainsKey(water)) {
                                _NeedToUpdate.Add(water, area);
                            }
                        }
                    }
                }
            }

            // A batch starts only when some water matched. With no matches,
            // OnAreaWaterUpdateCompleted isn't reached, so queued block lists wait for a later
            // batch.
            if (!isUpdating) {
                if (_NeedToUpdate != null && _NeedToUpdate.Count > 0) {
                    StartUpdateBatch();
                }
            }
        }


        /// <summary>
        /// 更新方法三(用于撤销地块时，重做区域水的处理)
        /// </summary>
        /// <param name="needUpdateAreaWaters"></param>
        /// <returns></returns>
        public void UpdateAreaWateForUnRedo(Dictionary<GameObject,AreaWater> needUpdateAreaWaters) {
            //_NeedToUpdate应为空
            foreach (var kv in needUpdateAreaWaters) {
                if (!_NeedToUpdate.ContainsKey(kv.Key)) {
                    _NeedToUpdate.Add(kv.Key, kv.Value);
                }
            }
            StartUpdateBatch();
        }
        /// <summary>
        /// Marks a batch as running and updates every water in _NeedToUpdate in order.
        /// </summary>
        private void StartUpdateBatch() {
            // isUpdating stays true until the last callback of the chain. The keys are copied so
            // the index walk uses a fixed order.
            isUpdating = true;
            _currentCreatePos.Clear();
            List<GameObject> keys = new List<GameObject>(_NeedToUpdate.Keys);
            UpdateAreaWaterByOrder(0, keys); //这句话是关键
        }
        /// <summary>
        /// 依次更新区域水
        /// </summary>
        /// <param name="keys"></param>
        private void UpdateAreaWaterByOrder(int index, List<GameObject> areaWaterList) {
            // Each water's coroutine calls back when done. The callback advances the index and
            // starts the next water, so only one update runs at a time. The index is compared with
            // the live _NeedToUpdate count.
            if (index < _NeedToUpdate.Count) {
                //更新单个区域水 item以 前的变量名 waters[index]列表下标一致
                StartCoroutine(UpdateAreaWater(areaWaterList[index], (createPos)
                    =>
                {
                    //先更新完所有区域水当回调结束后再处理，
                    //避免边回收，边更新
                    index++;
                    _currentCreatePos.Add(createPos);
                    //最后一个）
                    if (index == _NeedToUpdate.Count) {
                        // For each recorded creation position, all queued waters whose area
                        // contains it are collected. The first is kept and the rest are deleted,
                        // their positions and data saved for recovery. Example: W1 and W2 both
                        // contain P, so W2 is deleted. Deleted waters stay in _NeedToUpdate until
                        // it is cleared.
                        foreach (var pos in _currentCreatePos) {
                            _currentObjs.Clear();
                            foreach (var water in _NeedToUpdate) {
                                if (water.Value._area.Contains(pos)) {
                                    _currentObjs.Add(water.Key);
                                }
                            }

                            if (_currentObjs.Count > 1) {
                                for (int i = 1; i < _currentObjs.Count; i++) {
                                    //不存在相同的位置
                                    if (!recoverableAreaWaterPos.Contains(_NeedToUpdate[_currentObjs[i]]._createPos)) {
                                        recoverableAreaWaterPos.Add(_NeedToUpdate[_currentObjs[i]]._createPos);
                                        //用于区域水撤销时的保存
                                        recoverableAreaWaters.Add(_NeedToUpdate[_currentObjs[i]]);
                                        // Recording a new position here also cancels any pending
                                        // undo/redo recovery request.
                                        recoverAreaWaterForUnRedo = false;
                                    }

                                    DeleteAreaWaterByObj(_currentObjs[i]);
                                }
                            }
                        }

                        // Subscribers run before the queue is cleared. The queue is cleared before
                        // isUpdating drops, so a batch started from _AreaWaterUpdateEvent or the
                        // queued lists begins empty.
                        _UpdateAreaWaterEvent?.Invoke();
                        _NeedToUpdate.Clear();

                        isUpdating = false;
                        _AreaWaterUpdateEvent?.Invoke();
                        //动态需求：为了方便后退按键的实现，
                        // 累积的地块，挨个更新连接的区域水
                        OnAreaWaterUpdateCompleted();
                    } else {
                        UpdateAreaWaterByOrder(index, areaWaterList);
                    }
                }));
            }
        }

        /// <summary>
        /// Kept in step with recoverableAreaWaters: positions are used for lookups and message
        /// suppression, and the AreaWater objects for undo.
        /// </summary>
        private List<Vector3i> recoverableAreaWaterPos = new List<Vector3i>(); //临时_AreaWater, 当点击区域水被挤出
        private List<AreaWater> recoverableAreaWaters = new List<AreaWater>(); //用于更新地块的撤销操作存储

        /// <summary>
        /// 重新覆盖区域水
        /// </summary>
        /// <param name="blockPos"></param>
        /// <returns></returns>
        public IEnumerator StartReCoverAreaWater(Vector3i blockPos, System.Action<bool> callback = null) {
            // Waits 0.2 s, then builds a fresh water at the position under the surface area limit.
            // On success it registers an editor and sign if none exist. EXCEED_MAX_AREA only
            // warns, and any other result does nothing.
            yield return new WaitForSeconds(0.2f);

            AreaWater water = new AreaWater();
            TerrainMap tmap = TerrainMap.GetInstance();
            var result = areaWaterHelper.TryGenerateAreaWater(tmap, blockPos, _maxAreaPercent, water);
            if (result == AreaWaterHelper.GenerateAreaWaterResult.SUCCESS) {
                AreaWaterEditor tmp = water._obj.GetComponent<AreaWaterEditor>();
                if (tmp == null) {
                    tmp = water._obj.AddComponent<AreaWaterEditor>();
                    if (_editors != null) {
                        if (!_editors.ContainsKey(water)) {
                            _editors.Add(water, tmp);
                        }
                    }

                    //标记脚本
                    tmp._sign = CreateSign(water._area.First(), water._obj);
                }

                // In recovery mode, the position and the matching saved water are dropped, so
                // RecoverAreaForReUndo moves on. The loop keeps the last match.
                if (recoverAreaWater)
                {
                    if (recoverableAreaWaterPos.Contains(blockPos)) {
                        recoverableAreaWaterPos.Remove(blockPos);
                    }

                    int index = -1;
                    for (int j = 0; j < recoverableAreaWaters.Count; j++) {
                        if (blockPos == recoverableAreaWaters[j]._createPos) {
                            index = j;
                        }
                    }

                    if (index != -1) {
                        recoverableAreaWaters.RemoveAt(index);
                    }

                    recoverAreaWater = false;
                }

                if (callback != null) {
                    callback(true);
                } else {
                    CreateAreaWaterCallBack(AreaWaterManager.CallBackType.CreateComplete, water);
                }
            } else if (result == AreaWaterHelper.GenerateAreaWaterResult.EXCEED_MAX_AREA) {
                //正在创建区域水
                Debug.Log("重新覆盖区域水失败");
                ProcessExceedMaxArea(blockPos);
            }
        }

        /// <summary>
        /// 开始创建区域水
        /// </summary>
        /// <param name="blockPos"></param>
        /// <returns></returns>
        public IEnumerator StartCreateAreaWater(Vector3i blockPos, System.Action<bool> callback = null) {//新创建的区域水，该回调没有意义
            // Same generation path as recovery, but the editor, sign and undo entry come from
            // CreateAreaWaterCallBack. When a callback is passed, that step is skipped and the new
            // water gets no editor here.
            yield return new WaitForSeconds(0.2f);

            AreaWater water = new AreaWater();
            TerrainMap tmap = TerrainMap.GetInstance();
            var result = areaWaterHelper.TryGenerateAreaWater(tmap, blockPos, _maxAreaPercent, water);
            if (result == AreaWaterHelper.GenerateAreaWaterResult.SUCCESS) {
                if (recoverAreaWater) {
                    if (recoverableAreaWaterPos.Contains(blockPos)) {
                        recoverableAreaWaterPos.Remove(blockPos);
                    }
                    int index = -1;
                    for (int j = 0; j < recoverableAreaWaters.Count; j++) {
                        if (blockPos == recoverableAreaWaters[j]._createPos) {
                            index = j;
                        }
                    }
                    if (index != -1) {
                        recoverableAreaWaters.RemoveAt(index);
                    }

                    recoverAreaWater = false;
                }

                if (callback != null) {
                    callback(true);
                } else {
                    CreateAreaWaterCallBack(AreaWaterManager.CallBackType.CreateComplete, water);
                }
            } else if (result == AreaWaterHelper.GenerateAreaWaterResult.EXCEED_MAX_AREA) {
                //正在创建区域水
                Debug.Log("重新覆盖区域水失败");
                ProcessExceedMaxArea(blockPos);
            }
        }


        /// <summary>
        /// 开始更新区域水，判定区域水的状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        IEnumerator UpdateAreaWater(GameObject item, System.Action<Vector3i> callback = null) {
            // Waters no longer queued exit at once without calling back. Each other outcome
            // reports the creation position so the batch chain advances.
            if (!_NeedToUpdate.ContainsKey(item)) {
                yield break;
            }

            yield return new WaitForSeconds(0.2f);
            float realtimeSinceStartup = Time.realtimeSinceStartup;
            var blockPos = _NeedToUpdate[item]._createPos; //此时的_createPos已经更新了
            TerrainMap tmap = TerrainMap.GetInstance();
            AreaWater area = _NeedToUpdate[item];
            var updateResult = areaWaterHelper.TryUpdateAreaWater(tmap, blockPos, _maxAreaPercent, item, area);
            if (updateResult == AreaWaterHelper.GenerateAreaWaterResult.SUCCESS) {
                AreaWaterEditor tmp = item.GetComponent<AreaWaterEditor>();
                tmp.ReAddHightLightEffect();
                //保存数据 //这个脚本挂在新的水上保存时会报null
                if (_editors.ContainsKey(area)) {
                    // Removing and re-adding points the entry at the editor on the updated object.
                    _editors.Remove(area);
                }

                if (!_editors.ContainsKey(area)) {
                    _editors.Add(area, tmp);
                }

                Debug.Log("更新耗时：" + (Time.realtimeSinceStartup - realtimeSinceStartup));
                callback?.Invoke(_NeedToUpdate[item]._createPos);
            } else if (updateResult == AreaWaterHelper.GenerateAreaWaterResult.MERGE) {
                // A merged water is saved for recovery, without the duplicate check used at the
                // end of the batch, and removed; the _NeedToUpdate entry is still readable because
                // deletion doesn't touch that queue.
                recoverableAreaWaterPos.Add(_NeedToUpdate[item]._createPos);
                recoverableAreaWaters.Add(_NeedToUpdate[item]);
                DeleteAreaWaterByObj(item);
                callback?.Invoke(_NeedToUpdate[item]._createPos);
            } else {
                Debug.Log("查找区域水范围失败");
                callback?.Invoke(_NeedToUpdate[item]._createPos);
                // Runs after the callback, which may already have finished the batch.
                ProcessExceedMaxArea(blockPos);
            }
        }

        /// <summary>
        /// No message for positions awaiting recovery. EndLoading falls to default in
        /// CreateAreaWaterCallBack, so only SURFACE_AREA_EXCEED_LIMIT reaches OnMessageEvent.
        /// </summary>
        private void ProcessExceedMaxArea(Vector3i blockPos) {
            if (!recoverableAreaWaterPos.Contains(blockPos)) {
                //积分的提示要靠后点，这样提示的时候完整一点
                CreateAreaWaterCallBack(AreaWaterManager.CallBackType.EndLoading);
                CreateAreaWaterCallBack(AreaWaterManager.CallBackType.OverflowSurface);
            }
        }

        /// <summary>
        /// 恢复原来区域水
        /// </summary>
        /// <param name="waterPos"></param>
        public void RecoverAreaWater(Vector3i waterPos,System.Action<bool> callback = null) {
            // The callback, when given, replaces the CreateComplete step inside
            // StartReCoverAreaWater.
            StartCoroutine(StartReCoverAreaWater(waterPos,callback));
        }

        /// <summary>
        /// 添加被选中的区域水
        /// </summary>
        /// <param name="water"></param>
        public void AddSelectAreaWater(AreaWater water) {
            // Duplicates are ignored, so selecting twice leaves one entry.
            if (_currentWater != null) {
                if (!_currentWater.Contains(water)) {
                    _currentWater.Add(water);
                }
            }
        }

        /// <summary>
        /// 移除选择的区域水
        /// </summary>
        /// <param name="water"></param>
        public void RemoveSelectAreaWater(AreaWater water) {
            if (_currentWater != null) {
                if (_currentWater.Contains(water)) {
                    _currentWater.Remove(water);
                }
            }
        }

        /// <summary>
        /// 获取被选中的区域水
        /// </summary>
        /// <returns></returns>
        public List<AreaWater> GetSelectedAreaWater() {
            // Returns the live list, not a copy, so changes made by the caller change the
            // selection.
            return _currentWater;
        }

        /// <summary>
        /// 设置当前选中区域水的水体颜色
        /// </summary>
        /// <param name="col"></param>
        public void SetBaseColor(Color col) {
            // Setters apply to every selected water; getters read only the first selected one.
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    //遍历所有选中的区域水
                    for (int i = 0; i < _currentWater.Count; i++) {
                        _currentWater[i].SetBaseColor(col);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前选中区域水的水体颜色
        /// </summary>
        /// <returns></returns>
        public Color GetBaseColor() {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    return _currentWater[0].GetBaseColor();
                }
            }

            // Default when nothing is selected.
            return Color.white;
        }

        /// <summary>
        /// 设置当前选中区域水的透明度
        /// </summary>
        /// <param name="value"></param>
        public void SetWaterTransparency(float value) {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    //遍历所有选中的区域水
                    for (int i = 0; i < _currentWater.Count; i++) {
                        _currentWater[i].SetWaterTransparency(value);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前选中区域水的透明度
        /// </summary>
        /// <returns></returns>
        public float GetWaterTransparency() {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    return _currentWater[0].GetWaterTransparency();
                }
            }

            return 0;
        }

        /// <summary>
        /// 设置当前选中区域水的反射颜色
        /// </summary>
        /// <param name="col"></param>
        public void SetReflectionColor(Color col) {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    //遍历所有选中的区域水
                    for (int i = 0; i < _currentWater.Count; i++) {
                        _currentWater[i].SetReflectionColor(col);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前选中区域水的反射颜色
        /// </summary>
        /// <returns></returns>
        public Color GetReflectionColor() {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    return _currentWater[0].GetReflectionColor();
                }
            }

            return Color.white;
        }

        /// <summary>
        /// 设置当前选中区域水的反射透明度
        /// </summary>
        /// <param name="value"></param>
        public void SetReflectivity(float value) {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    //遍历所有选中的区域水
                    for (int i = 0; i < _currentWater.Count; i++) {
                        _currentWater[i].SetReflectivity(value);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前选中区域水的反射透明度
        /// </summary>
        /// <returns></returns>
        public float GetReflectivity() {
            // With nothing selected, this is the alpha of white, 1.
            return GetReflectionColor().a;
        }

        /// <summary>
        /// 设置当前选中区域水的高光颜色
        /// </summary>
        /// <param name="col"></param>
        public void SetSpecularColor(Color col) {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    //遍历所有选中的区域水
                    for (int i = 0; i < _currentWater.Count; i++) {
                        _currentWater[i].SetSpecularColor(col);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前选中区域水的高光颜色
        /// </summary>
        /// <returns></returns>
        public Color GetSpecularColor() {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    return _currentWater[0].GetSpecularColor();
                }
            }

            return Color.white;
        }

        /// <summary>
        /// 设置当前选中区域水的高光方向
        /// </summary>
        /// <param name="vec"></param>
        public void SetSpecularLightDirection(Vector4 vec) {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    //遍历所有选中的区域水
                    for (int i = 0; i < _currentWater.Count; i++) {
                        _currentWater[i].SetSpecularLightDirection(vec);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前选中区域水的高光方向
        /// </summary>
        /// <returns></returns>
        public Vector4 GetSpecularLightDirection() {
            if (_currentWater != null) {
                if (_currentWater.Count > 0) {
                    return _currentWater[0].GetSpecularLightDirection();
                }
            }

            // Returned when nothing is selected.
            return Vector4.zero;
        }

        private Vector3i _lastHitPos;
        /// <summary>
        /// Result of the last brush test in Update; decides the brush color and whether a left
        /// press creates water.
        /// </summary>
        private bool _isCanCreate;
        GameObject course = null;
        #region//射线结果
        /// <summary>
        /// Shared by Update and IsHitAreaWaterFrontTerain; each call overwrites both, so they hold
        /// the latest raycast of the frame.
        /// </summary>
        RaycastHit raycastHit;
        Vector3? hit;
        #endregion
        /// <summary>
        /// Editor of the water last hit by the water ray. A miss doesn't clear it, and it drives
        /// selection and deletion.
        /// </summary>
        private AreaWaterEditor _areaWaterEditor;

        #region delegates&&Actions
        /// <summary>
        /// The handler decides about deletion and must call the callback with true to delete; false
        /// leaves the water in place.
        /// </summary>
        public delegate void OnDeleteAreaWaterHandler(AreaWater areaWater, Action<bool> OnConfirmDeleteEventCallback);

        public Action _UpdateUIEvent;
        /// <summary>
        /// 更新右侧的区域水内容
        /// </summary>
        public Action _UpdateWaterTemplateUIEvent;
        /// <summary>
        /// 删除区域水之前的回调
        /// </summary>
        public OnDeleteAreaWaterHandler OnDeleteAreaWaterEvent;
        /// <summary>
        /// 撤销/重做后是否恢复被合并的区域水
        /// </summary>
        public bool recoverAreaWaterForUnRedo = false;
        #endregion

        /// <summary>
        /// 区域水更新方式
        /// </summary>
        public Action _UpdateAreaWaterEvent;

        /// <summary>
        /// 临时区域水更新方式
        /// </summary>
        public Action _AreaWaterUpdateEvent;
        /// <summary>
        /// 创建区域水的提示消息
        /// </summary>
        public Action<CreateAreaWaterMsg> OnMessageEvent;
        /// <summary>
        /// True only during one recovery attempt; a successful generation clears it after removing
        /// the recovered position.
        /// </summary>
        private bool recoverAreaWater = false;
        private bool isClick = false;

        private float posOffset = 0;
        private Vector3 mousePos = Vector3.zero;
        public bool IsUpdating {
            get {
                return isUpdating;
            }
        }
        /// <summary>
        /// Set by StartUpdateBatch and cleared only in the final callback; the update entry points
        /// wait on it.
        /// </summary>
        private bool isUpdating = false;
        private bool _isShowSign = true;

        /// <summary>
        /// Sent through OnMessageEvent from CreateAreaWaterCallBack.
        /// </summary>
        public enum CreateAreaWaterMsg {
            SURFACE_AREA_EXCEED_LIMIT, //地平面面积达到上限
            VOLUME_AREA_EXCEED_LIMIT, //体积达到上限
            CREATING //正在创建
        }

        /// <summary>
        /// 显示或关闭区域水红绿色标记
        /// </summary>
        public bool _IsShowSign {
            get {
                return _isShowSign;
            }

            // Pushes visibility to existing signs at once. New signs read _isShowSign in
            // CreateSign, and Update repeats the change on the next frame.
            set {
                foreach (var item in _editors) {
                    if (item.Value._sign != null) {
                        item.Value._sign.SetActive(value);
                    }
                }

                _isShowSign = value;
            }
        }

        /// <summary>
        /// Set only when a left press starts off the UI; cleared on every left release.
        /// </summary>
        private bool mouseDownOnTerrain = false; //鼠标放下选择了地块
    }
}
