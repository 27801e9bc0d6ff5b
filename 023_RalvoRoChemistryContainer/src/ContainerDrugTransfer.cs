/*
 * Decides, once per step, which open channels of a TransferContainer should move liquid or gas,
 * then executes a selected subset through the container's transferProcessor. GetTransferDatas
 * feeds every internal and then every external channel into ChannelCheck, which routes by pipe
 * ownership and link kind to one of the ChannelLink methods. Those compare pressures, bisect for a
 * balancing volume where a full move would overshoot, and queue TransferData through
 * AddTransferData. TransferDrugs then narrows the queue by direction, physical type, offset
 * pressure and volume. The inherited transferDatas list carries the queue, so TransferCheck must
 * run before TransferDrug in each step.
 */
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryContainer
{
    class ContainerDrugTransfer : DrugTransferStategy
    {
        /// <summary>
        /// Null when the owner is not a TransferContainer; GetTransferDatas then queues nothing, so
        /// TransferDrugs stops at its empty-list check.
        /// </summary>
        private readonly TransferContainer container;
        /// <summary>
        /// Bisection steps per search: after 20 halvings the final bracket is max / 2^20 wide, so
        /// for a starting max of 10 the returned midpoint is off by at most about 0.000005 from any
        /// crossing inside it.
        /// </summary>
        const int IteratorTimes = 20;

        public ContainerDrugTransfer(ReactionOwner owner):base(owner)
        {
            container = owner as TransferContainer;
        }

        protected override void GetTransferDatas()
        {
            if (null == container)
                return;
            foreach (var channel in container.internal_channels)
            {
                ChannelCheck(channel.Value);
            }
            var externalChannels = container.external_channels;
            for (var i = externalChannels.Count - 1; i >= 0; i--) //external_channels遍历过程有可能会修改相应的值 因此这里采用逆向遍历循环
            {
                ChannelCheck(externalChannels[i]);
            }
        }

        /// <summary>
        /// With zero entries nothing happens, and with one it is executed unchanged. With more,
        /// four filters run in order; each either executes a lone survivor and returns false, or
        /// replaces transferDatas with the survivors. Example: out-gas 3, in-gas 2, in-gas 2 with
        /// equal offsets: TransTypeCheck keeps the two inward entries, the type and offset checks
        /// keep both, the volumes tie, and each is sent with 2 / 2 = 1.
        /// </summary>
        protected override void TransferDrugs()
        {
            if (0 >= transferDatas.Count)
                return;
            var firstData = transferDatas[0];
            if (1 == transferDatas.Count)
            {
                ChannelTransferDrug(firstData);
                return;
            }

            // 1.数据传输方向的判定
            if (!TransTypeCheck())
                return;

            // 2.按照物质状态对数据进行更新
            if (!TransPhysicalTypeCheck())
                return;

            //3.按照偏移压强进行数据更新
            if (!TransOffsetPressureCheck())
                return;

            //4.按照传输的体积差值进行数据更新
            if (!TransVolumeCheck())
                return;

            if (null == transferDatas || 0 >= transferDatas.Count)
                return;

            // After TransVolumeCheck every remaining entry carries the same largest Volume, so
            // that value divided by the count is each channel's share; e.g. three entries of 6 are
            // each sent with 2.
            var totalTransferChannels = transferDatas.Count;
            if (1 == totalTransferChannels)
            {
                ChannelTransferDrug(transferDatas[0]);
                return;
            }

            var averageVolume = transferDatas[0].Volume / totalTransferChannels;
            foreach (var data in transferDatas)
            {
                ChannelTransferDrug(data, averageVolume);
            }
        }

        /// <summary>
        /// Direction comes from IsTransOut; when the container has no transferProcessor the entry
        /// is dropped without effect.
        /// </summary>
        private void ChannelTransferDrug(TransferData data)
        {
            if (data.IsTransOut)
                container.transferProcessor?.TransOut(data);
            else
                container.transferProcessor?.TransIn(data);
        }

        private void ChannelTransferDrug(TransferData data, double volume)
        {
            // Writes the share into the queued entry itself before sending it, replacing the
            // volume computed during the check.
            data.Volume = volume;
            ChannelTransferDrug(data);
        }

        /// <summary>
        /// 计算联通管道的压强
        /// </summary>
        private double GetPipesAddDrugPressure(Channel channel, List<TransferPipe> pipes, double volume, PhysicalType phyType, out double liquidVolume, out double gasVolume)
        {
            // Walks the pipe chain from channel. Each pipe's pressureProcessor reports the
            // pressure added by pushing the current drug in, and returns through its out argument
            // what comes out the far side; that output feeds the next pipe, entered via
            // GetAnotherChannelLinkChannel. The pressures are summed, and whatever leaves the last
            // pipe is split into liquid and gas totals, which callers receive as their first and
            // second out values.
            liquidVolume = 0;
            gasVolume = 0;
            if (null == pipes || 0 >= pipes.Count)
                return 0;
            var pressure = 0.0;
            int totalPipes = pipes.Count;
            Channel linkChannel = channel;
            var ownerDrug = new List<OwnerDrug> { new OwnerDrug(volume, phyType) };
            for (int i = 0; i < totalPipes; i++)
            {
                if (linkChannel != null && ownerDrug != null && 0 < ownerDrug.Count)
                {
                    // With no pressureProcessor the call is skipped, adding 0 and leaving
                    // ownerDrug unchanged, so the same drug is carried on to the next pipe.
                    pressure += pipes[i].pressureProcessor?.GetAddDrugPressureByChannel(linkChannel, ownerDrug, out ownerDrug) ?? 0;
                    linkChannel = pipes[i].GetAnotherChannelLinkChannel(linkChannel);
                }
            }
            // A processor may hand back null; the pressure so far is then returned with both
            // volumes still zero.
            if (null == ownerDrug)
                return pressure;
            foreach (var drug in ownerDrug)
            {
                if (PhysicalType.Gas == drug.PhyType)
                {
                    gasVolume += drug.Volume;
                    continue;
                }
                if (PhysicalType.Liquid == drug.PhyType)
                {
                    liquidVolume += drug.Volume;
                    continue;
                }
            }
            return pressure;
        }

        /// <summary>
        /// Channel open to air with no pipe. If liquid fills the container, gas above 0.1 is vented
        /// whole, otherwise overflow liquid up to channel.Rate, both with a fixed offset pressure
        /// of 10 for ranking. Otherwise the free-space gas pressure is compared with minPressure
        /// and gas is queued out or in toward it.
        /// </summary>
        private void ChannelLinkAirWithoutPipe(Channel channel)
        {
            // Reference pressure the container is evened out toward; the same literal is used by
            // the pipe paths and the pipe bisections of this class.
            var minPressure = 110.24400512538898;

            // 内部透气口
            if (MathFormular.Approximate(container.LiquidVolume, container.ContainerVolume) || container.LiquidVolume > container.ContainerVolume)
            {
                if (0 < container.GasVolume)
                {
                    var volume = container.GasVolume;
                    // Gas of 0.1 or less reaches the return below, so no liquid is vented on that
                    // path either.
                    if (0.1 < volume)
                    {
                        AddTransferData(new TransferData(channel, null, null, true, PhysicalType.Gas, volume, 10));
                        return;
                    }
                }
                else
                {
                    // Reached only when GasVolume is not positive; e.g. LiquidVolume 105,
                    // ContainerVolume 100 and Rate 3 give min(5, 3) = 3 queued out. When the two
                    // volumes are only approximately equal, the difference is tiny or negative and
                    // fails the 0.1 check.
                    var liquidVolume = container.LiquidVolume - container.ContainerVolume;
                    liquidVolume = System.Math.Min(liquidVolume, channel.Rate);
                    if (0.1 < liquidVolume)
                    {
                        AddTransferData(new TransferData(channel, null, null, true, PhysicalType.Liquid, liquidVolume, 10));
                        return;
                    }
                }
                return;
            }
            // Free space above the liquid; the gas pressure is evaluated as if GasVolume occupied
            // it at the container's temperature.
            var transVolume = container.ContainerVolume - container.LiquidVolume;
            var pressure = MathFormular.CalGasPressure(container.GasVolume, container.heatProcessor.KTemperatrue, transVolume);

            // 容器气体压强无限大的时候，不进行容器之间的联动压强传动
            if (double.IsNaN(pressure))
                return;

            // 考虑到气体压强小的数据有可能出现异常情况的判定
            if (MathFormular.Approximate(pressure, minPressure))
                return;

            // A positive result is treated as gas to release and one below -1 as gas to take in;
            // anything from -1 to 0.1 queues nothing.
            var gasVolume = container.GetTransferGasVolume(minPressure);
            if (0.1 < gasVolume)
            {
                // 确认此时的压强需要通过当前转移的气体体积，反向计算剩余的气体体积，需要将剩余的气体体积转换为压强，此压强不能小于最小大气压强
                var newPressure = MathFormular.CalGasPressure(container.GasVolume - gasVolume, container.heatProcessor.KTemperatrue, transVolume);

                // 此压强值代表已经到达最大压强，无法再次传输
                if (!MathFormular.Approximate(newPressure, minPressure) && newPressure < minPressure)
                    return;

                // The offset is the excess over minPressure, so a container at 130 ranks above one
                // at 115 in TransOffsetPressureCheck.
                AddTransferData(new TransferData(channel, null, null, true, PhysicalType.Gas, gasVolume, pressure - minPressure));
            }

            else if (-1 > gasVolume)
            {
                // The negative result becomes a positive inflow volume; the checks below reject it
                // if the added gas would give NaN or lift the pressure above minPressure.
                gasVolume = System.Math.Abs(gasVolume);
                // 确认此时的压强需要通过当前转移的气体体积，反向计算剩余的气体体积，需要将剩余的气体体积转换为压强，此压强不能小于最小大气压强
                var newPressure = MathFormular.CalGasPressure(container.GasVolume + gasVolume, container.heatProcessor.KTemperatrue, transVolume);

                // 此压强值代表已经到达最大压强，无法再次传输
                if (double.IsNaN(newPressure))
                    return;

                if (!MathFormular.Approximate(newPressure, minPressure) && newPressure > minPressure)
                    return;

                AddTransferData(new TransferData(channel, null, null, false, PhysicalType.Gas, gasVolume, minPressure - pressure));
            }
        }

        /// <summary>
        /// Channel at one end of a pipe chain whose far end opens to air; its pressure includes the
        /// chain's own pressure. Gas beyond what minPressure holds in the scaled container volume
        /// is vented first. Otherwise a positive difference pushes liquid (submerged channel) or
        /// gas out through the pipes, and a negative one draws gas in from anotherChannel, each
        /// amount found by bisection.
        /// </summary>
        private void ChannelLinkAirWithPipe(Channel channel, List<TransferPipe> pipes, Channel anotherChannel)
        {
            if (null == pipes || 0 >= pipes.Count)
                return;
            var pipesPressure = pipes[0].pressureProcessor?.GetPipesPressure(channel, pipes) ?? 0;
            var currentPressure = container.GetChannelPressure(channel) + pipesPressure;
            var minPressure = 110.24400512538898;
            var diffPressure = currentPressure - minPressure;
            // 如果当前容器总体积大小不大于可传输气体的体积大小还大于零，则将数据更新为存贮传输
            var preGasVolume = MathFormular.GetGasVolume(110.24400512538898, container.heatProcessor.KTemperatrue, container.ContainerVolume * 0.001);
            if (container.GasVolume > preGasVolume)
            {
                var gasVolume = container.GasVolume - preGasVolume;
                if (!MathFormular.Approximate(gasVolume, 0) && 0 < gasVolume)
                {
                    // The early vent names channel as its own link channel and the first pipe as
                    // the target, and returns before the pressure-based checks.
                    AddTransferData(new TransferData(channel, channel, pipes[0], true, PhysicalType.Gas, gasVolume, diffPressure));
                    return;
                }
            }


            if (!MathFormular.Approximate(diffPressure, 0))
            {
                // 当数据需要进行存储操作的时候需要判定当前的气体的体积是否已经大于等于可以存储气体的最大值，如果大于则压强更新为Slot压力，液体直接使用Slot压强进行传输
                if (0 < diffPressure)
                {
                    // Submerged channels pass liquid only. The liquid above the channel is the
                    // upper bound, the bisection finds how much can leave before the
                    // container-plus-pipe pressure falls to minPressure, and channel.Rate caps the
                    // result.
                    if (container.IsChannelUnderWater(channel))
                    {
                        var liquidVolume = container.GetOverLiquidVolume(channel);
                        if (0 >= liquidVolume)
                            return;
                        var tempVolume = GetTransToPipeLiquidVolume(0, liquidVolume, channel, pipes, IteratorTimes);
                        tempVolume = System.Math.Min(channel.Rate, tempVolume);
                        if (!MathFormular.Approximate(0, tempVolume) && 0 < tempVolume)
                            AddTransferData(new TransferData(channel, channel, pipes[0], true, PhysicalType.Liquid, tempVolume, diffPressure));
                        return;
                    }

                    // Upper bound for the gas bisection is what the container would release to
                    // come down to minPressure; zero or less means there is nothing to release.
                    var gasVolume = container.GetTransferGasVolume(minPressure);
                    if (0 >= gasVolume)
                        return;
                    var tempGasVolume = GetTransToPipeGasVolume(0, gasVolume, channel, pipes, IteratorTimes);
                    if (!MathFormular.Approximate(0, tempGasVolume) && 0 < tempGasVolume)
                        AddTransferData(new TransferData(channel, channel, pipes[0], true, PhysicalType.Gas, tempGasVolume, diffPressure));
                }
                else
                {
                    var gasVolume = System.Math.Abs(container.GetTransferGasVolume(minPressure));
                    if (0 >= gasVolume)
                        return;
                    // List.Reverse reorders the caller's list in place so the walk in
                    // GetTransInPipeGasVolume starts from anotherChannel; afterwards pipes[Count -
                    // 1] is the pipe that was first, and it is the one recorded on the entry.
                    pipes.Reverse();
                    var tempGasVolume = GetTransInPipeGasVolume(0, gasVolume, channel, anotherChannel, pipes, IteratorTimes);
                    tempGasVolume = System.Math.Min(tempGasVolume, anotherChannel.Rate);
                    if (!MathFormular.Approximate(0, tempGasVolume) && 0 < tempGasVolume)
                        AddTransferData(new TransferData(channel, anotherChannel, pipes[pipes.Count - 1], false, PhysicalType.Gas, tempGasVolume, diffPressure));
                }
            }
        }

        /// <summary>
        /// Channel linked straight to another container through a closed link. Overflow above
        /// ContainerVolume is queued first, without a pressure test. Otherwise flow goes only from
        /// higher to lower channel pressure: liquid when the channel is submerged, gas otherwise.
        /// If the full amount would leave this side below the other, bisection finds the balancing
        /// volume.
        /// </summary>
        private void ChannelLinkContainerWithoutPipe(Channel channel)
        {
            var linkContainer = container.GetLinkContainer(channel);
            // 当前链接的容器为空的时候，直接返回空，不进行压强的传输
            if (null == linkContainer)
                return;
            // 当前链接的容器压强已经达到最大压强的时候
            if(linkContainer.pressureProcessor?.IsMaxPressure??false)
                return;
            var cp = container.GetChannelPressure(channel);
            var lp = linkContainer.GetChannelPressure(channel);
            var dp = cp - lp;
            if (container.LiquidVolume >= container.ContainerVolume)
            {
                // This overflow is queued even when dp is negative or a pressure reads about -1,
                // because it runs before those checks.
                var v = container.LiquidVolume - container.ContainerVolume;
                if (0 < v)
                {
                    AddTransferData(new TransferData(channel, channel, linkContainer, true, PhysicalType.Liquid, v, dp));
                    return;
                }
            }
            // A pressure of about -1 from either side ends the check with nothing queued.
            if (MathFormular.Approximate(cp, -1) || MathFormular.Approximate(lp, -1))
                return;
            if (!MathFormular.Approximate(dp, 0.0) && 0 < dp)
            {
                if (container.IsChannelUnderWater(channel))
                {
                    var liquidVolume = container.GetOverLiquidVolume(channel);
                    if (0 >= liquidVolume)
                        return;
                    var remainVolume = linkContainer.GetRemainVolume();
                    // Skipped only when the receiver has no remaining volume and also reports no
                    // other passing channel at pressure cp.
                    if (0 >= remainVolume && 0 >= linkContainer.GetAnotherPassChannelCount(channel, cp))
                        return;
                    liquidVolume = System.Math.Min(liquidVolume, channel.Rate);
                    // Trial move: source pressure after losing the capped volume against receiver
                    // pressure after gaining it. Example: sending 4 would leave 90 here against 95
                    // there, so the bisection searches 0 to 4, trying 2 first; otherwise the full
                    // 4 is queued.
                    var tempP = container.GetPressureByLiquidVolume(channel, -liquidVolume);
                    var tempDP = linkContainer.GetPressureByLiquidVolume(channel, liquidVolume);
                    if (tempP < tempDP)
                        liquidVolume = GetTransferLiquidVolume(0, liquidVolume, channel, linkContainer, IteratorTimes);
                    if (!MathFormular.Approximate(0, liquidVolume) && 0 < liquidVolume)
                        AddTransferData(new TransferData(channel, channel, linkContainer, true, PhysicalType.Liquid, liquidVolume, dp));
                }
                else
                {
                    if (0 >= container.GasVolume)
                        return;
                    var gasVolume = container.GasVolume;
                    var tempP = container.GetPressureByGasVolume(channel, -gasVolume);
                    var tempDP = linkContainer.GetPressureByGasVolume(channel, gasVolume);
                    // Resolves to the private five-argument bisection below, not to the
                    // container's GetTransferGasVolume.
                    if (tempP < tempDP)
                        gasVolume = GetTransferGasVolume(0, gasVolume, channel, linkContainer, IteratorTimes);
                    if (!MathFormular.Approximate(0, gasVolume) && 0 < gasVolume)
                        AddTransferData(new TransferData(channel, channel, linkContainer, true, PhysicalType.Gas, gasVolume, dp));
                }


            }
        }

        /// <summary>
        /// Same decision as the pipeless container link, with three differences. The source
        /// pressure adds the pipe chain's pressure, and the receiver is read at linkChannel. Trial
        /// moves pass through GetPipesAddDrugPressure, so the receiver is credited only with what
        /// leaves the last pipe. The entry names channel.Owner, the pipe owning channel, as its
        /// target.
        /// </summary>
        private void ChannelLinkContainerWithPipe(Channel channel, Channel linkChannel, TransferContainer linkContainer, List<TransferPipe> pipes)
        {
            if (null == linkContainer || null == channel)
                return;
            // 当前链接的容器压强已经达到最大压强的时候
            if (linkContainer.pressureProcessor?.IsMaxPressure??false)
                return;
            if (null == pipes || 0 >= pipes.Count)
                return;
            var pipesPressure = pipes[0].pressureProcessor?.GetPipesPressure(channel, pipes) ?? 0;
            var lp = container.GetChannelPressure(channel) + pipesPressure;
            var rp = linkContainer.GetChannelPressure(linkChannel);
            var dp = lp - rp;


            if (!MathFormular.Approximate(lp, rp) && 0 < dp)
            {
                if (container.IsChannelUnderWater(channel))
                {
                    var liquidVolume = container.GetOverLiquidVolume(channel);
                    if (0 >= liquidVolume)
                        return;
                    var remainVolume = linkContainer.GetRemainVolume();
                    if (0 >= remainVolume && 0 >= linkContainer.GetAnotherPassChannelCount(linkChannel, lp))
                        return;
                    liquidVolume = System.Math.Min(liquidVolume, channel.Rate);
                    double outVolume;
                    double inVolume;
                    // outVolume receives the liquid and inVolume the gas leaving the last pipe,
                    // matching GetPipesAddDrugPressure's out order; the receiver's pressure is
                    // read with those volumes.
                    var drugPressure = GetPipesAddDrugPressure(channel, pipes, liquidVolume, PhysicalType.Liquid, out outVolume, out inVolume);
                    var tempP = container.GetPressureByLiquidVolume(channel, -liquidVolume) + drugPressure;
                    var tempDP = linkContainer.GetPressureByVolume(linkChannel, outVolume, inVolume);
                    if (!MathFormular.Approximate(tempP, tempDP) && tempP < tempDP)
                        liquidVolume = GetTransferToPipeLiquidVolume(0, liquidVolume, channel, pipes, linkChannel, linkContainer, IteratorTimes);
                    if (!MathFormular.Approximate(0, liquidVolume) && 0 < liquidVolume)
                        AddTransferData(new TransferData(channel,channel,channel.Owner,true, PhysicalType.Liquid,liquidVolume,dp));
                }
                else
                {
                    // The gas bound is what the container would give up to fall to rp, the
                    // receiver's channel pressure, which leaves out the pipe pressure added to lp.
                    var gasVolume = container.GetTransferGasVolume(rp);
                    if (0 >= gasVolume)
                        return;
                    double outVolume;
                    double inVolume;
                    var drugPressure = GetPipesAddDrugPressure(channel, pipes, gasVolume, PhysicalType.Gas, out outVolume, out inVolume);
                    var tempP = container.GetPressureByGasVolume(channel, -gasVolume) + drugPressure;
                    var tempDP = linkContainer.GetPressureByVolume(linkChannel, outVolume, inVolume);
                    if (!MathFormular.Approximate(tempP, tempDP) && tempP < tempDP)
                        gasVolume = GetTransferToPipeGasVolume(0, gasVolume, channel, pipes, linkChannel, linkContainer, IteratorTimes);
                    if (!MathFormular.Approximate(0, gasVolume) && 0 < gasVolume)
                        AddTransferData(new TransferData(channel, channel, channel.Owner, true, PhysicalType.Gas, gasVolume, dp));
                }
            }
        }

        /// <summary>
        /// A channel owned by this container with no link data is open to air. Otherwise only
        /// LinkContainer links are handled: a closed link exchanges with the linked container, an
        /// open one acts as open air.
        /// </summary>
        private void ChannelLinkWithoutPipeCheck(Channel channel)
        {
            if (channel.Owner == container && null == channel.Linkdata)
            {
                ChannelLinkAirWithoutPipe(channel);
            }
            else
            {
                if (LinkType.LinkContainer != channel.Linkdata.linkType)
                    return;
                if (channel.Linkdata.isClosed)
                {
                    ChannelLinkContainerWithoutPipe(channel);
                }
                else
                {
                    ChannelLinkAirWithoutPipe(channel);
                }
            }

        }

        /// <summary>
        /// 需要判定这个通道是否是Mouth，如果是mouth的话，外部的传输应该忽略掉
        /// 不是的话，正常进行传输判断。
        /// </summary>
        private void ChannelLinkWithPipeCheck(Channel channel)
        {
            // When CheckPipes returns false, its outs describe the chain. A non-empty pipe list
            // with no container at the far end means air, one with a container means a container
            // exchange, and no pipes falls back to the pipeless air case.
            if((channel.Owner as TransferPipe).CheckPipes(channel, out var pipes, out var linkChannel,out var linkContainer))
            {
                return;
            }
            if (null != pipes && 0 < pipes.Count)
            {
                if (null == linkContainer)
                {
                    ChannelLinkAirWithPipe(channel, pipes, linkChannel);
                }
                else
                {
                    ChannelLinkContainerWithPipe(channel, linkChannel, linkContainer, pipes);
                }
            }
            else
            {
                ChannelLinkAirWithoutPipe(channel);
            }
        }

        /// <summary>
        /// 只需要判断压强的大小，定性的传输存储在这种数据里面就可以了
        /// 如果channel是打开状态，需要通过液体深度/气体体积计算当前的浸占体积
        /// 如果channel是关闭状态，需要判断管道连通对面容器的类型 如果其他的容器，按照容器之间的压强传输，
        /// 如果不是容器，就直接按照液体的压强进行传输计算
        /// </summary>
        private void ChannelCheck(Channel channel)
        {
            if (null == channel)
                return;
            if (channel.IsClose)
                return;

            // 如果是透气管的话，内部存储压强判断就变成按照透气管对面aisletank进行判断
            if (channel.Owner is TransferPipe)
            {
                ChannelLinkWithPipeCheck(channel);
            }
            else
            {
                ChannelLinkWithoutPipeCheck(channel);
            }
        }

        /// <summary>
        /// 采用二分算法计算当前需要跨容器转移液体的体积
        /// </summary>
        private double GetTransferLiquidVolume(double min, double max, Channel channel, TransferContainer linkContainer, int iteratorTimes)
        {
            // Each call halves [min, max]. If the source's pressure after losing avgValue is below
            // the receiver's after gaining it, too much was moved and the lower half is kept;
            // otherwise the upper half is kept. Example: 0 to 8 tries 4; source 90 against
            // receiver 95 narrows the range to 0 to 4, and 2 is tried next. The search returns at
            // an approximate match, or returns the current midpoint when iteratorTimes reaches 0.
            var avgValue = 0.5 * (min + max);
            if (0 < iteratorTimes)
            {
                var curVlaue = container.GetPressureByLiquidVolume(channel, -avgValue);
                var diffValue = linkContainer.GetPressureByLiquidVolume(channel, avgValue);
                if (MathFormular.Approximate(curVlaue, diffValue))
                    return avgValue;
                if (curVlaue < diffValue)
                    return GetTransferLiquidVolume(min, avgValue, channel, linkContainer, --iteratorTimes);
                else
                    return GetTransferLiquidVolume(avgValue, max, channel, linkContainer, --iteratorTimes);
            }
            return avgValue;
        }

        /// <summary>
        /// 采用二分算法计算当前需要跨容器转移气体的体积
        /// </summary>
        private double GetTransferGasVolume(double min, double max, Channel channel, TransferContainer linkContainer, int iteratorTimes)
        {
            // Gas counterpart of the liquid search above, using GetPressureByGasVolume on both
            // sides with the same halving rule.
            var avgValue = 0.5 * (min + max);
            if (0 < iteratorTimes)
            {
                var curVlaue = container.GetPressureByGasVolume(channel, -avgValue);
                var diffValue = linkContainer.GetPressureByGasVolume(channel, avgValue);
                if (MathFormular.Approximate(curVlaue, diffValue))
                    return avgValue;
                if (curVlaue < diffValue)
                    return GetTransferGasVolume(min, avgValue, channel, linkContainer, --iteratorTimes);
                else
                    return GetTransferGasVolume(avgValue, max, channel, linkContainer, --iteratorTimes);
            }
            return avgValue;
        }

        /// <summary>
        /// 采用二分算法计算当前需要跨容器转移液体的体积
        /// </summary>
        private double GetTransferToPipeLiquidVolume(double min, double max, Channel channel, List<TransferPipe> pipes,Channel linkChannel, TransferContainer linkContainer, int iteratorTimes)
        {
            // The source side adds the pipe chain pressure at the trial volume. The receiver is
            // read at linkChannel with the liquid and gas leaving the last pipe. A lower source
            // pressure keeps the lower half.
            var avgValue = 0.5 * (min + max);
            if (0 < iteratorTimes)
            {
                double outVolume;
                double inVolume;
                var pipesPressure = GetPipesAddDrugPressure(channel, pipes, avgValue, PhysicalType.Liquid, out outVolume, out inVolume);
                var curVlaue = container.GetPressureByLiquidVolume(channel, -avgValue) + pipesPressure;
                var diffValue = linkContainer.GetPressureByVolume(linkChannel, outVolume, inVolume);
                if (MathFormular.Approximate(curVlaue, diffValue))
                    return avgValue;
                if (curVlaue < diffValue)
                    return GetTransferToPipeLiquidVolume(min, avgValue, channel, pipes, linkChannel, linkContainer, --iteratorTimes);
                else
                    return GetTransferToPipeLiquidVolume(avgValue, max, channel, pipes, linkChannel, linkContainer, --iteratorTimes);
            }
            return avgValue;
        }

        /// <summary>
        /// 采用二分算法计算当前需要跨容器转移气体的体积
        /// </summary>
        private double GetTransferToPipeGasVolume(double min, double max, Channel channel, List<TransferPipe> pipes, Channel linkChannel, TransferContainer linkContainer, int iteratorTimes)
        {
            var avgValue = 0.5 * (min + max);
            if (0 < iteratorTimes)
            {
                // Only the outflow volumes from the pipe walk feed the comparison; this side is
                // the container's gas pressure after losing avgValue.
                var curVlaue = container.GetPressureByGasVolume(channel, -avgValue);
                double outVolume;
                double inVolume;
                GetPipesAddDrugPressure(channel, pipes, avgValue, PhysicalType.Gas, out outVolume, out inVolume);
                var diffValue = linkContainer.GetPressureByVolume(linkChannel, outVolume, inVolume);
                if (MathFormular.Approximate(curVlaue, diffValue))
                    return avgValue;
                if (curVlaue < diffValue)
                    return GetTransferToPipeGasVolume(min, avgValue, channel, pipes, linkChannel, linkContainer, --iteratorTimes);
                else
                    return GetTransferToPipeGasVolume(avgValue, max, channel, pipes, linkChannel, linkContainer, --iteratorTimes);
            }
            return avgValue;
        }

        private double GetTransInPipeGasVolume(double min, double max, Channel channel, Channel linkChannel, List<TransferPipe> pipes, int iteratorTimes)
        {
            // Inflow search: avgValue is pushed from linkChannel through the reversed pipes. This
            // container's pressure, read with the outflow, is compared with minPressure plus the
            // pipe pressure. A higher container pressure means too much came in, so the lower half
            // is kept, the opposite test to the outflow searches.
            var avgValue = 0.5 * (min + max);
            if (0 < iteratorTimes)
            {
                double outVolume;
                double inVolume;
                var drugPressure = GetPipesAddDrugPressure(linkChannel, pipes, avgValue, PhysicalType.Gas, out outVolume, out inVolume);
                var diffPressure = drugPressure + 110.24400512538898;
                var currentPressure = container.GetPressureByVolume(channel, outVolume, inVolume);
                if (MathFormular.Approximate(currentPressure, diffPressure))
                    return avgValue;
                if (currentPressure > diffPressure)
                    return GetTransInPipeGasVolume(min, avgValue, channel, linkChannel, pipes, --iteratorTimes);
                else
                    return GetTransInPipeGasVolume(avgValue, max, channel, linkChannel, pipes, --iteratorTimes);
            }
            return avgValue;
        }

        /// <summary>
        /// 采用二分算法计算当前需要跨容器转移气体的体积
        /// </summary>
        private double GetTransToPipeGasVolume(double min, double max, Channel channel, List<TransferPipe> pipes, int iteratorTimes)
        {
            // Outflow to open air: the container's gas pressure after losing avgValue must meet
            // minPressure plus the pipe pressure. Falling below it means too much left, so the
            // lower half is kept.
            var avgValue = 0.5 * (min + max);
            if (0 < iteratorTimes)
            {
                double outVolume;
                double inVolume;
                var drugPressure = GetPipesAddDrugPressure(channel, pipes, avgValue, PhysicalType.Gas, out outVolume, out inVolume);
                var currentPressure = container.GetPressureByGasVolume(channel, -avgValue);
                var diffPressure = drugPressure + 110.24400512538898;
                if (MathFormular.Approximate(currentPressure, diffPressure))
                    return avgValue;
                if (currentPressure < diffPressure)
                    return GetTransToPipeGasVolume(min, avgValue, channel, pipes, --iteratorTimes);
                else
                    return GetTransToPipeGasVolume(avgValue, max, channel, pipes, --iteratorTimes);
            }
            return avgValue;
        }

        /// <summary>
        /// 采用二分算法计算当前需要跨容器转移液体的体积
        /// </summary>
        private double GetTransToPipeLiquidVolume(double min, double max, Channel channel, List<TransferPipe> pipes, int iteratorTimes)
        {
            // Liquid outflow to open air: the container pressure after losing avgValue, plus the
            // pipe pressure, is compared with minPressure alone.
            var avgValue = 0.5 * (min + max);
            if (0 < iteratorTimes)
            {
                double outVolume;
                double inVolume;
                var pipesPressure = GetPipesAddDrugPressure(channel, pipes, avgValue, PhysicalType.Liquid, out outVolume, out inVolume);
                var curVlaue = container.GetPressureByLiquidVolume(channel, -avgValue) + pipesPressure;
                var diffValue = 110.24400512538898;
                if (MathFormular.Approximate(curVlaue, diffValue))
                    return avgValue;
                if (curVlaue < diffValue)
                    return GetTransToPipeLiquidVolume(min, avgValue, channel, pipes, --iteratorTimes);
                else
                    return GetTransToPipeLiquidVolume(avgValue, max, channel, pipes, --iteratorTimes);
            }
            return avgValue;
        }

        /// <summary>
        /// Rejects entries with no transfer channel, entries whose channel or non-null link channel
        /// does not let this PhysicalType pass, and entries already in the list by List.Contains
        /// equality.
        /// </summary>
        private void AddTransferData(TransferData data)
        {
            if (null == data)
                return;
            if (null == data.TransChannel)
                return;
            if (!data.TransChannel.AllowPhysicalTypePass(data.PhyType))
                return;
            if (null != data.LinkChannel && !data.LinkChannel.AllowPhysicalTypePass(data.PhyType))
                return;
            if (transferDatas.Contains(data))
                return;
            transferDatas.Add(data);
        }

        /// <summary>
        /// 同一个容器内的状态在传输的时候是否可以传输需要进行判定
        /// </summary>
        private bool TransPhysicalTypeCheck()
        {
            if (null == transferDatas || 0 >= transferDatas.Count)
                return false;
            // When gas and other types are mixed, only gas entries are kept; e.g. gas, liquid, gas
            // becomes gas, gas. A list of a single type is left as is. A lone survivor is sent at
            // once, and false stops TransferDrugs.
            var tempDatas = transferDatas.FindAll((TransferData data) => data.PhyType == PhysicalType.Gas);
            if (transferDatas.Count != tempDatas.Count && 0 < tempDatas.Count)
                transferDatas = tempDatas;
            if (1 == transferDatas.Count)
            {
                ChannelTransferDrug(transferDatas[0]);
                return false;
            }
            return true;
        }

        private bool TransOffsetPressureCheck()
        {
            if (null == transferDatas || 0 >= transferDatas.Count)
                return false;
            // Finds the largest OffsetPressure by exact comparison. If every entry matches the
            // first, all stay; otherwise only those equal to the maximum do. Example: offsets 10,
            // 4, 10 keep the two entries at 10, while offsets 10, 4 send the 10 entry alone and
            // return false.
            var result = true;
            var maxOffsetPressure = transferDatas[0].OffsetPressure;
            foreach (var data in transferDatas)
            {
                if (data.OffsetPressure != maxOffsetPressure)
                {
                    maxOffsetPressure = System.Math.Max(maxOffsetPressure, data.OffsetPressure);
                    result = false;
                }
            }
            if (result)
                return true;

            var tempTransferDatas = transferDatas.FindAll((TransferData data) => data.OffsetPressure == maxOffsetPressure);
            if (null == tempTransferDatas || 0 >= tempTransferDatas.Count)
                return false;
            if (1 == tempTransferDatas.Count)
            {
                ChannelTransferDrug(tempTransferDatas[0]);
                return false;
            }
            transferDatas = tempTransferDatas;
            return true;
        }

        private bool TransTypeCheck()
        {
            if (null == transferDatas || 0 >= transferDatas.Count)
                return false;
            // If any entry is inward, every outward entry is dropped: out, in, in keeps the two
            // inward entries, and out, in sends the inward one alone and returns false. An
            // all-outward list is kept whole.
            var result = true;
            foreach (var data in transferDatas)
            {
                if (!data.IsTransOut)
                {
                    result = false;
                    break;
                }
            }
            if (result)
                return true;
            var tempTransferDatas = transferDatas.FindAll((TransferData data) => !data.IsTransOut);
            if (null == tempTransferDatas || 0 >= tempTransferDatas.Count)
                return false;
            if (1 == tempTransferDatas.Count)
            {
                ChannelTransferDrug(tempTransferDatas[0]);
                return false;
            }
            transferDatas = tempTransferDatas;
            return true;
        }

        private bool TransVolumeCheck()
        {
            if (null == transferDatas || 0 >= transferDatas.Count)
                return false;
            // Keeps only the entries with the largest Volume, by exact equality; this is what lets
            // TransferDrugs use transferDatas[0].Volume as the shared volume. Example: volumes 3,
            // 5, 5 keep the two fives.
            var result = true;
            var maxVolume = transferDatas[0].Volume;
            foreach (var data in transferDatas)
            {
                if (data.Volume != maxVolume)
                {
                    maxVolume = System.Math.Max(maxVolume, data.Volume);
                    result = false;
                }
            }
            if (result)
                return true;

            var tempTransferDatas = transferDatas.FindAll((TransferData data) => data.Volume == maxVolume);
            if (null == tempTransferDatas || 0 >= tempTransferDatas.Count)
                return false;
            if (1 == tempTransferDatas.Count)
            {
                ChannelTransferDrug(tempTransferDatas[0]);
                return false;
            }
            transferDatas = tempTransferDatas;
            return true;
        }
    }
}
