/*
 * Base for per-owner drug transfer strategies. TransferCheck clears transferDatas and has the
 * subclass refill it. TransferDrug has the subclass act on the list, then clears it. With a null
 * owner, TransferCheck neither clears nor refills.
 */
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer
{
    abstract class DrugTransferStategy
    {
        protected List<TransferData> transferDatas = new List<TransferData>();
        protected ReactionOwner owner;
        protected DrugTransferStategy(ReactionOwner owner)
        {
            this.owner = owner;
        }
        /// <summary>
        /// 开始计算转移数据之前首先使用stragery进行判定
        /// </summary>
        public void TransferCheck()
        {
            if (null == owner)
                return;
            transferDatas?.Clear();
            GetTransferDatas();
        }

        public void TransferDrug()
        {
            TransferDrugs();
            transferDatas?.Clear();
        }

        protected abstract void TransferDrugs();

        protected abstract void GetTransferDatas();
    }
}
