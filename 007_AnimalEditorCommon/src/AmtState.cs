/*
 * Holds one audio state: a name, a Guid and its audio layers, mapped to XML attributes and arrays.
 * Combine and Append give the same result. Each builds a new state with this state's name, both
 * Guids joined, and the other state's layers. CombineSelf returns the instance itself.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    /// <summary>
    /// 音频描点状态信息
    /// </summary>
    [Serializable]
    public class AmtState : NameableConfig<AmtState>, ICombineableConfig<AmtState>, IAppendableConfig<AmtState>
    {
        /// <summary>
        /// 状态名
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public override string Name { get; set; }
        /// <summary>
        /// state的guid
        /// </summary>
        [XmlAttribute(AttributeName = "Guid")]
        [Guid]
        public string Guid;

        /// <summary>
        /// 音频层信息集
        /// </summary>
        [XmlArray(ElementName = "AudioLayerInfos")]
        [XmlArrayItem("AudioLayerInfo")]
        public AudioLayerInfo[] AudioLayerInfos;

        public AmtState Combine(AmtState other)
        {
            // A new state is built on each call, so neither input is changed; a null other throws
            // when its Guid is read.
            AmtState state = new AmtState();

            state.Name = Name;
            state.Guid = Guid.AppendWithSeparator(other.Guid);
            // The other state's array is assigned by reference, so the result and other share one
            // AudioLayerInfos array.
            state.AudioLayerInfos = other.AudioLayerInfos;

            return state;
        }

        /// <summary>
        /// Runs the same steps as Combine, for the appendable interface.
        /// </summary>
        public AmtState Append(AmtState other)
        {
            AmtState state = new AmtState();
            state.Name = Name;
            state.Guid = Guid.AppendWithSeparator(other.Guid);
            state.AudioLayerInfos = other.AudioLayerInfos;
            return state;
        }

        public AmtState CombineSelf()
        {
            return this;
        }
    }
}
