/*
 * Serves as the abstract Unity base for a terrain map. Awake runs Init, which records the object
 * as the static instance, pins it to the origin, sets up materials and creates two child objects:
 * one for decorations and one for combined decorations. It also creates the DecorationObjectMgr
 * that most decoration methods forward to. Adds past nMaxDecoration start a coroutine that fires
 * onDecorationExceedMax and waits on the shared nWaitingAddDecrotion flag for a continue or stop
 * answer. Water is built per platform, with an OceanToolkit grid and camera caustics effect on
 * Android and a Ceto ocean, projector and bubble elsewhere; OceanConfig and AreaWaterConfig flags
 * then switch features off. The config loaders load local materials at once and hand the rest to
 * the subclass's LoadMapFile as a mesh-created callback, while protected Load helpers restore
 * lights, caustics, roads, brushes and area water from map data.
 */
using System.Collections.Generic;

using UnityEngine;
using System;
using System.Collections;
using VoxelTerrainCore.AutoCreateTerrain;
using System.IO;
using VoxelTerrainCore.Ceto;
using VoxelTerrainCore.Water;
using VoxelTerrainCore.Script.Road;

namespace VoxelTerrainCore
{
    /// <summary>
    /// Subclasses supply the terrain-specific data access, file loading and saving through the
    /// abstract members below. The shared decoration, water, light and road handling lives here and
    /// depends on Init having run in Awake.
    /// </summary>
    public abstract class TerrainMap : MonoBehaviour
    {
        /// <summary>
        /// Built in Init from decorationParent and decorationTemp. Most decoration methods below
        /// dereference it without a null check, so they need Awake to have run first; only
        /// ViewLength, IsShowAllDecorations, ForceUpdateDecorationView, OnEnableDecorationView and
        /// IsHasUseLocalDecoration tolerate it being null.
        /// </summary>
        internal DecorationObjectMgr _decorationObjectMgr;

        /// <summary>
        /// Receives every decoration added by AddDecoration or AddDecorationByAutoCreate while the
        /// count is over nMaxDecoration and bNoLimit is false. Nothing in this class removes
        /// entries, including when StopAddDecoration leads to the decoration being removed from the
        /// manager.
        /// </summary>
        public List<DecorationObject> m_listTodoDecObj = new List<DecorationObject>();

        /// <summary>Where a height-map terrain centres its near, mid and far areas (the terrain's centre when null).</summary>
        public Func<Vector3> CalculateNearAreaCenterPositionDelegate;


        /// <summary>
        /// Root transform for placed decorations, created as a child of this map in Init.
        /// HideAllDecorations and ShowAllDecorations toggle only this object, so anything under
        /// decorationTemp stays visible.
        /// </summary>
        private Transform decorationParent;
        /// <summary>
        /// Sibling of decorationParent used for combined decorations. InitDecorationTempTransForm
        /// realigns it with decorationParent's position, rotation and scale.
        /// </summary>
        private Transform decorationTemp;
        /// <summary>
        /// Fired by IEonDecorationExceedMax when an add crosses the limit. The handler is expected
        /// to answer later through ContinueToAddDecoration or StopAddDecoration, which is what the
        /// coroutine polls for.
        /// </summary>
        public System.Action onDecorationExceedMax;

        public System.Action PostDestroyed { get; set; }

        // 由updaerequest拆分的，所以仅在edit模式下用
        public bool bNoLimit = false;
        /// <summary>
        /// Compared with the manager's count right after each limited add, using a strict
        /// greater-than. With the default 500, the 500th decoration passes silently and the 501st
        /// starts the exceed-max prompt.
        /// </summary>
        public int nMaxDecoration = 500;

        /// <summary>
        /// Three-state handshake shared by all exceed-max coroutines: 0 means still waiting, 1
        /// means keep the decoration and -1 means remove it. The coroutine resets it to 0 when it
        /// fires the callback, and the two public setters below write 1 or -1.
        /// </summary>
        public int nWaitingAddDecrotion = 0;
        /// <summary>
        /// Only read through the terrainType property; subclasses are responsible for setting it.
        /// </summary>
        protected TerrainType m_terrainType;

        public GameObject SkyReflectionProbe;
        public Texture DefaultTexture = null;
        public List<MatInfo> materialInfo;
        public Material simpleMaterial = null;

        /// <summary>
        /// Play mode makes LoadOceanInfo feed shore height data to the shore mask. Edit mode makes
        /// LoadAreaWaterInfo create area waters in their editable form.
        /// </summary>
        protected RuntimeMode _MapRunTimeMode = RuntimeMode.Play;

        protected float _AllQueueProcessTime = 0.01f;

        /// <summary>
        /// Block dimensions exposed through MapSize; this class never writes it, so it stays zero
        /// until a subclass fills it.
        /// </summary>
        protected Vector3i _mapSize = Vector3i.zero;
        /// <summary>
        /// World-space size returned both by MapWorldSize and by GetMapSize.
        /// </summary>
        protected Vector3 _mapWorldSize = Vector3.zero;
        protected Vector3 _realMapWorldSize = Vector3.zero;
        protected Vector3 _mapCenter = new Vector3(0, -2, 0);
        //特效部分
        public bool _IsShowOcean = false;
        public bool _IsLockMaterial = false;

        /// <summary>
        /// Read only once, when Init names the decoration root object. Changing it after Awake does
        /// not rename the existing child.
        /// </summary>
        public string sDecorationParentName = "Decorations";
        /// <summary>
        /// Name given by Init to the decorationTemp child object.
        /// </summary>
        public string sDecorationConbinateName = "区域饰品";
        public string _curAnimGuid;

        /// <summary>
        /// Instantiated under this map by InitCetoWaterManager, and only when
        /// CetoWaterMannager.Instance is still null at that moment.
        /// </summary>
        public GameObject _CetoWaterSystemPrefab;
        public Light directionLight;
        /// <summary>
        /// InitOceanSystem instantiates this prefab at most once, while _causticsProjector is null.
        /// With no prefab assigned, CausticsProjector stays null.
        /// </summary>
        public GameObject _causticsProjectorPrefab;
        /// <summary>
        /// Same once-only rule as the projector prefab. A null prefab leaves the Bubble accessor
        /// returning null.
        /// </summary>
        public GameObject _bubblePrefab;

        public bool IsShowDebug = false;

        /// <summary>
        /// Instance of _causticsProjectorPrefab. Clear keeps it alive, so later ShowOcean calls
        /// reactivate the same object.
        /// </summary>
        GameObject _causticsProjector;
        GameObject _bubble;
        /// <summary>
        /// Assigned through SetMainCamera. The Android ocean setup, the caustics effect and
        /// UpdateDirLight add components to or read components from this camera, so it should be
        /// set before any ocean is loaded.
        /// </summary>
        protected Camera _MainCamera;

        /// <summary>
        /// Overwritten by every Init, so with several maps GetInstance returns the one that woke
        /// last. Some members below, such as InitOceanConfig and IsHasUseLocalTexture, go through
        /// GetInstance rather than this.
        /// </summary>
        private static TerrainMap _instance;
        /// <summary>
        /// Component added to this GameObject by InitOceanSystem, LoadOceanInfo or
        /// LoadAutoShoreMask. Clear destroys it only inside its ocean branch, that is, when an
        /// ocean system exists.
        /// </summary>
        protected AddAutoShoreMask _autoShoreMask;
        internal bool IsUseAllCollider;
        protected List<ActQueue> _lstActQueue = new List<ActQueue>();
        /// <summary>
        /// Cleared at the start of each config load. Local material entries load immediately, and
        /// the remaining list is passed on to the mesh-created callback.
        /// </summary>
        internal TextureLoader textureLoader = new TextureLoader();

        /// <summary>
        /// Signature of the optional completion callback that ChangeFromHeightMap implementations
        /// receive.
        /// </summary>
        public delegate void ChangeFromHeightMapFinsih();

        public abstract Vector3? GetFireTarget_ByDecorationPos(Vector3 pos);
        public abstract int GetCountAllTexId();
        /// <summary>
        /// Implemented by the subclass. The path overload and both config loaders funnel into this
        /// method. onMeshCreated receives an action from the implementation; the loaders' callback
        /// loads the remaining material config and passes that action along with it.
        /// </summary>
        internal abstract bool LoadMapFile(Stream stream, string extension, RuntimeMode mode, Action<Action> onMeshCreated = null,
                                           OceanConfig oceanConfig = null,
                                           List<AreaWaterConfig> listAreaConfig = null);
        internal abstract void SaveToFile(string strMapFileName, string strConfigFileName, string strRootPath);
        public abstract int GetMaxCY();
        public abstract List<int> GetAllTexList();
        public abstract float GetBlendUpperLimit();
        public abstract void SetBlendUpperLimit(float upperLimit);
        public abstract void SetConfigFileMapFileGuid(string strConfigFile, string strMapFileGuid, string strRootPath);
        public abstract bool CheckIsGroove(Vector3 hitPos, ref Vector3i pos);
        public abstract bool IsOutOfXZRange(Vector3i pos);
        public abstract float GetUnit();
        public abstract float GetCurPrecison();
        public abstract bool CalculateVertices(ref Vector3 Vertices);
        public abstract bool GetTextureIdByWorldPos(Vector3 worldPos, ref int texId);
        public abstract bool TryGetHeight(Vector2 xz, out float height);
        /// <summary>
        /// resetUnusedBlocks and the finish callback are handed to the subclass unchanged; when and
        /// whether FinsihCallBack runs is up to that implementation.
        /// </summary>
        public abstract void ChangeFromHeightMap(AutoCreatedTerrainData autoCreatedTerrainData, bool resetUnusedBlocks = false,
                                                 ChangeFromHeightMapFinsih FinsihCallBack = null);
        public abstract void CreateTerraMapByFillMap(int longSize, int wideSize, int heightSize, List<FillAreaInfo> m_list, uint uTerraTextureID);
        public abstract Vector3i GetAutoCreateDataSize();
        public abstract Vector3 TransPosInTerrain(Vector3 worldPos);
        public abstract Vector2 TryGetUVInHeightMap(Vector3 worldPos);
        internal abstract void SetUseAllCollider(bool flag);
        public abstract bool ChangePrecision(int precison);

        #region Get/Set

        [HideInInspector]
        public GameObject m_textureTemplate = null;
        /// <summary>
        /// Root object of the current ocean. Null means no ocean has been built yet, and ShowOcean
        /// and LoadOceanInfo create one on demand in that case. Clear destroys it and resets this
        /// field to null.
        /// </summary>
        protected GameObject _OceanSystem = null;
        public GameObject OceanSystem { get { return _OceanSystem; } }
        /// <summary>
        /// Set only by InitOceanForAndroid, and only when a main camera exists at that time.
        /// </summary>
        public OceanToolkit.OceanGrid _OceanSystemGrid = null;
        /// <summary>
        /// Assigned by AddCausticsImageEffect. ShowOcean and HideOcean on Android and OnEnable flip
        /// its enabled flag.
        /// </summary>
        public OceanToolkit.CausticsImageEffect _CausticsImageEffect = null;
        /// <summary>
        /// Invoked by ShowOcean on non-Android platforms when directionLight is set, and by
        /// UpdateDirLight every time that method runs.
        /// </summary>
        public UpdateDirectionalLight _UpdateDirectionalLightEvent = null;
        public delegate void UpdateDirectionalLight( );
        /// <summary>
        /// Holds the world-space position last written through ViewPos; the getter converts it into
        /// the terrain's local space.
        /// </summary>
        private Vector3 m_viewPos = Vector3.zero;
        /// <summary>
        /// Follows m_viewPos only in jumps: it moves when the view leaves a 16-unit square around
        /// it on the X/Z plane.
        /// </summary>
        private Vector3 m_terrainCenterPos = Vector3.zero;
        /// <summary>
        /// Proxies the decoration manager's view length. The getter returns 0 and the setter does
        /// nothing while the manager does not exist.
        /// </summary>
        public int ViewLength
        {
            get
            {
                if (_decorationObjectMgr != null)
                {
                    return _decorationObjectMgr._ViewLength;
                }
                return 0;
            }
            set
            {
                if (_decorationObjectMgr != null)
                {
                    _decorationObjectMgr._ViewLength = value;
                }
            }
        }
        /// <summary>
        /// Reports false when the decoration manager does not exist, so callers cannot tell that
        /// case apart from an explicit false.
        /// </summary>
        public bool IsShowAllDecorations()
        {
            if (_decorationObjectMgr != null)
            {
                return _decorationObjectMgr._IsShowAllDecorations;
            } else
            {
                return false;
            }
        }
        /// <summary>
        /// Deactivates only the decoration root. Decorations keep their records in the manager, and
        /// objects under decorationTemp are unaffected.
        /// </summary>
        public void HideAllDecorations()
        {

            this.decorationParent.gameObject.SetActive(false);
        }
        public void ShowAllDecorations()
        {

            this.decorationParent.gameObject.SetActive(true);
        }
        public Transform GetDecorationTemp()
        {

            return decorationTemp;
        }

        /// <summary>
        /// Copies all three transform parts from decorationParent to decorationTemp. Init copies
        /// only the position, so call this after decorationParent has been rotated or scaled.
        /// </summary>
        public void InitDecorationTempTransForm( )
        {
            decorationTemp.position = decorationParent.position;
            decorationTemp.rotation = decorationParent.rotation;
            decorationTemp.localScale = decorationParent.localScale;
        }

        public Transform GetDecorationParent()
        {

            return decorationParent;
        }

        /// <summary>
        /// Replaces any earlier handler. Coroutines that are already waiting keep polling the same
        /// shared flag either way.
        /// </summary>
        public void SetDecorationExceedMaxCb(System.Action cb)
        {
            this.onDecorationExceedMax = cb;
        }

        /// <summary>
        /// One coroutine starts per over-limit add, and all of them share nWaitingAddDecrotion. A
        /// single Continue or Stop answer therefore settles every pending decoration at once.
        /// Without a callback the flag is not reset, so any earlier answer still in it applies
        /// immediately.
        /// </summary>
        IEnumerator IEonDecorationExceedMax(DecorationObject obj)
        {
            if (null != onDecorationExceedMax)
            {
                onDecorationExceedMax();
                nWaitingAddDecrotion = 0;
            }

            // Polls every 0.01 seconds, which in practice means about once a frame, until one of
            // the two setters writes a non-zero value.
            while (nWaitingAddDecrotion == 0)
            {
                yield return new WaitForSeconds(0.01f);
            }
            if (nWaitingAddDecrotion == 1)
            {
                yield return null;
            }
            else
            {
                if (nWaitingAddDecrotion == -1)
                {
                    // A -1 answer removes the decoration through its ID. An answer of 1, or any
                    // other non-zero value, keeps the decoration.
                    this.RemoveDecoration(obj);

                }
            }
        }



        // FOR USER 占位符加载
        public DecorationObject AddDecorationById(DecorationPlaceInfo placeInfo, string decorationGuid,
                GameObject decorationRenderObj, int id)
        {
            // decorationRenderObj serves only as a null guard here; the manager never receives it.
            // This overload passes the caller's id through and skips the limit check.
            if (null == decorationRenderObj)
            {
                return null;
            }
            else
            {

                return _decorationObjectMgr.AddDecoration(placeInfo, decorationGuid, id);
            }
        }

        /// <summary>
        /// Differs from AddDecoration only in that it skips the count comparison entirely and
        /// always passes false for isMainMaterial. It therefore never starts the exceed-max
        /// coroutine.
        /// </summary>
        public DecorationObject AddDecorationNoLimit(DecorationPlaceInfo placeInfo, string decorationGuid,
         GameObject decorationRenderObj)
        {
            if (null == decorationRenderObj)
            {
                return null;
            }
            else
            {

                return _decorationObjectMgr.AddDecoration(placeInfo, decorationGuid, false, true);
            }
        }

        public DecorationObject AddDecoration(DecorationPlaceInfo placeInfo, string decorationGuid,
            GameObject decorationRenderObj, bool isMainMaterial = false, bool isDecoration = true)
        {
            if (null == decorationRenderObj)
            {
                return null;
            }

            // The decoration is created before the count is checked, so the over-limit item
            // already exists when the prompt fires. It is removed again only if the answer is
            // Stop.
            DecorationObject decorationObj = _decorationObjectMgr.AddDecoration(placeInfo, decorationGuid, isMainMaterial, true);
            // Worked case: with nMaxDecoration 500 and 500 items present, this add makes the count
            // 501 > 500, starting the coroutine and queueing the object in m_listTodoDecObj. With
            // bNoLimit true, for example inside WithNoDecorationLimit, this step is skipped.
            if (_decorationObjectMgr.GetDecorationCount() > nMaxDecoration && !bNoLimit)
            {
                StartCoroutine(this.IEonDecorationExceedMax(decorationObj));
                m_listTodoDecObj.Add(decorationObj);
            }
            return decorationObj;
        }

        // 由于自动化生成地形
        public DecorationObject AddDecorationByAutoCreate(DecorationPlaceInfo placeInfo, string decorationGuid,
            GameObject decorationRenderObj, bool isMainMaterial = false, bool isDecoration = true)
        {
            // Identical to AddDecoration except that the last argument to the manager is false
            // instead of true.
            if (null == decorationRenderObj)
            {
                return null;
            }

            DecorationObject decorationObj = _decorationObjectMgr.AddDecoration(placeInfo, decorationGuid, isMainMaterial, false);
            if (_decorationObjectMgr.GetDecorationCount() > nMaxDecoration && !bNoLimit)
            {
                StartCoroutine(this.IEonDecorationExceedMax(decorationObj));
                m_listTodoDecObj.Add(decorationObj);
            }
            return decorationObj;
        }

        public void ContinueToAddDecoration()
        {
            // Every waiting exceed-max coroutine sees this value and ends, keeping its decoration.
            this.nWaitingAddDecrotion = 1;  // continue
        }

        public void StopAddDecoration()
        {
            // Every waiting exceed-max coroutine sees this value and removes its decoration
            // through RemoveDecoration.
            this.nWaitingAddDecrotion = -1; // stop
        }

        // 获取在范围内的组件ID
        public DecorationObject[] GetInside(Bounds bounds)
        {
            // Passing the parameter by ref hands the manager this method's own copy of the Bounds
            // struct, so the caller's value cannot change.
            return _decorationObjectMgr.GetInside(ref bounds);
        }

        // 获取在XZ平面内范围内的组件ID
        public DecorationObject[] GetInsideXZ(Bounds bounds)
        {
            return _decorationObjectMgr.GetInsideXZ(ref bounds);
        }

        //FOR USER
        public void RemoveDecoration(DecorationObject decorationObj)
        {
            // Looks the item up by its ID, so a null decorationObj throws a NullReferenceException
            // here.
            _decorationObjectMgr.RemoveDecoration(decorationObj.ID);
        }

        // FOR ONLY GETTING DECORATION OBJECT BY GAMEOBJECT
        public bool RemoveDecoration(GameObject gameObject)
        {
            // Returns whatever the manager reports for a removal keyed by the GameObject itself.
            return _decorationObjectMgr.RemoveDecoration(gameObject);
        }

        //显示占位符
        public DecorationObject GetDecorationObjById(int id)
        {
            return _decorationObjectMgr.GetDecoration(id);
        }
        //显示占位符
        public List<GameObject> GetDecorationObjectByGuid(string guid)
        {

            return _decorationObjectMgr.GetDecorationByGuid(guid);
        }
        //移动后更新占位符物体
        public void UpdateDecorationObjMgrInfo(GameObject Obj)
        {
            // Resolves the object's id first, then refreshes the stored place info from the
            // object's current transform. Call it after moving a decoration in the scene so the
            // manager's record matches.
            var id = _decorationObjectMgr.GetIDbyObject(Obj);
            _decorationObjectMgr.UpdateDecorationInfoByid(id, Obj.transform);

        }
        //按id删除饰品
        public void RemoveDecoration(int id)
        {
            _decorationObjectMgr.RemoveDecoration(id);
        }
        //通过物体获取id
        public int GetIdByObject(GameObject ob)
        {
            return _decorationObjectMgr.GetIDbyObject(ob);
        }

        //通过物体得到Guid
        public string GetDecGuidByObject(GameObject ob)
        {
            return _decorationObjectMgr.GetGuidbyObject(ob);
        }
        
        /// <summary>
        /// Delegates to the manager to map any child transform back to its decoration's root
        /// object.
        /// </summary>
        public GameObject GetDecorationRootByChild(Transform child)
        {
            return _decorationObjectMgr.GetDecorationRootByChild(child);
        }

        //根据物体得到DecorationPlaceInfo
        public DecorationPlaceInfo? GetPlaceInfoByObject(GameObject ob)
        {
            return _decorationObjectMgr.GetPlaceInfobyObject(ob);
        }


        /// <summary>
        /// Returns the scene object for an id, while GetDecorationObjById returns the
        /// DecorationObject record.
        /// </summary>
        public GameObject GetDecorationObj(int id)
        {
            return _decorationObjectMgr.GetDecorationObj(id);
        }

        public Dictionary<string, List<DecorationObject>> GetAllDecortions()
        {
            return _decorationObjectMgr.GetAllDecoration();
        }

        public int GetDecorationCount()
        {
            return _decorationObjectMgr.GetDecorationCount();
        }
        //  通过id移动一个饰品的位置
        public void ModifyDecorationPositionByID(int id, Vector3 pos)
        {
            _decorationObjectMgr.ModifyDecorationPositionById(id, pos);
        }
        //  FOR USER移动一个饰品的位置
        public void ModifyDecorationPosition(DecorationObject decorationObj, Vector3 pos)
        {
            _decorationObjectMgr.ModifyDecorationPosition(decorationObj, pos);
        }

        //根据包围盒位置大小更新

        public List<DecorationObject> UpdateDecorationPosition(Vector3i center, Vector3 size, ref List<DecorationObject> m_existDec)
        {
            // Converts the block coordinate to world space through VoxelMap.BlockPosToWorldPos.
            // The Bounds constructor then treats size as the full extent, so a size of (4,4,4)
            // reaches 2 units from the centre on each axis.
            Vector3 centerPos = VoxelMap.BlockPosToWorldPos(center);
    
            var bounds = new Bounds(centerPos, size);
            return _decorationObjectMgr.UpdateDecorationPos(bounds, ref m_existDec);
        }

        // 根据列表更新
        public List<DecorationObject> UpdateDecorationPos(List<DecorationObject> Objs, ref List<DecorationObject> m_existDec)
        {

            // The manager receives the explicit list together with the caller's m_existDec by ref.
            return _decorationObjectMgr.UpdateDecorationPos(Objs, ref m_existDec);
        }
        //  FOR USER
        public void UpdateAllDecorationPos()
        {
            // Delegates to the manager's UpateAllDecorationPos for every decoration it holds.
            _decorationObjectMgr.UpateAllDecorationPos();
        }


        // AREA USER
        public Dictionary<string, List<DecorationObject>> GetAllDecoration()
        {
            // Reads the manager's AllDecorationObject property directly, whereas GetAllDecortions
            // goes through the manager's GetAllDecoration method.
            return _decorationObjectMgr.AllDecorationObject;
        }
        public Dictionary<string, List<GameObject>> GetAreaDecorations()
        {
            return _decorationObjectMgr.GetAreaDecorations();
        }
        // COMBINATE 
        public Dictionary<int, List<DecorationObject>> GetAllCombateDecoration()
        {
            // Combined groups are keyed by the int index that AddCombateDecoration returns.
            return _decorationObjectMgr.AllCombinateDecorationObject;
        }

        // USEDDECORATION
        public List<DecInfo> GetAllUsedDecorationObject()
        {
            return _decorationObjectMgr.AllUsedDecorationObject;
        }
        /// <summary>
        /// Checks the manager's recently used list by guid.
        /// </summary>
        public bool IsAllreadyInUsed(string guid)
        {
            return _decorationObjectMgr.IsAllreadyInUsed(guid);
        }
        // USEDDECORATION FOR USER 参考加入最近使用饰品列表
        public void AddUsedDecoration(string guid, string jsonGuid, string name, string type, bool isLocal = false, string logoPath = null)
        {
            _decorationObjectMgr.AddUsedDecoration(guid, jsonGuid, name, type, isLocal, logoPath);
        }
        public void RemoveUsedDecorationByGuid(string guid)
        {
            _decorationObjectMgr.RemoveUsedDecorationByGuid(guid);
        }

        /// <summary>
        /// Returns the manager's result of pinning the recently used entry with this guid.
        /// </summary>
        public bool StickUsedDecorationByGuid(string guid)
        {
            return _decorationObjectMgr.StickUsedDecorationByGuid(guid);
        }

         

        protected void LoadDecorations(DecorationInfo decorationInfo)
        {
            // The shared pool is emptied before the null checks, so even decoration data without
            // lists clears it.
            DecorationObjectPool.GetInstance().Clear();

            // Both the guid list and the template list must be present; if either one is null,
            // nothing is loaded.
            if ((null == decorationInfo.decorationGuidList)
                || (null == decorationInfo.templateInfoList))
            {
                return;
            }

            _decorationObjectMgr.StartLoadDecoration(decorationInfo);

        }

        public void ForceUpdateDecorationView(int viewLength)
        {
            // The value is ignored while the manager is null, and the refresh is skipped in that
            // case too.
            ViewLength = viewLength;
            if (_decorationObjectMgr != null)
            {
                _decorationObjectMgr.ForceUpdateView();
            }

        }
        /// <summary>
        /// Maps the flag onto the manager's enable or disable call and does nothing without a
        /// manager.
        /// </summary>
        public void OnEnableDecorationView(bool enable)
        {
            if (_decorationObjectMgr != null)
            {
                if (enable)
                {
                    _decorationObjectMgr.OnEnableViewLength();
                }
                else
                {
                    _decorationObjectMgr.OnDisableViewLength();
                }
            }
        }
        // COMBINATE
        public int AddCombateDecoration(List<GameObject> m_lObjs)
        {
            // A group needs at least two objects; smaller lists return -1 without calling the
            // manager. Otherwise the manager's group index is returned and can later be used with
            // CancelCombate or AddCombateDecorationByIdex.
            if (m_lObjs.Count <= 1)
                return -1;
            return _decorationObjectMgr.AddCombateDecoration(m_lObjs);
        }

        //给地图编辑器使用之获取合并饰品
        public List<DecorationObject> GetCombateDecorations(GameObject obj, ref int idex)
        {
            // idex is passed by ref, and the manager fills it with the index of the group that obj
            // belongs to.
            return _decorationObjectMgr.GetCombateDecorations(obj, ref idex);
        }

        public void CancelCombate(int iDex)
        {
            _decorationObjectMgr.CancelCombate(iDex);
        }

        public void AddCombateDecorationByIdex(DecorationObject DeObj, int idex)
        {
            _decorationObjectMgr.AddCombateDecorationByIdex(DeObj, idex);
        }
        #endregion
        // 不能达到极限 无限加载指定DECORATION USER
        public void WithNoDecorationLimit(Action addDecorations)
        {
            // Saves and restores bNoLimit, so nested calls put back the outer value rather than
            // forcing false. Every limited add made inside addDecorations skips the exceed-max
            // prompt.
            bool bPreviousValue = this.bNoLimit;
            this.bNoLimit = true;
            addDecorations();
            this.bNoLimit = bPreviousValue;
        }

        // 强制合并饰品 可能会卡 FOR USER
        public void SetForceCombineDecorations(bool forceCombineDecorations)
        {
            // Passes the flag straight to the manager.
            _decorationObjectMgr.SetForceCombineDecorations(forceCombineDecorations);
        }

        //相机位置
        public Vector3 ViewPos
        {
            get
            {
                // Returns the stored world position converted into the terrain's local space. The
                // setter, however, stores the given value unconverted.
                return transform.InverseTransformPoint(m_viewPos);
            }
            set
            {
                m_viewPos = value;

                // Recentres only when the view moves more than 16 units on X or Z; Y is ignored.
                // From a centre at (0,0,0), a view at (10,5,20) recentres because 20 > 16, while
                // (10,5,10) leaves the centre unchanged.
                int viewThreshold = 16;

                if (Mathf.Abs(m_terrainCenterPos.x - value.x) > viewThreshold || Mathf.Abs(m_terrainCenterPos.z - value.z) > viewThreshold)
                {
                    m_terrainCenterPos = value;

                }
            }
        }
        // USER
        public Vector3 TerrainCenterPos
        {
            get
            {
                // Converted into local space the same way as the ViewPos getter.
                return transform.InverseTransformPoint(m_terrainCenterPos);
            }
        }
        /// <summary>
        /// 地图类型
        /// </summary>
        public TerrainType terrainType
        {
            get
            {
                return m_terrainType;
            }
        }

        /// <summary>
        /// 主摄像机，水特效用
        /// </summary>
        public void SetMainCamera(Camera camera)
        {
            _MainCamera = camera;
        }
        /// <summary>
        /// Logs and returns null when no camera was set through SetMainCamera.
        /// </summary>
        public Camera MainCamera
        {
            get
            {
                if (_MainCamera != null)
                {
                    return _MainCamera;
                } else
                {
                    Debug.Log("MainCamera is not exist!");
                    return null;
                }

            }
        }
        // FOR USER
        public GameObject CausticsProjector
        {
            get { return _causticsProjector; }
        }
        public GameObject Bubble
        {
            get { return _bubble; }
        }

        /// <summary>
        /// Same value that GetMapSize returns.
        /// </summary>
        public Vector3 MapWorldSize
        {
            get { return _mapWorldSize; }
        }
        public Vector3i MapSize
        {
            get { return _mapSize; }
        }

        /// <summary>
        /// Null until an ocean setup or LoadAutoShoreMask adds the component, and null again after
        /// Clear destroys it alongside the ocean.
        /// </summary>
        public AddAutoShoreMask AutoShoreMask
        {
            get { return _autoShoreMask; }
        }

        /// <summary>
        /// Stored map orientation. It starts at 0 and nothing in this class reads it.
        /// </summary>
        public int Orientation
        {

            get { return m_Orientation; }

            set { m_Orientation = value; }
        }
        //地图朝向
        private int m_Orientation = 0;

        // 扫描通道
        public int GrooveAngle
        {
            get
            {
                return m_GrooveAngle;
            }
            set
            {
                m_GrooveAngle = value;
            }
        }

        // 扫描通道
        private int m_GrooveAngle = 10;

        /// <summary>
        /// Receives 0.3 from LoadConfigAndNDRMapData once the downloaded map stream is available,
        /// just before parsing starts.
        /// </summary>
        internal Action<float> LoadProgress = null;


        /// <summary>
        /// Runs once when the component wakes. Every member that touches the decoration manager
        /// relies on this having happened.
        /// </summary>
        void Awake()
        {
            Init();
        }

        /// <summary>
        /// Order matters: both child transforms must exist before DecorationObjectMgr is built from
        /// them, and MaterialMgr is initialised before any map data arrives.
        /// </summary>
        protected virtual void Init()
        {
            // Last writer wins, so creating a second map retargets GetInstance and everything that
            // calls it.
            _instance = this;
            // Places the map at the world origin with unit scale, which keeps the local and world
            // conversions in ViewPos simple.
            transform.position = Vector3.zero;
            transform.Rotate(Vector3.zero);
            transform.localScale = Vector3.one;  //FOR USER 保证地图在原点

            MaterialMgr.Instance.InitMatInfo(materialInfo, DefaultTexture);

            GameObject decorationObj = new GameObject(sDecorationParentName);
            // Passing false keeps the new child at the parent's origin with identity local
            // rotation and scale.
            decorationObj.transform.SetParent(this.transform, false);
            decorationParent = decorationObj.transform;

            _updateMgr = new VoxelUpdateManager();

            GameObject decorationTempObj = new GameObject(sDecorationConbinateName);
            decorationTempObj.transform.SetParent(this.transform, false);
            decorationTemp = decorationTempObj.transform;

            // Only the position is copied here; InitDecorationTempTransForm also copies rotation
            // and scale.
            decorationTemp.position = decorationParent.position;

            _decorationObjectMgr = new DecorationObjectMgr(decorationParent, decorationTemp);
        }

        /// <summary>
        /// 地图模式
        /// </summary>
        public virtual void SetMapRunTimeMode(RuntimeMode mode)
        {
            // Virtual, so subclasses can react to mode switches. This class reads the value in
            // LoadOceanInfo and LoadAreaWaterInfo.
            _MapRunTimeMode = mode;
        }
        public RuntimeMode GetMapRunTimeMode()
        {
            return _MapRunTimeMode;
        }

        // FOR USER
        public static TerrainMap GetInstance()
        {
            // Static lookup; returns null before any map has run Init.
            return _instance;
        }

        // FOR USER
        static public T GetInstance<T>() where T : TerrainMap
        {
            // The as cast yields null when the current instance is not of type T, rather than
            // throwing.
            return _instance as T;
        }

        /// <summary>
        /// Created fresh on every Init.
        /// </summary>
        internal VoxelUpdateManager _updateMgr;
        protected bool _needProcessMap = false;

        static TerrainMap()
        {
        }

        /// <summary>
        /// 清理地图
        /// </summary>
        // FOR USER
        public virtual void Clear()
        {


            // Empties pooled decorations, material info and placed decorations, then removes area
            // waters and lights when those managers exist.
            DecorationObjectPool.GetInstance().Clear();

            MaterialMgr.Instance.Clear();
            _decorationObjectMgr.Clear();
            if (AreaWaterManager._Instance != null)
            {
                AreaWaterManager._Instance.DelAllAreaWater();
            }

            if (LightManager.Instance != null)
            {
                LightManager.Instance.Clear();
            }

            // The ocean root and the shore mask are destroyed together, and only when an ocean
            // exists. Fields are nulled at once, although Unity destroys objects at the end of the
            // frame, so the next ShowOcean or LoadOceanInfo builds a fresh ocean. The caustics
            // projector and bubble stay alive.
            if (_OceanSystem != null)
            {
                Destroy(_OceanSystem);
                this._OceanSystem = null;
                Destroy(_autoShoreMask);
                _autoShoreMask = null;
            }
            //视图清理
            DistanceViewManager._Instance.DeleteVRView(true);
            DistanceViewManager._Instance.DeleteVRView(false);

            //请注意： 绝对不能有以下行为
            //Texturemanager

        }

        // FOR USER
        public void ResetDecorationt( )
        {
            // Lighter reset than Clear: only decorations, their pool and lights go, while
            // materials, water and views stay.
            DecorationObjectPool.GetInstance().Clear();
            _decorationObjectMgr.Clear();
            if( LightManager.Instance != null )
            {
                LightManager.Instance.Clear( );
            }
        }
        //显示水
        public void ShowOcean()
        {

            // Android uses the OceanToolkit grid and the camera caustics effect; other platforms
            // use the Ceto ocean with its projector and bubble.
            if (Application.platform == RuntimePlatform.Android)
            {
                // Reactivates an existing ocean and its caustics effect, or builds a new one
                // through InitOceanForAndroid.
                if (_OceanSystem != null)
                {
                    _OceanSystem.SetActive(true);
                    _CausticsImageEffect.enabled = true;
                } else

                {
                    InitOceanForAndroid();
                }
            }
            else
            {
                // Refreshes the shore overlay before showing or building the Ceto ocean, then
                // reactivates the optional projector and bubble and notifies the light listener.
                if (_autoShoreMask != null)
                {
                    _autoShoreMask.UpdateOverlay_Ex();
                }
                if (_OceanSystem != null)
                {
                    _OceanSystem.SetActive(true);
                } else
                {

                    InitOceanSystem(true);
                }

                if (_causticsProjector != null)
                {
                    //这里可能会报错
                    _causticsProjector.SetActive(true);

                }

                if (_bubble != null)
                {
                    _bubble.SetActive(true);
                }

                if (directionLight != null && _UpdateDirectionalLightEvent != null)
                {
                    _UpdateDirectionalLightEvent();
                }
            }

            // Recorded on both paths; LoadCausticsInfo and the Android OnEnable read this flag.
            _IsShowOcean = true;
        }
        //隐藏水
        public void HideOcean()
        {
            // Hides only what exists. Nothing is destroyed, so ShowOcean can bring it back without
            // rebuilding.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (_OceanSystem != null)
                {
                    _OceanSystem.SetActive(false);
                    _CausticsImageEffect.enabled = false;
                }
            }
            else
            {
                if (_OceanSystem != null)
                {
                    _OceanSystem.SetActive(false);
                }

                if (_causticsProjector != null)
                {
                    _causticsProjector.SetActive(false);
                }
                if (_bubble != null)
                {
                    _bubble.SetActive(false);
                }
            }
            _IsShowOcean = false;

        }

        //存储文件
        public void SetMemoryStream(MemoryStream ms, string filePath, string strEntryName)
        {
            // Writes the stream into the zip at filePath under the given entry name, through
            // ZipUtils.
            ZipUtils.Zip(ms, filePath, strEntryName);
        }

        // 提取文件
        public MemoryStream GetMemoryStream(string filePath, string strEntryName)
        {
            // Reads a single named entry from the zip back into a MemoryStream.
            return ZipUtils.ExtractZip(filePath, strEntryName);
        }

        // 获取实体地图大小
        public Vector3 GetMapSize()
        {
            // Returns the world size, the same value as MapWorldSize, not the block dimensions
            // held in MapSize.
            return _mapWorldSize;
        }

        /// <summary>
        /// 添加游泳中的事件监听
        /// </summary>
        public void AddUnderWaterListener()
        {
            // Registers the underwater listener only when both the area water manager and the post
            // effect instance exist.
            if (AreaWaterManager._Instance != null && UnderWaterPostEffect.Instance != null)
            {
                UnderWaterPostEffect.Instance.AddListener();
            }
        }
        //指的初始化
        private void InitOceanConfig(OceanInfo oceanInfo, OceanConfig oceanConfig)
        {
            // A null config leaves every ocean value as loaded from the map file.
            if (oceanConfig != null)
            {
                // Disabling refraction zeroes the distortion on the passed OceanInfo itself, and
                // LoadOceanInfo then copies that zero into the ocean. The caller's object is
                // therefore changed.
                if (!oceanConfig.isRefraction)
                {
                    oceanInfo.refractionDistortion = 0;
                }

                if (Application.platform == RuntimePlatform.Android)
                {
                    // The Android branch reads the grid from _OceanSystem, so it needs an ocean
                    // already built by InitOceanForAndroid.
                    OceanToolkit.OceanGrid oceanGrid = _OceanSystem.GetComponent<OceanToolkit.OceanGrid>();

                    if (!oceanConfig.isLoadFoam)
                    {
                        oceanInfo.edgeFoamAlpha = 0;
                    }

                    // Needs a main camera carrying the caustics effect, which
                    // AddCausticsImageEffect provides.
                    _MainCamera.GetComponent<OceanToolkit.CausticsImageEffect>().enabled = oceanConfig.isUnderOcean;
                    // Without underwater viewing, the deep colour comes from the default ocean
                    // colour; with it, the deep colour comes from the above-inscatter colour.
                    if (!oceanConfig.isUnderOcean)
                    {
                        oceanGrid.DeepWaterColor = new Color(
                            oceanInfo.defaultOceanColR, oceanInfo.defaultOceanColG, oceanInfo.defaultOceanColB);
                    } else
                    {
                        oceanGrid.DeepWaterColor = new Color(
                             oceanInfo.aboveInscatterModifierColorR, oceanInfo.aboveInscatterModifierColorG, oceanInfo.aboveInscatterModifierColorB);
                    }

                    // The zeroed intensity later becomes FogDensity on both the grid and the
                    // caustics effect in LoadOceanInfo.
                    if (!oceanConfig.isBelowInscatter)
                    {
                        oceanInfo.belowInscatterModifierIntensity = 0;
                    }


                    if (!oceanConfig.isWave)
                    {
                        oceanGrid.OceanMinWave();
                    }

                    if (!oceanConfig.isReflection)
                    {
                        oceanGrid.SetRelectionTypeOff();
                    }

                }
                else
                {
                    // Non-Android toggles go straight to the Ceto components on the current ocean
                    // instance.
                    AutoShoreMask.UseEdgeFoam = oceanConfig.isLoadFoam;
                    CetoWaterMannager.Instance.oceanInstance.gameObject.GetComponent<UnderWater>().enabled = oceanConfig.isUnderOcean;

                    // The projector is set twice, and the second call wins. Projector visibility
                    // therefore follows isCausticsRay, while the bubble follows isUnderOcean.
                    // These accessors go through GetInstance and throw if the prefabs produced no
                    // objects.
                    TerrainMap.GetInstance().CausticsProjector.gameObject.SetActive(oceanConfig.isUnderOcean);
                    TerrainMap.GetInstance().Bubble.gameObject.SetActive(oceanConfig.isUnderOcean);
                    TerrainMap.GetInstance().CausticsProjector.gameObject.SetActive(oceanConfig.isCausticsRay);

                    // Turning waves off disables wave displacement, and the reflection flag
                    // enables or disables the PlanarReflection component. LoadOceanInfo can still
                    // disable reflection again afterwards.
                    CetoWaterMannager.Instance.oceanInstance.GetComponent<WaveSpectrum>().disableDisplacements = !oceanConfig.isWave;
                    CetoWaterMannager.Instance.oceanInstance.GetComponent<PlanarReflection>().enabled = oceanConfig.isReflection;

                }
            }

        }

        //加载海洋
        protected void LoadOceanInfo(OceanInfo oceanInfo, OceanConfig oceanConfig = null)
        {
            // A null info or a hidden ocean returns before anything is built, leaving any existing
            // ocean and _IsShowOcean unchanged.
            if (oceanInfo == null)
            {
                return;
            }

            if (!oceanInfo.isShowOcean)
            {
                return;
            }
            // Builds the platform's ocean only if none exists yet, so repeated loads reuse it.
            if (_OceanSystem == null)
            {
                if (Application.platform == RuntimePlatform.Android)
                {

                    InitOceanForAndroid();
                } else
                {

                    InitOceanSystem(true);
                }
            }
            // Config runs before the values are copied below, so any value it zeroed (refraction
            // distortion, edge foam, below-inscatter intensity) flows into the components.
            InitOceanConfig(oceanInfo, oceanConfig);
            if (Application.platform == RuntimePlatform.Android)
            {
                // Adds the water level to the current local position rather than assigning it.
                _OceanSystem.transform.localPosition += Vector3.up * oceanInfo.waterLevel; 
                OceanToolkit.OceanGrid oceanGrid = _OceanSystem.GetComponent<OceanToolkit.OceanGrid>();
                oceanGrid.Level = oceanInfo.waterLevel;
                oceanGrid.WindAngle = oceanInfo.windDir;
                oceanGrid.SpecularIntensity = oceanInfo.specularIntensity;
                oceanGrid.SpecularRoughness = oceanInfo.specularRoughness;
                oceanGrid.FoamStrength = oceanInfo.edgeFoamAlpha;
                oceanGrid.RelectionStrength = oceanInfo.reflectionIntensity;
                // The distortion is scaled by 0.1 and clamped to [0, 0.1]: a distortion of 0.5
                // gives 0.05, 2 gives 0.1, and 0 (refraction switched off) gives 0.
                oceanGrid.RelectionNormalOffset = Mathf.Clamp(oceanInfo.refractionDistortion * 0.1f, 0, 0.1f);
                oceanGrid.FogColor = new Color(oceanInfo.belowInscatterModifierColorR, oceanInfo.belowInscatterModifierColorG, oceanInfo.belowInscatterModifierColorB);
                // Maps the scale linearly onto a 0–100 fog end, with 1.0f forcing float division.
                // A scale of 200 gives (1 − 0.2) × 100 = 80, and 1000 gives 0.
                oceanGrid.FogEnd = (1 - oceanInfo.belowInscatterModifierScale * 1.0f / 1000) * 100;
                oceanGrid.FogDensity = oceanInfo.belowInscatterModifierIntensity;
                // The caustics effect's water level sits one unit above the ocean level.
                _CausticsImageEffect.WaterLevel = oceanInfo.waterLevel + 1;
                _CausticsImageEffect.FogColor = new Color(oceanInfo.belowInscatterModifierColorR, oceanInfo.belowInscatterModifierColorG, oceanInfo.belowInscatterModifierColorB);
                _CausticsImageEffect.FogEnd = (1 - oceanInfo.belowInscatterModifierScale * 1.0f / 1000) * 100;
                _CausticsImageEffect.FogDensity = oceanInfo.belowInscatterModifierIntensity;
            } else
            {
                // Colour, wind and specular settings go on the Ceto.Ocean of _OceanSystem.
                // Spectrum, reflection and underwater settings are read from
                // CetoWaterMannager.Instance.oceanInstance.
                Ceto.Ocean oceanDatum = _OceanSystem.GetComponent<Ceto.Ocean>();
                oceanDatum.defaultSkyColor = new Color(
                    oceanInfo.defaultSkyColR, oceanInfo.defaultSkyColG, oceanInfo.defaultSkyColB);
                oceanDatum.defaultOceanColor = new Color(
                    oceanInfo.defaultOceanColR, oceanInfo.defaultOceanColG, oceanInfo.defaultOceanColB);

                oceanDatum.windDir = oceanInfo.windDir;
                oceanDatum.specularRoughness = oceanInfo.specularRoughness;
                oceanDatum.specularIntensity = oceanInfo.specularIntensity;
                oceanDatum.foamIntensity = oceanInfo.foamIntensity;

                Ceto.WaveSpectrum waveSpectrum = CetoWaterMannager.Instance.oceanInstance.GetComponent<Ceto.WaveSpectrum>();
                waveSpectrum.foamAmount = oceanInfo.foamAmount;
                waveSpectrum.windSpeed = oceanInfo.windSpeed;
                waveSpectrum.waveAge = oceanInfo.waveAge;
                waveSpectrum.gridScale = oceanInfo.gridScale;

                Ceto.PlanarReflection planarReflection = CetoWaterMannager.Instance.oceanInstance.GetComponent<Ceto.PlanarReflection>();
                // The reflection is only ever disabled here, never enabled. Combined with
                // InitOceanConfig, it ends up enabled only when config.isReflection is true and
                // reflectEnable is true.
                if (oceanInfo.reflectEnable)
                {
                    planarReflection.blurIterations = oceanInfo.blurIterations;
                    planarReflection.reflectionTint = new Color(
                        oceanInfo.reflectionTintR, oceanInfo.reflectionTintG, oceanInfo.reflectionTintB);
                    planarReflection.reflectionIntensity = oceanInfo.reflectionIntensity;
                    planarReflection.reflectionDistortion = oceanInfo.reflectionDistortion;
                } else
                {
                    planarReflection.enabled = false;
                }


                Ceto.UnderWater oceanUnderWater = CetoWaterMannager.Instance.oceanInstance.gameObject.GetComponent<Ceto.UnderWater>();
                // Same pattern as the reflection: InitOceanConfig set enabled from isUnderOcean,
                // and this step can only disable it when underWaterEnable is false.
                if (oceanInfo.underWaterEnable)
                {
                    oceanUnderWater.absorptionR = oceanInfo.absorptionR;
                    oceanUnderWater.absorptionG = oceanInfo.absorptionG;
                    oceanUnderWater.absorptionB = oceanInfo.absorptionB;

                    oceanUnderWater.aboveAbsorptionModifier.scale = oceanInfo.aboveAbsorptionModifierScale;
                    oceanUnderWater.aboveAbsorptionModifier.intensity = oceanInfo.aboveAbsorptionModifierIntensity;
                    oceanUnderWater.aboveAbsorptionModifier.tint = new Color(
                        oceanInfo.aboveAbsorptionModifierTintR, oceanInfo.aboveAbsorptionModifierTintG, oceanInfo.aboveAbsorptionModifierTintB);
                    oceanUnderWater.belowAbsorptionModifier.scale = oceanInfo.belowAbsorptionModifierScale;
                    oceanUnderWater.belowAbsorptionModifier.intensity = oceanInfo.belowAbsorptionModifierIntensity;
                    oceanUnderWater.belowAbsorptionModifier.tint = new Color(
                        oceanInfo.belowAbsorptionModifierTintR, oceanInfo.belowAbsorptionModifierTintG, oceanInfo.belowAbsorptionModifierTintB);

                    oceanUnderWater.aboveInscatterModifier.scale = oceanInfo.aboveInscatterModifierScale;
                    oceanUnderWater.aboveInscatterModifier.intensity = oceanInfo.aboveInscatterModifierIntensity;
                    oceanUnderWater.aboveInscatterModifier.mode = oceanInfo.aboveInscatterModifierMode;
                    oceanUnderWater.aboveInscatterModifier.color = new Color(
                        oceanInfo.aboveInscatterModifierColorR, oceanInfo.aboveInscatterModifierColorG, oceanInfo.aboveInscatterModifierColorB);
                    oceanUnderWater.belowInscatterModifier.scale = oceanInfo.belowInscatterModifierScale;
                    oceanUnderWater.belowInscatterModifier.intensity = oceanInfo.belowInscatterModifierIntensity;
                    oceanUnderWater.belowInscatterModifier.mode = oceanInfo.belowInscatterModifierMode;
                    oceanUnderWater.belowInscatterModifier.color = new Color(
                        oceanInfo.belowInscatterModifierColorR, oceanInfo.belowInscatterModifierColorG, oceanInfo.belowInscatterModifierColorB);

                    oceanUnderWater.refractionIntensity = oceanInfo.refractionIntensity;
                } else
                {
                    oceanUnderWater.enabled = false;
                }

                // The level and refraction distortion are applied even when the underwater
                // component was just disabled.
                Ceto.CetoWaterMannager.Instance.oceanInstance.level = oceanInfo.waterLevel;
                oceanUnderWater.refractionDistortion = oceanInfo.refractionDistortion;


                if (oceanConfig != null)
                {

                    // The camera post effect stays on only when both isUnderOcean and
                    // isBelowInscatter are true; without a config it is left as it was.
                    if (!oceanConfig.isUnderOcean || !oceanConfig.isBelowInscatter)
                    {
                        _MainCamera.GetComponent<Ceto.UnderWaterPostEffect>().enabled = false;
                    } else
                    {
                        _MainCamera.GetComponent<Ceto.UnderWaterPostEffect>().enabled = true;
                    }

                }

                // A newly added mask does not get edgeFoamAlpha here; only an existing one is
                // updated.
                if (_autoShoreMask == null)
                {
                    _autoShoreMask = this.gameObject.AddComponent<AddAutoShoreMask>();
                }
                else
                {
                    _autoShoreMask.edgeFoamAlpha = oceanInfo.edgeFoamAlpha;
                }

                // Play mode also passes the saved ocean height data to the shore mask, or null
                // when the file has none.
                if (_MapRunTimeMode == RuntimeMode.Play)
                {
                    _autoShoreMask.isPlayMode = true;
                    if (null != oceanInfo.oceanHeightData && null != oceanInfo.oceanHeightData.heightData)
                    {
                        _autoShoreMask.SetHeightData(oceanInfo.oceanHeightData.heightData);// heightData 可能为null
                    }
                    else
                    {
                        _autoShoreMask.SetHeightData(null);// heightData 可能为null
                    }
                    
                }
            }

            /*特殊需求，当没有主水时，关掉海效果，主要是特效用*/
            _IsShowOcean = oceanInfo.isShowOcean;
            if (!_IsShowOcean)
            {
                HideOcean();
            }
        }


        /// <summary>
        /// Activates the probe only when it is assigned and currently inactive.
        /// </summary>
        public void EnableSkyReflectionProbe()
        {
            if (null != this.SkyReflectionProbe)
            {
                if (!this.SkyReflectionProbe.activeSelf)
                {
                    this.SkyReflectionProbe.SetActive(true);
                }
            }
        }

        /// <summary>
        /// The mirror of EnableSkyReflectionProbe: it deactivates the probe only when the probe is
        /// assigned and active.
        /// </summary>
        public void DisableSkyReflectionProbe()
        {
            if (null != this.SkyReflectionProbe)
            {
                if (this.SkyReflectionProbe.activeSelf)
                {
                    this.SkyReflectionProbe.SetActive(false);
                }
            }
        }

        //移动端初始化海洋
        public GameObject InitOceanForAndroid(  )
        {

            // Each call instantiates a new "Ocean" prefab from TerrainMgr's resource loader, so
            // callers check _OceanSystem first.
            EnableSkyReflectionProbe();
            _OceanSystem = GameObject.Instantiate(TerrainMgr.Instance.ResLoader.LoadPrefab("Ocean"));

            _OceanSystem.transform.SetParent(this.transform, false);

            // Without a main camera, the grid field and the caustics effect are left unset, and
            // later Android show and hide calls rely on them.
            if (_MainCamera != null)
            {
                _OceanSystemGrid = _OceanSystem.GetComponent<OceanToolkit.OceanGrid>();
                OceanToolkit.OceanGrid oceanDatum = _OceanSystem.GetComponent<OceanToolkit.OceanGrid>();

                AddCausticsImageEffect();
            }
            return _OceanSystem;

        }
        //给水挂载脚本
        public void AddCausticsImageEffect()
        {
            // Reuses components already on the camera and adds only missing ones, so repeated
            // calls from OnEnable do not stack duplicates. The caustics material is reloaded on
            // each call.
            OceanToolkit.CausticsImageEffect effect = _MainCamera.gameObject.GetComponent<OceanToolkit.CausticsImageEffect>();
            if (effect == null)
            {
                effect = _MainCamera.gameObject.AddComponent<OceanToolkit.CausticsImageEffect>();

            }

            effect.CausticsMaterial = TerrainMgr.Instance.ResLoader.LoadMaterial("StandardCaustics");
            this._CausticsImageEffect = effect;

            // The sun light is assigned only when directionLight is set; UpdateDirLight can supply
            // it later.
            if (directionLight != null)
            {
                effect.SunLight = directionLight;
            }
            OceanToolkit.OceanCamera oceanCamera = _MainCamera.gameObject.GetComponent<OceanToolkit.OceanCamera>();
            if (oceanCamera == null)
            {
                oceanCamera = _MainCamera.gameObject.AddComponent<OceanToolkit.OceanCamera>();
            }
            // Links the camera's ocean component to the same caustics effect instance.
            oceanCamera.caustics = effect;
        }

        /// <summary>
        ///  创建并初始化海洋
        /// </summary>
        protected void InitOceanSystem(bool isCreatOcean)
        {
            // Passing false does nothing.
            if (isCreatOcean)
            {
                // The projector is created once and bound to the main camera's GameObject, so
                // _MainCamera must be set the first time this runs with a prefab.
                if (_causticsProjectorPrefab != null && _causticsProjector == null)
                {

                    _causticsProjector = GameObject.Instantiate(_causticsProjectorPrefab);

                    _causticsProjector.transform.SetParent(this.transform, false);

                    _causticsProjector.GetComponent<WaterCausticsProjector>().SetCameraObj(this._MainCamera.gameObject);

                }


                if (_bubblePrefab != null && _bubble == null)
                {
                    _bubble = GameObject.Instantiate(_bubblePrefab);

                    _bubble.transform.SetParent(this.transform, false);
                }

                // Makes sure the Ceto manager exists before asking it to create an ocean.
                InitCetoWaterManager();
                _OceanSystem = CetoWaterMannager.Instance.CreateAOcean();
                // Setting Transform.parent keeps the ocean's world position, unlike the
                // SetParent(..., false) calls used for the other children.
                _OceanSystem.transform.parent = this.transform;

                // Adds a fresh shore mask. LoadOceanInfo then finds it non-null and only updates
                // its foam alpha.
                _autoShoreMask = this.gameObject.AddComponent<AddAutoShoreMask>();
                if (directionLight != null)
                {
                    // Points the Ceto ocean's sun at the directional light when one is assigned.
                    CetoWaterMannager.Instance.oceanInstance.m_sun = directionLight.gameObject;
                }
            }
        }

        public void InitCetoWaterManager()
        {
            // The prefab is instantiated only while no manager instance exists, so repeated calls
            // do not duplicate it.
            if (CetoWaterMannager.Instance == null)
            {

                GameObject go = GameObject.Instantiate(_CetoWaterSystemPrefab);
                go.transform.SetParent(this.transform, false);
            }
        }

        // 手机水
        protected virtual  void LoadAutoShoreMask(OceanInfo oceanInfo)
        {

            // Same add-or-update rule as in LoadOceanInfo: a newly added mask keeps its default
            // foam alpha.
            if (_autoShoreMask == null)
            {

                _autoShoreMask = this.gameObject.AddComponent<AddAutoShoreMask>();
            }
            else
            {
                _autoShoreMask.edgeFoamAlpha = oceanInfo.edgeFoamAlpha;
            }
        }

        //加载光源信息
        protected void LoadLightInfo(LightInfo lightInfo)
        {
            // A null or empty list is skipped. Each entry becomes a point light with a world
            // position, local Euler rotation, RGBA colour, intensity and range. lightInfo itself
            // must not be null.
            if (null != lightInfo.pointLightList && lightInfo.pointLightList.Count != 0)
            {
                foreach (PointLightInfo info in lightInfo.pointLightList)
                {
                    BaseLight Plight = LightManager.Instance.CreateLight<BaseLight>(LightType.Point);
                    Plight.transform.position = new Vector3(info.posX, info.posY, info.posZ);
                    Plight.transform.localEulerAngles = new Vector3(info.rotateX, info.rotateY, info.rotateZ);
                    Plight.SetColor(new Color(info.colorR, info.colorG, info.colorB, info.colorA));
                    Plight.SetIntensity(info.intensity);
                    Plight.SetRange(info.range);
                }
            }

            if (null != lightInfo.spotLightList && lightInfo.spotLightList.Count != 0)
            {
                foreach (SpotLightInfo info in lightInfo.spotLightList)
                {

                    // Spot lights take the same fields as point lights, plus the spot angle.
                    SpotLight Splight = LightManager.Instance.CreateLight<SpotLight>(LightType.Spot);
                    Splight.transform.position = new Vector3(info.posX, info.posY, info.posZ);
                    Splight.transform.localEulerAngles = new Vector3(info.rotateX, info.rotateY, info.rotateZ);
                    Splight.SetColor(new Color(info.colorR, info.colorG, info.colorB, info.colorA));
                    Splight.SetIntensity(info.intensity);
                    Splight.SetRange(info.range);
                    Splight.SetSpotAngle(info.SpotAngle);
                }
            }
        }
        //加载焦散信息
        protected void LoadCausticsInfo(CausticsInfo causticsInfo, OceanConfig oceanConfig=null)
        {
            // Skipped unless the ocean is shown, so this only has an effect after LoadOceanInfo or
            // ShowOcean.
            if (!_IsShowOcean)
            {
                return;
            }
            if (causticsInfo != null)
            {
                // A config with caustic rays off zeroes the intensity before it is applied.
                InitCausticsConfig(causticsInfo, oceanConfig);
                if (Application.platform == RuntimePlatform.Android)
                {
                    OceanToolkit.CausticsImageEffect causticsImageEffect = _MainCamera.gameObject.GetComponent<OceanToolkit.CausticsImageEffect>();

                    causticsImageEffect.CausticSacle = causticsInfo.size;
                    // Divides the intensity by 500 and clamps the result to [0, 1]: 500 and above
                    // give full strength, and 0 turns the caustics off.
                    causticsImageEffect.CausticStrength = Mathf.Clamp(causticsInfo.intensity / 500, 0, 1f);
                    causticsImageEffect.CauseticDepth = causticsInfo.maxDepth;
                } else
                {
                    // Non-Android platforms write the values into the Ceto caustics manager
                    // singleton.
                    Ceto.CausticsMgr._Instance._CausticsSize = causticsInfo.size;
                    Ceto.CausticsMgr._Instance._CausticColor = new Color(causticsInfo.colorR, causticsInfo.colorG, causticsInfo.colorB);
                    Ceto.CausticsMgr._Instance._CausticIntensity = causticsInfo.intensity;
                    Ceto.CausticsMgr._Instance._MipLevel = causticsInfo.mipLevel;
                    Ceto.CausticsMgr._Instance._MaxDepth = causticsInfo.maxDepth;
                    Ceto.CausticsMgr._Instance._BeginPos = causticsInfo.beginPos;
                }
            }
        }

        private void InitCausticsConfig(CausticsInfo causticsInfo, OceanConfig oceanConfig)
        {
            // Changes the passed CausticsInfo in place; with no config it is left as loaded.
            if (oceanConfig != null)
            {
                if (!oceanConfig.isCausticsRay)
                {
                    causticsInfo.intensity = 0;
                }
            }
        }
        //加载道路信息
        protected void LoadRoad(RoadInfo roadInfo)
        {
            // Both a null road and missing index or point lists return without touching the
            // RoadManager.
            if (roadInfo == null)
            {
                return;
            }
            if (null == roadInfo.index || null == roadInfo.roadPoint)
            {
                return;
            }

            List<int> indexList = roadInfo.index;
            List<RoadPointInfo> listPointInfo = roadInfo.roadPoint;
            List<RoadPoint> roadPointList = new List<RoadPoint>();
            // Converts each saved point, including its nested links, into a RoadPoint. The
            // top-level linkPoints lists must be non-null, because only the recursive helper
            // replaces null lists.
            for (int i = 0; i < listPointInfo.Count; i++)
            {
                RoadPoint roadPoint = new RoadPoint();
                roadPoint.point = new Vector3(listPointInfo[i].pointX, listPointInfo[i].pointY,
                                                listPointInfo[i].pointZ);
                roadPoint._iMatIdex = listPointInfo[i].matIdex;
                roadPoint.linkPoints = LoadRoadPointInfo(listPointInfo[i].linkPoints);
                roadPointList.Add(roadPoint);
            }
            //存储数据，以便编辑器使用
            Dictionary<int, RoadPoint> pointDic = new Dictionary<int, RoadPoint>();
            // Pairs ids with points by position: index [5, 9] with points [A, B] gives {5: A, 9:
            // B}. A repeated id keeps the later point, and an index list longer than the point
            // list throws.
            for (int i = 0; i < indexList.Count; i++)
            {
                pointDic[indexList[i]] = roadPointList[i];
            }
            RoadManager.GetInstance().SetRoadPointDic(pointDic);

            //贝塞尔曲线点存储到管理器
            List<int> arcLinePointIndexList = roadInfo.arcLinePointsIndex;
            List<ArcLinePointsListInfo> arcLinePointListInfo = roadInfo.arcLinePointsListInfo;
            // Curve data is optional and uses the same positional pairing between the index list
            // and the point lists. RoadManager.UpdateRoad then runs whether or not curve data was
            // present.
            if (arcLinePointIndexList != null && arcLinePointListInfo != null)
            {
                List<List<Vector3>> arcLinePointList = new List<List<Vector3>>();
                for (int i = 0; i < arcLinePointListInfo.Count; i++)
                {
                    List<ArcLinePointsInfo> pointList = arcLinePointListInfo[i].vectorList;
                    List<Vector3> arcPointList = new List<Vector3>();
                    for (int j = 0; j < pointList.Count; j++)
                    {
                        Vector3 point = new Vector3(pointList[j].vectorX, pointList[j].vectorY, pointList[j].vectorZ);
                        arcPointList.Add(point);
                    }
                    arcLinePointList.Add(arcPointList);
                }
                Dictionary<int, List<Vector3>> arcPointsDic = new Dictionary<int, List<Vector3>>();
                for (int i = 0; i < arcLinePointIndexList.Count; i++)
                {
                    arcPointsDic[arcLinePointIndexList[i]] = arcLinePointList[i];
                }
                RoadManager.GetInstance().SetArcLinePointsDic(arcPointsDic);
            }

            ///更新道路
            RoadManager.GetInstance().UpdateRoad();
        }


        //递归读取节点
        private List<RoadPoint> LoadRoadPointInfo(List<RoadPointInfo> infoList)
        {
            // Recurses once per nesting level of links. A null child list is replaced with an
            // empty list in the source data itself, which ends that branch.
            List<RoadPoint> roadPointList = new List<RoadPoint>();
            for (int i = 0; i < infoList.Count; i++)
            {
                RoadPoint roadPoint = new RoadPoint();
                roadPoint.point = new Vector3(infoList[i].pointX, infoList[i].pointY,
                                                        infoList[i].pointZ);
                roadPoint._iMatIdex = infoList[i].matIdex;
                if (null == infoList[i].linkPoints)
                {
                    infoList[i].linkPoints = new List<RoadPointInfo>();
                }
                roadPoint.linkPoints = LoadRoadPointInfo(infoList[i].linkPoints);
                roadPointList.Add(roadPoint);
            }
            return roadPointList;
        }


        /// <summary>
        /// 加载标刷参数配置
        /// </summary>
        void LoadBrushArg(BrushArgInfo brushInfo)
        {
            // A null input keeps the current BrushData settings. Otherwise every build, dig,
            // smooth, flatten, roughen, erosion and rigidity setting is overwritten.
            if (brushInfo == null)
            {
                return;
            }
            BrushData.Instance.BuildBrushShape = brushInfo.buildBrushShape;
            BrushData.Instance.BuildBrushSize = brushInfo.buildBrushSize;
            BrushData.Instance.BuildBrushStrength = brushInfo.buildBrushStrength;
            BrushData.Instance.IsLockSurface = brushInfo.isLockSurface;

            BrushData.Instance.DigBrushShape = brushInfo.digBrushShape;
            BrushData.Instance.DigBrushSize = brushInfo.digBrushSize;
            BrushData.Instance.DigBrushStrength = brushInfo.digBrushStrength;
            BrushData.Instance.DigBrushNoPenetra = brushInfo.digBrushNoPenetra;

            BrushData.Instance.SmoothBrushSize = brushInfo.smoothBrushSize;
            BrushData.Instance.SmoothBrushStrength = brushInfo.smoothBrushStrength;

            BrushData.Instance.HorFlattenBrushShape = brushInfo.horFlattenBrushShape;
            BrushData.Instance.HorFlattenBrushSize = brushInfo.horFlattenBrushSize;
            BrushData.Instance.HorFlattenBrushStrength = brushInfo.horFlattenBrushStrength;
            BrushData.Instance.HorFlattenBrushHeight = brushInfo.horFlattenBrushHeight;

            BrushData.Instance.SurFlattenBrushShape = brushInfo.surFlattenBrushShape;
            BrushData.Instance.SurFlattenBrushSize = brushInfo.surFlattenBrushSize;
            BrushData.Instance.SurFlattenBrushStrength = brushInfo.surFlattenBrushStrength;
            BrushData.Instance.SurFlattenBrushHeight = brushInfo.surFlattenBrushHeight;

            BrushData.Instance.RoughenBrushSize = brushInfo.roughenBrushSize;
            BrushData.Instance.RoughenBrushStrength = brushInfo.roughenBrushStrength;

            BrushData.Instance.EronsionBrushSize = brushInfo.eronsionBrushSize;
            BrushData.Instance.EronsionBrushStrength = brushInfo.eronsionBrushStrength;
            BrushData.Instance.EronsionBrushLock = brushInfo.eronsionBrushLock;

            BrushData.Instance.RigidityBrushSize = brushInfo.rigidityBrushSize;
            BrushData.Instance.RigidityBrushStrength = brushInfo.rigidityBrushStrength;
        }

        //加载水域
        protected void LoadAreaWaterInfo(AreaWaterInfo areaWaterInfo, List<AreaWaterConfig> listAreaConfig = null )
        {

            // Missing data adds no waters and also skips the config step.
            if(areaWaterInfo == null || null == areaWaterInfo.waterList)
            {
                return;
            }
            // Each saved water is created in editable form when the map runs in Edit mode.
            for (int i = 0; i < areaWaterInfo.waterList.Count; i++)
            {
                AreaWaterManager._Instance.CreateAreaWaterByFileData(areaWaterInfo.waterList[i],
                    _MapRunTimeMode == RuntimeMode.Edit);
            }
            // Configs are applied only after every water exists, so they can be matched to waters
            // by position.
            InitAreaWaterConfig(listAreaConfig);
        }

        private void InitAreaWaterConfig(List<AreaWaterConfig> listAreaConfig = null)
        {

            // The i-th config goes to the i-th water in the manager's dictionary enumeration
            // order. Waters beyond the config list, or all waters when the list is null, keep
            // their loaded settings.
            if (Application.platform == RuntimePlatform.Android)
            {
                Dictionary<GameObject, MobileWaterComponent> mobileWaters = AreaWaterManager._Instance._MobileWaters;
                int i = 0;
                foreach (KeyValuePair<GameObject, MobileWaterComponent> kv in mobileWaters)
                {
                    if (null != listAreaConfig)
                    {
                        if (i < listAreaConfig.Count)
                        {
                            AreaWaterConfig config = listAreaConfig[i];
                            if (!config.isWave)
                            {
                                kv.Value.OceanMinWave();
                            }

                            if (!config.isReflection)
                            {
                                kv.Value.SetRelectionTypeOff();
                            }

                            // Turning underwater off also turns off refraction and uses the
                            // default ocean colour; leaving it on uses the above-inscatter colour
                            // instead.
                            if (!config.isUnderWater)
                            {
                                kv.Value.SetRefractionTypeOff();
                                kv.Value.DeepWaterColor = new Color(
                                    kv.Value.waterInfo.defaultOceanColR, kv.Value.waterInfo.defaultOceanColG, kv.Value.waterInfo.defaultOceanColB);

                            }
                            else
                            {
                                kv.Value.DeepWaterColor = new Color(
                                     kv.Value.waterInfo.aboveInscatterModifierColorR, kv.Value.waterInfo.aboveInscatterModifierColorG, kv.Value.waterInfo.aboveInscatterModifierColorB);
                            }

                            // Fog density is zeroed unless both underwater and below-inscatter are
                            // enabled.
                            if (!config.isBelowInscatter || !config.isUnderWater)
                            {
                                kv.Value.FogDensity = 0;
                            }

                            // The normal offset is zeroed unless both underwater and refraction
                            // are enabled.
                            if (!config.isRefraction || !config.isUnderWater)
                            {
                                kv.Value.RelectionNormalOffset = 0;
                            }

                        }
                    }
                    // The counter advances for every water, matched or not, which keeps later
                    // waters aligned with their config index.
                    i++;
                }
            }
            else
            {
                Dictionary<GameObject, AreaWater> areaWaters = AreaWaterManager._Instance._AreaWaters;
                int i = 0;
                foreach (KeyValuePair<GameObject, AreaWater> kv in areaWaters)
                {
                    // Non-Android also skips null config entries, leaving that water as loaded.
                    if (  null != listAreaConfig 
                        && i < listAreaConfig.Count
                        && null != listAreaConfig[i])
                    {
                        AreaWaterConfig config = listAreaConfig[i];
                        kv.Key.GetComponent<Ceto.WaveSpectrum>().disableDisplacements = !config.isWave;
                        kv.Key.GetComponent<Ceto.PlanarReflection>().enabled = config.isReflection;
                        var underWater = kv.Key.GetComponent<Ceto.UnderWater>();
                        // With underwater off, the underwater keyword is removed from all three
                        // materials before the component is disabled.
                        if (!config.isUnderWater)
                        {
                            underWater.waterTopSideMat.DisableKeyword("CETO_UNDERWATER_ON");
                            underWater.waterUnderSideMat.DisableKeyword("CETO_UNDERWATER_ON");
                            underWater.m_underMaterial.DisableKeyword("CETO_UNDERWATER_ON");
                        }
                        underWater.enabled = config.isUnderWater;

                        // The water's post effect flag is true only when both underwater and
                        // below-inscatter are on.
                        if (!config.isUnderWater || !config.isBelowInscatter)
                        {
                            kv.Value.isWaterPostEffect = false;
                        }
                        else
                        {
                            kv.Value.isWaterPostEffect = true;
                        }

                        // Refraction needs both underwater and refraction enabled; otherwise the
                        // distortion is also zeroed.
                        if (!config.isUnderWater || !config.isRefraction)
                        {
                            kv.Value.isWaterRefraction = false;
                            underWater.refractionDistortion = 0;
                        }
                        else
                        {
                            kv.Value.isWaterRefraction = true;
                        }
                    }
                    i++;
                }
            }

        }

        //解析曲线点
        private List<Vector2> LoadCurvePoints(VectorLineInfo vectorLineInfo)
        {
            // Copies each point's PosX and PosY into a Vector2, keeping the list order.
            List<Vector2> listPoints = new List<Vector2>();
            List<VectorLinePointInfo> list = vectorLineInfo.points;
            for (int i = 0; i < list.Count; i++)
            {
                Vector2 pos = new Vector2(list[i].PosX, list[i].PosY);
                listPoints.Add(pos);
            }
            return listPoints;
        }

        /// <summary>
        /// 更新场景里水需要的平行主光
        /// </summary>
        /// <param name="dirLight">Dir light.</param>
        public void UpdateDirLight(Light dirLight)
        {
            // The light is stored even without an ocean, so later InitOceanSystem and
            // AddCausticsImageEffect calls pick it up.
            directionLight = dirLight;
            if (_OceanSystem != null)
            {
                OceanToolkit.OceanGrid oceanGrid = _OceanSystem.GetComponent<OceanToolkit.OceanGrid>();

                // The null checks let this run whether or not the ocean carries an OceanGrid.
                if (oceanGrid != null)
                {
                    oceanGrid.SunLight = directionLight;
                }

                // Reads from _MainCamera, so the camera must be set whenever an ocean exists.
                OceanToolkit.CausticsImageEffect causticsImageEffect = _MainCamera.GetComponent<OceanToolkit.CausticsImageEffect>();
                if (causticsImageEffect != null)
                {
                    causticsImageEffect.SunLight = directionLight;
                }
               
            }

            // Listeners are notified even when no ocean exists.
            if(null != _UpdateDirectionalLightEvent)
            {
                _UpdateDirectionalLightEvent();
            }
        }


        #region internal Load Method

        internal virtual bool LoadMapFile(string path, RuntimeMode mode, Action<Action> onMeshCreated = null,
                                                OceanConfig oceanConfig = null,
                                           List<AreaWaterConfig> listAreaConfig = null )
        {
            // FileInfo.Extension includes the leading dot, for example ".map". The opened stream
            // is handed to the abstract overload, and this method does not dispose it.
            var fileInfo = new FileInfo(path);
            return this.LoadMapFile(fileInfo.OpenRead(), fileInfo.Extension, mode, onMeshCreated, oceanConfig, listAreaConfig );

        }
        internal bool LoadConfigAndLocalMapData(ConfigFileData dataConfigFile, RuntimeMode mode)
        {
            // Local material entries load right away; the returned remainder loads inside the
            // mesh-created callback that LoadMapFile invokes.
            textureLoader.Clear();
            var remainList = textureLoader.LoadMaterialConfigInfoFromLocal(dataConfigFile.m_MaterialConfigInfo);
            OceanConfig config = GetOceanConfig(dataConfigFile);
            List<AreaWaterConfig> areaWaterConfig = GetAreaWaterConfig(dataConfigFile );
            // Ocean and area-water configs may be null, in which case the loaded water keeps its
            // file settings.
            return this.LoadMapFile(dataConfigFile.m_strMapFile, mode,
               (Action action) =>
               {
                   textureLoader.LoadMaterialConfigInfo(remainList, action);
               },
                config,
                areaWaterConfig                                                                                           
               );
        }

        internal void LoadConfigAndNDRMapData(ConfigFileData dataConfigFile, RuntimeMode mode, Action<bool> onFinishedCallback)
        {
            textureLoader.Clear();
            string fileguid = dataConfigFile.m_strMapFileGuid;
            // An empty map guid reports failure at once, without downloading anything.
            if(string.IsNullOrEmpty(fileguid))
            {
                onFinishedCallback?.Invoke(false);
                return;
            }
            var remainList = textureLoader.LoadMaterialConfigInfoFromLocal(dataConfigFile.m_MaterialConfigInfo);
            // The download completes asynchronously. The callback receives the stream and file
            // name, or a null stream, which reports failure.
            AssetBundleLoader.Instance.GetDownLoadResource().LoadTerrainFileFromNDR(fileguid,
                ( System.IO.Stream streamFileMap, string strDownFileName ) =>
                {
                    if (null != streamFileMap)
                    {
                        // Keeps only the text after the last dot: "a.b.map" becomes ".b.map",
                        // splits into "", "b" and "map", and ends as ".map". The file name must
                        // contain a dot.
                        int iDex = strDownFileName.IndexOf('.');
                        string p_strpFileExtension = strDownFileName.Substring(iDex, strDownFileName.Length - iDex);
                        var strParams = p_strpFileExtension.Split('.');
                        p_strpFileExtension = "." + strParams[strParams.Length - 1];

                        Action<Action> mapLoadAction = ( Action action ) =>
                        {
                            textureLoader.LoadMaterialConfigInfo(remainList, action);
                        };

                        LoadProgress?.Invoke(.3f);
                        var oceanconfig = GetOceanConfig(dataConfigFile);
                        var waterconfig = GetAreaWaterConfig(dataConfigFile);
                        // The callback receives the boolean result of LoadMapFile.
                        if (this.LoadMapFile(streamFileMap, p_strpFileExtension, mode, 
                            mapLoadAction, 
                            oceanconfig, 
                            waterconfig))
                        {
                            onFinishedCallback?.Invoke(true);
                        } else {
                            onFinishedCallback?.Invoke(false);
                        }
                    } else {
                        onFinishedCallback?.Invoke(false);
                    }
                }

                 );
        }

        private List<AreaWaterConfig> GetAreaWaterConfig(ConfigFileData dataConfigFile)
        {
            List<AreaWaterConfig> areaWaterConfig = null;
            // Returns null when there is no config info or its list is empty, so
            // InitAreaWaterConfig leaves every water untouched.
            if (null !=  dataConfigFile.m_AreaWaterConfigInfo)
            {
                if (dataConfigFile.m_AreaWaterConfigInfo.listAreaWaterConfigData.Count > 0)
                {
                    areaWaterConfig = new List<AreaWaterConfig>();
                    foreach (AreaWaterConfigData data in dataConfigFile.m_AreaWaterConfigInfo.listAreaWaterConfigData)
                    {
                        AreaWaterConfig config = new AreaWaterConfig();
                        config.isWave = data.isWave;
                        config.isReflection = data.isReflection;
                        config.isUnderWater = data.isUnderWater;
                        config.isBelowInscatter = data.isBelowInscatter;
                        config.isRefraction = data.isRefraction;
                        areaWaterConfig.Add(config);
                    }
                }
            }

           return areaWaterConfig;
        }

        private OceanConfig GetOceanConfig(ConfigFileData dataConfigFile)
        {
            OceanConfig ocean = null;

            // Returns null when the file has no ocean config, so InitOceanConfig skips all
            // toggles.
            if (null != dataConfigFile.m_oceanConfigData)
            {
                ocean = new OceanConfig();
                ocean.isLoadFoam = dataConfigFile.m_oceanConfigData.isLoadFoam;
                ocean.isUnderOcean = dataConfigFile.m_oceanConfigData.isUnderOcean;
                ocean.isBelowInscatter = dataConfigFile.m_oceanConfigData.isBelowInscatter;
                ocean.isRefraction = dataConfigFile.m_oceanConfigData.isRefraction;
                ocean.isCausticsRay = dataConfigFile.m_oceanConfigData.isCausticsRay;
                ocean.isWave = dataConfigFile.m_oceanConfigData.isWave;
                ocean.isReflection = dataConfigFile.m_oceanConfigData.isReflection;
            }

            return ocean;
        }

       public bool IsHasUseLocalTexture()
       {
           bool flag = false;
           // Goes through GetInstance rather than this and stops at the first texture whose id
           // TextureManager reports as local.
           List<int> texsList = GetInstance().GetAllTexList();
           for (int i = 0; i < texsList.Count; i++)
           {
               uint texId = MaterialMgr.Instance.GetTextureInfoByIndex(texsList[i]).uTextureID;
               if (TextureManager.Instance.IsLocalID(texId))
               {
                   flag = true;
                   break;
               }
           }
           return flag;
       }
       public bool IsHasUseLocalDecoration()
       {
           Boolean flag = false;
           // Reports false when no decoration manager exists.
           if (_decorationObjectMgr != null)
           {
               flag = _decorationObjectMgr.HasUseLocalDecoration;
           }
           return flag;
       }
        public bool isHasUseLocalVRView()
        {
            bool flag = false;
            // Only the true variant of IsLocalResource is checked, and a missing view manager
            // counts as false.
            if (DistanceViewManager._Instance!=null && DistanceViewManager._Instance.IsLocalResource(true))
                flag = true;
            return flag;
        }

        #endregion


        /// <summary>
        /// On Android this re-adds the camera effects that OnDisable removed and syncs the effect
        /// with _IsShowOcean. It is skipped until an ocean and a camera exist.
        /// </summary>
        void OnEnable()
        {
            if (Application.platform == RuntimePlatform.Android && _OceanSystem != null && _MainCamera != null)
            {
                AddCausticsImageEffect();
                _CausticsImageEffect.enabled = _IsShowOcean;
            }
        }

        /// <summary>
        /// Removes the caustics effect and the ocean camera component from the main camera and
        /// re-enables the Ceto post effect, on every platform. Only Android restores the removed
        /// components in OnEnable.
        /// </summary>
        void OnDisable()
        {
            if (_MainCamera != null)
            {
                var causticsimage_effect = _MainCamera.GetComponent<OceanToolkit.CausticsImageEffect>();
                var ceto_effect = _MainCamera.GetComponent<Ceto.UnderWaterPostEffect>();
                var ocean_camera = _MainCamera.GetComponent<OceanToolkit.OceanCamera>();
                if (null != causticsimage_effect)
                {
                    Destroy(causticsimage_effect);
                }
                if (null != ceto_effect)
                {
                    ceto_effect.enabled = true;
                }

                if (null != ocean_camera)
                {
                    Destroy(ocean_camera);
                }
            }



        }
    }
}
