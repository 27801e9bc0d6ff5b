/*
 * Works out hydrostatic pressure at a pipe's two channels from where its liquid column lies.
 * Positions below startChannel.Height are measured with the start channel's angle and those beyond
 * it with the end channel's angle. Each part's vertical height is its length times the cosine of
 * that angle and is turned into pressure by GetWaterPressure. The two channels always receive
 * opposite values. UpdateChannelPressure writes the current values, GetAddDrugPressureByChannel
 * predicts them for drugs about to enter using the drug processor's forecasts, and
 * GetPipesPressure sums the liquid pressure along a chain of pipes.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryContainer
{
    internal class PipePressureProcessor : PressureProcessor
    {
        #region Filed

        private TransferPipe pipe;

        #endregion

        #region Function

        public PipePressureProcessor(ReactionOwner owner)
            : base(owner)
        {
            pipe = owner as TransferPipe;
        }

        public override void Close()
        {
            base.Close();
            pipe = null;
        }

        public override void UpdateChannelPressure()
        {
            double startChannelPressure = 0;
            double endChannelPressure = 0;
            // Without a drug processor both positions are 0, there is no column, and both channels
            // get zero pressure.
            var liquidStartPos = pipe.drugProcessor?.GetLiquidStartPos() ?? 0;
            var liquidEndPos = pipe.drugProcessor?.GetLiquidEndPos() ?? 0;
            CalculateChannelsPressure(liquidStartPos, liquidEndPos, ref startChannelPressure, ref endChannelPressure);
            pipe.startChannel.SetPressure(startChannelPressure);
            pipe.endChannel.SetPressure(endChannelPressure);
        }

        private void CalculateChannelsPressure(double liquidStartPos, double liquidEndPos, ref double startChannelPressure, ref double endChannelPressure)
        {
            // An empty or inverted column leaves both pressures at the caller's values.
            if (liquidStartPos >= liquidEndPos)
                return;
            var liquidBeginPos = liquidStartPos;
            // Liquid beyond the pipe's length is clipped and does not add height.
            var liquidFinishPos = Math.Min(liquidEndPos, pipe.length);
            if (liquidBeginPos < pipe.startChannel.Height)
            {
                if (liquidFinishPos <= pipe.startChannel.Height)
                {
                    // The column lies entirely in the start part. For example, a column at 1–3
                    // with Height 5 and angle 0 gives a height of 2: the start channel gets P(2)
                    // and the end channel -P(2).
                    var startHeight = (liquidFinishPos - liquidBeginPos) * Math.Cos(pipe.startChannel.Radian);
                    var height = GetWaterPressure(startHeight);
                    startChannelPressure = height;
                    endChannelPressure = -height;
                }
                else
                {
                    // The column straddles the bend, so each side's height is computed separately
                    // and the pressures push against each other. For example, a column at 2–8 with
                    // Height 4, a start angle of 0 and an end angle of π/3 gives 2 and 4×0.5=2,
                    // which cancel to zero.
                    var startHeight = (pipe.startChannel.Height - liquidBeginPos) * Math.Cos(pipe.startChannel.Radian);
                    var startPressure = GetWaterPressure(startHeight);
                    var endHeight = (liquidFinishPos - pipe.startChannel.Height) * Math.Cos(pipe.endChannel.Radian);
                    var endPressure = GetWaterPressure(endHeight);
                    startChannelPressure = startPressure - endPressure;
                    endChannelPressure = endPressure - startPressure;
                }
            }
            else
            {
                // The column lies entirely in the end part, so only the end angle applies.
                var endHeight = (liquidFinishPos - liquidBeginPos) * Math.Cos(pipe.endChannel.Radian);
                var endPressure = GetWaterPressure(endHeight);
                startChannelPressure = -endPressure;
                endChannelPressure = endPressure;
            }
        }

        public override double GetAddDrugPressureByChannel(Channel transInChannel, List<OwnerDrug> addDrugs, out List<OwnerDrug> transOutDrugs)
        {
            double liquidStartPos = 0, liquidEndPos = 0, drugEndPos = 0;
            transOutDrugs = null;
            if (pipe.drugProcessor?.GetPreDrugPos(transInChannel, addDrugs, ref liquidStartPos, ref liquidEndPos, ref drugEndPos) ?? false)
            {
                double overVolume = 0;
                // Volume beyond the pipe's end after the add, which is what would be pushed out
                // through the far channel.
                if (drugEndPos > pipe.length)
                    overVolume = pipe.area * (drugEndPos - pipe.length);

                transOutDrugs = pipe.drugProcessor?.GetPreTransOutDrugs(transInChannel, addDrugs, overVolume);

                double startChannelPressure = 0;
                double endChannelPressure = 0;
                // Clipped here as well, so forecast liquid past the end adds no height.
                liquidEndPos = Math.Min(liquidEndPos, pipe.length);
                CalculateChannelsPressure(liquidStartPos, liquidEndPos, ref startChannelPressure, ref endChannelPressure);
                // Reports the pressure on the side the drugs enter from; an unknown channel yields
                // 0.
                if (pipe.startChannel == transInChannel)
                    return startChannelPressure;
                if (pipe.endChannel == transInChannel)
                    return endChannelPressure;
            }
            return 0;
        }

        public override double GetPipesPressure(Channel channel, List<TransferPipe> pipes)
        {
            if (!pipe.internal_channels.ContainsValue(channel) || pipes == null || 0 >= pipes.Count)
                return 0;
            double pressure = 0;
            var length = pipes.Count;
            var cha = channel;
            // Each pipe adds its liquid pressure at the incoming channel, then the walk moves on
            // to the channel linked at its other end. Once that channel is null, the remaining
            // pipes add nothing.
            for (int i = 0; i < length; i++)
            {
                if (cha != null)
                {
                    var temp = pipes[i];
                    pressure += temp.GetChannelLiquidPressure(cha);
                    cha = temp.GetAnotherChannelLinkChannel(cha);
                }
            }
            return pressure;
        }

        #endregion
    }
}
