/*
 * Base class for an owner's drug transfer logic. TransferCheck and TransferDrug forward to
 * transferStategy only while the processor is active. SetActive switches that flag, and with no
 * strategy both do nothing. TransIn, TransOut and CheckTransOutDrugs are empty hooks for
 * subclasses such as the pipe's, and Close drops the owner.
 */
namespace RalvoRo.ChemistryContainer
{
    internal abstract class TransferProcessor
    {
        #region Filed

        protected ReactionOwner owner;
        private bool isActive = true;
        /// <summary>
        /// Assigned by subclasses; while it is null, the active checks above are no-ops.
        /// </summary>
        protected DrugTransferStategy transferStategy;

        #endregion

        #region Function

        protected TransferProcessor(ReactionOwner owner)
        {
            this.owner = owner;
        }

        public virtual void Close()
        {
            owner = null;
        }

        public void TransferCheck()
        {
            // When inactive, the strategy is not consulted at all.
            if (!this.isActive)
                return;
            transferStategy?.TransferCheck();
        }

        public void TransferDrug()
        {
            if (!this.isActive)
                return;
            transferStategy?.TransferDrug();
        }

        public virtual void TransIn(TransferData data)
        { }

        public virtual void TransOut(TransferData data)
        { }

        public virtual void CheckTransOutDrugs(Channel transInChannel)
        { }

        public void SetActive(bool isActive)
        {
            this.isActive = isActive;
        }
        #endregion
    }
}
