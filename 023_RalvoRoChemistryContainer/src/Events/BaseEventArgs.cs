/*
 * Event-argument types for container notifications, all derived from the abstract BaseEventArgs,
 * whose protected constructor lets only subclasses create it. Three of them take their payload
 * through the constructor into a property with a private setter. ExceptionEventArgs and
 * TransferDrugEventArgs instead expose public fields that callers set after construction.
 */
using System;
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer.Events
{
    public abstract class BaseEventArgs : EventArgs
    {
        protected BaseEventArgs() { }
    }

    /// <summary>
    /// 异常消息参数
    /// </summary>
    public class ExceptionEventArgs : BaseEventArgs
    {
        public string message;
    }

    /// <summary>
    /// 反应数据
    /// </summary>
    public class ParameterEventArgs : BaseEventArgs
    {
        public Dictionary<string, object> Datas
        {
            get;
            private set;
        }

        public ParameterEventArgs(Dictionary<string, object> DrugDatas)
        {
            // Stores the caller's dictionary reference itself, so later changes to that dictionary
            // are seen by handlers; a null argument is stored as given.
            Datas = DrugDatas;
        }
    }

    /// <summary>
    /// 反应支持类
    /// </summary>
    public class DrugPhenomenonEventArgs : BaseEventArgs
    {
        public DrugPhenomenon DrugPhen
        {
            get;
            private set;
        }

        public DrugPhenomenonEventArgs(DrugPhenomenon DrugPhen)
        {
            this.DrugPhen = DrugPhen;
        }
    }

    public class DrugReactionEventArgs : BaseEventArgs
    {
        public DrugReacton DrugReac
        {
            get;
            private set;
        }

        public DrugReactionEventArgs(DrugReacton DrugReac)
        {
            this.DrugReac = DrugReac;
        }
    }

    /// <summary>
    /// 携带一些参数 传给外部， 根据一些条件导致外部数据更新
    /// </summary>
    public class TransferDrugEventArgs : BaseEventArgs
    {
        public TransferDrug Drug;
    }
}
