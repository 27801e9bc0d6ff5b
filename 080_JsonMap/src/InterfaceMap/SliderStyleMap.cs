/*
 * Applies node-style settings from a Style sub-object to the NodeSliderStyle of a
 * SliderControl.SliderControl, reusing ColorMap for the two colors. As an IInterfaceMap it takes
 * the control's whole JSON node and returns the same obj.
 */
using System;
using Common;
using Autofac;
using UnityEngine;
using SimpleJSON;
using MeldeLor.UI;

namespace JsonMap.InterfaceMap
{
    [Register(typeof(IInterfaceMap), typeof(SliderControl.SliderControl))]
    public class SliderStyleMap : IInterfaceMap
    {

        public const string Style = "Style";

        public const string NodeSegment = "NodeSegment";
        public const string NodeTypeEnum = "NodeTypeEnum";
        public const string NodeNormalColor = "NodeNormalColor";
        public const string NodeDisableColor = "NodeDisableColor";

        #region - IInterfaceMap -

        public object InterfacePopulateObject(object obj, JSONNode jsonNode)
        {
            // The Style value is expected to be a JSON object, because the explicit cast to
            // JSONObject happens before any type check.
            JSONObject jsonObj = jsonNode.HasKey(Style) ? (JSONObject)jsonNode[Style] : null;
            if (jsonObj != null)
            {
                // NodeSegment gates everything else: without it, NodeTypeEnum and both colors are
                // ignored even when present.
                if (jsonObj.HasKey(NodeSegment))
                {
                    NodeSliderStyle self = ((SliderControl.SliderControl)obj).Style as NodeSliderStyle;
                    self.NodeSegment = jsonObj[NodeSegment].AsInt;

                    // Enum.Parse matches member names case-sensitively and throws
                    // ArgumentException for a name it does not know.
                    if (jsonObj.HasKey(NodeTypeEnum))
                        self.NodeTypeEnum = (MeldeLor.UI.NodeTypeEnum)Enum.Parse(typeof(MeldeLor.UI.NodeTypeEnum), jsonObj[NodeTypeEnum].Value);

                    if (jsonObj.HasKey(NodeNormalColor))
                        self.NodeNormalColor = (Color)new ColorMap().PopulateObject(null, jsonObj[NodeNormalColor]);

                    if (jsonObj.HasKey(NodeDisableColor))
                        self.NodeDisableColor = (Color)new ColorMap().PopulateObject(null, jsonObj[NodeDisableColor]);
                }
            }
            return obj;
        }

        #endregion
    }
}
