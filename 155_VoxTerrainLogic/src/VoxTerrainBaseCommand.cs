/*
 * Declares the shared data shapes of the terrain editor. These are brush input structs for
 * height-map and voxel terrains, record structs for chunk blocks and height or control map data,
 * and the enums that number brush kinds, command actions and sources, brush properties,
 * notifications, placement surfaces and area handles. There is no behavior here, so each value's
 * meaning comes from the code that fills these structs or switches on these enums.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;
namespace VoxTerrainLogic
{
    public enum BrushColorType
    {
        White,
        Gray,
        Red
    }

    /// <summary>
    /// Has the same inputs as BrushVoxelData below but targets a HeightMapTerrain; the two structs
    /// differ only in the terrain field's type, so a new brush input must be added to both to keep
    /// them matching.
    /// </summary>
    public struct BrushHeightMapData
    {
        public HeightMapTerrain terrain;
        public BrushShape brushShape;
        public Vector3i v3iPosFloor;
        public Vector3 size;
        public float isoValueDelta;
        public IActionRecorder actionRecorder;
        public int nTextureIndex;
    }

    public struct BrushVoxelData
    {
        public VoxelTerrain terrain;
        public BrushShape brushShape;
        public Vector3i v3iPosFloor;
        public Vector3 size;
        public float isoValueDelta;
        public IActionRecorder actionRecorder;
        public int nTextureIndex;
    }

    /// <summary>
    /// The blocks field is a jagged array, so each of its three levels is allocated separately and
    /// inner arrays may differ in length.
    /// </summary>
    public struct ChunkRecord
    {
        public Vector3i pos;
        public BlockData[][][] blocks;
    }
    
    public struct HeightMapRecord
    {
        public Vector3 heightMapData;
    }

    public struct ContorlMapRecord
    {
        public Vector3 heightMapData;
        public List<Color> controlMapValue;
    }
    /// <summary>
    /// eBT_None is pinned to -1, so the real brushes number from zero: eBT_Build is 0, eBT_Dig 1,
    /// and so on up to eBT_Pull at 10.
    /// </summary>
    public enum EM_BrushType
    {
        eBT_None = -1,
        eBT_Build,
        eBT_Dig,
        eBT_Smooth,
        eBT_Material,
        eBT_HorizontalFlatten,
        eBT_SurfaceFlatten,
        eBT_Roughen,
        eBT_Eronsion,
        eBT_Rigidity,
        eBT_Press,
        eBT_Pull,
    }

    /// <summary>
    /// Members count up implicitly from eCA_None at 0. Inserting or reordering one renumbers every
    /// later member wherever these values are kept as integers.
    /// </summary>
    public enum EM_CommandAction
    {
        eCA_None = 0,
        eCA_Add,
        eCA_Delete,
        eCA_Replace,
        eCA_VRViewRotate,
        eCA_VRViewUp,
        eCA_VRViewDown,
        eCA_Move,
        eCA_Scale,
        eCA_Copy,
        eCA_Cut,
        eCA_Paste,
        eCA_Alter,
        eCA_Confirm,
        eCA_ClockwiseRotate,
        eCA_AnticlockwiseRotate,
        eCA_DecorationRotate,
        eCA_DecorationScale,
        eCA_DecorationMovePos,
        eCA_DecorationReplace,
        eCA_DecorationReplaceAll,
        eCA_Recover,
        eCA_Make,
        eCA_Undo,
        eCA_Ok,
        eCA_ReSet,
        eCA_Sign,
        eCA_Create,
        eCA_Save,
        eCA_AfterFilterOpen,
        eCA_AfterFilterClose,
        eCA_AfterFilterEditor,
        eCA_Apply,
        eCA_Lock,
        eCA_UnLock,
        eCA_Clone,
        eCA_Choose,
        eCA_Remove,
        eCA_Template,
        eCA_Compass,
        eCA_VRViewHandleOperate,
    }

    /// <summary>
    /// These values are separate from the EM_CommandAction numbers even where the names overlap:
    /// Replace here is 0 while eCA_Replace is 3, so the two enums cannot be cast into each other.
    /// </summary>
    public enum VRViewData_Action
    {
        Replace = 0,
        Rotate,
        Up,
        Down,
        HandleOperate
    }
    /// <summary>
    /// eCS_None is 0 and each later member is one higher; the mixed eCS_ and eCs_ prefixes do not
    /// affect the numbering.
    /// </summary>
    public enum EM_CommandSource
    {
        eCS_None = 0,
        eCS_Planar,
        eCS_Vertical,
        eCS_Smooth,
        eCS_Horizontal,
        eCS_Surface,
        eCS_Roughen,
        eCS_Erosion,
        eCS_Material,
        eCS_Decoration,
        eCS_Decorations,
        eCS_ReplaceDecorations,
        eCS_Water,
        eCS_VRView_Yj,
        eCS_VRView_Zj,
        eCS_AfterFilter,
        eCS_Area,
        eCS_PointLight,
        eCS_SpotLight,
        eCS_Sea,
        eCS_RegionalWater,
        eCS_SeaLevel,
        eCS_TerrainFilling,
        eCS_Paint,
        eCS_Eraser,
        eCS_PaintArea,
        eCS_3DTool,
        eCS_AreaPadding,
        eCs_WeatherSystem,
        eCS_AreaWater,
        eCS_AreaWaterUpdate,   // 区域水组件修改
        eCS_UnderOcean,
        eCS_OverOcean,
        eCS_Particle,
        eCS_Road,       // 路子
        eCS_MaterialReplace, // 材质替换
        eCS_Rigidity,
        eCs_CombineDecoration,
        eCs_Compass,
        eCs_TerrainPrecison, // 地形精度
        eCs_SeaOpen, // 海的开关
    }

    public enum EM_BrushPropertyType
    {
        eBPT_None = 0,
        eBPT_Shape,
        eBPT_Size,
        eBPT_Strength,
        eBPT_Height,
        eBPT_Transparent,
        eBPT_Material,
        eBPT_MaterialLock,
        eBPT_SurfaceLock,
        eBPT_CustomBlendMaterial,
        eBPT_ErosionLock,
        eBPT_RandomDecoration,
        eBPT_PickUpTool,
        eBPT_DigNoPenetration,
        eBPT_HodeTextrue,
        eBPT_RepeatMaterial,
        eBPT_MaterialReplace,
        eBPT_MaxCountLimte,
        eBPT_BrushInfo,
    }

    // 贴花操作数据
    public struct DecorationActionData
    {
        public DecorationPlaceInfo placeInfo;
        public string guid;
        public int id;
        public int _oldId;
    }

    // 普通观察者委托
    public delegate void IObserver(params object[] objs);

    /// <summary>
    /// Members up to 14 carry explicit numbers, and from eNM_DropUp on they continue implicitly, so
    /// eNM_DropUp is 15 and eNM_UpdateLightParam is 16.
    /// </summary>
    public enum EM_NotifyMessage
    {
        None = 0,
        eNM_UpdateHistoryItem = 1,
        eNM_UpdateAfterFilter = 2,
        eNM_UpdataWaterEffectUI = 3,
        eNM_UpdataWaterEffectUINotSetValue = 4,
        eNM_UpdataSeaLevel = 5,
        eNM_CreatePaddingTemplate = 6,
        eNM_Close_OpeanRitonHistory = 7,
        eNM_SYNC_WATERLEVEL = 8,// 同步河流水高
        eNM_VOXELTERRAIN_FILLING_COMPLETE = 9,//地形体素区域完成
        eNM_VOXELTERRAIN_OPEN_COMMON_CONFIRM = 10,//打开确认弹窗
        eNM_VOXELTERRAIN_UPDATE = 11,//当前工程与新的始差异
        eNM_VOXELTERRAIN_NOT_UPDATE = 12,//当前工程与新的无差异不需更新
        eNM_VOXELTERRAIN_OLD_UPDATE = 13,//已经更新过了
        eNM_UpdateWeatherUI = 14,//更新ui
        eNM_DropUp,//道具拾取ui
        eNM_UpdateLightParam,//更新点光源参数
        eNM_RemoveLightParam,//删除点光源
        eNM_ShowLightLine,//显示线光源
        eNM_UpChangeLanguage,//语言切换
        eNM_TipsCallBack,//更新提示信息回调
        eNM_UpdateDecSearchPanel,//更新道具搜索递归
        eNM_UpdateMaterialSearchPanel,//更新材质搜索递归
        eNM_UpdateViewSearchPanel,//更新场景搜索递归
        eNM_RedoUndoDecoration,
        eNM_ReplaceMaterial,//替换当前材质信息
        eNM_CancelReplaceMaterial,//取消当前材质信息
        eNM_OnDeleteDecorationOnDlg,//立即删除对话框上的贴花
        eNM_FlashDlgDecorationPos,//是否刷新指标对话框上的位置信息
        eNM_ExceedDecorationCount,//超出贴花数量
        eNM_ExceedMaterialCount,//超出材质使用数量
        eNM_ExceedMaterialCountByReplace,//超出材质使用数量
        eNM_FLASH_LOCAL_CUSTOM_BLEND_MATERIAL,//刷新自定义融合材质下的材质列表
        eNM_FLASH_LOCAL_CUSTOM_REPEAT_MATERIAL,//刷新填充材质下的材质列表
        eNM_SetUIBuildTabAction,//模式切换
        eNM_ComponentTakeInSelect,
        eNM_ComfirmSubmitTakeInSelect,
        eNM_SubmitNumTakeInSelect,
        eNM_AddUsedTextureData,//ui刷新地形纹理使用数据
        eNM_TerrainPrecisonChange,//地形精度ui数值更改
        eNM_UpdateSeaOpen,    // 海的开关
        eNM_PlaceDecSet,    //建模移动旋转缩放数值改变刷新
        eNM_ChangeDecViewRectTrans,//建模页签表现增改
        eNM_UpdateMixedTemplate,    //刷新加载的混搭模板
    }

    /// <summary>
    /// Values are distinct powers of two, so they can be combined bitwise through casts; for
    /// example, OnWater|UnderWater is 6, which has no name of its own. onTerrrain has the same
    /// value 1 as OnGround, so a switch cannot list both as case labels, and formatting a 1 may
    /// give either name.
    /// </summary>
    public enum PlaceType
    {
        OnGround = 1,
        OnWater = 2,
        UnderWater = 4,
        // The decoration placer's kinds of ground: the terrain (as OnGround), grass (other decorations), lights
        onTerrrain = 1,
        onGrass = 8,
        onLight = 16
    }

    public struct newOrold_DecorationInfo
    {
        public DecorationPlaceInfo oldInfo;
        public DecorationPlaceInfo newInfo;
    }

    /// <summary>
    /// None is 0, which is also the default of an unassigned field of this type.
    /// </summary>
    public enum VoxAreaHandleType
    {
        None = 0,
        Transform,
        CutTransform,
        Rotate,
        Scale
    }

}
