using System;

namespace EpubFactory.Scripts.ResLoader
{
    /// <summary>Names the resource kind a builder serves; ResLoader maps each kind to its builder.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ResTypeAttribute : Attribute
    {
        public ResLoader.ResType Type { get; private set; }

        public ResTypeAttribute(ResLoader.ResType type)
        {
            Type = type;
        }
    }
}
