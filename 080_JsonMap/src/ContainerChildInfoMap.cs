/*
 * Fills one container child entry from a JSON object. The Guid string is copied, and the Layout
 * node is applied to the entry's existing Layout object through ControlLayoutMap.
 */
using System;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using Autofac;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(ContainerControl.ContainerControl.ContainerChildInfo))]
    public class ContainerChildInfoMap : IMap
    {

        public const string Guid = "Guid";
        public const string Layout = "Layout";


        public virtual object PopulateObject(object obj, JSONNode jsonNode)
        {
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            var childInfo = obj as ContainerControl.ContainerControl.ContainerChildInfo;

            JSONObject jsonTarget = (JSONObject)jsonNode;
            if (jsonTarget.HasKey(Guid)) childInfo.Guid = jsonTarget[Guid].Value;
            // The returned object is discarded, so the layout values reach childInfo only through
            // the Layout instance it already holds.
            if (jsonTarget.HasKey(Layout)) new ControlLayoutMap().PopulateObject(childInfo.Layout, jsonTarget[Layout]);
            return obj;
        }
    }
}
