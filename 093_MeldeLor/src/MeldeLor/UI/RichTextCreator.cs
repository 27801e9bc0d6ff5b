/*
 * Creates rich text in one grey of 50/255, about 0.196 per channel: Create makes a RichText root
 * of UIConfig.ThickElementSize with placeholder text, while Create(target) reuses any RichText
 * already there, sets only its colour and keeps its text.
 */
using System;
using RichText.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class RichTextCreator : ControlCreator
    {
        private readonly Color _defaultColor = new Color(50f / 255, 50f / 255, 50f / 255);

        public override GameObject Create()
        {
            var go = UICreator.CreateUIElementRoot("RichText", UIConfig.ThickElementSize);
            var richText = go.AddComponent<RichText.Core.RichText>();
            richText.Text = "New Rich Text";
            richText.color = _defaultColor;
            return go;
        }

        public override GameObject Create(GameObject target)
        {
            if (target == null) throw new ArgumentNullException("target");

            var richText = target.GetComponent<RichText.Core.RichText>();
            //不能重复添加
            if (richText == null)
                richText = target.AddComponent<RichText.Core.RichText>();
            richText.color = _defaultColor;
            return target;
        }
    }
}
