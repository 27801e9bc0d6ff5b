/*
 * Fills a CardListControl from a SimpleJSON object. The base ControlMap first applies the shared
 * control fields. Each element of the Cards array is then handed to a CardControlMap for the card
 * at the same index, and any grid, style, spacing and padding keys present are copied. Absent keys
 * leave the current values untouched, and the deserialized hook runs last so it sees the finished
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using Autofac;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(CardListControl.CardListControl))]
    public class CardListControlMap : ControlMap
    {

        public const string Cards = "Cards";
        public const string _row = "_row";
        public const string _col = "_col";
        public const string CardStyle = "CardStyle";
        public const string RowSpacing = "RowSpacing";
        public const string ColSpacing = "ColSpacing";
        public const string LeftPadding = "LeftPadding";
        public const string RightPadding = "RightPadding";
        public const string TopPadding = "TopPadding";
        public const string BotPadding = "BotPadding";


        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            // The base map runs before the node type check, so shared fields are applied even when
            // this map then returns early for a non-object node.
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            CardListControl.CardListControl cardList = obj as CardListControl.CardListControl;

            JSONObject jsonTarget = (JSONObject)jsonNode;

            if (jsonTarget.HasKey(Cards))
            {
                var nJsonArray = (JSONArray)jsonTarget[Cards];
                (cardList as UICommon.IListNestedControlDeserialize).OnListNestedControlDeserialize(typeof(List<CardControl.CardControl>), string.Empty, null, nJsonArray.Count, null);//开始反序列化

                for (int i = 0; i < nJsonArray.Count; ++i)
                {
                    new CardControlMap().PopulateObject(cardList.Cards[i], nJsonArray[i]);
                }
            }

            if (jsonTarget.HasKey(_row)) cardList._row = jsonTarget[_row].AsInt;
            if (jsonTarget.HasKey(_col)) cardList._col = jsonTarget[_col].AsInt;
            // Enum.Parse matches the exact member name by default, so an unrecognised name throws
            // ArgumentException rather than falling back to a default style.
            if (jsonTarget.HasKey(CardStyle)) cardList.CardStyle = (MeldeLor.UI.Card.Card.Style)Enum.Parse(typeof(MeldeLor.UI.Card.Card.Style), jsonTarget[CardStyle].Value);
            if (jsonTarget.HasKey(RowSpacing)) cardList.RowSpacing = jsonTarget[RowSpacing].AsFloat;
            if (jsonTarget.HasKey(ColSpacing)) cardList.ColSpacing = jsonTarget[ColSpacing].AsFloat;
            if (jsonTarget.HasKey(LeftPadding)) cardList.LeftPadding = jsonTarget[LeftPadding].AsInt;
            if (jsonTarget.HasKey(RightPadding)) cardList.RightPadding = jsonTarget[RightPadding].AsInt;
            if (jsonTarget.HasKey(TopPadding)) cardList.TopPadding = jsonTarget[TopPadding].AsInt;
            if (jsonTarget.HasKey(BotPadding)) cardList.BotPadding = jsonTarget[BotPadding].AsInt;

            Common._3dpControl.Control _control = obj as Common._3dpControl.Control;
            // This runs only after every key above has been applied, and it is skipped for
            // controls flagged Is3dpControl.
            if (_control != null && !_control.Is3dpControl)
                _control.OnDeserialized();

            return obj;
        }

    }
}
