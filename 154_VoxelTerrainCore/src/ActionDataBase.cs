/*
 * Holds the settings of one terrain brush action and carries out its decoration part on a
 * TerrainMap, sending every change to an IActionRecorder for undo and redo. Each constructor fills
 * a different set of fields: position, size and an optional iso amount for sculpting; a fixed
 * DecorationPlaceInfo array and a template guid for placing; or a RandomDecorationPlaceInfo and
 * brush bounds for scattering. Do places or clears fixed decorations. Random scattering first
 * clears the brush bounds, then samples points in the brush, drops them onto the terrain with
 * downward raycasts, drops points inside locked-area bounds, creates objects from loaded templates
 * and records them as one batch. Callers set m_hitPos, m_firstRaycastHit and m_brushHeight before
 * calling the methods that read them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// Base for brush actions; Do is virtual, so subclasses can handle the action types that this
    /// class leaves alone.
    /// </summary>
    public class ActionDataBase
    {
        /// <summary>
        /// Receives every place, clear and drag change; it is used without a null check, so each
        /// constructor must be given a working recorder.
        /// </summary>
        protected IActionRecorder actionRecorder;

        //绘制的位置 World position * 100
        protected Vector3i position;
        /// <summary>
        /// Brush extent in world units; random scattering samples within size.x / 2 of the hit
        /// point, and dealEffctDecoration uses it as the size of the box it checks.
        /// </summary>
        protected Vector3 size;
        // 以操作方式(类型)分类,例如Paint/RemoveTerrain/Smooth
        protected ActionDataType type;

        //笔刷
        protected BrushShape brush;

        //是否添加iso值
        protected bool addIso;
        //高度值
        protected float isovalueToAdd;

        //纹理
        protected int m_nTextureIndex;
        public Texture2D texture;
        public float angle;
        //装饰物
        protected DecorationPlaceInfo[] placeInfos;//单个装饰物无需随机
        /// <summary>
        /// Region that GetInside searches when clearing; only the two decoration constructors set
        /// it, so the others leave it as an empty Bounds.
        /// </summary>
        protected Bounds brushBound;
        protected string decorationTemplateGuid;
        /// <summary>
        /// Scatter settings: template guid list, density, placement direction, random scale and
        /// rotation flags, and the optional main-material guid.
        /// </summary>
        protected RandomDecorationPlaceInfo rPlaceInfos;

        //装饰物根据随机密度等参数创建的模板对象列表
        List<DecorationObject> m_lRandomDecoObjs = new List<DecorationObject>();

        /// <summary>
        /// Sculpt-style action with no iso change; placeInfos, brushBound and rPlaceInfos keep
        /// their default values.
        /// </summary>
        public ActionDataBase(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type, BrushShape brush)
        {
            this.actionRecorder = actionRecorder;
            this.position = position;
            this.size = size;
            this.m_nTextureIndex = nTextureIndex;
            this.type = type;
            this.brush = brush;
            addIso = false;

        }
        /// <summary>
        /// Same as the constructor above, but marks the action as adding isovalueToAdd.
        /// </summary>
        public ActionDataBase(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type, BrushShape brush, float isovalueToAdd)
        {
            this.actionRecorder = actionRecorder;
            this.position = position;
            this.size = size;
            this.m_nTextureIndex = nTextureIndex;
            this.type = type;
            this.brush = brush;
            addIso = true;
            this.isovalueToAdd = isovalueToAdd;

        }
        /// <summary>
        /// Places a fixed set of decorations from one template; position and size are not set and
        /// stay zero.
        /// </summary>
        public ActionDataBase(IActionRecorder actionRecorder, DecorationPlaceInfo[] placeInfos, int nTextureIndex, ActionDataType type, BrushShape brush, Bounds bound , string templateGuid)
        {
            this.actionRecorder = actionRecorder;
            this.placeInfos = placeInfos;
            this.m_nTextureIndex = nTextureIndex;
            this.brush = brush;
            this.brushBound = bound;
            this.type = type;
            this.decorationTemplateGuid = templateGuid;

        }

        /// <summary>
        /// Random scatter action; size must be set here because CalculateRandomDecorates uses
        /// size.x / 2 as the sampling radius.
        /// </summary>
        public ActionDataBase(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type, BrushShape brush, RandomDecorationPlaceInfo rPlaceInfo, Bounds bound)
        {
            this.actionRecorder = actionRecorder;
            this.position = position;//装饰物中无需这2个
            this.rPlaceInfos = rPlaceInfo;
            this.m_nTextureIndex = nTextureIndex;
            this.brush = brush;
            this.brushBound = bound;
            this.type = type;
            this.addIso = false;
            this.size = size;

        }

        /// <summary>
        /// Only Decorate and Clear are handled here; any other type does nothing unless a subclass
        /// overrides this method, and PlaceRandomDecorates is not reached from here.
        /// </summary>
        public virtual void Do(TerrainMap terrainMap)
        {
            switch (type)
            {
                case ActionDataType.Decorate:
                    PlaceDecorates(terrainMap);
                    break;
                case ActionDataType.Clear:
                    ClearDecorates(terrainMap);
                    break;
                default:break;
                
            }
        }

        /// <summary>
        /// Gives the direction a decoration is cast along: straight down for ParallelToAxisY, into
        /// the surface (the negated hit normal) for ParallelToHitNormal, and zero for any other
        /// value.
        /// </summary>
        private Vector3 GetDectionDirection(RaycastHit hitInfo, PlaceDirection dir)
        {
            switch (dir)
            {
                case PlaceDirection.ParallelToAxisY:
                    return -Vector3.up;
                case PlaceDirection.ParallelToHitNormal:
                    return -hitInfo.normal;
                default: return Vector3.zero;
            }
        }

        /// <summary>
        /// Applies an optional random turn about Y first; for ParallelToHitNormal it then tilts the
        /// object so its up axis matches the hit normal. On flat ground with normal (0,1,0) the
        /// tilt is identity and only the turn remains.
        /// </summary>
        private Quaternion CalcuRotation(RaycastHit hitInfo, PlaceDirection _placeDir)
        {
            Quaternion ret = Quaternion.identity;
            if (rPlaceInfos.isRandomRotate)
            {
                float rx = Random.Range(-360f, 360f);
                ret.eulerAngles = new Vector3(0, rx, 0);
            }

            switch (_placeDir)
            {
                case PlaceDirection.ParallelToAxisY:
                    return ret;
                case PlaceDirection.ParallelToHitNormal:
                    return Quaternion.FromToRotation(Vector3.up,  hitInfo.normal) * ret;
                default: return ret;
            }
        }

        /// <summary>
        /// Returns surface points for decorations: only the center when nParts is 1 and isCombine
        /// is false, otherwise nParts random samples in a disc (Sphere) or square (Cube). Samples
        /// whose downward ray misses the terrain are dropped, so the list can be shorter than
        /// nParts. For any other brush shape the list is empty.
        /// </summary>
        private ArrayList CalcuFromToPoints(int nParts, Vector3 centPos, float fRad, bool isCombine)
        {
            ArrayList array = new ArrayList();
            ArrayList ret = new ArrayList();
            // With a Cube brush the ray is 2 units long and starts 1 unit above the sample, so
            // only terrain within about 1 unit below the sample is found.
            int distance = 1000;
            Vector3 centerPos = centPos;
            if ( nParts == 1 && isCombine == false)//非批量方式且为实施区域只有一个装饰物 无需随机位置
            {
                array.Add(centerPos);
            }
            else
            {
                if (BrushShape.Sphere == brush)
                {
                    array = GeneratePoints3D(centPos, fRad, nParts);
                }
                else if (BrushShape.Cube == brush)
                {
                    array = GeneratePoints3DInCube(centPos, fRad, nParts);
                    distance = 2;
                }
            }

            ret.Clear();
            foreach (Vector3 pos in array)
            {
                Vector3? vec = AdjustDecorationPos(pos , rPlaceInfos.dir , distance);
                //如果射线检测到, 则return射线的点
                if(vec.HasValue)
                {
                    Vector3 getValue = vec.Value;
                    ret.Add(getValue);
                }
            }

            return ret;

        }

        /// <summary>
        /// Casts from one unit above the point straight down on the voxel-terrain layer; returns
        /// the hit point, or null when nothing is hit within nDistant.
        /// </summary>
        Vector3? AdjustDecorationPos(Vector3 pos, PlaceDirection _placeDir , int nDistant = 1000)
        {
            
            // Starting one unit higher lets a point that lies on or just under the surface still
            // hit that surface.
            Ray ray = new Ray(new Vector3(pos.x, pos.y + 1, pos.z), Vector3.down);
            RaycastHit rayHit;
            if (Physics.Raycast(ray, out rayHit, nDistant, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map)))
            {
                return rayHit.point;
            }
            else
            {
                return null;
            }

        }

       /// <summary>
       /// Samples points in a flat disc at the center's height. Taking the square root of a uniform
       /// value spreads points evenly over the disc's area; for example a draw of 0.25 gives r =
       /// 0.5 * radius.
       /// </summary>
       private ArrayList GeneratePoints3D(Vector3 centerPosition, float radius, int pointNum)
        {
            ArrayList arrayList = new ArrayList();

            int i = 0;

            for (int j = 0; j < pointNum; j++)
            {
                // i stays 0, so the angle is drawn from 0 to about 2π, which is a full turn.
                float angle = Random.Range(i * j, 6.28318f);
                float r = Mathf.Sqrt(Random.Range(0f, 1f)) * radius;

                float x = r * Mathf.Cos(angle) + centerPosition.x;
                float y = centerPosition.y;
                float z = r * Mathf.Sin(angle) + centerPosition.z;

                Vector3 pos = new Vector3(x, y, z);

                arrayList.Add(pos);
            }
            return arrayList;
        }


        /// <summary>
        /// Samples points evenly in a flat square of side 2 * radius around the center, keeping the
        /// center's height.
        /// </summary>
        public static ArrayList GeneratePoints3DInCube(Vector3 centerPosition, float radius, int pointNum)
        {
            ArrayList arrayList = new ArrayList();

            for (int j = 0; j < pointNum; j++)
            {
                float _x = Random.Range(-radius, radius);
                float _z = Random.Range(-radius, radius);

                float x = _x + centerPosition.x;
                float y = centerPosition.y;
                float z = _z + centerPosition.z;

                Vector3 pos = new Vector3(x, y, z);
                arrayList.Add(pos);
            }
            return arrayList;
        }


        
		/// <summary>
		/// The first callback receives whether the first placed object exists; the second receives
		/// the template guid once for each random decoration that is created.
		/// </summary>
		public System.Action<bool> _OnPlaceDecorationCallBack;
        public System.Action<string> _OnPlaceRandomDecorationCallBack;
        public RaycastHit m_firstRaycastHit;//最初射线检测到的点, 随机创建装饰物的时候对于向量方向的最初通知, 上一层仅通知此变量
        public Vector3 m_hitPos;//每一个要创建(批量操作随机出来的点)的装饰物的位置
        public RaycastHit m_raycastHit;


        //装饰物随机实现流程
        //清理 --> 生成随机位置 --> 生成模板并记录 --> 结束时批量装饰物到按下鼠标和鼠标弹起之间的undo/redo中
        protected void PlaceRandomDecorates( TerrainMap terrainMap)
        {
            //1.先清理
            ClearRandomDecorations(terrainMap);

            //是否有guid列表
            if (null == this.rPlaceInfos.m_lGuid || 0 == this.rPlaceInfos.m_lGuid.Count)
                return;

            //2.生成随机位置
            Dictionary<string, List<DecorationPlaceInfo>> dictReturn = CalculateRandomDecorates();

            //非空气墙区域 才做： 判断生成的点是否在空气墙区域内， 如果在则跳过该点
            List<Bounds> bounds = AreaLockBoundsData.GetInatance.GetLockAreaBounds();

            //3.生成实例记录
            foreach (KeyValuePair<string, List<DecorationPlaceInfo>> kvp in dictReturn)
            {
                //过滤该数组中不需要的点
                for (int i = kvp.Value.Count - 1; i >= 0; i--)
                {
                    // The loop over points runs backwards so that removing an entry does not shift
                    // the points not yet checked; a point is dropped if it lies inside any locked
                    // bounds.
                    bool isObstacle = false;
                    for (int j = 0; j < bounds.Count; j++ )
                    {
                        // IsInBounds compares block coordinates, so the world position is
                        // converted first.
                        if (IsInBounds(VoxelMap.ToTerraVolPositionOuter(kvp.Value[i].Position), bounds[j]))
                            isObstacle = true;
                    }

                    if (isObstacle)
                    {
                        kvp.Value.Remove(kvp.Value[i]);
                    }
                }

                // Sized after filtering; a slot stays null when its template is not loaded.
                DecorationObject[] objArray = new DecorationObject[kvp.Value.Count];

                //调用terrainMap创建
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    // Templates must already be loaded through DecorationTemplateMgr; a point
                    // whose template is missing is skipped and not recorded.
                    GameObject decoObj = DecorationTemplateMgr.GetInstance().GetTemplate(kvp.Key);
                    if (null != decoObj)
                    {
                        // Marks as main material only the entry with the main-material guid that
                        // sits exactly at the first raycast hit point.
                        bool isMainMat = (kvp.Key == rPlaceInfos.m_mainMaterialGuid) && (kvp.Value[i].Position == m_firstRaycastHit.point);
                        objArray[i] = terrainMap.AddDecoration(kvp.Value[i], kvp.Key, decoObj, isMainMat, true);
                        if (null != this._OnPlaceRandomDecorationCallBack)
                            this._OnPlaceRandomDecorationCallBack(kvp.Key);

                        m_lRandomDecoObjs.Add(objArray[i]);
                    }
                }
            }


            //批量记录redo, undo
            if(null != m_lRandomDecoObjs && m_lRandomDecoObjs.Count > 0)
                actionRecorder.AddRandomDecorations(m_lRandomDecoObjs);
        }

        /// <summary>
        /// Removes the decorations inside brushBound, except those inside locked-area bounds, and
        /// reports each removal separately to the recorder.
        /// </summary>
        protected void ClearRandomDecorations(TerrainMap terrainMap)
        {
            //非空气墙区域 才做： 判断生成的点是否在空气墙区域内， 如果在则跳过该点
            List<Bounds> bounds = AreaLockBoundsData.GetInatance.GetLockAreaBounds();

            DecorationObject[] objArray = terrainMap.GetInside(brushBound);
            foreach (DecorationObject obj in objArray)
            {
                bool isInObstacleBounds = false;

                for (int j = 0; j < bounds.Count; j++)
                {
                    if (IsInBounds(VoxelMap.ToTerraVolPositionOuter(obj.PlaceInfo.Position), bounds[j]))
                        isInObstacleBounds = true;
                }

                if (!isInObstacleBounds )
                {
                    //如果是主材装饰物， 且不是自己， 则不删
                    if (!( (obj.PlaceInfo.Position != m_hitPos) && obj.IsMainMaterialDecoration && type == ActionDataType.PaintAndDecorate && null != rPlaceInfos.m_mainMaterialGuid))
                    {
                        terrainMap.RemoveDecoration(obj);
                        actionRecorder.DelRandomDecorations(obj);
                    }
                }

            }

        }

        /// <summary>
        /// Returns the new place infos grouped by template guid. Density sets how many samples are
        /// tried. When a main-material guid is set, isCombine is true, so even a density of 1 gives
        /// a random point rather than the center.
        /// </summary>
        private Dictionary<string, List<DecorationPlaceInfo>> CalculateRandomDecorates()
        {
            int pointNum = rPlaceInfos.density;//密度
            Dictionary<string, List<DecorationPlaceInfo>> ret = new Dictionary<string, List<DecorationPlaceInfo>>();

            int listTemplateCount = rPlaceInfos.m_lGuid.Count;//模板列表数量
            bool isDrawMat = null != rPlaceInfos.m_mainMaterialGuid;

            ArrayList arrayList = CalcuFromToPoints(pointNum, m_hitPos, size.x / 2f, isDrawMat );

            int n = arrayList.Count;

            for (int j = 0; j < n; j++)
            {
                // The integer overload excludes its upper bound, so with 3 guids nRand is 0, 1 or
                // 2, each equally likely.
                int nRand = UnityEngine.Random.Range(0, listTemplateCount);//装饰物模板列表序号
                string templateGuid = rPlaceInfos.m_lGuid[nRand];

                Vector3 vecScale = Vector3.one;
                if (rPlaceInfos.isRandomScale)
                {
                    // One value is used for all three axes, so the shape keeps its proportions;
                    // for example 0.8 gives scale (0.8, 0.8, 0.8).
                    float rand = Random.Range(0.5f, 1.0f);
                    vecScale = new Vector3(rand, rand, rand);
                }
                Quaternion vecRotate = Quaternion.identity;
                //射线检测到则按照地形的方向设置, 否则按照材质设置

                if (Physics.Raycast((Vector3)arrayList[j], Vector3.down, out RaycastHit hit, 1000, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map)))
                    vecRotate = CalcuRotation(hit, rPlaceInfos.dir);
                else
                    vecRotate = CalcuRotation(m_firstRaycastHit, rPlaceInfos.dir);

                // The cast direction always comes from the first hit, so every point shares it
                // even when its own rotation used the local surface.
                DecorationPlaceInfo info = new DecorationPlaceInfo()
                {
                    Position = (Vector3)arrayList[j],
                    RaycastDirection = GetDectionDirection(m_firstRaycastHit, rPlaceInfos.dir),
                    Rotate = vecRotate,
                    Scale = vecScale
                };

                //开始写入
                if (false == ret.ContainsKey(templateGuid))
                    ret.Add(templateGuid, new List<DecorationPlaceInfo>());//准备好 新的list

                // Adds to the list for this guid; the check above creates the list the first time
                // a guid appears.
                ret[templateGuid].Add(info);
            }


            //生成主材贴图
            if (null != rPlaceInfos.m_mainMaterialGuid)
            {
                // The main-material entry is added after the random points and is present even
                // when no sample hit the terrain.
                if (false == ret.ContainsKey(rPlaceInfos.m_mainMaterialGuid))
                {
                    ret.Add(rPlaceInfos.m_mainMaterialGuid, new List<DecorationPlaceInfo>());
                }
                ret[rPlaceInfos.m_mainMaterialGuid].Add(SetMainMaterialDecoration());
            }


            
            return ret;
            

        }

        /// <summary>
        /// Builds the main-material entry at m_hitPos, using the same scale and rotation rules as
        /// the random points.
        /// </summary>
        private DecorationPlaceInfo SetMainMaterialDecoration()
        {
            Vector3 vecScale = Vector3.one;
            if (rPlaceInfos.isRandomScale)
            {
                float rand = Random.Range(0.5f, 1.0f);
                vecScale = new Vector3(rand, rand, rand);
            }

            Quaternion vecRotate = Quaternion.identity;
            //射线检测到则按照地形的方向设置, 否则按照材质设置
            if (Physics.Raycast(m_hitPos, Vector3.down, out RaycastHit hit, 1000, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map)))
                vecRotate = CalcuRotation(hit, rPlaceInfos.dir);
            else
                vecRotate = CalcuRotation(m_firstRaycastHit, rPlaceInfos.dir);

            return new DecorationPlaceInfo()
            {
                Position = m_hitPos,
                RaycastDirection = GetDectionDirection(m_firstRaycastHit, rPlaceInfos.dir),
                Rotate = vecRotate,
                Scale = vecScale
            };
        }

        /// <summary>
        /// 创建装饰物
        /// </summary>
        /// <param name="terrainMap"></param>
        protected void PlaceDecorates(TerrainMap terrainMap)
        {
            // A null or empty array does nothing: there is no callback and nothing is recorded.
            if (placeInfos == null || placeInfos.Length == 0)
            {
                return;
            }
            DecorationObject[] objArray = new DecorationObject[placeInfos.Length];//创建的装饰物
            for (int i = 0; i < placeInfos.Length; i++)
            {
                // The template is looked up again for each entry; if it is not loaded, null is
                // passed to AddDecoration.
                GameObject decoObj = DecorationTemplateMgr.GetInstance().GetTemplate(decorationTemplateGuid);
                objArray[i] = terrainMap.AddDecoration(placeInfos[i], decorationTemplateGuid, decoObj, false, true);
            }
            // Only the first slot is checked, so the callback reports success if the first
            // decoration was created.
            if (null != this._OnPlaceDecorationCallBack)
                this._OnPlaceDecorationCallBack(null != objArray[0]);
            
            
                // The whole array, including any null slots, is recorded as one Place action.
                actionRecorder.Record(objArray, DecorateAction.Place);
        }

        /// <summary>
        /// 清理装饰物
        /// </summary>
        /// <param name="terrainMap"></param>
        protected void ClearDecorates(TerrainMap terrainMap)
        {

            //非空气墙区域 才做： 判断生成的点是否在空气墙区域内， 如果在则跳过该点
            List < Bounds > bounds = AreaLockBoundsData.GetInatance.GetLockAreaBounds();

            // Uses brushBound, so this only works for actions built with a decoration constructor.
            DecorationObject[] objArray = terrainMap.GetInside(brushBound);
            List<DecorationObject> removedList = new List<DecorationObject>();

            foreach (DecorationObject obj in objArray)
            {
                // Objects whose scene object is already gone are skipped and are not recorded.
                if(obj.Object != null)
                {
                    bool isInObstacleBounds = false;

                    for (int j = 0; j < bounds.Count; j++)
                    {
                        if (IsInBounds(VoxelMap.ToTerraVolPositionOuter(obj.PlaceInfo.Position), bounds[j]))
                            isInObstacleBounds = true;
                    }

                    if (isInObstacleBounds == false)
                    {
                        terrainMap.RemoveDecoration(obj);
                        removedList.Add(obj);
                    }
                }
            }

            // Records only the objects removed; those kept because they sit in a locked area are
            // left out.
            actionRecorder.Record(removedList.ToArray(), DecorateAction.Clear);
        }



        /// <summary>
        /// 处理范围内被旋转或移动的装饰物 记录移动前位置 和移动后位置
        /// </summary>
        /// <param name="terrainMap"></param>
        protected virtual void dealEffctDecoration(TerrainMap terrainMap)
        {

            // The block position is converted to world space; Bounds takes a center, so the box is
            // centered on this point.
            Vector3 start = VoxelMap.BlockPosToWorldPos(position);
            Bounds bounds = new Bounds(start, size);

            DecorationObject[] objsInbounds = terrainMap.GetInside(bounds);
            List<DecorationObject> insideList = new List<DecorationObject>();

            foreach (var obj in objsInbounds)
            {
                insideList.Add(obj);
            }

            //先记录移动前的obj信息
            actionRecorder.AddDragActionEffectedDecObjs(insideList);

            //再获取移动后的obj信息，有哪些被删除更新
            List<DecorationObject> updateInfoObjList = new List<DecorationObject>();
            // Returns the decorations that were pushed out and removed, and fills
            // updateInfoObjList with the ones that are still present.
            var outsideList = terrainMap.UpdateDecorationPosition(position, size, ref updateInfoObjList);

            if (outsideList.Count > 0)
            {
                //有被删除的装饰物需要记录
                actionRecorder.AddDeleteDecorationDragActionArea(outsideList);
            }
            //记录移动后的obj信息
            actionRecorder.AddDragActionEffectedDecObjs(updateInfoObjList);

        }


        /// <summary>
        /// 获取子弹到指定平面的距离差 仅用于拖拽高度
        /// </summary>
        /// <param name="current"></param>
        /// <param name="strength"></param>
        /// <returns></returns>
        protected float GetDistance(Vector3 current, float strength)
        {
            // Signed distance from current to a plane through the hit point raised by height,
            // using the hit normal. With normal (0,1,0), hit (0,0,0), height 0.5 and current
            // (0,2,0), the result is 1.5.
            Vector3 normal = m_firstRaycastHit.normal;
            // For example m_brushHeight 1 and strength 5 give 0.5; anything at or below 0.05 is
            // raised to 0.05.
            float height = m_brushHeight * strength / 10f;
            if (height <= 0.05)
            {
                height = 0.05f;
            }
            else if (height == 0.25)
            {
                height = 0.24f;
            }
            Vector3 newP = m_firstRaycastHit.point + Vector3.up * height;
            float temp = normal.x * current.x + normal.y * current.y + normal.z * current.z - (normal.x * newP.x + normal.y * newP.y + normal.z * newP.z);
            float normalLength = Mathf.Sqrt(normal.x * normal.x + normal.y * normal.y + normal.z * normal.z);
            return temp / normalLength;
        }

        //笔刷精度
        public float m_brushHeight = 0;

        protected int GetRealRangeForSphere(int range, float strength)
        {
            // Shrinks the radius so the circle's area becomes strength/10 of the full area, then
            // rounds half up. For example range 10 and strength 5 give sqrt(50) ≈ 7.07, which
            // becomes 7.
            float areaCircle = range * range * Mathf.PI;
            float percent = strength / 10.0f;
            float areaP = Mathf.Sqrt(areaCircle / Mathf.PI * percent);
            if ((areaP - (int)areaP) >= 0.5)
            {
                range = (int)areaP + 1;
            }
            else
            {
                range = (int)areaP;
            }
            return range;
        }

        protected int GetRealRangeForCube(int range, float strength)
        {
            // The same area scaling for a square: range 4 and strength 2.5 give sqrt(16 * 0.25) =
            // 2.
            float areaSquare = range * range;
            float percent = strength / 10;
            float areaP = Mathf.Sqrt(areaSquare * percent);
            if ((areaP - (int)areaP) >= 0.5)
            {
                range = (int)areaP + 1;
            }
            else
            {
                range = (int)areaP;
            }
            return range;
        }

        protected Vector3i Vector3ToVector3i(Vector3 vec)
        {
            // Mathf.RoundToInt rounds .5 to the nearest even number, so 2.5 becomes 2 and 3.5
            // becomes 4.
            return new Vector3i(Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.y), Mathf.RoundToInt(vec.z));
        }

        protected bool IsInBounds(Vector3i position, Bounds collectBounds)
        {
            //XYZ三个轴向 minCorner 和 max Corner
            Vector3i minPosition = VoxelMap.WorldPosToBlockPosFloor(collectBounds.min);
            // The min corner is floored and the max corner is ceiled, so any partly covered block
            // counts; the comparison below includes both ends.
            Vector3i maxPosition = VoxelMap.WorldPosToBlockPosCeil(collectBounds.max);

            //被判定的位置是否此次区域内
            if (position.x >= minPosition.x && position.y >= minPosition.y && position.z >= minPosition.z
                && position.x <= maxPosition.x && position.y <= maxPosition.y && position.z <= maxPosition.z)
            {
                return true;
            }
            return false;
        }

    }


}
