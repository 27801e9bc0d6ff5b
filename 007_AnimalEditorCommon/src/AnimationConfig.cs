/*
 * Pairs a default state name with an array of AmtState entries for XML. Combine builds a new
 * config that keeps this one's DefaultState, ignores the other's, and merges both state arrays
 * through CombineSame.
 */
using System;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    [Serializable]
    public class AnimationConfig : ICombineableConfig<AnimationConfig>
    {
        [XmlElement(ElementName = "DefaultState")]
        public string DefaultState;

        [XmlArray(ElementName = "AmtState")]
        public AmtState[] AmtStates;

        public AnimationConfig Combine(AnimationConfig other)
        {
            return new AnimationConfig
            {
                DefaultState = DefaultState,
                AmtStates = AmtStates.CombineSame(other.AmtStates).ToArray()
            };
        }

        public AnimationConfig CombineSelf()
        {
            throw new NotImplementedException();
        }
    }
}
