using System;
using System.Collections.Generic;

namespace PostProcessing.Common
{
    /// <summary>
    /// A preset: a named product's filters with their settings, whether it animates and loops and
    /// how long one run takes. Saved and loaded as XML (XmlUtils).
    /// </summary>
    [Serializable]
    public class PostProcessingConfig
    {
        public string Name;
        public bool IsLoop;
        public bool IsAnimator;
        public float RunTotalTime;
        public List<PostProcessingFilterData> PostProcessingFilterDatas = new List<PostProcessingFilterData>();
    }

    /// <summary>One filter of a preset: its registered name and its saved fields.</summary>
    [Serializable]
    public class PostProcessingFilterData
    {
        public string FilterName;
        public List<FilterPropertyData> PropertyDatas = new List<FilterPropertyData>();
    }

    /// <summary>One saved field of a filter, as text of its type (see PostProcessingComponent.GetSerializeField).</summary>
    [Serializable]
    public class FilterPropertyData
    {
        public string PropertyName;
        public string Value;
        public FilterPropertyType Type;
    }
}
