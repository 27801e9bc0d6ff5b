/*
 * Computes the pressure at each channel port of a container as a gas term plus a liquid-column
 * term, and writes it onto the channels. UpdateChannelPressure sets the pressure on each internal
 * channel itself, and on the linked data of each external channel. CalculatePressure keeps a fixed
 * starting value when the channel or container is open to air, and otherwise derives gas pressure
 * from the headspace and the heat processor's absolute temperature. CalculateLiquidPressure adds
 * the liquid term. The container's volumes and temperature are read as they stand, so they should
 * be refreshed before this runs.
 */
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryContainer
{
    internal class ContainerPressureProcessor : PressureProcessor
    {
        private TransferContainer container;

        public ContainerPressureProcessor(ReactionOwner owner) : base(owner)
        {
            container = owner as TransferContainer;
        }

        public override void Close()
        {
            base.Close();
            container = null;
        }
        /// <summary>
        /// 计算连通器所有通道端口压力
        /// </summary>
        public override void UpdateChannelPressure()
        {
            foreach (Channel channel in container.internal_channels.Values)
            {
                // Every channel receives the same container-wide liquid and gas volumes; only the
                // liquid term varies by channel.
                double pressure = CalculatePressure(channel, container.LiquidVolume, container.GasVolume);
                channel.SetPressure(pressure);
            }
            foreach (Channel channel in container.external_channels)
            {
                double pressure = CalculatePressure(channel, container.LiquidVolume, container.GasVolume);
                // For an external channel without link data the computed pressure is discarded.
                if(channel.Linkdata != null)
                {
                    channel.Linkdata.SetPressure(pressure);
                }
            }
        }
        /// <summary>
        /// 计算容器外通道端口压力值
        /// </summary>
        /// <param name="channel">给定通道端口</param>
        /// <param name="liquidVolume">液柱体积</param>
        /// <param name="gasVolume">气体体积</param>
        /// <returns></returns>
        public override double CalculatePressure(Channel channel, double liquidVolume, double gasVolume)
        {
            // Negative volumes or a container volume of zero or less give -1, and
            // UpdateChannelPressure writes that value onto the channels unchanged.
            if (0 > gasVolume || 0 > liquidVolume || 0 >= container.ContainerVolume)
            {
                return -1;
            }

            // Starting value that is kept whenever the channel or the whole container is linked to
            // air.
            double totalPressure = 110.24400512538898;
            if (!container.IsChannelLinkAir(channel) && !container.IsContainerLinkAir())
            {
                //气体气压 
                //如果液体体积 >= 容器体积且没有气体，气压为0
                if (MathFormular.Approximate(liquidVolume, container.ContainerVolume) || liquidVolume > container.ContainerVolume)
                {
                    // A full container with no gas has zero gas pressure; if gas is still present,
                    // the starting value stays.
                    if(0 >= gasVolume)
                    {
                        totalPressure = 0;
                    }
                }
                else
                {
                    // The gas fills the headspace left above the liquid, ContainerVolume minus
                    // liquidVolume, at the absolute temperature.
                    totalPressure = MathFormular.CalGasPressure(gasVolume, container.heatProcessor.KTemperatrue, container.ContainerVolume - liquidVolume);
                }
            }
            //液体压力
            double liquidPressure = CalculateLiquidPressure(channel, liquidVolume);

            return totalPressure + liquidPressure;
        }

        private double CalculateLiquidPressure(Channel channel, double liquidVolume)
        {
            double liquidPressure = 0;
            // Internal channels measure the column from the channel's own height; every other
            // channel goes through its linked container channel.
            if (container.internal_channels.ContainsValue(channel))
            {
                //连通器内，通道阈值
                double thresholdValue = container.GetVolumeThresholdValue(channel);
                // Below the channel's volume threshold the liquid does not reach the port, so the
                // liquid term stays 0.
                if (liquidVolume > thresholdValue && 0 < liquidVolume)
                {
                    //入口位置液柱高度
                    double liquidHeight = container.GetLiquidHeight(liquidVolume, channel.Height);
                    liquidPressure = GetWaterPressure(liquidHeight);
                }
            }
            else
            {
                Channel containerChannel = channel.GetLinkChannel();
                //连通器液柱高度
                double liquidHeight = container.GetLiquidHeight(liquidVolume, containerChannel);
                //通道连接点高度
                double connectHeight = channel.LinkHeight;
                // Only liquid standing above the connection point pushes on it. For example, a
                // liquid height of 8 and a connect height of 5 give the pressure of a 3-high
                // column; a liquid height of 4 gives 0.
                if (liquidHeight > connectHeight)
                {
                    liquidPressure = GetWaterPressure(liquidHeight - connectHeight);
                }
            }

            return liquidPressure;
        }
    }
}
