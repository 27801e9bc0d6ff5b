/*
 * Keeps the settings and selections for random decoration placement: the chosen decoration guids,
 * the main material guids, and the scale, rotation, density and direction options. These are
 * gathered into one RandomDecorationPlaceInfo object, which GetPlaceInfos refreshes from the
 * current fields and returns. The two add methods skip guids already present. DoUpdate only
 * computes brush start and end points, and only on a left-button press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;
namespace VoxTerrainLogic
{
   public class RandomPlaceDecoration
    {


        // rate: exists to X percentage
        public float Rate;

        //size:  size of the instance
        public Vector3 Size;

        //how many instances to place each time
        public int NumPerClick;

        //是否每次执行ppanel会去更新从相机射出的射线切实的相交点
        public bool IsOneActClicked;


        public string templateGuid;
        //1 placeOnTerrrain  2 placeOnGrass 4 placeOnLight;
        public PlaceType placeType;

        public float PreBrushActTimer;

        public bool IsOnlyPlaceOne;

        public bool IsRandomScale;
        public float ScaleMin = 0.2f;
        public float ScaleMax = 4f;

        public bool IsRandomRotate;
        public float RotateMin = -180f;
        public float RotateMax = 180f;

        public bool IsCombine;

        private Vector3 dectionDirection;

    

      

        /// <summary>
        /// Created once in Init and reused; every GetPlaceInfos call returns this same object, so
        /// all callers share it.
        /// </summary>
        private RandomDecorationPlaceInfo placeInfos;
        /// <summary>
        /// Null until SetMainMaterialGuid or AddMainMaterialGuid gives it a list.
        /// </summary>
        private List<string> mainMaterialGuids;

        private Brush3D brush;

        private ArrayList fromPoints = new ArrayList();
        private ArrayList toPoints = new ArrayList();

        private PlaceDirection _placeDir;


        public RandomPlaceDecoration(float rate, int numPerClick, bool isOneActPerClick)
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
            placeInfos = new RandomDecorationPlaceInfo();
            PreBrushActTimer = 0;

            dectionDirection = -Vector3.up;
        }

        /// <summary>
        /// Copies the current option fields into the shared info object on each call, so an object
        /// a caller already holds changes on the next call. Only the first main material guid is
        /// copied; the rest of the list stays here.
        /// </summary>
        public RandomDecorationPlaceInfo GetPlaceInfos()
        {
            placeInfos.dir = _placeDir;
            placeInfos.isRandomRotate = IsRandomRotate;
            placeInfos.isRandomScale = IsRandomScale;
            placeInfos.density = NumPerClick;
            placeInfos.scaleMin = ScaleMin;
            placeInfos.scaleMax = ScaleMax;
            placeInfos.rotateMin = RotateMin;
            placeInfos.rotateMax = RotateMax;
            // 154's place info holds one main material: the first chosen.
            placeInfos.m_mainMaterialGuid = mainMaterialGuids != null && mainMaterialGuids.Count > 0 ? mainMaterialGuids[0] : null;
            return placeInfos;
        }
        /// <summary>
        /// Empties the selected guid list but keeps the list object.
        /// </summary>
        public void ClearRandomDecoration()
        {
            if (placeInfos.m_lGuid != null)
            {
                placeInfos.m_lGuid.Clear();
            }
        }
        /// <summary>
        /// The int is cast straight to PlaceDirection.
        /// </summary>
        public void SetPlaceDirection(int index)
        {
            _placeDir = (PlaceDirection)index;
        }
        public void SetDensity(float density)
        {
            NumPerClick = (int)density;
        }
        public void AddPlaceInfo(string guid)
        {
            if (placeInfos.m_lGuid == null)
            {
                placeInfos.m_lGuid = new List<string>();
            }
            if (!placeInfos.m_lGuid.Contains(guid))
            {
                placeInfos.m_lGuid.Add(guid);
            }
        }
        /// <summary>
        /// Stores the caller's list itself, so later add and remove calls change that list too.
        /// </summary>
        public void SetMainMaterialGuid(List<string> guid)
        {
            mainMaterialGuids = guid;
        }

        /// <summary>
        /// 移出某个主材质
        /// </summary>
        /// <param name="guid"></param>
        public void RemoveMainMaterialGuid(string guid)
        {
            if (mainMaterialGuids != null && mainMaterialGuids.Contains(guid))
            {
                mainMaterialGuids.Remove(guid);
            }
        }

        public void AddMainMaterialGuid(string guid)
        {
            if (mainMaterialGuids == null)
            {
                mainMaterialGuids = new List<string>();
            }
            if (!mainMaterialGuids.Contains(guid))
            {
                mainMaterialGuids.Add(guid);
            }
        }
        public List<string> GetMainMaterialGuid()
        {
            return mainMaterialGuids;
        }
        public List<string> GetGuids()
        {
            return placeInfos.m_lGuid;
        }

        public void AddMainMaterialGuidToInfo()
        {
            List<string> strs = mainMaterialGuids;
        }

        public int GetSelectedGuidCount()
        {
            if (placeInfos.m_lGuid != null)
            {
                return placeInfos.m_lGuid.Count;
            }
            return 0;
        }

        public bool includeString(string guid)
        {

            if (placeInfos.m_lGuid != null)
            {
                return placeInfos.m_lGuid.Contains(guid);
            }
            return false;
        }
        /// <summary>
        /// Stops right after removing, because continuing a foreach over a list that has just
        /// changed would throw.
        /// </summary>
        public void RemvoePlaceInfo(string guid)
        {
            foreach (string s in placeInfos.m_lGuid)
            {
                if (s == guid)
                {
                    placeInfos.m_lGuid.Remove(s);
                    break;
                }
            }

        }
        public void RemvoeAllPlaceInfo()
        {

            if (placeInfos.m_lGuid != null)
            {
                placeInfos.m_lGuid.Clear();
            }
        }

        public void DoUpdate(RaycastHit rayHit)
        {
            UpdateCore(rayHit);
        }

        private void UpdateCore(RaycastHit rayHit)
        {
            if (Input.GetMouseButtonDown(0))
            {
                //计算射线需要投射的点
                CalcuFromToPoints(rayHit.point);
            }
        }



        /// <summary>
        /// Only a sphere brush produces random start points. For other shapes without
        /// IsOnlyPlaceOne, fromPoints stays empty, and so does toPoints. For example, a hit at y =
        /// 10 with a brush height of 4 gives starts at y = 12 and ends at y = 8.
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
                if (brush.Shape == VoxelTerrainCore.BrushShape.Sphere)
                {
                    fromPoints = RandomPointsDistribute.GeneratePoints3DInCube(BrushManager.Instance.Brush3D.transform, from.y, NumPerClick);
                }
            }
            toPoints.Clear();
            foreach (Vector3 v in fromPoints)
            {
                Vector3 to = v + dectionDirection * brush.Height;
                toPoints.Add(to);
            }

        }



        /// <summary>
        /// One random factor for all three axes between ScaleMin and ScaleMax, or 1 when
        /// IsRandomScale is off.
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
    }
}
