/*
 * Declares converting sketchpads and controls to and from text. A sketchpad is serialized to a url
 * with success and failure callbacks and read back from one, while controls round-trip through
 * strings, optionally into an existing control.
 */
using Common._3dpControl;
using System;
using Common.Sketchpads;
using UIEditor.Sketchapd;
using UnityEngine;
using UnityEngine.UI;

namespace UIEditor
{
    public interface ISerializeCenter
    {
        void Serialize(string url, Common.Sketchpads.ISketchpad sketchpad, Action<string> successCallback,Action<string> failedCallback);
        Common.Sketchpads.ISketchpad Deserialize(string url);
        string SerializeControl(IControl control);
        IControl DeserializeControl(string text, Action<IControl> callback);
        IControl DeserializeControl(Common._3dpControl.Control control, string text, Action<IControl> callback);
    }
}
