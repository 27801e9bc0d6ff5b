/*
 * Records one opening of a reaction owner: its name, flow rate, height, angle (kept in step with a
 * radian value), pressure and open or closed switch, plus an optional LinkData that ties it to
 * another channel or to a container. Setters check their input, write a line to the log and report
 * success as a bool. Links are set from outside through AddLink. RemoveLink clears both ends: the
 * partner channel's link, or the container's external-channel entry. A list of physical types
 * decides which kinds of material the channel lets pass.
 */
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 容器通道值记录
    /// </summary>
    internal class Channel
    {
        /// <summary>
        /// 通道名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }
       
        /// <summary>
        /// 流速（液体）
        /// </summary>
        public double Rate
        {
            get;
            private set;
        }
        /// <summary>
        /// 开关
        /// </summary>
        public bool IsClose
        {
            get;
            private set;
        }
        /// <summary>
        /// 联通高度
        /// </summary>
        public double LinkHeight
        {
            get;
            private set;
        }
        /// <summary>
        /// 通道角度  0°-90°
        /// </summary>
        public double Angle
        {
            get { return angle; }
            // Setting Angle also recomputes Radian through MathFormular.GetRadian, so the two stay
            // in step only when the angle is written through this setter.
            private set { angle = value; Radian = MathFormular.GetRadian(angle); }
        }
        /// <summary>
        /// Backing field for Angle; assigning it directly would leave Radian stale.
        /// </summary>
        double angle;
        /// <summary>
        /// 通道角度对应的弧度
        /// </summary>
        public double Radian {get; private set;}
        /// <summary>
        /// 通道高度
        /// </summary>
        public double Height {get; private set; }
        /// <summary>
        /// 通道压强
        /// </summary>
        public double Pressure {get;private set;}       
        /// <summary>
        /// 通道所属的对象
        /// </summary>
        public ReactionOwner Owner
        {
            get;
            private set;
        }
        /// <summary>
        /// Null means the channel has no link. Only AddLink sets it and only RemoveLinkData clears
        /// it.
        /// </summary>
        internal LinkData Linkdata
        {
            get
            {
                return linkdata;
            }
        } LinkData linkdata = null;
        /// <summary>
        /// By default a new channel passes gas, solid, liquid and solution; SetPhysicalTypes may
        /// replace this list, even with null.
        /// </summary>
        private List<PhysicalType> transferablePhysicalTypes = new List<PhysicalType>() { PhysicalType.Gas,PhysicalType.Solid,PhysicalType.Liquid,PhysicalType.Solution };

        /// <summary>
        /// Only the owner is recorded here; name, rate, height and angle keep their defaults until
        /// SetChannelData succeeds. LogInfo and several error logs read Owner.Name and
        /// Owner.OwnerID, so a non-null owner is expected.
        /// </summary>
        public Channel(ReactionOwner owner)
        {
            Owner = owner;
        }
        /// <summary>
        /// 初始化通道
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetChannelData(ChannelData data)
        {
            //数据有效性
            var valid = data.height >= 0 && data.rate > 0 && data.angle >= 0 && data.angle <= 180 && !string.IsNullOrEmpty(data.name);
            // The check needs height ≥ 0, rate > 0, an angle from 0 to 180 inclusive and a
            // non-empty name. For example rate 0 fails here, nothing is assigned and the method
            // returns false.
            if (!valid)
            {
                Logger.ErrorLog("Config Error! height：{0} rate：{1} angle：{2} name：{3}", data.height.ToString(), data.rate.ToString(), data.angle.ToString(), data.name);
                return false;
            }
            Height = data.height;
            Name = data.name;
            Rate = data.rate;
            Angle = data.angle;
            // A freshly set-up channel always starts closed, so calling SetClosed(true) right
            // after this logs a repeat error and returns false.
            IsClose = true;//默认为关

            return true;
        }
        /// <summary>
        /// 获取通道关联的无限物质的Owner
        /// 无限物质可能是水 空气
        /// </summary>
        /// <returns></returns>
        public ReactionOwner GetLinkOwner()
        {
            if (linkdata != null)
            {
                // A channel link gives the partner channel's owner and a container link gives the
                // container itself. No link, a missing target or any other link type gives null.
                switch (linkdata.linkType)
                {
                    case LinkType.LinkToChannel:
                        if (linkdata.linkChannel != null && linkdata.linkChannel.Owner != null)
                        {
                            return linkdata.linkChannel.Owner;
                        }
                        break;
                    case LinkType.LinkContainer:
                        if (linkdata.linkContainer != null)
                        {
                            return linkdata.linkContainer;
                        }
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取连接的另一个通道
        /// </summary>
        /// <returns></returns>
        public Channel GetLinkChannel()
        {
            return linkdata?.linkChannel;
        }
        /// <summary>
        /// 获取另一个管道的高度
        /// </summary>
        /// <returns></returns>
        public double GetLinkChannelHeight()
        {
            // Gives 0 when there is no link or the link holds no channel, so callers get a usable
            // height in both cases.
            return GetLinkChannel()?.Height ?? 0;
        }
        public void AddLink(LinkData linkdata)
        {
            // Any link already present is replaced without unlinking its partner, so callers such
            // as CombineOwner.CreateLink first check that Linkdata is null.
            this.linkdata = linkdata;
            LogInfo("Add Link,LinkType:{0}", linkdata.isClosed ?"Close":"Open");
        }
        public void RemoveLinkData()
        {
            LogInfo("Remove Link");
            linkdata = null;
            // LinkHeight only has meaning while linked (SetLinkHeight refuses an unlinked
            // channel), so it is reset to 0 together with the link.
            LinkHeight = 0;
        }
        public void RemoveLink()
        {
            if (linkdata != null)
            {
                // Unlinking is done from both ends. A channel link clears the partner's LinkData
                // and then this one. A container link asks the container to drop this channel from
                // its external channels. If the partner reference is null, nothing is cleared.
                switch (linkdata.linkType)
                {
                    case LinkType.LinkToChannel:
                        {
                            if(Linkdata.linkChannel!=null)
                            {
                                linkdata.linkChannel.RemoveLinkData();
                                RemoveLinkData();
                            }
                        }
                        break;
                    case LinkType.LinkContainer:
                        {
                            if (Linkdata.linkContainer != null)
                            {
                                linkdata.linkContainer.RemoveExternalChannel(this);
                                RemoveLinkData();
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 设置通道连接的开关
        /// </summary>
        /// <param name="isClosed"></param>
        /// <returns></returns>
        public bool SetLinkDataClosed(bool isClosed)
        {
            // Acts on the link's own switch, not on IsClose. Returns false when there is no link
            // and otherwise whatever LinkData.SetClosed returns.
            return linkdata?.SetClosed(isClosed) ?? false;
        }
        /// <summary>
        /// 设置开关(手动)
        /// </summary>
        /// <param name="isClose"></param>
        /// <returns></returns>
        public bool SetClosed(bool isClose)
        {
            // Returns true only when the state really changes. Setting the same value again is
            // logged as an error and returns false.
            if (IsClose != isClose)
            {
                IsClose = isClose;            
                LogInfo(isClose ? "Close" : "Open");
                return true;
            }
            else
            {
                Logger.ErrorLog("{0}-{1} Repeat Set {2}",Owner.Name,Name, isClose?"Close":"Open");
                return false;
            }
        }

        /// <summary>
        /// 设置流速
        /// </summary>
        /// <param name="rate"></param>
        /// <returns></returns>
        public bool SetRate(double rate)
        {
            // Zero and negative rates are rejected and the old rate stays.
            if(rate<=0)
            {
                Logger.ErrorLog("Less Then or Equal to Zero");
                return false;
            }
            Rate = rate;
            LogInfo("Set Rate {0}", Rate.ToString());
            return true;
        }
        /// <summary>
        /// 设置连接高度（属于关系信息，目前先不考虑指令调整方案）
        /// </summary>
        /// <param name="height"></param>
        /// <returns></returns>
        public bool SetLinkHeight(double height)
        {
            // A link height can only be stored while a link exists, which is why CombineOwner
            // calls this after AddLink.
            if(Linkdata==null)
            {
                Logger.ErrorLog("{0}-{1} No Link! ,OwnerID:{2}", Owner.Name, Name , Owner.OwnerID);
                return false;
            }
            LinkHeight = height;
            LogInfo("Link Height {0}", LinkHeight.ToString());
            return true;
        }
        /// <summary>
        /// 设置倾斜角度
        /// </summary>
        /// <param name="angel"></param>
        /// <returns></returns>
        public bool SetAngle(double angel)
        {
            // Validation is left to DataHelper.CheckAngle. On failure both Angle and Radian keep
            // their old values.
            if (!DataHelper.CheckAngle(angel))
            {
                return false;
            }
            Angle = angel; 
            LogInfo("Set Angle {0}", angle.ToString());
            return true;
        }
        /// <summary>
        /// 设置通道类型（试瓶支持的通道操作需要单独的通道类型）
        /// </summary>
        /// <param name="transferablePhysicalTypes"></param>
        /// <returns></returns>
        public bool SetPhysicalTypes(List<PhysicalType> transferablePhysicalTypes)
        {
            // The caller's list object itself is kept, so later changes the caller makes to that
            // list change what this channel lets pass. Passing null blocks every type until
            // AddPhysicalType creates a new list.
            this.transferablePhysicalTypes = transferablePhysicalTypes;
            LogInfo("Set PhyTypes");
            return true;
        }
        /// <summary>
        /// 添加通道支持传输的材料类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool AddPhysicalType(PhysicalType type)
        {
            // A null list is replaced by an empty one before adding, so this also recovers from
            // SetPhysicalTypes(null).
            if (transferablePhysicalTypes == null)
            {
                transferablePhysicalTypes = new List<PhysicalType>();
            }
            // Duplicates are refused, so each type appears at most once when added through this
            // method.
            if (transferablePhysicalTypes.Contains(type)== false)
            {
                transferablePhysicalTypes.Add(type);
                LogInfo("Add Physical Type {0}", type.ToString());
                return true;
            }
            Logger.ErrorLog("Contains Physical Type");
            return false;
        }
        /// <summary>
        /// 移除通道支持传输的材料类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool RemovePhysicalType(PhysicalType type)
        {
            // A null list or a type not in the list both yield false.
            var res = transferablePhysicalTypes?.Remove(type) ?? false;
            if(res)
            {
                LogInfo("Remove Physical Type {0}", type.ToString());
            }
            else
            {
                Logger.ErrorLog("No Physical Type");
            }
            return res;
        }
        /// <summary>
        /// 查询通道是否支持传输的材料类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool AllowPhysicalTypePass(PhysicalType type)
        {
            // A null list means nothing may pass.
            if(transferablePhysicalTypes==null)
            {
                return false;
            }
            return transferablePhysicalTypes.Contains(type);
        }
        /// <summary>
        /// 设置压强
        /// </summary>
        /// <param name="pressure"></param>
        public void SetPressure(double pressure)
        {
            // Stored as given, without range checks or logging.
            Pressure = pressure;
        }

        /// <summary>
        /// 当前通道所属对象的日志信息输出
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        private void LogInfo(string format, params string[] args)
        {
            // Produces lines like "OwnerName-ChannelName message ,OwnerID:id", so each log entry
            // names both the owner and the channel.
            Logger.InfoLog(string.Format("{0}-{1} {2} ,OwnerID:{3}",Owner.Name,Name,
                string.Format(format, args),Owner.OwnerID));
        }


    }
}
