/*
 * Configures formations of points and the spacing used around them. FormationConfig merges two
 * configs in two ways. Combine takes the other config's spacing and merges the formation lists
 * through CombineSame. Append takes the same spacing but simply joins the lists end to end.
 * FormationInfo only stores a name and its points.
 */
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    public class FormationInfo : NameableConfig<FormationInfo>, ICombineableConfig<FormationInfo>
    {
        [XmlAttribute]
        public override string Name { get; set; }

        public List<Vector3> Points = new List<Vector3>();

        /// <summary>
        /// Ignores the other formation and returns this instance unchanged.
        /// </summary>
        public FormationInfo Combine(FormationInfo other)
        {
            return this;
        }

        public FormationInfo CombineSelf()
        {
            return this;
        }
    }

    public class FormationConfig : ICombineableConfig<FormationConfig>, IAppendableConfig<FormationConfig>
    {
        public float RandomRaidus = 20;
        public float RowSpan = 5;
        public float ColumnSpan = 5;
        public float SquareSpan = 5;
        [XmlArrayItem("Formation")]
        public List<FormationInfo> Formations = new List<FormationInfo>();

        public FormationConfig Combine(FormationConfig other)
        {
            // Each spacing value comes from other when other is given, and falls back to this
            // config when other is null. With a null other, the formation list is merged only with
            // itself.
            return new FormationConfig()
            {
                ColumnSpan = (other ?? this).ColumnSpan,
                RowSpan = (other ?? this).RowSpan,
                SquareSpan = (other ?? this).SquareSpan,
                RandomRaidus = (other ?? this).RandomRaidus,
                Formations = (other == null
                    ? Formations.CombineSame()
                    : (Formations ?? new List<FormationInfo>()).CombineSame(other.Formations)).ToList()
            };
        }

        public FormationConfig Append(FormationConfig other)
        {
            // Joining the lists keeps duplicates, unlike Combine. With a null other, the result
            // shares this config's Formations list.
            return new FormationConfig()
            {
                ColumnSpan = (other ?? this).ColumnSpan,
                RowSpan = (other ?? this).RowSpan,
                SquareSpan = (other ?? this).SquareSpan,
                RandomRaidus = (other ?? this).RandomRaidus,
                Formations = other == null
                    ? Formations
                    : (Formations ?? new List<FormationInfo>()).Concat(other.Formations).ToList()
            };
        }

        public FormationConfig CombineSelf()
        {
            // Builds a copy whose formation list is merged with itself through CombineSame,
            // treating a null list as empty.
            return new FormationConfig()
            {
                ColumnSpan = ColumnSpan,
                RowSpan = RowSpan,
                SquareSpan = SquareSpan,
                RandomRaidus = RandomRaidus,
                Formations = (Formations ?? new List<FormationInfo>()).CombineSame().ToList()
            };
        }
    }
}
