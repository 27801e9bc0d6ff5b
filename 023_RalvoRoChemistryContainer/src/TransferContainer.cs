/*
 * A transferable container built from configuration: it gets a name, a height, a shape whose
 * volume is derived from that height, channels, a heat medium, bound components and its
 * processors, in that order. Its geometry queries hand geometryShape, heights and radians to
 * CalculateVolume to turn liquid volumes into levels, channel thresholds and back again. The
 * venting logic decides whether each channel leads to open air, taking into account its link's
 * switch, whether it sits below the liquid, and any chain of pipes behind it. The pressure helpers
 * ask the pressure processor what pressure would result from added liquid or gas.
 */
using RalvoRo.ChemistryContainer.GeometryUtilities;
using RalvoRo.ChemistryEngine.Core;
using RalvoRo.ChemistryEngine.Data;
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 可转移容器
    /// </summary>
    internal class TransferContainer: ReactionOwner 
    {
        private ContainerShape geometryShape;

        internal bool OnCreate(int type)
        {
            // A type with no configuration yields null data, which SetContainerData rejects with
            // an error.
            var data = ChemistryContainerData.GetInstance().Containerconfig.GetContainerDataByType(type);
            return SetContainerData(data);
        }
        /// <summary>
        /// 初始化容器
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal bool SetContainerData(ContainerData data)
        {
            if (data == null)
            {
                Logger.ErrorLog("Config Error!");
                return false;
            }
            if (!SetName(data.ContainerName))
            {
                return false;
            }
            // The height must be set before the shape, because SetContainerShape uses
            // containerHeight to compute the volume.
            if(!SetContainerHeight(data.Height))
            {
                return false;
            }
            if(!SetContainerShape(data.Containershape))
            {
                return false;
            }
            if(!CreateInternalChannels(data.ChannelDatas))
            {
                return false;
            }
            if(!CreateHeatMedium(data.HeatRate))
            {
                return false;
            }
            //组件绑定
            if (!BindComponent())
                return false;

            //初始化主处理器
            CreateProcessor();

            // Runs after CreateProcessor; the pressure helpers below depend on pressureProcessor,
            // which is created there.
            SetOwnerPara();
            return true;
        }
       

        /// <summary>
        /// 设置容器的形状（容器体积计算依赖形状）
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private bool SetContainerShape(ContainerShape shape)
        {
            if(shape==null)
            {
                Logger.ErrorLog("ContainerShape Error");
                return false;
            }
            geometryShape = shape;
          
            // Full volume is computed upright (radian 0) at the container height. A non-positive
            // result fails creation, though geometryShape stays assigned.
            ContainerVolume =  CalculateVolume.GetVolumeByShape(geometryShape, containerHeight,0);
            return ContainerVolume > 0;
        }
       
    
        /// <summary>
        /// 创建处理组件
        /// </summary>
        protected override void CreateProcessor()
        {          
            // Each processor is handed this container.
            drugProcessor = new ContainerDrugProcessor(this);
            pressureProcessor = new ContainerPressureProcessor(this);
            transferProcessor = new ContainerTransferProcessor(this);
            heatProcessor = new HeatProcessor(this);
            operateProcessor = new OperateProcessor(this);
            engineNotifyProcessor = new EngineNotifyProcessor(this);
        }
        /// <summary>
        /// 销毁容器时的处理
        /// 移除所有链接
        /// 移除所有外部管路
        /// 移除所有热媒介块的链接
        /// 清理引擎对象
        /// </summary>
        internal override void OnDestroy()
        {
            // Links and external channels are removed before the base cleanup runs.
            RemoveAllLink();
            RemoveAllExternalChannel();
            RemoveAllLinkHeatMedium();
            base.OnDestroy();
        }

        /// <summary>
        /// 检查通道是否排气
        /// 在关联外部管路有水的时候 内部通道会无法排气
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool IsChannelLinkAir(Channel channel)
        {
            // Internal channel: vented when its link is open or, if it has no link, when its own
            // switch is open.
            if (internal_channels.ContainsValue(channel))
            {
                if (channel.Linkdata != null)
                {
                    return !channel.Linkdata.isClosed;
                }
                else
                {
                    return !channel.IsClose;
                }
            }
            else if (IsChannelUnderWater(channel))
            {
                // An external channel below the liquid surface cannot vent.
                return false;
            }
            else if (channel.Owner is TransferPipe)
            {
                List<TransferPipe> record;
                Channel closedChannel;
                TransferContainer endLinkContainer;
                // Pipe channel: when CheckPipes returns true there is no venting. Otherwise the
                // channel is vented when the pipe chain record is empty or ends at no container.
                if ((channel.Owner as TransferPipe).CheckPipes(channel, out record, out closedChannel, out endLinkContainer))
                {
                    return false;
                }
                return record == null || record.Count <= 0 || endLinkContainer == null;
            }
            else
            {
                // Other external channels are judged by their link's switch. These channels were
                // linked when they were added as external channels.
                return !channel.Linkdata.isClosed;
            }
        }
        /// <summary>
        /// 检查整个容器是否排气
        /// </summary>
        /// <returns></returns>
        public bool IsContainerLinkAir()
        {
            // One vented channel is enough. Internal channels are checked before external ones.
            foreach (var channel in internal_channels)
            {
                if (IsChannelLinkAir(channel.Value))
                {
                    return true;
                }
            }
            foreach (var channel in external_channels)
            {
                if (IsChannelLinkAir(channel))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 目标通道以外 已经排气的其他内部通道数
        /// 用于检测排空信息 当此方法返回0时 当前容器的其他内部通道都不满足排空条件
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="pressure"></param>
        /// <returns></returns>
        internal int GetAnotherPassChannelCount(Channel channel, double pressure)
        {
            var passChannelCount = 0;
            foreach (var item in internal_channels)
            {

                // Counts only internal channels other than the given one.
                if (
                    item.Value != channel
                    && IsChannelLinkAir(item.Value)
                    )
                {
                    passChannelCount++;
                }
            }
            return passChannelCount;
        }
        /// <summary>
        /// 通道在液面下
        /// 传入的通道在内部通道时 判断内部通道的体积
        /// 外部体积时 判断通道连接的内部通道的体积
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        internal bool IsChannelUnderWater(Channel channel)
        {
            // No liquid, or an amount approximately 0, means no channel is under water.
            if (0 > LiquidVolume || MathFormular.Approximate(0d,LiquidVolume))
            {
                return false;
            }
            if (internal_channels.ContainsValue(channel))
            {
                // An internal channel is submerged when the liquid volume reaches the volume that
                // fills the container up to the channel's height at the channel's angle.
                return LiquidVolume >= GetVolumeThresholdValue(channel);
            }
            else
            {
                return IsExternalChannelUnderWater(channel, LiquidVolume);
            }
        }
        /// <summary>
        /// 当前通道是否在液面下
        /// 通道是容器的外部通道
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        private bool IsExternalChannelUnderWater(Channel channel,double volume)
        {
            var linkChannel = channel.GetLinkChannel();
            // An external channel uses its linked channel's geometry to get a liquid height and
            // compares it with its own LinkHeight. Without a linked channel it is never submerged.
            return linkChannel != null && GetLiquidHeight(volume,linkChannel) > channel.LinkHeight ;
        }
        /// <summary>
        /// 通过压强获取传输的气体体积
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        internal double GetTransferGasVolume(double pressure)
        {
            // The current GasVolume minus the gas volume the remaining free space would hold at
            // the given pressure; the free space is scaled by 0.001 before the call.
            return GasVolume - MathFormular.GetGasVolume(pressure, heatProcessor.KTemperatrue, GetRemainVolume() * 0.001);
        }
        /// <summary>
        /// 通过增加液体体积后的压强 
        /// 先占用器皿里的空气
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="liquidVolume"></param>
        /// <returns></returns>
        internal double GetPressureByLiquidVolume(Channel channel, double liquidVolume)
        {
            // Gives 0 when pressureProcessor is null, that is before CreateProcessor has run.
            return pressureProcessor?.CalculatePressure(channel, LiquidVolume + liquidVolume, GasVolume) ?? 0;
        }
        /// <summary>
        /// 通过增加气体体积后的压强 
        /// 先占用器皿里的空气
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="gasVolume"></param>
        /// <returns></returns>
        internal double GetPressureByGasVolume(Channel channel, double gasVolume)
        {
            return pressureProcessor?.CalculatePressure(channel, LiquidVolume, GasVolume + gasVolume) ?? 0;
        }
        /// <summary>
        /// 通过增加气体和液体体积后的压强 
        /// 先占用器皿里的空气   
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="liquidVolume"></param>
        /// <param name="gasVolume"></param>
        /// <returns></returns>
        internal double GetPressureByVolume(Channel channel, double liquidVolume, double gasVolume)
        {
            return pressureProcessor?.CalculatePressure(channel, LiquidVolume + liquidVolume, GasVolume + gasVolume) ?? 0;
        }

        /// <summary>
        /// 通过通道信息获取 单位体积(μL)
        /// </summary>
        /// <returns></returns>
        public double GetVolumeThresholdValue(Channel channel)
        {
            // Converts the channel's height and angle into the liquid volume that reaches that
            // channel.
            return CalculateVolume.GetVolumeByShape(geometryShape, channel.Height, channel.Radian);
        }
        /// <summary>
        /// 通过液体体积获取液面高度（u）
        /// </summary>
        /// <param name="volume">液体体积 微升</param>
        /// <returns></returns>
        public override double GetLiquidLevel(double volume)
        {
            // An invalid volume gives level 0 instead of an error. Otherwise the current
            // RotationRadian is used.
            if(!DataHelper.CheckAmount(volume, true))
            {
                return 0;
            }
            return CalculateVolume.GetLevelByShape(geometryShape, volume, containerHeight, RotationRadian);
        }
        /// <summary>
        /// 通过液体体积 倾角 通道高度获取液面高度（u）
        /// </summary>
        /// <param name="volume">液体体积 微升</param>
        /// <returns></returns>
        public override double GetLiquidLevel(string channelName, double angle, double volume)
        {
            if(!DataHelper.CheckAmount(volume,false) || !DataHelper.CheckAmount(ContainerVolume,false) ||
                !DataHelper.CheckAngle(angle))
            {
                return 0;
            }
            var channel = GetChannelByName(channelName);
            if(channel!=null)
            {
                // Uses the channel's height instead of the container height, and the given angle
                // instead of the current rotation.
                return CalculateVolume.GetLevelByShape(geometryShape, volume, channel.Height,
                  MathFormular.GetRadian(angle));
            }
            return 0;
        }
        /// <summary>
        /// 通过体积和通道的高度获取液面高度（u）
        /// 内部通道体积和高度都有一个对应关系 理论上高度对应这个体积
        /// 外部通道的体积  由连接高度决定
        /// </summary>
        /// <param name="volume"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public double GetLiquidHeight(double volume, double height)
        {
            // This overload uses the container's current RotationRadian, while the Channel
            // overload below uses the channel's own radian.
            return CalculateVolume.GetLiquidHeightByShape(geometryShape, volume, height, RotationRadian);
        }
        public double GetLiquidHeight(double volume, Channel channel)
        {
            return CalculateVolume.GetLiquidHeightByShape(geometryShape, volume, channel.Height, channel.Radian);
        }
        /// <summary>
        /// 获取容器剩余的体积
        /// </summary>
        /// <returns></returns>
        internal double GetRemainVolume()
        {
            return ContainerVolume - LiquidVolume;
        }
        /// <summary>
        /// 根据指定通道 获取超过的溶液体积
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        internal double GetOverLiquidVolume(Channel channel)
        {
            // No liquid gives 0. Otherwise the result may be negative, for example liquid 300
            // against a threshold of 500 gives -200.
            if (0 >= LiquidVolume)
            {
                return 0;
            }
            var threshold = 0d;
            if (internal_channels.ContainsValue(channel))
            {
                threshold = GetVolumeThresholdValue(channel);
            }
            else
            {
                // An external channel has no fixed threshold volume, so it is searched for with 20
                // bisection steps over 0 to the current liquid volume.
                threshold = GetExternalChannelLiquidVolume(0, LiquidVolume, channel.LinkHeight, channel.GetLinkChannelHeight(), 20);
            }
            return LiquidVolume - threshold;
        }
        /// <summary>
        /// 内部通道连接外部通道计算时
        /// 外部通道的高度 由连接高度决定
        /// 液面体积 通道高度 根据倾斜角变化 对应体积不同
        /// 用二分法
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="channelHeight"></param>
        /// <param name="linkChannelHeight"></param>
        /// <returns></returns>
        private double GetExternalChannelLiquidVolume(double min, double max, double channelHeight, double linkChannelHeight, int iteratorTimes)
        {
            // Bisection on volume; it expects liquid height to rise with volume. With range 0 to
            // 1000 the first probe is 500; a height above the target narrows the range to 0 to
            // 500, and the next probe is 250. After 20 steps the range is about 0.001 wide, and
            // the midpoint is returned.
            double mid = 0.5 * (min + max);
            if (iteratorTimes > 0)
            {
                var levelResult = GetLiquidHeight(mid, linkChannelHeight);
                // Returns early once the height is close enough to the target, as judged by
                // MathFormular.Approximate.
                if (MathFormular.Approximate(levelResult, channelHeight))
                {
                    return mid;
                }
                if (levelResult > channelHeight)
                {
                    return GetExternalChannelLiquidVolume(min, mid, channelHeight, linkChannelHeight, iteratorTimes - 1);
                }
                else
                {
                    return GetExternalChannelLiquidVolume(mid, max, channelHeight, linkChannelHeight, iteratorTimes - 1);
                }
            }
            return mid;
        }
        /// <summary>
        /// 通过温度获取气体体积 单位微升
        /// </summary>
        /// <returns></returns>
        protected override double GetGasVolume()
        {
            // Gas volume for the whole container at the current heat processor temperature. The
            // container volume is scaled by 0.001 before the call, and a fixed constant is passed
            // as the first argument.
            return MathFormular.GetGasVolume(110.24400512538898, heatProcessor.KTemperatrue, ContainerVolume * 0.001);
        }
    }
}
