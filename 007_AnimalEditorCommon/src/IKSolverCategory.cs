/*
 * Holds named IK solver categories, each with a list of named options, and offers two ways of
 * joining categories. Combine merges the option lists through CombineSame, while Append simply
 * concatenates them and keeps duplicates. Each result is a new category that keeps this side's
 * Name and IKSolverType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    public class IKSolverCategory : NameableConfig<IKSolverCategory>, ICombineableConfig<IKSolverCategory>, IAppendableConfig<IKSolverCategory>
    {
        /// <summary>
        /// Not serialized, so a category read from XML has no type until code sets it.
        /// </summary>
        [XmlIgnore]
        public Type IKSolverType;

        public bool isEnable;

        /// <summary>
        /// 目录类型
        /// </summary>
        [XmlElement]
        public override string Name { get; set; }

        [XmlArrayItem("Option")]
        public List<IKSolverCategoryItem> Options = new List<IKSolverCategoryItem>();


        public IKSolverCategory Combine(IKSolverCategory other)
        {
            return new IKSolverCategory
            {
                Name = this.Name,
                IKSolverType = this.IKSolverType,

                Options = this.Options.CombineSame(other.Options).ToList()
            };
        }

        public IKSolverCategory Append(IKSolverCategory other)
        {
            return new IKSolverCategory
            {
                Name = this.Name,
                IKSolverType = this.IKSolverType,

                Options = this.Options.Concat(other.Options).ToList()
            };
        }

        /// <summary>
        /// Merges duplicate options within this category alone.
        /// </summary>
        public IKSolverCategory CombineSelf()
        {
            return new IKSolverCategory
            {
                Name = this.Name,
                IKSolverType = this.IKSolverType,

                Options = this.Options.CombineSame().ToList()
            };
        }
    }

    public class IKSolverCategoryItem : NameableConfig<IKSolverCategoryItem>, ICombineableConfig<IKSolverCategoryItem>
    {
        [XmlElement]
        public override string Name { get; set; }

        public IKSolverCategoryItem Combine(IKSolverCategoryItem other)
        {
            // The later item wins outright: other itself is returned, not a copy.
            return other;
        }

        public IKSolverCategoryItem CombineSelf()
        {
            return this;
        }
    }
}
