/*
 * Subscribes to the chemistry engine's container events and relays them to the owner as
 * container-level events. Exceptions, phenomena and reactions are forwarded item by item. Property
 * changes are applied to an EngineOwner, whose accumulated change set is then sent and cleared.
 * Artifact changes do the most work: each entry updates or creates an EngineDrug, queues it,
 * merges transfer info per type, phase and linked container, and marks the drug as kept or
 * deleted. DrugChangeNotify then raises per-drug, per-transfer and whole-list events, and
 * afterwards drops the deleted drugs. Subscribing happens in the constructor and is undone by
 * Close.
 */
using System.Collections.Generic;
using RalvoRo.ChemistryContainer.Events;
using RalvoRo.ChemistryEngine.Events;

namespace RalvoRo.ChemistryContainer
{
    internal class EngineNotifyProcessor : BaseProcessor
    {
        private EngineOwner engineOwner;

        /// <summary>
        /// Drugs tracked by artifact ID. An entry is added on an Add or New operation and removed
        /// only after a list event has been sent.
        /// </summary>
        private readonly Dictionary<string, EngineDrug> drugDic = new Dictionary<string, EngineDrug>();
        /// <summary>
        /// Drugs touched by the current artifact notification; DrugChangeNotify empties it.
        /// </summary>
        private readonly Queue<EngineDrug> changeDrugQueue = new Queue<EngineDrug>();

        /// <summary>
        /// Transfer totals for one artifact notification, keyed by transfer type, phase and linked
        /// container ID.
        /// </summary>
        private readonly Dictionary<string, TransferDrug> transferDrugDic = new Dictionary<string, TransferDrug>();
        /// <summary>
        /// IDs to drop from drugDic once the drug list event has gone out.
        /// </summary>
        private readonly Queue<string> deleteDrug = new Queue<string>();

        public EngineNotifyProcessor(ReactionOwner owner) : base(owner)
        {
            RegisterNotifyEvent();
        }

        #region 消息接收
        private void RegisterNotifyEvent()
        {
            // Without an engine container nothing is subscribed and engineOwner stays null, so
            // container value changes are later ignored.
            if(null == owner.EngineContainer)
            {
                return;
            }

            engineOwner = new EngineOwner(owner.EngineContainer);
            owner.EngineContainer.RegisterValueChangeHandler(new System.EventHandler<ChemistryValueChangeEventArgs>(OnContainerChangedReceived));
            owner.EngineContainer.OnArtifactChangeNotify += OnArtifactChangedReceived;
            owner.EngineContainer.OnReactionNotify += OnReactionReceived;
            owner.EngineContainer.OnPhenomenonNotify += OnPhenomenonReceived;
            owner.EngineContainer.OnExceptionNotify += OnExceptinReceived;
        }
        private void UnRegisterNotifyEvent()
        {
            if(null == owner.EngineContainer)
            {
                return;
            }

            engineOwner = null;
            // The new delegate wraps the same method on the same instance, so it compares equal to
            // the one given at registration.
            owner.EngineContainer.UnRegisterValueChangeHandler(new System.EventHandler<ChemistryValueChangeEventArgs>(OnContainerChangedReceived));
            owner.EngineContainer.OnArtifactChangeNotify -= OnArtifactChangedReceived;
            owner.EngineContainer.OnReactionNotify -= OnReactionReceived;
            owner.EngineContainer.OnPhenomenonNotify -= OnPhenomenonReceived;
            owner.EngineContainer.OnExceptionNotify -= OnExceptinReceived;
        }
        #endregion

        /// <summary>
        /// 异常消息
        /// </summary>
        private void OnExceptinReceived(object sender, ChemistryExceptionEventArgs e)
        {
            owner.OnException(this, new ExceptionEventArgs()
            {
                message = e.message
            });
        }
        /// <summary>
        /// 化学现象发生
        /// </summary>
        private void OnPhenomenonReceived(object sender, ChemistryPhenomenonEventArgs e)
        {
            if (null == e
                || null == e.phData
                || 0 == e.phData.Length)
            {
                return;
            }

            PhenomenonNotifyData[] phDatas = e.phData;
            int phCount = phDatas.Length;
            for (int i = 0; i < phCount; i++)
            {
                PhenomenonNotifyData phData = phDatas[i];
                // Entries without a description are skipped; the rest are raised one event each.
                if (null == phData || null == phData.phDesc)
                {
                    continue;
                }

                owner.OnPhenomenon(this, new DrugPhenomenonEventArgs(new DrugPhenomenon(phData)));
            }
        }
        /// <summary>
        /// 反应事件发生
        /// </summary>
        private void OnReactionReceived(object sender, ChemistryReactionEventArgs e)
        {
            if (null == e
                || null == e.reactionData
                || 0 == e.reactionData.Length)
            {
                return;
            }

            ReactionNotifyData[] reactionDatas = e.reactionData;
            int reactionCount = reactionDatas.Length;
            for (int i = 0; i < reactionCount; i++)
            {
                ReactionNotifyData reactionData = reactionDatas[i];
                // Reactions without a formula are skipped.
                if (null == reactionData || string.IsNullOrEmpty(reactionData.formula))
                {
                    continue;
                }

                owner.OnReaction(this, new DrugReactionEventArgs(new DrugReacton(reactionData.formula, reactionData.state)));
            }
        }
        /// <summary>
        /// 容器状态信息改变
        /// </summary>
        private void OnContainerChangedReceived(object sender, ChemistryValueChangeEventArgs e)
        {
            if (null == engineOwner)
            {
                return;
            }

            if (null != e.changedDatas && 0 < e.changedDatas.Length)
            {
                DataStruct[] changedDatas = e.changedDatas;
                int count = changedDatas.Length;
                for (int i = 0; i < count; i++)
                {
                    DataStruct changedData = changedDatas[i];
                    // Every change in the batch is applied first, so listeners receive one
                    // combined event per batch.
                    engineOwner.SetPara(changedData.PropName, changedData.NewValue);
                }
                ContainerChangedNotify();
            }
        }
        /// <summary>
        /// 容器数据发生改变通知
        /// </summary>
        private void ContainerChangedNotify()
        {
            // The change set is copied into a new dictionary, so clearing it afterwards does not
            // empty what listeners received.
            owner.OnContainerChanged(this, new ParameterEventArgs(new Dictionary<string, object>(engineOwner.change)));

            engineOwner.change.Clear();
        }

        #region 药剂通知
        /// <summary>
        /// 药剂信息发生改变通知
        /// </summary>
        private void OnArtifactChangedReceived(object sender, ChemistryArtifactChangeEventArgs e)
        {
            ArtifactChangeNotifyData[] artNotifyDatas = e.artNotifyDatas;
            if (null == artNotifyDatas
                || 0 == artNotifyDatas.Length)
            {
                return;
            }

            // Emptied at the start of each notification, so transfer volumes sum only within one
            // batch.
            transferDrugDic.Clear();
            //当前帧药剂发生改变
            for (int i = 0; i < artNotifyDatas.Length; i++)
            {
                UpdateDrug(artNotifyDatas[i]);
            }
            //药剂数据更新完成，开始通知数据更新
            DrugChangeNotify();
        }
        /// <summary>
        /// 药剂数据发生改变通知
        /// </summary>
        private void DrugChangeNotify()
        {
            //药剂更新通知
            while (0 < changeDrugQueue.Count)
            {
                // Each changed drug gets its own event, in the order of the notification entries.
                EngineDrug drug = changeDrugQueue.Dequeue();
                Dictionary<string, object> pararmeters = drug?.GetParameters();
                if(null != pararmeters)
                {
                    owner.OnDrugChanged(this, new ParameterEventArgs(pararmeters));
                }
            }
            //药剂流转相关信息更新
            foreach (var item in transferDrugDic.Values)
            {
                owner.OnTransferDrugChanged(this, new TransferDrugEventArgs() { Drug = item });
            }

            // With no tracked drugs, both the list event and the removal of deleted IDs are
            // skipped, and the delete queue keeps its entries.
            if (0 >= drugDic.Count)
            {
                return;
            }
            //容器药剂详细信息更新
            Dictionary<string, object> drugListChangedArg = GetDrugsDicPara();

            // The list is sent before the removal below, so drugs deleted in this batch still
            // appear in it.
            owner.OnDrugListChanged(this, new ParameterEventArgs(drugListChangedArg));

            //清理缓存的药剂信息
            while (0 < deleteDrug.Count)
            {
                drugDic.Remove(deleteDrug.Dequeue());
            }
        }
        /// <summary>
        /// 获取药剂列表数据
        /// </summary>
        /// <returns>药剂数据信息</returns>
        private Dictionary<string, object> GetDrugsDicPara()
        {
            var drugListChangePara = new Dictionary<string, object>(drugDic.Count);
            foreach (EngineDrug drug in drugDic.Values)
            {
                // Each drug's parameters are copied, so the event holds its own dictionaries.
                Dictionary<string, object> drugPara = new Dictionary<string, object>(drug.GetParameters());
                drugListChangePara[drug.ArtifactID] = drugPara;
            }

            return drugListChangePara;
        }
        /// <summary>
        /// 更新药剂数据
        /// </summary>
        private void UpdateDrug(ArtifactChangeNotifyData artData)
        {
            if (null == artData)
            {
                return;
            }

            string artID = artData.artID;

            EngineDrug drug = null;
            if (drugDic.TryGetValue(artID, out drug))
            {
                drug.UpdateParameters(artData.changeDatas, artData.changeDescs);
            }
            else
            {
                // A drug created here is queued and notified, but it is kept in drugDic only if
                // its operations include Add or New.
                drug = new EngineDrug(artID, artData.changeDatas, artData.changeDescs, owner.OwnerID);
            }

            changeDrugQueue.Enqueue(drug);

            // Only one transfer type is recorded per drug, by priority: TransIn, then TransOut,
            // then TakeOut.
            if (drug.OperateTypes.Contains(ArtifactProperty.TransIn))
            {
                UpdateTransferDrug(ArtifactProperty.TransIn, drug.GetParameters());
            }
            else if (drug.OperateTypes.Contains(ArtifactProperty.TransOut))
            {
                UpdateTransferDrug(ArtifactProperty.TransOut, drug.GetParameters());
            }
            else if (drug.OperateTypes.Contains(ArtifactProperty.TakeOut))
            {
                UpdateTransferDrug(ArtifactProperty.TakeOut, drug.GetParameters());
            }

            // Delete or Mixed takes precedence over Add and New. The owner is told about the
            // deletion at once, but the entry is removed from drugDic only after the list event.
            if (drug.OperateTypes.Contains(ArtifactProperty.Delete) || drug.OperateTypes.Contains(ArtifactProperty.Mixed))
            {
                owner.UpdateDeleteOwnerDrugID(artID);
                deleteDrug.Enqueue(artID);
            }
            else if (drug.OperateTypes.Contains(ArtifactProperty.Add) || drug.OperateTypes.Contains(ArtifactProperty.New))
            {
                drugDic[artID] = drug;
            }
        }
        private void UpdateTransferDrug(string transferType, Dictionary<string, object> parameters)
        {
            // The parameters must hold PhyType, LinkContainerID and IsFlammable (as a bool); a
            // missing key makes the indexer throw.
            string phyType = parameters[ArtifactProperty.PhyType].ToString();
            string linkContainerID = parameters[ArtifactProperty.LinkContainerID].ToString();
            bool isFlammable = (bool)parameters[ArtifactProperty.IsFlammable];

            // For example, TransOut, Gas and a container ID "B" combine into one key, so all gas
            // sent out to B in a batch is merged.
            string key = transferType + phyType + linkContainerID;

            double changeVolume = 0;
            object value;
            if (parameters.TryGetValue(ArtifactProperty.ChangeVolume, out value))
            {
                changeVolume = (double)value;
            }

            if (transferDrugDic.ContainsKey(key))
            {
                TransferDrug transferDrug = transferDrugDic[key];

                // When merging, only positive change volumes are added. The first entry for a key
                // takes its change volume as given, even if it is 0 or negative.
                if (0 < changeVolume)
                {
                    transferDrug.Volume += changeVolume;
                }

                // Once any merged drug is flammable, the entry stays flammable for the rest of the
                // batch.
                if(!transferDrug.IsFlammable)
                {
                    transferDrug.IsFlammable = isFlammable;
                }
            }
            else
            {
                transferDrugDic[key] = new TransferDrug()
                {
                    TransferType = transferType,
                    PhyType = phyType,
                    Volume = changeVolume,
                    IsFlammable = isFlammable,
                    LinkContainerID = linkContainerID
                };
            }
        }
        #endregion

        public override void Close()
        {
            UnRegisterNotifyEvent();
            base.Close();
        }
    }
}
