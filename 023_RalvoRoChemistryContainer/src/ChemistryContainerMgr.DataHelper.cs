/*
 * Collects the shared argument checks run before channels and amounts are touched, and the string
 * keys that name artifact and container properties in the engine's parameter dictionaries. Each
 * Check method returns false and writes an error log on bad input, so callers can return early
 * without logging themselves. Several ArtifactProperty strings also serve as expected enum names,
 * because operation and physical type values are turned into strings and compared against them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryEngine.Math;

namespace RalvoRo.ChemistryContainer
{
    static class DataHelper
    {
        /// <summary>
        /// Shared empty lists. They are ordinary List instances, so anything added to one would be
        /// seen by every user; callers must treat them as read-only.
        /// </summary>
        public static readonly List<Channel> NULL_LIST_CHANNEL = new List<Channel>(0);
        public static readonly List<OwnerDrug> NULL_LIST_OWNERDRUG = new List<OwnerDrug>(0);

        /// <summary>
        /// Negative amounts always fail, and zero fails only when isAllowZero is false. Example:
        /// CheckAmount(0, false) is false, while CheckAmount(0, true) and CheckAmount(2.5, false)
        /// are true. NaN fails neither comparison and is accepted.
        /// </summary>
        public static bool CheckAmount(double amount, bool isAllowZero)
        {
            if (0 > amount)
            {
                Logger.ErrorLog("Amount Less Than Zero");
                return false;
            }
            else if (!isAllowZero && 0 == amount)
            {
                Logger.ErrorLog("Amount Equals Zero");
                return false;
            }
            return true;
        }

        public static bool CheckAngle(double angle)
        {
            // Both ends are inclusive: 0 and 180 pass, while -0.1 and 180.5 fail.
            if (0 > angle || 180 < angle)
            {
                Logger.ErrorLog("Angle is out of Range");
                return false;
            }
            return true;
        }

        public static bool CheckOwnerID(string ownerID)
        {
            if (string.IsNullOrEmpty(ownerID))
            {
                Logger.ErrorLog("OwnerID is Null");
                return false;
            }
            return true;
        }

        public static bool CheckChannelName(string channelName)
        {
            if (string.IsNullOrEmpty(channelName))
            {
                Logger.ErrorLog("ChannelName is Null");
                return false;
            }
            return true;
        }

        public static bool CheckChannel(string ownerID, string channelName)
        {
            // Either string being null or empty fails with one shared message, so the log does not
            // say which argument was bad.
            if (string.IsNullOrEmpty(ownerID) || string.IsNullOrEmpty(channelName))
            {
                Logger.ErrorLog("OwnerID or ChannelName is Null");
                return false;
            }
            return true;
        }

        /// <summary>
        /// channel must be non-null, and the error path also reads channel.Owner.Name. True means
        /// the channel has no link yet.
        /// </summary>
        public static bool CheckChannelNoLink(Channel channel)
        {
            if (channel.Linkdata == null)
            {
                return true;
            }
            Logger.ErrorLog("{0}-{1} Link Already Exist",channel.Owner.Name,channel.Name);
            return false;
        }

        /// <summary>
        /// Passes only when channel1 has link data whose linkChannel is channel2. Only channel1's
        /// side is checked; channel2's own link data is not examined.
        /// </summary>
        public static bool CheckChannelLink(Channel channel1, Channel channel2)
        {
            if (channel1.Linkdata == null)
            {
                Logger.ErrorLog("No Link!");
                return false;
            }
            if (channel1.Linkdata.linkChannel == channel2)
            {
                return true;
            }
            Logger.ErrorLog("Link is not Match!");
            return false;
        }


    }

    static class DrugHelper
    {
        public static ArtifactUnitType GetUnitType(PhysicalType phyType)
        {
            // The engine has only g and ml; gas and every other type, solid included, move in ml.
            return ArtifactUnitType.ml;
        }

    }

    /// <summary>
    /// 属性枚举
    /// </summary>
    static class ArtifactProperty
    {
        //物质属性 **
        public static readonly string ArtifactID = "ArtifactID";//实体物的ID

        public static readonly string CnName = "CnName";
        public static readonly string IsFlammable = "IsFlammable";//(ok) 是否可燃
        public static readonly string PhyType = "PhyType";//(ok) 物质类型
        public static readonly string OperateTypes = "OperateTypes";//(ok) 操作类型
        /// <summary>
        /// The stored key is the string "ShType", not the field name, so lookups must go through
        /// this field.
        /// </summary>
        public static readonly string ShapeType = "ShType";//(ok) 外形
        public static readonly string ArtOperateTypeData = "ArtOperateTypeData";//获取一次事件包含的所有操作类型
        public static readonly string MatterInfos = "MatterInfos";
        /// <summary>
        /// Volume and Mass must hold boxed double values, because EngineDrug casts them straight to
        /// double on TakeOut.
        /// </summary>
        public static readonly string Volume = "Volume";
        public static readonly string Mass = "Mass";

        public static readonly string ContainerID = "ContainerID";//(ok) 上级容器ID

        /// <summary>
        /// EngineDrug writes the other container of a transfer here: the destination on TransOut,
        /// the source on TransIn, and the artifact's own ContainerID on TakeOut.
        /// </summary>
        public static readonly string LinkContainerID = "LinkContainerID";

        //容器属性 **
        public static readonly string ArtifactCount = "ArtifactCount";//放入数量
        public static readonly string IsBeamLight = "IsBeamLight";//是否激光
        public static readonly string IsElectric = "IsElectric";//是否通电
        public static readonly string IsOnFire = "IsOnFire";//是否起火
        public static readonly string IsShock = "IsShock";//是否放电
        public static readonly string IsStir = "IsStir";//是否搅拌
        public static readonly string LightPower = "LightPower";//是否光源
        public static readonly string Pressure = "Pressure";//压力
        public static readonly string PureHeatAmount = "PureHeatAmount";
        public static readonly string SpecHeatCoefficient = "SpecHeatCoefficient";
        public static readonly string SpeedRate = "SpeedRate";//(ok) 反应速率

        public static readonly string Temperature = "Temperature";
        /// <summary>
        /// Holds the matter names EngineDrug derives from MatterInfos, with duplicates removed.
        /// </summary>
        public static readonly string MatNames = "MatNames";//放入的物质的名称
        public static readonly string ElectricCurrent = "ElectricCurrent";//(ok)电流
        public static readonly string ElectricPotential = "ElectricPotential";//(ok)电势
        public static readonly string matName = "matName";
        public static readonly string color = "color";
        public static readonly string massPercent = "massPercent";
        public static readonly string volumePercent = "volumePercent";

        public static readonly string ChangeVolume = "ChangeVolume";
        public static readonly string ChangeMass = "ChangeMass";
        /// <summary>
        /// EngineDrug uses None as the ShapeType value for liquids and solutions.
        /// </summary>
        public static readonly string None = "None";
        public static readonly string Add = "Add";
        public static readonly string New = "New";
        /// <summary>
        /// TransIn, TransOut and TakeOut are matched against notifyType.ToString() in EngineDrug,
        /// so each must spell its enum member name exactly.
        /// </summary>
        public static readonly string TransIn = "TransIn";
        public static readonly string TransOut = "TransOut";
        public static readonly string TakeOut = "TakeOut";
        public static readonly string TakeAway = "TakeAway";
        public static readonly string Mix = "Mix";
        public static readonly string Mixed = "Mixed";
        public static readonly string React = "React";
        public static readonly string Delete = "Delete";
        public static readonly string Solution = "Solution";
        /// <summary>
        /// Gas, Liquid and Solution are compared with the PhysicalType name stored under PhyType,
        /// and Smog is written as the shape for gas.
        /// </summary>
        public static readonly string Gas = "Gas";
        public static readonly string Solid = "Solid";
        public static readonly string Liquid = "Liquid";
        public static readonly string Block = "Block";        
        public static readonly string Powder = "Powder";
        public static readonly string Flocculent = "Flocculent";
        public static readonly string Flake = "Flake";
        public static readonly string Filiform = "Filiform";
        public static readonly string Strip = "Strip";
        public static readonly string Graininess = "Graininess";
        public static readonly string Globular = "Globular";
        public static readonly string Smog = "Smog";
        public static readonly string Suspension = "Suspension";
        public static readonly string True = "True";
        public static readonly string False = "False";

        //**=====================添加存储的数据======================
        public static readonly string Formula = "Formula";//**
        public static readonly string State = "State";//**
        //**======================================
        public static readonly string PhenomenonDesc = "PhenomenonDesc";/////////***********存储数据
        public static readonly string PhenomenonID = "PhenomenonID";
        public static readonly string PhenomenonState = "PhenomenonState";
        public static readonly string PhenomenonType = "PhenomenonType";

        //**====================添加描述数据========================
        public static readonly string position = "position";
        public static readonly string relatedArtifacts = "relatedArtifacts";
        public static readonly string relatedMatters = "relatedMatters";


    }
}
