/*
 * Collects the string keys under which lab objects' properties are written to and read from JSON
 * save data, each one a public const string on a class with no other members. C# copies const
 * values into every caller at compile time, so a changed value only reaches assemblies rebuilt
 * against it. A changed value also no longer matches keys already stored in saved files. Several
 * constants share one string value, so they name the same entry in any object that holds both.
 */
using System;

/// <summary>
/// 导出key
/// </summary>
public class JsonKey
{
    public const string Version = "Version";
    /// <summary>
    /// The stored key is "ID", not the constant's name, so saved data has to be searched by this
    /// value.
    /// </summary>
    public const string LabObjectID = "ID";
    /// <summary>
    /// Differs from ParentId further down only in letter case; the two strings are distinct keys,
    /// so data written under one is not found under the other.
    /// </summary>
    public const string ParentID = "ParentID";
    public const string ParameterDisplay = "ParameterDisplay";
    public const string NumberText = "NumberText";
    public const string PositionInfo = "PositionInfo";
    public const string LabObjectType = "LabObjectType";//实验对象类型
    /// <summary>
    /// Volatage stores under "RunVoltage" and Current under "RunCurrent", so running values and the
    /// Max ratings are separate entries.
    /// </summary>
    public const string Volatage = "RunVoltage"; //电压
    public const string MaxVoltage = "MaxVoltage"; //额定电压
    public const string Current = "RunCurrent"; //电流
    public const string MaxCurrent = "MaxCurrent"; //额定电流

    public const string CurResistance = "CurResistance"; //当前阻值
    public const string CurInductance = "CurInductance"; //当前电感值
    /// <summary>
    /// A separate key from CurInductance, so a shown inductance can be kept apart from the current
    /// one.
    /// </summary>
    public const string CurShowInductance = "CurShowInductance"; //当前电感值

    public const string Classificate = "Classificate";
    public const string RatedVoltage = "RatedVoltage"; //额定电压值
    public const string RatedCurrent = "RatedCurrent"; //额定电流值
    public const string MaxRectifyCurrent = "MaxRectifyCurrent"; //最大整流电流
    public const string MaxUdrm = "MaxUdrm"; //最大整流电压
    public const string RatedPower = "RatedPower"; //额定功率
    public const string RatedResistance = "RatedResistance"; //额定电阻
    /// <summary>
    /// Stored as "State", shorter than its constant name.
    /// </summary>
    public const string LabObjectState = "State"; //实验对象状态

    //物体状态
    public const string IsOverload = "IsOverload";
    //相对位置
    public const string LocalPosX = "LocalPosX";
    public const string LocalPosY = "LocalPosY";
    public const string LocalPosZ = "LocalPosZ";
    //旋转角
    public const string RotationX = "RotationX";
    /// <summary>
    /// Angles here are separate keys from QuaternionX to QuaternionW below, so an object may carry
    /// either form of rotation.
    /// </summary>
    public const string RotationY = "RotationY";
    public const string RotationZ = "RotationZ";
    //偏移量
    public const string OffsetX = "OffsetX";
    /// <summary>
    /// Offsets have only X and Y keys, with no Z.
    /// </summary>
    public const string OffsetY = "OffsetY";
    //四元数
    public const string QuaternionX = "QuaternionX";
    public const string QuaternionY = "QuaternionY";
    public const string QuaternionZ = "QuaternionZ";
    public const string QuaternionW = "QuaternionW";
    //图片UI中
    public const string ParentId = "ParentId";
    //滑动电阻
    public const string VoltageType = "VoltType";
    //开关
    public const string ToggleParameters = "ToggleParameters";

    public const string HasChildren = "HasChildren";

    //导轨
    public const string TrackEnable = "TrackEnable";

    public const string TrackSpeed = "TrackSpeed";

    //滑动变阻器
    public const string R01Resistance = "R1";//1号电阻的阻值
    /// <summary>
    /// R02Resistance to R04Resistance use "R2" to "R4", the same strings as DZDLR2 to DZDLR4 below,
    /// so both sets name the same entries in one object.
    /// </summary>
    public const string R02Resistance = "R2";
    public const string R03Resistance = "R3";
    public const string R04Resistance = "R4";
    /// <summary>
    /// Currents use "I1" to "I4", matching the resistance keys by index.
    /// </summary>
    public const string R01Current = "I1";
    public const string R02Current = "I2";
    public const string R03Current = "I3";
    public const string R04Current = "I4";

    public const string R1State = "R1State";
    public const string R2State = "R2State";
    public const string R3State = "R3State";

    public const string InternalResistance = "InternalResistance";
    /// <summary>
    /// The key "sInternalResistance" keeps a set value apart from the InternalResistance entry
    /// above.
    /// </summary>
    public const string SettingInternalResistance = "sInternalResistance";//设置的内阻（只有滑块的内阻有效）

    public const string EBatteryNum = "EBatteryNum";
    public const string CurrentVoltage = "CurrentVoltage";
    //电阻丝
    public const string ResistorWireType = "ResistorWireType";

    //开关、电键的状态
    public const string SwitchOpenState = "OpenState";
    /// <summary>
    /// The open state goes under "OpenState", and the switch position is a separate key.
    /// </summary>
    public const string SwitchPosition = "SwitchPosition";

    /// <summary>
    /// This is the same string as Sp_CurrentDegree further down, so both constants address one
    /// entry.
    /// </summary>
    public const string CurrentDegree = "CurrentDegree";
    public const string LineColor = "LineColor";

    public const string CtrlNode = "CtrlNode";//带控制点的Node

    public const string LeapObject = "LeapObject";//被连接对象id

    public const string Optimezation = "Optimezation";//引线优化

    public const string LeadLinks = "LeadLinks";//控制端子是否已经被引线连接

    public const string ShowElectricity = "ShowElectricity";

    //照明灯
    //额定电压
    public const string LampRateVoltage = "LampRateVoltage";
    //额定功率
    public const string LampRatePower = "LampRatePower";

    //保险丝
    public const string LampFuse = "LampFuse";

    //灯泡保留的小数点位数
    public const string RetainDecimalNum = "RetainDecimalNum";

    //掀开折射
    public const string BrokenSide = "BrokenSide";
    //是否为大放大线圈
    public const string IsBig = "IsBig";


    //  正在取 的2D属性
    public const string SR_Position = "Position";
    /// <summary>
    /// SR_ keys drop their prefix in the stored string. For example, SR_Position stores as plain
    /// "Position".
    /// </summary>
    public const string SR_TotalResistance = "TotalResistance";//通过此取值转为滑动变阻器的针孔总阻值内阻
    public const string SR_ETotalResistance = "ETotalResistance";//电动滑动变阻器获取阻值
    public const string SR_SliderPositionX = "SliderPositionX";

    //  正在取 的2D属性
    //variable
    public const string SP_PowerOn = "PowerOn";//是否接通电源（true：接通电源）
    /// <summary>
    /// SP_ keys likewise store without their prefix, and SP_Frequency stores as "ACFrequency".
    /// </summary>
    public const string SP_Frequency = "ACFrequency";//交流电的频率
    public const string SP_Voltage = "Voltage";//交流电的峰值电压
    /// <summary>
    /// The Sp_ prefix differs in case from the SP_ constants around it. Its value matches
    /// CurrentDegree above.
    /// </summary>
    public const string Sp_CurrentDegree = "CurrentDegree";//手柄的角度信息（电流值）
    public const string SP_RealVoltage = "RealVoltage";//发电机真正的电压值
    public const string SP_RoteDegree = "RoteDegree";//线圈的旋转角度

    /// <summary>
    /// These are stored under the short strings "HGPos" and "HGIsLoad".
    /// </summary>
    public const string HG_Positions = "HGPos";
    public const string HG_IsLoad = "HGIsLoad";

    public const string RW_MuCuResistance = "MuCuResistance";//铜丝的阻值（设置时设置）
    public const string RW_NiCrResistance = "NiCrResistance";//指定地方的锰铜丝阻值（修改时引线夹时特殊使用)
    public const string RW_NiCrResistance1 = "NiCrResistance1";//指定地方的镍铬丝阻值（修改时引线夹时特殊使用)


    public const string TextContent = "TextContent";

    //step图片路径
    public const string ImageFile = "ImageFile";
    /// <summary>
    /// The literal "type" is also what LabContentData.SetJsonData reads for its content type, and
    /// it equals RaldeDorKey.Type.
    /// </summary>
    public const string StepContentType = "type";
    public const string StepContent = "content";
    /// <summary>
    /// Step entries use lowercase keys ("type", "content", "id"), unlike the capitalised keys
    /// elsewhere in this class.
    /// </summary>
    public const string StepContentID = "id";

    //居里定律 - 角色ID，步骤序号，分步Item
    public const string LabSceneID = "LabSceneID";
    public const string StepItem = "StepItem";
    public const string StepSortID = "StepSortID";
    public const string StepDisplayID = "StepDisplayID";

    //塞曼效应
    public const string Mass = "Mass";

    //计法计 - 偏角
    public const string Divation = "Divation";

    //五（2）班除了第一组外
    //其他组保存和加载的时候多了线输in_IncreaseY
    public const string TurnZ = "TurnZ";
    public const string CoilZ = "CoilZ";//初始的sLocalPoint.z
    public const string BeltOffsetX = "BeltOffsetX";//皮带的偏差
    //电容器的存取--------------------
    public const string Copper = "Copper";
    public const string CopperType = "CopperType";
    /// <summary>
    /// Stored under the short "CLastZ".
    /// </summary>
    public const string CopperLastZ = "CLastZ";

    public const string Capacitance = "Capacitance";//仿真示波器变电压和电容的输入端值都从这里面存取
    public const string SelectVoltage = "SelectVoltage";
    public const string VoltageUnit = "VoltageUnit";
    public const string CapacitanceValue = "CapacitanceValue";
    public const string CapacitanceUnit = "CapacitanceUnit";
    public const string InductorUnit = "InductorUnit";
    //电动感应（五（6）班）
    public const string HasIronCore = "HasIronCore";
    public const string HasUMagnet = "HasUMagnet";
    public const string HasUMagnetNDown = "HasUMagnetNDown";//U型磁铁是否S极向下
    public const string JSDGTransform = "JSDGTransform";

    public const string DzgyqLeftT = "DzgyqLeftT";
    public const string DzgyqRightT = "DzgyqRightT";


    //电磁感应的线圈
    public const string TurnNum = "TurnNum";
    /// <summary>
    /// ETurnNum and TurnNum are separate keys, so a turn count must be read with the key it was
    /// written with.
    /// </summary>
    public const string ETurnNum = "ETurnNum";//线圈的匝数
    //磁铁的位置开关
    public const string MagnetPosition = "MagnetPosition";

    public const string EjgBrokenType = "EjgBrokenType";
    //U型磁铁的颜色
    public const string UColor = "UColor";
    //晶体二极管的正向压降
    public const string ForwardDrop = "ForwardDrop";

    //电场相关属性、电磁相关属性
    //电场
    public const string Cx = "Cx";
    public const string Cy = "Cy";
    public const string Cz = "Cz";
    /// <summary>
    /// Field keys begin with a lowercase "f" ("fX", "fY", "fZ", "fValue"), while Cx to Cz start in
    /// uppercase.
    /// </summary>
    public const string FX = "fX";
    public const string FY = "fY";
    public const string FZ = "fZ";
    public const string FValue = "fValue";

    public const string MagnetismData = "MagnetismData";//显像管的电磁大小向量
    /// <summary>
    /// Stored as "MagneticVector", a different entry from "MagnetismData" above.
    /// </summary>
    public const string MagneticVector = "MagneticVector";//显像管的电磁大小向量

    public const string MagData = "MagData";

    //U型磁铁
    public const string USize = "USize";
    public const string UMirror = "UMirror";

    public const string ShowMagnetickLine = "ShowMagnetickLine";

    public const string Turns = "Turns";//励磁线圈的匝数
    public const string MagnetVoltage = "MagnetVoltage";

    /// <summary>
    /// Stored as "eleNum" and "nearNum", which are not the same entries as DaoTiEleNum and
    /// DaoTiNearNum further down.
    /// </summary>
    public const string ElectronNumber = "eleNum";
    public const string NearElectronNumber = "nearNum";
    public const string MagnetX = "MagnetX";//电磁炮中套圈的运动位置
    public const string RotateZ = "RotateZ";//套圈中的Rotate角度

    //画笔设置
    public const string Text = "Text";
    //画笔
    public const string Px = "Px";
    public const string Py = "Py";
    public const string Pz = "Pz";

    public const string LeftDeltaHight = "LeftDeltaHight";
    public const string LeftQ = "LeftQ";
    public const string RightDeltaHight = "RightDeltaHight";
    public const string RightQ = "RightQ";

    public const string WYB_Function = "WYB_Function";
    public const string WYB_Magnitude = "WYB_Magnitude";
    public const string WYB_Value = "WYB_Value";

    public const string RedLineID = "RedLineID";
    public const string BlackLineID = "BlackLineID";


    /// <summary>
    /// DZDLR1 to DZDLR4 hold "R1" to "R4", identical to R01Resistance to R04Resistance, so the two
    /// sets cannot hold separate values in one object.
    /// </summary>
    public const string DZDLR1 = "R1";//长棒状导体显示R1上的电势差
    public const string DZDLR2 = "R2";
    public const string DZDLR3 = "R3";
    public const string DZDLR4 = "R4";

    //电流表上的线圈转速快 小线圈效应
    public const string MDaXianQuanState = "MDaXianQuanState";
    public const string XiaoXianQuanXiFu = "XiaoXianQuanXiFu";

    //电流表上的线圈转速慢 大线圈效应
    public const string MXianQuanState = "MXianQuanState";
    public const string DaXianQuanXiFu = "DaXianQuanXiFu";


    //霍尔效应（快慢线圈的配置信息）
    public const string _fV1 = "_fV1";//载电流导体前后两面之间的电压UH1 
    /// <summary>
    /// Underscored names keep their leading underscore in the stored key as well.
    /// </summary>
    public const string _fV2 = "_fV2";//载电流导体左右两面之间的电压UH2
    public const string _fI = "_fI";

    public const string _iStepIndex1 = "_iStepIndex1";
    public const string _iStepIndex2 = "_iStepIndex2";

    public const string _fDistance = "_fDistance";



    //电捣数量 近数量 设置电子和电子的距离 
    public const string DaoTiEleNum = "DaoTiEleNum";//电子数量
    public const string DaoTiNearNum = "DaoTiNearNum";//近电子数量

    public const string DaoTiDistanceNum = "DaoTiDistanceNum";

    //方向 正负
    public const string DaoTiFangXiang = "DaoTiFangXiang";
    public const string DaoTiZhengFu = "DaoTiZhengFu";

    /// <summary>
    /// Six location keys, numbered with two digits from 01 to 06.
    /// </summary>
    public const string DaoTiLocation01 = "DaoTiLocation01";
    public const string DaoTiLocation02 = "DaoTiLocation02";
    public const string DaoTiLocation03 = "DaoTiLocation03";
    public const string DaoTiLocation04 = "DaoTiLocation04";
    public const string DaoTiLocation05 = "DaoTiLocation05";
    public const string DaoTiLocation06 = "DaoTiLocation06";

    //光电效应
    //光子的运动方向
    public const string GuangMinDianZu_Place = "GuangMinDianZu_Place";
    //暗间（玻璃管）的镜面面数
    public const string Muban_Surface = "Muban_Surface";
    //铭牌的面数
    public const string Yingbi_Face = "Yingbi_Face";
    //纸带的移动速度
    public const string Paper_MoveSpeed = "Paper_MoveSpeed";
    //显微镜的测量环圈数
    public const string MiaoBiao_RingInterval = "MiaoBiao_RingInterval";

    public const string OpticsProperties = "OpticsProperties";//光学（凸透镜类）属性/参数

}
