/*
 * Shared enums and key strings for the container model: geometry shape kinds, container shape
 * kinds, link kinds, owner data kinds, and the string constants in DataKey that name data keys.
 */
using System;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 几何体类型
    /// </summary>
    enum GeometryShapeType
    {
        /// <summary>
        /// Invalid is 0, the value an unset GeometryShapeType field holds.
        /// </summary>
        Invalid = 0,                //default

        /// <summary>
        /// The members after Invalid take implicit values in order, Cylinder = 1 through
        /// RoundTableICone = 15. Inserting or reordering members renumbers every later one.
        /// </summary>
        Cylinder,                   //圆柱
        ICylinder,                  //倒圆柱
        Cone,                       //圆锥
        ICone,                      //倒圆锥
        IRoundTable,                //狗头状台形 倒圆台 上小 下大的不规则台形
        CylinderRoundTable,         //下圆柱 + 上大圆台(上大下小)

        RoundTableCylinder,         //上大圆台(上大下小) + 下圆柱
        CylinderSphere,             //下圆柱  + 上大球体
        SphereCylinder,             //上球体(全部的球体) + 下圆柱

        CylinderRoundTableCylinder, //下圆柱 + 中圆台(上大下小) + 顶 圆柱
        CylinderRoundTableICone,    //下圆柱 + 顶部上大圆台(上大下小) + 圆锥倒置

        ConeIRoundTableCylinder,    //下锥体（圆锥倒置） + 中 倒圆台(狗头状台形)(上小下大) + 顶 圆柱 反的
        IRoundTableCylinder,        //下高度超出圆柱半径的圆台（也就是发圆台） + 顶部普通圆柱
        Sphere,                     //球体
        RoundTableICone             //普通圆台 + 倒圆锥
    }

    /// <summary>
    /// Values are explicit and start at 1, so default(ContainerShapeType), which is 0, matches no
    /// named member.
    /// </summary>
    enum ContainerShapeType
    {
        cylinder = 1,
        roundTable = 2,
        sphere = 3,
        cone = 4,
        invertedRoundTable = 5,
        invertedCone = 6
    }

    enum LinkType
    {
        /// <summary>
        /// LinkType starts at 0, so an unset value reads as LinkToChannel.
        /// </summary>
        LinkToChannel = 0,    //通道间的连接
        LinkContainer = 1    //容器间的连接
    }

    enum OwnerDataType
    {
        /// <summary>
        /// As with ContainerShapeType, 0 is not a named OwnerDataType.
        /// </summary>
        Container = 1,      //单容器
        Pipe = 2,           //管道
        CombineContainer = 3    //组合容器
    }

    static class DataKey
    {
        /// <summary>
        /// Each constant is a case-sensitive key string, and changing one changes the key at every
        /// use of that constant.
        /// </summary>
        public const string Key_NAME = "Name";
        public const string Key_TYPE = "Type";
        public const string Key_CONTAINERS = "Containers";
        public const string Key_LINKDATAS = "LinkDatas";
        public const string Key_PIPE = "Pipe";
        public const string Key_SHAPE = "Shape";
        public const string Key_HEIGHT = "Height";
        public const string Key_MAXVOLUME = "MaxVolume";
        public const string Key_CHANNELS = "Channels";
        public const string Key_HEATRATE = "HeatRate";
        public const string Key_RADIUS = "Radius";
        public const string Key_LENGTH = "Length";
        public const string Key_STARTCHANNEL = "StartChannel";
        public const string Key_ENDCHANNEL = "EndChannel";
        public const string Key_CONTAINERTYPE = "ContainerType";
        public const string Key_CONTAINER = "Container";
        public const string Key_COMBINECONTAINER = "CombineContainer";
    }
}
