/*
 * Applies a JSON object to an existing CanvasControl after the shared ControlMap pass. It sets the
 * render space and the Unity CanvasScaler scale mode, reference resolution, screen match mode and
 * match value, then calls OnDeserialized on a non-3dp Control.
 */
using Common._3dpControl;
using Common.Sketchpads;
using SimpleJSON;
using System;
using Autofac;
using CanvasControl;
using UnityEngine;
using UnityEngine.UI;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(CanvasControl.CanvasControl))]
    public class CanvasControlMap : ControlMap
    {
        #region IMap

        public const string RenderSpace = "RenderSpace";
        public const string ScaleMode = "ScaleMode";
        public const string ReferenceResolution = "ReferenceResolution";
        public const string ScreenMatchMode = "ScreenMatchMode";
        public const string MatchWidthOrHeightValue = "MatchWidthOrHeightValue";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
            CanvasControl.CanvasControl canvasControl = obj as CanvasControl.CanvasControl;
            JSONObject jO = (JSONObject)jsonNode;
            // RenderSpace comes from the Common.Sketchpads namespace, while ScaleMode and
            // ScreenMatchMode are Unity's CanvasScaler enums; all three are parsed from member
            // names.
            if (jO.HasKey(RenderSpace)) canvasControl.RenderSpace = (Common.Sketchpads.RenderSpace)Enum.Parse(typeof(Common.Sketchpads.RenderSpace), jO[RenderSpace].Value);
            if (jO.HasKey(ScaleMode)) canvasControl.ScaleMode = (CanvasScaler.ScaleMode)Enum.Parse(typeof(CanvasScaler.ScaleMode), jO[ScaleMode].Value);
            // Vector2Map gets a null target and its returned object is unboxed to Vector2; the
            // value is built from the node, because a Vector2 property read out as a boxed copy
            // could not be changed in place.
            if (jO.HasKey(ReferenceResolution)) canvasControl.ReferenceResolution = (Vector2)new Vector2Map().PopulateObject(null, jO[ReferenceResolution]);
            if (jO.HasKey(ScreenMatchMode)) canvasControl.ScreenMatchMode = (CanvasScaler.ScreenMatchMode)Enum.Parse(typeof(CanvasScaler.ScreenMatchMode), jO[ScreenMatchMode].Value);
            if (jO.HasKey(MatchWidthOrHeightValue)) canvasControl.MatchWidthOrHeightValue = jO[MatchWidthOrHeightValue].AsFloat;

            Common._3dpControl.Control control =  obj as Common._3dpControl.Control;
            if (control != null && !control.Is3dpControl) control.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
