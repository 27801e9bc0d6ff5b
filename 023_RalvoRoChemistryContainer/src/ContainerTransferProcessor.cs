/*
 * Turns a container's transfer requests into calls on its operate processor, and ignores any
 * request with zero or negative volume. TransIn only adds gas: through the container's own channel
 * when linked to air, or into a linked pipe's channel. TransOut branches on phase. Liquid is
 * either taken out or moved to the linked owner. Gas is vented to air, taken out, or moved, and
 * solid smoke follows the gas when the channel lets solids pass. Every processor call is
 * null-conditional, so a missing operate processor turns a request into a no-op.
 */
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryContainer
{
    internal class ContainerTransferProcessor : TransferProcessor
    {
        private TransferContainer container;

        public ContainerTransferProcessor(ReactionOwner owner) : base(owner)
        {
            container = owner as TransferContainer;
            // Replaces the inherited transfer strategy with the container-specific one.
            transferStategy = new ContainerDrugTransfer(owner);
        }

        public override void Close()
        {
            this.container = null;
            base.Close();
        }

        public override void TransIn(TransferData data)
        {
            if(0 >= data.Volume)
            {
                return;
            }

            if(data.IsLinkAir)
            {
                container.operateProcessor?.ChannelAddDrug(data.TransChannel, 82, data.Volume, PhysicalType.Gas);
            }
            else if(null != data.LinkChannel && null != data.LinkOwner)
            {
                // A linked owner that is not a TransferPipe gets nothing on transfer in.
                if(data.LinkOwner is TransferPipe)
                {
                    data.LinkOwner.operateProcessor?.ChannelAddDrug(data.LinkChannel, 82, data.Volume, PhysicalType.Gas);
                }
            }
        }

        public override void TransOut(TransferData data)
        {
            if (0 >= data.Volume)
            {
                return;
            }

            if(PhysicalType.Liquid == data.PhyType)
            {
                if(null == data.LinkOwner)
                {
                    // With no linked owner the liquid simply leaves the container; otherwise it is
                    // moved into the linked owner's channel.
                    container?.operateProcessor?.TakePhyTypeDrug(data.Volume, PhysicalType.Liquid);
                }
                else
                {
                    container?.operateProcessor?.TransPhyTypeDrug(data.LinkOwner, data.LinkChannel, data.Volume, data.PhyType);
                }

                return;
            }
            else if(PhysicalType.Gas == data.PhyType)
            {
                if(data.IsLinkAir)
                {
                    // The air link is checked before the linked owner, so a gas transfer that is
                    // linked to air never takes the plain linked-owner path.
                    OwnerTakeToAir(data.TransChannel, data.Volume, data.LinkOwner);
                    return;
                }
                else if(null == data.LinkOwner)
                {
                    container?.operateProcessor?.TakePhyTypeDrug(data.Volume, PhysicalType.Gas);
                    // Here the request channel is tested directly, while the linked-owner branch
                    // first resolves the container-side channel through GetOwnerChannel.
                    if (data.TransChannel.AllowPhysicalTypePass(PhysicalType.Solid))
                    {
                        container?.operateProcessor?.SyncTakeSmogSolid(data.Volume);
                    }
                }
                else
                {
                    container?.operateProcessor?.TransPhyTypeDrug(data.LinkOwner, data.LinkChannel, data.Volume, PhysicalType.Gas);
                    //通道允许烟雾通过
                    if (GetOwnerChannel(data.TransChannel).AllowPhysicalTypePass(PhysicalType.Solid))
                    {
                        container?.operateProcessor?.SyncTransSmogSolid(data.LinkOwner, data.LinkChannel, data.Volume);
                    }
                }
            }
        }

        /// <summary>
        /// 获取连通器通道(内部通道)
        /// </summary>
        /// <param name="channel">连通器与容器通道</param>
        /// <returns>连通器通道</returns>
        private Channel GetOwnerChannel(Channel channel)
        {
            // Returns the channel if this container owns it; otherwise returns the channel it
            // links to.
            if(channel.Owner == container)
            {
                return channel;
            }

            return channel.GetLinkChannel();
        }
        /// <summary>
        /// 将药剂转到空气中
        /// </summary>
        /// <param name="channel">连通器当前通道</param>
        /// <param name="volume">挥发体积</param>
        /// <param name="linkOwner">容器关联的组件(软管/连通器)</param>
        private void OwnerTakeToAir(Channel channel, double volume, ReactionOwner linkOwner)
        {
            // Short-circuiting means channel.Linkdata is read only when the linked owner is a
            // pipe. A closed pipe receives the gas instead of the air; in every other case the gas
            // is just removed.
            if (null != linkOwner && linkOwner is TransferPipe && channel.Linkdata.isClosed)
            {
                container?.operateProcessor?.TransPhyTypeDrug(linkOwner, channel, volume, PhysicalType.Gas);
            }
            else
            {
                container?.operateProcessor?.TakePhyTypeDrug(volume, PhysicalType.Gas);
            }
        }
    }
}
