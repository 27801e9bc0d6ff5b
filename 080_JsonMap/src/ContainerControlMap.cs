/*
 * Fills a ContainerControl after the base ControlMap has run. The UnityImage node is applied in
 * place to the container's image, and the Child array is rebuilt into a new list of child entries
 * in JSON order. OnDeserialized is then called for controls not flagged Is3dpControl.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using Autofac;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(ContainerControl.ContainerControl))]
    public class ContainerControlMap : ControlMap
    {

        public const string UnityImage = "UnityImage";
        public const string Child = "Child";


        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            ContainerControl.ContainerControl container = obj as ContainerControl.ContainerControl;

            JSONObject jsonTarget = (JSONObject)jsonNode;

            if (jsonTarget.HasKey(ContainerControlMap.UnityImage)) new ImageControlMap().PopulateObject(container.UnityImage, jsonTarget[ContainerControlMap.UnityImage]);

            //容器子节点层叠顺序设置
            if (jsonTarget.HasKey(Child))
            {
                var nJsonArray = (JSONArray)jsonTarget[Child];
                // JSON order is kept index for index, and per the note above it sets the
                // children's stacking order; for example, a three-element array yields entries 0,
                // 1 and 2 in that order.
                var nChildInfoArray = new ContainerControl.ContainerControl.ContainerChildInfo[nJsonArray.Count];

                for (int i = 0; i < nJsonArray.Count; ++i)
                {
                    // Each entry is constructed with two null arguments and then filled from its
                    // own JSON element by ContainerChildInfoMap.
                    nChildInfoArray[i] = new ContainerControl.ContainerControl.ContainerChildInfo(null, null);
                    new ContainerChildInfoMap().PopulateObject(nChildInfoArray[i], nJsonArray[i]);
                }
                // Assigning a new list replaces any previous children rather than merging with
                // them, so an empty array leaves Child empty.
                container.Child = new List<ContainerControl.ContainerControl.ContainerChildInfo>(nChildInfoArray);
            }

            Common._3dpControl.Control _control = obj as Common._3dpControl.Control;
            if (_control != null && !_control.Is3dpControl)
                _control.OnDeserialized();

            return obj;
        }

    }
}
