/*
 * Applies a JSON object to an existing CardControl after the shared ControlMap pass. The style
 * enum, selected flag and four border widths are set directly. ControlSelectableMap,
 * ImageControlMap and ButtonControlMap fill the selectable state, toggle images, images and
 * buttons in place. Once everything is set, a non-3dp Control gets OnDeserialized.
 */
using Common._3dpControl;
using SimpleJSON;
using System;
using Autofac;
using CardControl;
using MeldeLor.UI.Card;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(CardControl.CardControl))]
    public class CardControlMap : ControlMap
    {
        #region IMap

        public const string Style = "Style";
        public const string IsSelected = "IsSelected";
        public const string LeftBorder = "LeftBorder";
        public const string RightBorder = "RightBorder";
        public const string TopBorder = "TopBorder";
        public const string BotBorder = "BotBorder";
        public const string ControlSelectable = "ControlSelectable";
        public const string ToggleTarget = "ToggleTarget";
        public const string ToggleCheckmark = "ToggleCheckmark";
        public const string Image = "Image";
        public const string RightImage = "RightImage";
        public const string RightButton = "RightButton";
        public const string LeftButton = "LeftButton";
        public const string Title = "Title";
        public const string RightBg = "RightBg";
        public const string DownloadButton = "DownloadButton";
        public const string CornerImage = "CornerImage";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
            CardControl.CardControl cardControl = obj as CardControl.CardControl;
            JSONObject jO = (JSONObject)jsonNode;
            // Style is an enum nested inside the Card type; the string must name a member or hold
            // its number, or else an ArgumentException stops the rest of the method,
            // OnDeserialized included.
            if (jO.HasKey(Style)) cardControl.Style = (MeldeLor.UI.Card.Card.Style)Enum.Parse(typeof(MeldeLor.UI.Card.Card.Style), jO[Style].Value);
            if (jO.HasKey(IsSelected)) cardControl.IsSelected = jO[IsSelected].AsBool;
            // The borders are floats read with AsFloat, each applied only when its own key exists,
            // so a document can set one edge and leave the other three as they are.
            if (jO.HasKey(LeftBorder)) cardControl.LeftBorder = jO[LeftBorder].AsFloat;
            if (jO.HasKey(RightBorder)) cardControl.RightBorder = jO[RightBorder].AsFloat;
            if (jO.HasKey(TopBorder)) cardControl.TopBorder = jO[TopBorder].AsFloat;
            if (jO.HasKey(BotBorder)) cardControl.BotBorder = jO[BotBorder].AsFloat;
            if (jO.HasKey(ControlSelectable)) new ControlSelectableMap().PopulateObject(cardControl.ControlSelectable, jO[ControlSelectable]);
            if (jO.HasKey(ToggleTarget)) new ImageControlMap().PopulateObject(cardControl.ToggleTarget, jO[ToggleTarget]);
            if (jO.HasKey(ToggleCheckmark)) new ImageControlMap().PopulateObject(cardControl.ToggleCheckmark, jO[ToggleCheckmark]);
            if (jO.HasKey(Image)) new ImageControlMap().PopulateObject(cardControl.Image, jO[Image]);
            if (jO.HasKey(RightImage)) new ImageControlMap().PopulateObject(cardControl.RightImage, jO[RightImage]);
            // Nested ButtonControlMap calls run the full button logic shown above, including the
            // button's own OnDeserialized when it is a non-3dp Control, so each button finishes
            // before the card's OnDeserialized at the end.
            if (jO.HasKey(RightButton)) new ButtonControlMap().PopulateObject(cardControl.RightButton, jO[RightButton]);
            if (jO.HasKey(LeftButton)) new ButtonControlMap().PopulateObject(cardControl.LeftButton, jO[LeftButton]);
            // Title is filled as a ButtonControl, so its JSON uses button keys such as TextControl
            // rather than plain text fields.
            if (jO.HasKey(Title)) new ButtonControlMap().PopulateObject(cardControl.Title, jO[Title]);
            if (jO.HasKey(RightBg)) new ImageControlMap().PopulateObject(cardControl.RightBg, jO[RightBg]);
            if (jO.HasKey(DownloadButton)) new ButtonControlMap().PopulateObject(cardControl.DownloadButton, jO[DownloadButton]);
            if (jO.HasKey(CornerImage)) new ImageControlMap().PopulateObject(cardControl.CornerImage, jO[CornerImage]);

            Common._3dpControl.Control control =  obj as Common._3dpControl.Control;
            if (control != null && !control.Is3dpControl) control.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
