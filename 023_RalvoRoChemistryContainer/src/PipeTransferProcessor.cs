/*
 * Moves the volume that overflows a pipe out through the end opposite the one the drugs entered.
 * CheckTransOutDrugs gets the overflow volume from the pipe's drug processor and finds the far
 * channel and the owner linked to it. It then either transfers drugs to that owner in millilitres
 * or, when nothing is linked, takes them out of the engine. Drug IDs are walked from the last to
 * the first, and the list is reversed for entry at the end channel, so the drugs nearest the exit
 * leave first.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryContainer
{
    internal class PipeTransferProcessor : TransferProcessor
    {
        #region Filed

        private TransferPipe pipe;

        #endregion

        #region Function

        public PipeTransferProcessor(ReactionOwner owner)
            : base(owner)
        {
            pipe = owner as TransferPipe;
        }

        public override void Close()
        {
            this.pipe = null;
            base.Close();
        }

        private void OwnerTransOutDrugs(double totalVolume, Channel linkChannel, ReactionOwner linkOwner, List<string> drugIDs)
        {
            // Without an engine container nothing moves and the receiving channel is not notified.
            if (owner.EngineContainer == null)
                return;
            double amount = 0.0;
            for (var i = drugIDs.Count - 1; i >= 0; i--)
            {
                if (0 >= totalVolume)
                    break;
                var drug = owner.EngineContainer.GetArtifact(drugIDs[i]);
                // Drugs that are missing, Invalid or refused by the receiving channel are skipped
                // and stay in the pipe.
                if (null != drug && drug.PhyType != PhysicalType.Invalid && linkOwner.ChannelAllowTransDrug(linkChannel, drug.PhyType))
                {
                    // Each drug gives at most what is still owed. For example, an overflow of 3
                    // against exit-side drugs of 2 ml and 5 ml moves all 2 ml and then 1 ml.
                    amount = Math.Min(totalVolume, drug.Volume);
                    string toOwnerArtId;
                    var log = string.Format("{0}->*{1}*->{2}", owner.Name, drug.CnName, linkOwner.name);
                    var trans = string.Format("Amount:{0}ml, OwnerID:{1}, ToOwnerID:{2}", amount.ToString(), owner.ownerID, linkOwner.ownerID);
                    bool ret = owner.EngineContainer.SyncTransDrug(linkOwner.OwnerID, drug.ComponentID, amount, ArtifactUnitType.ml, out toOwnerArtId);
                    if (ret)
                    {
                        Logger.TransLog(log);
                        Logger.TransferLog(trans);
                        totalVolume -= amount;
                        // Each received ID is registered with the receiving channel at once. A
                        // failed transfer does not reduce totalVolume, so the next drug covers the
                        // remainder.
                        linkOwner.UpdateAddOwnerDrugID(linkChannel, toOwnerArtId);
                    }
                    else
                        Logger.ErrorLog("{0} Engine Sync Trans Drug Failed", this.owner.Name);
                }
            }
            // Runs once after the loop, even if nothing was moved.
            linkOwner.CheckTransInChannel(linkChannel);
        }
        private void OwnerTakeOutDrugs(double totalVolume, List<string> drugIDs)
        {
            if (owner.EngineContainer == null)
                return;
            double amount = 0.0;
            for (var i = drugIDs.Count - 1; i >= 0; i--)
            {
                if (0 >= totalVolume)
                    return;
                var drug = owner.EngineContainer.GetArtifact(drugIDs[i]);
                if (null != drug && drug.PhyType != PhysicalType.Invalid)
                {
                    amount = Math.Min(totalVolume, drug.Volume);
                    string toOwnerArtId;
                    var log = string.Format("{0}->*{1}*", owner.name, drug.CnName);
                    // The ID of the taken portion is discarded, so the liquid leaves the engine
                    // container.
                    bool ret = owner.EngineContainer.SyncTakeDrug(drug.ComponentID, amount, ArtifactUnitType.ml, out toOwnerArtId);
                    if (ret)
                    {
                        totalVolume -= amount;
                        Logger.TransLog(log);
                        Logger.TransferLog("Amount:{0}ml, OwnerID:{1}", amount.ToString(), owner.ownerID);
                    }
                    else
                        Logger.ErrorLog("{0} Engine Sync Take Drug Failed", this.owner.Name);
                }
            }
        }

        public override void CheckTransOutDrugs(Channel transInChannel)
        {
            if (0 < pipe.DrugIDList?.Count)
            {
                // Overflow is judged from the positions the drug processor last computed.
                var totalVolume = pipe.drugProcessor?.GetTransOutVolume() ?? 0;
                if (0 >= totalVolume)
                    return;
                var linkChannel = pipe.GetAnotherChannel(transInChannel);
                if (null == linkChannel)
                    return;
                var linkOwner = linkChannel.GetLinkOwner();
                var trueLinkChannel = linkChannel;
                // When the far side is another pipe, that pipe's own linked channel is used
                // instead of this pipe's end.
                if (null != linkOwner && linkOwner is TransferPipe)
                    trueLinkChannel = linkChannel.GetLinkChannel();
                // A copy, so the reversal below leaves pipe.DrugIDList in its own order.
                var drugIDs = new List<string>(pipe.DrugIDList.ToArray());
                if (pipe.endChannel == transInChannel && 1 < drugIDs.Count)
                    drugIDs.Reverse();
                if (null != linkOwner)
                    this.OwnerTransOutDrugs(totalVolume, trueLinkChannel, linkOwner, drugIDs);
                else
                    this.OwnerTakeOutDrugs(totalVolume, drugIDs);
            }
        }
        #endregion
    }
}
