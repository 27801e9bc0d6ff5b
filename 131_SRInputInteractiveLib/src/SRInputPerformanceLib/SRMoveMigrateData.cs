/*
 * A plain data holder for a move interaction, with no logic of its own. It carries many of the
 * same fields as SRPerformanceMoveAgent: the hit object, move plane, offsets, speed trajectory, VR
 * distance, gravity, mouse and break flags. On top of those it keeps limit-area bookkeeping: the
 * current and next area, and the areas to check.
 */
using Math = System.Math;
using System.Collections.Generic;
using SRInputDeviceLib;
using UnityEngine;
using SRInputInteractiveLib;
namespace SRInputPerformanceLib
{
    /// <summary>
    /// 用于含位移的交互
    /// </summary>
    public class SRMoveMigrateData : SRPerformanceMigrateDataBase
    {
        /// <summary>
        /// 交互检测碰撞到的物体
        /// </summary>
        public GameObject currentDragCollider;
        
        /// <summary>
        /// 射线碰撞的世界坐标
        /// </summary>
        public Vector3 worldPoint;

        public bool bBeginMove;

        public Transform MoveTran;

        public PlaneType planeType = PlaneType.PLANEXZ;

        public List<AreaInfo> currentLimitAreaList;

        /// <summary>
        /// Limit areas grouped first by plane type and then by an integer key; the dictionary is
        /// created empty with the object, so lookups need no null check on the outer level.
        /// </summary>
        public Dictionary<PlaneType,Dictionary<int,AreaInfo>> limitAreaDict = new Dictionary<PlaneType, Dictionary<int, AreaInfo>>();

        public AreaInfo _currentAreaInfo =new AreaInfo();

        public AreaInfo nextAreaInfo = new AreaInfo();

        public List<AreaInfo> checkInLimitAreaList = new List<AreaInfo>();
        
        public SRMoveSpeedTrajectory _speedCom;

        public bool _enableTimespeed = false;

        /// <summary>
        /// Starts with the same default as the agent's tableOffset, so copying an untouched agent
        /// into this object changes nothing.
        /// </summary>
        public Vector3 tableOffset = new Vector3(0, 0.94449735f, 0);

        public Vector3 boundsOffset = Vector3.zero;

        public float _fVRDis = 0.1f;

        public bool isUseGravity = false;
        
        /// <summary>
        /// Nullable so that null can mean no earlier mouse position has been stored yet; a Vector3
        /// alone could not tell that apart from the origin.
        /// </summary>
        public Vector3? prevMousePosition = null;
        public bool isMouseBeginDrag = false;

        public bool _breakMove = false;

        /// <summary>
        /// The button that started the drag in progress, and the grab point's offset taken at pointer down.
        /// </summary>
        public string customAxisButton = "";
        public Vector3 originalOffset;
        
        public SRInputDeviceLib.IMinoLixGamePad currentPad;
    }
}
