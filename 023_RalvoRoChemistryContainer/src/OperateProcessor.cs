/*
 * Carries out an owner's drug operations against its engine container: adding a drug by number and
 * amount, taking or removing a portion, moving a portion to a linked owner, clearing everything
 * and passing on heat. Public methods pick a unit and shape, then call a private EngineSync helper
 * or the container directly, logging success with TransLog/TransferLog or failure with ErrorLog.
 * Helpers signal failure with a null or empty artifact ID. Callers test that with IsNullOrEmpty,
 * and only on success do they hand the new ID to the receiving owner's CheckTransInData together
 * with the channel. Solid and powder amounts are in grams, fluid and smog amounts in millilitres.
 */
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;
using System;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 装置【抽象操作】管理器
    /// 例如:添加/取出物质;装置之间物质交换主要接口
    /// </summary>
    internal class OperateProcessor : BaseProcessor
    {
        /// <summary>
        /// The owner passed to the base is the ReactionOwner whose EngineContainer, Name and
        /// OwnerID every method here reads.
        /// </summary>
        public OperateProcessor(ReactionOwner owner)
            : base(owner)
        { }

        #region [按条件添加Drug]

        /// <summary>
        /// 添加药品
        /// </summary>
        /// <param name="channel">添加药品的通道</param>
        /// <param name="drugId">药品编号</param>
        /// <param name="amount">药品数量</param>
        /// <param name="phyType">药品物理状态</param>
        public void AddDrug(Channel channel, int drugId, double amount, PhysicalType phyType)
        {
            // Stays null when the physical type is Invalid, so nothing is added and no channel check
            // runs.
            string artID = null;
            // The physical type only selects the unit. For example, AddDrug(ch, 5, 10, Solid) adds
            // 10 g, and the same call with Liquid, Gas or Solution adds 10 ml.
            switch (phyType)
            {
                case PhysicalType.Solid:
                    artID = EngineSyncAddAmountDrug(drugId, amount, ArtifactUnitType.g);
                    break;
                case PhysicalType.Liquid:
                case PhysicalType.Gas:
                case PhysicalType.Solution:
                    artID = EngineSyncAddAmountDrug(drugId, amount, ArtifactUnitType.ml);
                    break;
                case PhysicalType.Invalid:
                    break;
            }

            // EngineSyncAddAmountDrug returns string.Empty on failure, so an engine failure skips
            // the channel check just as Invalid does.
            if (string.IsNullOrEmpty(artID))
                return;
            // The channel check runs only after the engine has created the artifact, so the owner
            // receives a real component ID.
            owner.CheckTransInData(channel, artID);
        }
        /// <summary>
        /// 异步更新【按物理状态添加药品】消息对象的ID（消息对象数据的获取是异步模式的）
        /// 仅适用与流体（液体/气体）
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="phyType"></param>
        /// <param name="data"></param>
        public void TakePhyTypeDrug(double amount, PhysicalType phyType, ArtFutureData data)
        {
            // The drug is taken even when data is null; data only records the resulting ID.
            string artId = TakePhyTypeDrug(amount, phyType);
            if (null == data)
                return;
            // This receives string.Empty when the take failed, so the holder of data sees an empty
            // ID rather than keeping its previous one.
            data.SetArtID(artId);
        }

        #endregion

        #region [按条件移除Drug]

        /// <summary>
        /// 【同步】添加药品（自动异步处理药品ID数据,因为从引擎获取药品信息（如ID等）需要时间）
        /// 【同步或异步的区别是：同步的添加药品是需要用户根据药品Id来设置即 数据结构是异步添加药品Id的】
        /// </summary>
        /// <param name="ArtID"></param>
        public void AddDrug(string ArtID)
        {
            // With no engine container, the ?? false makes this take the failure branch and log an
            // error. Unlike the numbered AddDrug, this overload does not call CheckTransInData.
            bool ret = owner.EngineContainer?.SyncAddDrug(ArtID) ?? false;
            if (ret)
                Logger.TransLog("{0} Add ArtID:{1}", owner.Name, ArtID);
            else
                Logger.ErrorLog("{0} Engine Sync Add Drug Failed", this.owner.Name);
        }
        /// <summary>
        /// 【同步】添加药品
        /// </summary>
        /// <param name="drugID"></param>
        /// <param name="amount"></param>
        /// <param name="unitType"></param>
        /// <returns></returns>
        private string EngineSyncAddAmountDrug(int drugID, double amount, ArtifactUnitType unitType)
        {
            // The null-conditional gives null when there is no engine container, and that is
            // handled exactly like an engine failure.
            ArtifactComponent obj_drug = owner.EngineContainer?.SyncAddDrug(drugID, amount, unitType);//同步添加药品
            if (obj_drug != null)
            {
                Logger.TransLog("*{0}*->{1}", obj_drug.CnName, owner.Name);
                Logger.TransferLog("Amount:{0}{1}, DrugID:{2}, OwnerID:{3}", amount.ToString(), unitType.ToString(), drugID.ToString(), owner.OwnerID);
                // The returned ComponentID is the artifact ID that AddDrug passes on to
                // CheckTransInData.
                return obj_drug.ComponentID;
            }
            else
            {
                Logger.ErrorLog("{0} Engine Sync Add Drug Failed", owner.Name);
                // Returns empty rather than null; AddDrug checks the result with IsNullOrEmpty,
                // which covers both.
                return string.Empty;
            }
        }

        #endregion

        #region [String]Take/Remove
        /// <summary>
        /// 移除药品
        /// </summary>
        /// <param name="artID"></param>
        /// <param name="amount"></param>
        public void TakeDrug(string artID, double amount)
        {
            // The amount is always passed as grams. The ID of the split-off portion and the call's
            // result are discarded, and nothing is logged.
            string newDrugID;
            owner.EngineContainer?.SyncTakeDrug(artID, amount, ArtifactUnitType.g, out newDrugID);
        }
        public void RemoveDrug(string artID)
        {
            // Same pattern as AddDrug(string): a missing container counts as failure and is logged
            // as an error.
            bool ret = owner.EngineContainer?.SyncRemoveDrug(artID) ?? false;
            if (ret)
                Logger.TransLog("{0} Remove ArtID:{1}", owner.Name, artID);
            else
                Logger.ErrorLog("{0} Engine Sync Remove Drug Failed", this.owner.Name);
        }
        #endregion

        #region [PhyType]SyncTake
        /// <summary>
        /// 【同步】取出药品返回取出成功药品的AretID 
        /// 仅适用与流体（液体/气体）
        /// </summary>
        /// <param name="phyType"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public string TakePhyTypeDrug(double amount, PhysicalType phyType)
        {
            // Starting at empty matters because when EngineContainer is null the call below is
            // skipped, the out value is never written and the failure branch runs.
            string artID = string.Empty;

            // ShapeType.None with millilitres takes a fluid portion of the given physical type.
            owner.EngineContainer?.SyncTakeDrug(phyType, ShapeType.None, amount, ArtifactUnitType.ml, out artID);
            // Success is judged by the out ID, not by a return value.
            if (!string.IsNullOrEmpty(artID))
            {
                Logger.TransLog("{0}->*{1}*", owner.Name, phyType.ToString());
                Logger.TransferLog("Amount:{0}ml,OwnerID:{1}", amount.ToString(), owner.OwnerID);
                return artID;
            }
            else
            {
                Logger.ErrorLog("{0} Engine Sync Take Drug Failed", this.owner.Name);
                return string.Empty;
            }
        }
        /// <summary>
        /// 【同步】移除反应板固态药品
        /// </summary>
        /// <param name="artID"></param>
        public void TakeBlockSolid(string artID)
        {
            // Takes the whole artifact by its ID, with no amount.
            bool ret = owner.EngineContainer?.SyncTakeDrug(artID) ?? false;
            if (ret)
            {
                Logger.TransLog("{0}->*Block Solid*", this.owner.Name);
                Logger.TransferLog("ArtID:{0}, OwnerID:{1}", artID, owner.OwnerID);
            }
            else
            {
                Logger.ErrorLog("{0} Engine Sync Take Drug Failed", this.owner.Name);
            }
        }
        /// <summary>
        /// 【同步】取出反应板烟雾状固态药品
        /// </summary>
        /// <param name="amount"></param>
        public void SyncTakeSmogSolid(double amount)
        {
            // Smog is measured by volume, so the amount is in millilitres.
            EngineSyncTakeAmountSolidDrug(amount, ShapeType.Smog, ArtifactUnitType.ml);
        }
        /// <summary>
        /// 【同步】取出反应板粉末药品
        /// </summary>
        /// <param name="amount"></param>
        public void TakePowerDrug(double amount)
        {
            // Powder is measured by mass, so the amount is in grams.
            EngineSyncTakeAmountSolidDrug(amount, ShapeType.Powder, ArtifactUnitType.g);
        }
        /// <summary>
        /// 【反应板其他数量固态】同步移除
        /// </summary>
        /// <param name="amount"></param>
        private void EngineSyncTakeAmountSolidDrug(double amount, ShapeType shType, ArtifactUnitType unitType)
        {
            // Empty start value for the same reason as in TakePhyTypeDrug: a null container leaves
            // it untouched and the error is logged.
            string artID = string.Empty;

            // Solid with a shape other than None picks the matching solid portion, unlike the
            // fluid take, which uses ShapeType.None.
            owner.EngineContainer?.SyncTakeDrug(PhysicalType.Solid, shType, amount, unitType, out artID);
            // The taken portion's ID is used only to decide success; it is not returned.
            if (!string.IsNullOrEmpty(artID))
            {
                Logger.TransLog("{0}->*{1} Solid*", owner.Name, shType.ToString());
                Logger.TransferLog("Amount:{0}{1}, OwnerID:{2}", amount.ToString(), unitType.ToString(), owner.OwnerID);
            }
            else
                Logger.ErrorLog("{0} Engine Sync Take Drug Failed", this.owner.Name);
        }
        #endregion

        #region Trans some drug from a owner to another owner
        /// <summary>
        /// 转移药品
        /// </summary>
        /// <param name="linkOwner"></param>
        /// <param name="toChannel"></param>
        /// <param name="artID"></param>
        /// <param name="amount"></param>
        public void TransDrug(ReactionOwner linkOwner, Channel toChannel, string artID, double amount)
        {
            // Null here means either the artifact was not found or the engine refused the
            // transfer.
            var toOwnerArtId = EngineSyncTransDrug(linkOwner.OwnerID, artID, amount);
            if (string.IsNullOrEmpty(toOwnerArtId))
                return;

            // The new ID belongs to linkOwner, so the receiving owner, not this one, checks it
            // against toChannel.
            linkOwner.CheckTransInData(toChannel, toOwnerArtId);
        }
        /// <summary>
        /// 按物理状态转移药品
        /// </summary>
        /// <param name="linkOwner"></param>
        /// <param name="toChannel"></param>
        /// <param name="amount"></param>
        /// <param name="phyType"></param>
        public void TransPhyTypeDrug(ReactionOwner linkOwner, Channel toChannel, double amount, PhysicalType phyType)
        {
            // Fluid transfer by physical type, always in millilitres, which is why the log below
            // prints ml.
            string toOwnerArtId = EngineSyncTransPhyTypeDrug(linkOwner.OwnerID, amount, phyType);
            if (string.IsNullOrEmpty(toOwnerArtId))
                return;
            // Logging happens only after a successful transfer, because a failed transfer has
            // already returned.
            Logger.TransLog("{0}->*{1}*->{2}", owner.Name, phyType.ToString(), linkOwner.Name);
            Logger.TransferLog("Amount:{0}ml, OwnerID:{1}, ToOwnerID:{2}", amount.ToString(), owner.OwnerID, linkOwner.OwnerID);
            linkOwner.CheckTransInData(toChannel, toOwnerArtId);
        }
        /// <summary>
        /// 移除【反应板自身固态药品】至目标反应板（可以共享药物）
        /// </summary>
        /// <param name="linkOwner"></param>
        /// <param name="toChannel"></param>
        /// <param name="artID"></param>
        public void TransBlockSolid(ReactionOwner linkOwner, Channel toChannel, string artID)
        {
            // For a block solid the whole artifact moves, and the helper returns the same artID.
            string toOwnerArtId = EngineSyncTransBlockSolid(linkOwner.OwnerID, artID);
            if (string.IsNullOrEmpty(toOwnerArtId))
                return;
            Logger.TransLog("{0}->*Block Solid*->{1}", owner.Name, linkOwner.Name);
            Logger.TransferLog("ArtID:{0},OwnerID:{1},ToOwnerID:{2}", artID, owner.OwnerID, linkOwner.OwnerID);
            linkOwner.CheckTransInData(toChannel, toOwnerArtId);
        }
        /// <summary>
        /// 目标反应板之间转移【反应板粉末药品】
        /// </summary>
        /// <param name="linkOwner"></param>
        /// <param name="toChannel"></param>
        /// <param name="amount"></param>
        public void TransPowerSolid(ReactionOwner linkOwner, Channel toChannel, double amount)
        {
            // Powder moves by mass, in grams.
            string toOwnerArtId = EngineSyncTransAmountSolid(linkOwner.OwnerID, amount, ShapeType.Powder, ArtifactUnitType.g);
            if (string.IsNullOrEmpty(toOwnerArtId))
                return;
            Logger.TransLog("{0}->*Power Solid*->{1}", owner.Name, linkOwner.Name);
            Logger.TransferLog("Amount:{0}g,OwnerID:{1},ToOwnerID:{2}", amount.ToString(), owner.OwnerID, linkOwner.OwnerID);
            linkOwner.CheckTransInData(toChannel, toOwnerArtId);
        }
        /// <summary>
        /// 目标反应板之间转移【反应板烟雾状固态药品】
        /// </summary>
        /// <param name="linkOwner"></param>
        /// <param name="toChannel"></param>
        /// <param name="amount"></param>
        public void SyncTransSmogSolid(ReactionOwner linkOwner, Channel toChannel, double amount)
        {
            // Smog moves by volume, in millilitres.
            string toOwnerArtId = EngineSyncTransAmountSolid(linkOwner.OwnerID, amount, ShapeType.Smog, ArtifactUnitType.ml);
            if (string.IsNullOrEmpty(toOwnerArtId))
                return;
            Logger.TransLog("{0}->*Power Solid*->{1}", owner.Name, linkOwner.Name);
            Logger.TransferLog("Amount:{0}ml,OwnerID:{1},ToOwnerID:{2}", amount.ToString(), owner.OwnerID, linkOwner.OwnerID);
            linkOwner.CheckTransInData(toChannel, toOwnerArtId);
        }
        /// <summary>
        /// 【同步】转移指定药品
        /// </summary>
        /// <param name="toOwnerID"></param>
        /// <param name="artID"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        private string EngineSyncTransDrug(string toOwnerID, string artID, double amount)
        {
            // The artifact is looked up first so that its physical type can choose the transfer
            // unit. A missing container and a missing artifact both end up in the null branch.
            ArtifactComponent drug = owner.EngineContainer?.GetArtifact(artID);
            if (drug == null)
            {
                Logger.ErrorLog("Engine Find Drug Failed");
                return null;
            }
            string toOwnerArtId;
            // EngineContainer is known to be non-null here, because GetArtifact went through ?.
            // and returned a component. DrugHelper.GetUnitType maps the drug's physical type to
            // the unit.
            if (owner.EngineContainer.SyncTransDrug(toOwnerID, artID, amount, DrugHelper.GetUnitType(drug.PhyType), out toOwnerArtId))
                return toOwnerArtId;
            Logger.ErrorLog("{0} Engine Sync Trans Drug Failed", owner.Name);
            return null;
        }
        /// <summary>
        /// 【同步】按物理状态转移药品
        /// </summary>
        /// <param name="toOwnerID"></param>
        /// <param name="amount"></param>
        /// <param name="phyType"></param>
        /// <returns></returns>
        private string EngineSyncTransPhyTypeDrug(string toOwnerID, double amount, PhysicalType phyType)
        {
            string toOwnerArtId;
            // Selects the portion by physical type with ShapeType.None, in millilitres, matching
            // the fluid take in TakePhyTypeDrug.
            if (owner.EngineContainer.SyncTransDrug(toOwnerID, phyType, ShapeType.None, amount, ArtifactUnitType.ml, out toOwnerArtId))
                return toOwnerArtId;
            Logger.ErrorLog("{0} Engine Sync Trans Drug Failed", owner.Name);
            return null;
        }
        /// <summary>
        /// 【同步】转移块状固态药品
        /// </summary>
        /// <param name="toOwnerID"></param>
        /// <param name="artID"></param>
        /// <returns></returns>
        private string EngineSyncTransBlockSolid(string toOwnerID, string artID)
        {
            // On success the caller's artID is returned unchanged, so the receiving owner is
            // notified with the same ID that was moved.
            if (owner.EngineContainer.SyncTransDrug(toOwnerID, artID))
                return artID;
            Logger.ErrorLog("{0} Engine Sync Trans Drug Failed", owner.Name);
            return null;
        }
        /// <summary>
        /// 【同步】按形状转移一定数量的固态药品
        /// </summary>
        /// <param name="toOwnerID"></param>
        /// <param name="amount"></param>
        /// <param name="shType"></param>
        /// <param name="unitType"></param>
        /// <returns></returns>
        private string EngineSyncTransAmountSolid(string toOwnerID, double amount, ShapeType shType, ArtifactUnitType unitType)
        {
            string toOwnerArtId;
            // A solid with a specific shape, with the unit chosen by the caller: grams for powder,
            // millilitres for smog.
            if (owner.EngineContainer.SyncTransDrug(toOwnerID, PhysicalType.Solid, shType, amount, unitType, out toOwnerArtId))
                return toOwnerArtId;
            Logger.ErrorLog("{0} Engine Sync Trans Drug Failed", owner.Name);
            return null;
        }
        #endregion

        #region [Channel]添加药品
        /// <summary>
        /// 判断，开关控制通道的添加药品物理状态
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="drugId"></param>
        /// <param name="amount"></param>
        /// <param name="phyType"></param>
        public void ChannelAddDrug(Channel channel, int drugId, double amount, PhysicalType phyType)
        {
            // The owner decides whether this physical type may enter through the channel; a
            // refusal silently skips the add.
            if (!owner.ChannelAllowTransDrug(channel, phyType))
                return;

            AddDrug(channel, drugId, amount, phyType);
        }
        #endregion

        #region [List]About
        /// <summary>
        /// 同步清除所有药品（主要难以移除固态药品）
        /// </summary>
        public void ClearDrugs()
        {
            // The engine is emptied first and the owner's own state is resynchronised afterwards.
            // The log line and UpdateSyneClearDrugs still run when there is no container.
            owner.EngineContainer?.SyncClearAllDrugs();
            Logger.TransLog("{0} Clear Drugs,OwnerID:{1}", owner.Name, owner.OwnerID);
            owner.UpdateSyneClearDrugs();
        }
        #endregion

        #region [Temperature]相关
        /// <summary>
        /// 装置传热
        /// 【装置反应板/传输管/容器/传感器】与宿主环境之间的热量传导
        /// </summary>
        /// <param name="heat"></param>
        /// <param name="temperature"></param>
        internal void OwnerSyncTransferHeat(double heat, double temperature)
        {
            // Forwards heat and temperature unchanged; nothing happens when there is no engine
            // container.
            owner.EngineContainer?.SyncTransferHeat(heat, temperature);
        }

        #endregion

    }
}
