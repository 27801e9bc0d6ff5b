/*
 * Base class for an owner's pressure calculation. It holds the owner, which Close clears, and a
 * public IsMaxPressure flag set through SetIsMaxPressure. Every virtual member returns zero, or
 * null for the spilled drugs, so subclasses override only what applies. UpdateChannelPressure is
 * the one member each subclass must supply.
 */
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer
{
    internal abstract class PressureProcessor
    {
        #region Filed

        protected ReactionOwner owner;
        public bool IsMaxPressure;

        #endregion

        #region Function

        protected PressureProcessor(ReactionOwner owner)
        {
            this.owner = owner;
        }

        public virtual void Close()
        {
            owner = null;
        }

        public virtual double CalculatePressure(Channel channel, double liquidVolume, double gasVolume)
        {
            return 0.0;
        }
        public abstract void UpdateChannelPressure();
        /// <summary>
        /// Turns a vertical liquid height into pressure through MathFormular, the conversion that
        /// PipePressureProcessor uses for each column part.
        /// </summary>
        protected double GetWaterPressure(double height)
        {
            return MathFormular.GetWaterPressure(height);
        }
        public virtual double GetAddDrugPressureByChannel(Channel transInChannel, List<OwnerDrug> addDrugs, out List<OwnerDrug> transOutDrugs)
        {
            transOutDrugs = null;
            return 0;
        }
        public virtual double GetPipesPressure(Channel channel, List<TransferPipe> pipes)
        {
            return 0;
        }
        public void SetIsMaxPressure(bool isMaxPressure)
        {
            this.IsMaxPressure = isMaxPressure;
        }
        #endregion
    }
}
