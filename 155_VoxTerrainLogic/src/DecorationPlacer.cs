/*
 * Turns a mouse hit on voxel terrain into a batch of decoration placements. A caller gets a hit
 * from GetFireTargeRaycastHit and passes it to DoUpdate, which acts only on a left-button press,
 * or to DoUpdateSeries, which acts on every call. Both run CalcuFromToPoints and then DoRaycast.
 * CalcuFromToPoints fills fromPoints and toPoints from the brush. DoRaycast casts again from each
 * start point and keeps hits on the layers chosen by placeType, giving each a scale, rotation and
 * direction. The batch is read through GetPlaceInfos, and DrawGizmos shows the start-to-end
 * segments and the kept points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class DecorationPlacer
    {

        /// <summary>
        /// Chooses how placed decorations are oriented: upright along world Y, or tilted to the
        /// surface normal at each hit. GetDectionDirection and CalcuRotation read it.
        /// </summary>
        public enum PlaceDirection
        {
            ParallelToAxisY,
            ParallelToHitNormal,

        }
        // rate: exists to X percentage
        public float Rate;

        //size:  size of the instance
        public Vector3 Size;

        public SelectedMode m_selectedMode = SelectedMode.Normal;

        //how many instances to place each time
        public int NumPerClick;

        //是否每次执行ppanel会去更新从相机射出的射线切实的相交点
        public bool IsOneActClicked;


        public string templateGuid;

        //1 placeOnTerrrain  2 placeOnGrass 4 placeOnLight;
        public PlaceType placeType;

        /// <summary>
        /// Zero after Init; Place stores Time.realtimeSinceStartup here after adding decorations.
        /// </summary>
        public float PreBrushActTimer;

        public bool IsOnlyPlaceOne;

        public bool IsRandomScale;
        /// <summary>
        /// Bounds for GetScale's random factor when IsRandomScale is set; the float Random.Range
        /// includes both ends.
        /// </summary>
        public float ScaleMin = 0.2f;
        public float ScaleMax = 4f;

        /// <summary>
        /// When set, CalcuRotation adds a random yaw in degrees between RotateMin and RotateMax.
        /// </summary>
        public bool IsRandomRotate;
        public float RotateMin = -180f;
        public float RotateMax = 180f;

        public DecData CurrentDecData;
        public DecData pickUpDecData;

        /// <summary>
        /// Direction used to derive toPoints; Init sets it to straight down.
        /// </summary>
        private Vector3 dectionDirection;

        /// <summary>
        /// Maximum length, in world units, of every raycast in this class.
        /// </summary>
        const float _MaxRayDistance = 1000f;


        /// <summary>
        /// Filled by DoRaycast and cleared at the start of each run, so it only holds the latest
        /// batch.
        /// </summary>
        private List<DecorationPlaceInfo> placeInfos;

        private Brush3D brush;

        /// <summary>
        /// fromPoints and toPoints are kept index-aligned by CalcuFromToPoints; DrawGizmos pairs
        /// them by index.
        /// </summary>
        private ArrayList fromPoints = new ArrayList();
        private ArrayList toPoints = new ArrayList();

        /// <summary>
        /// Holds ParallelToAxisY, the enum's first value, until SetPlaceDirection is called.
        /// </summary>
        private PlaceDirection _placeDir;

        public enum SelectedMode
        {
            None = 0,
            Normal,
            Used,
            PickUp
        }

        /// <summary>
        /// Init reads the brush from BrushManager.Instance, so the brush manager must exist when
        /// the placer is built.
        /// </summary>
        public DecorationPlacer(float rate, int numPerClick, bool isOneActPerClick)
        {
            Rate = rate;
            NumPerClick = numPerClick;
            IsOneActClicked = isOneActPerClick;

            Init();
        }

        private void Init()
        {
            brush = BrushManager.Instance.Brush3D;

            toPoints = new ArrayList();
            placeInfos = new List<DecorationPlaceInfo>();
            PreBrushActTimer = 0;

            dectionDirection = -Vector3.up;
            CurrentDecData = null;
        }

        /// <summary>
        /// Returns a copy as an array, so callers can't change the internal list. It is empty until
        /// a DoRaycast run keeps a hit.
        /// </summary>
        public DecorationPlaceInfo[] GetPlaceInfos()
        {
            return placeInfos.ToArray();
        }

        public void SetPlaceDirection(PlaceDirection placeDir)
        {
            _placeDir = placeDir;
        }

        /// <summary>
        /// Fractional densities are truncated: 7.9 gives 7 points per click. Zero or a negative
        /// value makes the random branch produce no points.
        /// </summary>
        public void SetDensity(float density)
        {
            NumPerClick = (int)density;
        }

        /// <summary>
        /// Runs a placement pass only on the frame the left mouse button goes down.
        /// </summary>
        public void DoUpdate(RaycastHit rayHit)
        {
            UpdateCore(rayHit);
        }

        /// <summary>
        /// Runs a placement pass on every call, for continuous painting while the caller keeps
        /// calling it.
        /// </summary>
        public void DoUpdateSeries(RaycastHit rayHit)
        {
            UpdateSeriesCore(rayHit);
        }

        /// <summary>
        /// Casts from the mouse position through the camera. A hit on the layers allowed by
        /// placeType is returned. Otherwise the result of a second cast against both the decoration
        /// and map layers is returned, so a point is still found over the other layer. When both
        /// casts miss, the returned hit holds default values and no collider.
        /// </summary>
        public RaycastHit GetFireTargeRaycastHit(Camera camera)
        {
            RaycastHit hitInfo;
            var ray = camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray.origin, ray.direction, out hitInfo, _MaxRayDistance, GetPlantableLayerMask((int)placeType)))
            {
                //检测最终是否放置在有效层上
                Filter(hitInfo.point, (int)placeType, hitInfo);
                return hitInfo;
            }


            ///对于raycast原本碰撞到的水面也是往下放置的
            Physics.Raycast(ray.origin, ray.direction, out hitInfo, _MaxRayDistance, GetValidLayersMask());
            return hitInfo;
        }

        private void UpdateCore(RaycastHit rayHit)
        {
            if (Input.GetMouseButtonDown(0))
            {
                //计算射线需要投射的点
                CalcuFromToPoints(rayHit.point);
                // 数据重置为放置之前的状态并为Place做准备

                DoRaycast(rayHit);
            }
        }

        private void UpdateSeriesCore(RaycastHit rayHit)
        {
            //计算射线需要投射的点
            CalcuFromToPoints(rayHit.point);
            // 数据重置为放置之前的状态并为Place做准备

            DoRaycast(rayHit);
        }

        /// <summary>
        /// With IsOnlyPlaceOne, the single start point is the hit itself. Otherwise the start
        /// height is raised by half the brush height, and NumPerClick random points are spread over
        /// the brush footprint at that height. Each end point lies brush.Height below its start
        /// along dectionDirection. For example, a hit at y = 10 with a brush height of 4 gives
        /// starts at y = 12 and ends at y = 8.
        /// </summary>
        private void CalcuFromToPoints(Vector3 hitPoint)
        {
            fromPoints.Clear();
            var from = hitPoint;
            if (IsOnlyPlaceOne)
            {
                fromPoints.Add(from);
            }
            else
            {
                from.y = from.y + brush.Height / 2f;
                // Replaces the list object rather than refilling it, so the earlier Clear only
                // matters for the single-point branch.
                fromPoints = RandomPointsDistribute.GeneratePoints3DInCube(BrushManager.Instance.Brush3D.transform, from.y, NumPerClick);
            }
            toPoints.Clear();
            foreach (Vector3 v in fromPoints)
            {
                Vector3 to = v + dectionDirection * brush.Height;
                toPoints.Add(to);
            }

        }

        /// <summary>
        /// For each start point, a ray begins one unit off the surface along the clicked normal and
        /// travels back against that normal, not along the dectionDirection field. On flat ground
        /// with normal (0,1,0), a start at y = 12 casts from y = 13 straight down. Hits that miss
        /// the plantable mask or fail Filter are dropped, so the batch can hold fewer entries than
        /// fromPoints.
        /// </summary>
        private void DoRaycast(RaycastHit rayHit)
        {
            placeInfos.Clear();
            RaycastHit hitInfo;
            Vector3 dectionDirection = new Vector3(-rayHit.normal.x, -rayHit.normal.y, -rayHit.normal.z);
            for (int i = 0; i < fromPoints.Count; i++)
            {
                if (
                    Physics.Raycast(new Ray((Vector3)fromPoints[i] + rayHit.normal.normalized, dectionDirection), out hitInfo, _MaxRayDistance, GetPlantableLayerMask((int)placeType)))
                {
                    //检测最终是否放置在有效层上
                    if (Filter(hitInfo.point, (int)placeType, hitInfo))
                    {
                        DecorationPlaceInfo info = new DecorationPlaceInfo();
                        info.Position = hitInfo.point;
                        info.Scale = GetScale();
                        info.Rotate = CalcuRotation(hitInfo);
                        info.RaycastDirection = GetDectionDirection(hitInfo);
                        placeInfos.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// ParallelToAxisY gives straight down and ParallelToHitNormal points into the surface that
        /// was hit; any other value yields a zero vector.
        /// </summary>
        private Vector3 GetDectionDirection(RaycastHit hitInfo)
        {
            switch (_placeDir)
            {
                case PlaceDirection.ParallelToAxisY:
                    return -Vector3.up;
                case PlaceDirection.ParallelToHitNormal:
                    return -hitInfo.normal;
                default:
                    return Vector3.zero;
            }
        }

        /// <summary>
        /// One random factor is used on all three axes so shapes keep their proportions; for
        /// example, 1.5 gives (1.5, 1.5, 1.5). Without IsRandomScale the scale is 1.
        /// </summary>
        private Vector3 GetScale()
        {
            if (IsRandomScale)
            {
                float randScale = UnityEngine.Random.Range(ScaleMin, ScaleMax);
                return new Vector3(randScale, randScale, randScale);
            }
            return Vector3.one;
        }

        /// <summary>
        /// Builds an optional random yaw around Y. For ParallelToHitNormal, the tilt from world up
        /// to the hit normal is multiplied on the left, so the yaw turns the object about its own
        /// up axis after it is aligned to the surface. With normal (0,1,0) the tilt is identity and
        /// only the yaw remains.
        /// </summary>
        private Quaternion CalcuRotation(RaycastHit hitInfo)
        {
            Quaternion baseRotate = Quaternion.identity;
            float rotateRandomValue;
            if (IsRandomRotate)
            {
                rotateRandomValue = UnityEngine.Random.Range(RotateMin, RotateMax);
                baseRotate.eulerAngles = new Vector3(0, rotateRandomValue, 0);
            }
            switch (_placeDir)
            {
                case PlaceDirection.ParallelToAxisY:
                    return baseRotate;
                case PlaceDirection.ParallelToHitNormal:
                    return Quaternion.FromToRotation(Vector3.up, hitInfo.normal) * baseRotate;// 赋予射中的物体的原有角度
                default:
                    return baseRotate;
            }
        }



        /// <summary>
        /// Mask holding both the decoration and map layers, used by the fallback cast.
        /// </summary>
        private int GetValidLayersMask()
        {
            return LayerManager.Instance.GetMask(new TerrainLayer[] { TerrainLayer.VoxelTerrain_Decoration, TerrainLayer.VoxelTerrain_Map });
        }

        /// <summary>
        /// onGrass selects the decoration layer; onLight and onTerrrain both select the map layer.
        /// For example, onGrass plus onTerrrain gives decoration|map. With no flag set the mask is
        /// 0, which matches no layer, so any raycast using it misses.
        /// </summary>
        private int GetPlantableLayerMask(int placeType)
        {
            int mask = 0;
            if ((placeType & (int)PlaceType.onGrass) != 0)
            {
                mask = LayerManager.Instance.GetMask(new TerrainLayer[] { TerrainLayer.VoxelTerrain_Decoration });
            }

            if ((placeType & (int)PlaceType.onLight) != 0)
            {
                mask |= LayerManager.Instance.GetMask(new TerrainLayer[] { TerrainLayer.VoxelTerrain_Map });
            }

            if ((placeType & (int)PlaceType.onTerrrain) != 0)
            {
                mask |= LayerManager.Instance.GetMask(new TerrainLayer[] { TerrainLayer.VoxelTerrain_Map });
            }


            return mask;
        }


        /// <summary>
        /// Accepts a hit only when its collider's layer matches a flag set in placeType. onLight is
        /// tested with onTerrrain, since both admit the Terrain layer. The
        /// pos parameter is unused.
        /// </summary>
        private bool Filter(Vector3 pos, int placeType, RaycastHit hitInfo)
        {
            // Counts the flag-and-layer pairs that match; any count above zero accepts the hit.
            int isFilter = 0;
            if ((placeType & ((int)PlaceType.onTerrrain | (int)PlaceType.onLight)) != 0)
            {
                if (hitInfo.collider.gameObject.layer == LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_Map))
                {
                    isFilter++;
                }
            }

            if ((placeType & (int)PlaceType.onGrass) != 0)
            {
                if (hitInfo.collider.gameObject.layer == LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_Decoration))
                {
                    isFilter++;
                }
            }
            if (isFilter == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Hands every pending placement to TerrainMap with the current template, then records the
        /// real time of this action in PreBrushActTimer.
        /// </summary>
        private void Place()
        {
            foreach (var v in placeInfos)
            {
                TerrainMap.GetInstance().AddDecoration(v, templateGuid, DecorationTemplateMgr.GetInstance().GetTemplate(templateGuid), false, true);
            }

            PreBrushActTimer = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Draws red lines from each start point to its end point and a sphere of radius 0.1 at
        /// each kept position. It relies on toPoints having as many entries as fromPoints.
        /// </summary>
        public void DrawGizmos()
        {
            if (fromPoints != null)
            {
                Gizmos.color = Color.red;
                for (int i = 0; i < fromPoints.Count; i++)
                {
                    Gizmos.DrawLine((Vector3)fromPoints[i], (Vector3)toPoints[i]);
                }
            }

            if (placeInfos != null)
            {
                foreach (DecorationPlaceInfo v in placeInfos)
                {
                    Gizmos.DrawSphere(v.Position, 0.1f);
                }
            }
        }
    }
}
