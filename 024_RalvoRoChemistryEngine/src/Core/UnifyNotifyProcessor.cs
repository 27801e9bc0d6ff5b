/*
 * Gathers the engine's change notifications and raises them in batches after the container's
 * updates. A counter lets only every cycleScale-th PostUpdate raise events. In those updates the
 * events go out in one fixed sequence between a start event and an end event. Artifact and
 * container changes are collected from the container just before they are raised.
 */
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Messages;

using System;
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Core
{
    internal class UnifyNotifyProcessor : EngineProcessor
    {
        private ContainerProcessor container;
        /// <summary>
        /// Number of PostUpdate calls per batch; 0 or 1 gives a batch on every call, since the
        /// counter is already 1 when it is compared.
        /// </summary>
        public uint cycleScale = 4;

        private int countTimer;

        public override void Start()
        {
            container = EgnObject.GetComponent<ContainerProcessor>();
            if (container == null) { Enabled = false; Logger.LogError("ArtifactProcessor is disabled : Container is not found."); }
        }

        public override void PostUpdate(double speedRate)
        {
            countTimer++;
            // With the default of 4, calls 1 to 3 return early, and the 4th raises the
            // notifications and resets the counter.
            if (countTimer < cycleScale) return;
            countTimer = 0;

            // Listeners receive the start notice first and the end notice last, with reacted
            // amounts, artifact, container and phenomenon changes in between.
            NotifyReactionStart();
            NotifyMatterReactAmount();
            NotifyArtifactChange();
            NotifyContainerValueChange();
            NotifyPhenomenon();
            NotifyReactionEnd();
        }

        #region Notify

        /// <summary> 通知：反应开始 </summary>
        private void NotifyReactionStart() { if (OnReactionStartNotify != null) OnReactionStartNotify.Invoke(); }

        /// <summary> 通知：物质进行1次反应所需的量改变 </summary>
        private void NotifyMatterReactAmount() { if (OnMatterReactAmountNotify != null) OnMatterReactAmountNotify.Invoke(); }

        /// <summary> 通知：容器内实体状态改变 </summary>
        private void NotifyArtifactChange()
        {
            List<ArtifactValueNotifyData> notifys = new List<ArtifactValueNotifyData>();
            List<BaseArtifact> artifacts = container.GetAllArtifacts();
            // Walking backwards while inserting at the front keeps the container's order.
            // Artifacts that report no change are skipped, and an empty array is still raised.
            for (int i = artifacts.Count - 1; i >= 0; i--)
            {
                ArtifactValueNotifyData data = artifacts[i].GetValueChangeData(true);
                if (data != null) notifys.Insert(0, data);
            }
            NotifyArtifactChange(notifys.ToArray());
        }

        /// <summary> 通知：容器数值改变 </summary>
        private void NotifyContainerValueChange()
        {
            if (OnContainerValueChangeNotify != null)
            {
                // Container data is collected only when someone listens, and null data raises
                // nothing.
                DataStruct[] data = container.GetValueChangeData();
                if (data != null)
                    OnContainerValueChangeNotify(data);
            }
        }

        /// <summary> 通知：容器作用力现象 </summary>
        private void NotifyPhenomenon() { if (OnPhenomenonNotify != null) OnPhenomenonNotify.Invoke(); }

        /// <summary> 反应结束 </summary>
        private void NotifyReactionEnd() { if (OnReactionEndNotify != null) OnReactionEndNotify.Invoke(); }

        public event Action OnReactionStartNotify;

        public event Action OnMatterReactAmountNotify;

        public event Action<ArtifactValueNotifyData[]> OnArtifactChangeNotify;

        private void NotifyArtifactChange(ArtifactValueNotifyData[] datas) { if (OnArtifactChangeNotify != null) OnArtifactChangeNotify(datas); }

        public event Action<DataStruct[]> OnContainerValueChangeNotify;

        public event Action OnPhenomenonNotify;

        public event Action OnReactionEndNotify;
        #endregion
    }
}
