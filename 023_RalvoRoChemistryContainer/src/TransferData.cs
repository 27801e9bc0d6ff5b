/*
 * Holds one transfer through a channel: the channel, its linked channel and owner, the direction,
 * physical type, volume and pressure offset. A null link owner sets IsLinkAir. Only Volume stays
 * writable after construction.
 */
using RalvoRo.ChemistryEngine.Data;
namespace RalvoRo.ChemistryContainer
{
    class TransferData
    {

        public Channel TransChannel { get; private set; }
        public bool IsLinkAir { get; private set; }

        public PhysicalType PhyType { get; private set; }

        public double OffsetPressure { get; private set; }

        public bool IsTransOut { get; private set; }

        public Channel LinkChannel { get; private set; }

        public ReactionOwner LinkOwner { get; private set; }

        public double Volume;
        public TransferData(Channel channel, Channel linkChannel, ReactionOwner linkOwner, bool isTransOut, PhysicalType phyType,double volume, double offsetPressure)
        {
            TransChannel = channel;
            LinkChannel = linkChannel;
            LinkOwner = linkOwner;
            IsLinkAir = linkOwner == null;
            IsTransOut = isTransOut;
            PhyType = phyType;
            Volume = volume;
            OffsetPressure = offsetPressure;
        }

    }


}
