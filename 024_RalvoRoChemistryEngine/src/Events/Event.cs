/*
 * Payload types for events: DataStruct carries a property name with its old and new values, and
 * two argument classes derived from BaseEventArgs carry phenomenon or reaction notification data
 * to listeners.
 */
namespace RalvoRo.ChemistryEngine.Events
{
    using UnityEngine.Events;
    using RalvoRo.ChemistryEngine.Artifact;
    using RalvoRo.ChemistryEngine.Solution;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Data;
    using RalvoRo.ChemistryEngine.Common;

    public struct DataStruct {
        public string PropName;
        public object OldValue;
        public object NewValue;

        /// <summary>
        /// Assigns all three fields, as a struct constructor must before it returns.
        /// </summary>
        public DataStruct(string name, object old_value, object new_value) {
            PropName = name;
            OldValue = old_value;
            NewValue = new_value;
        }
    }
    
    /// <summary>
    /// EventAgs是可以在派发时向监听方传递的参数集合，通过继承BaseEventArgs类来实现。
    /// </summary>
    class PhenomenonEventArgs : BaseEventArgs {
        public PhenomenonNotifyData phData; // 带一个参数，phData
        public PhenomenonEventArgs() { }
    }

    class ReactionEventArgs : BaseEventArgs {
        public ReactionNotifyData reactData; 
        public ReactionEventArgs() { }
    }
}
