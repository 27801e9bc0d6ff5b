/*
 * Holds a text block as a list of TextInfo runs plus a bold flag, mirrored into a TextView while
 * one is bound. Getters refresh the cached values from the view and setters write through to it;
 * SetUp pushes the cache into the view and UnSetUp pulls it back. The style interfaces edit every
 * run in place, and Combine merges in the runs of another TextModel with the same boldness.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ViewComponent
{
    public class TextModel : ModelBase, IColorable, ICombinable, ISizeable, IBoldable, IItalicable, IHyperlinkable
    {
        private bool _isBold = false;
        private string _valueText = null;
        private TextAnchor _textAnchor = TextAnchor.UpperLeft;
        private float _lineSpacing = 1;
        private List<TextInfo> _textList = new List<TextInfo>();

        public bool IsBold
        {
            get
            {
                TextView view = GetView<TextView>();
                if (view != null)
                {
                    _isBold = view.IsBold;
                }
                return _isBold;
            }
            set
            {
                _isBold = value;
                TextView view = GetView<TextView>();
                if (view != null)
                {
                    view.IsBold = _isBold;
                }
            }
        }

        public List<TextInfo> TextInfos
        {
            get
            {
                TextView view = GetView<TextView>();
                if (view != null)
                {
                    // The view's list replaces the cached reference, so later edits through
                    // _textList act on whatever list the view returned.
                    _textList = view.TextInfos;
                }
                return _textList;
            }
            set
            {
                _textList = value;
                TextView view = GetView<TextView>();
                if (view != null)
                {
                    view.TextInfos = _textList;
                }
            }
        }

        public List<TextInfo> GetTextInfos()
        {
            // Returns the cached list directly without consulting the view, unlike TextInfos.
            return _textList;
        }

        public override void SetUp(string viewID)
        {
            base.SetUp(viewID);

            // The runs are sent before the bold flag, and both go through the properties so the
            // new view receives them.
            TextInfos = _textList;
            IsBold = _isBold;
        }

        public override void UnSetUp()
        {
            _textList = TextInfos;
            _isBold = IsBold;

            base.UnSetUp();
        }

        #region interfaces
        /// <summary>
        /// The colour, size, italic and hyperlink setters change each TextInfo in _textList in
        /// place; they make no view call, and on an empty list they do nothing.
        /// </summary>
        public void SetColor(string colorStr)
        {
            for (int i = 0; i < _textList.Count; ++i)
            {
                _textList[i].fontColor = colorStr;
            }
        }

        public bool Combine(ICombinable from)
        {
            TextModel fromModel = from as TextModel;
            // Boldness belongs to the model, not to each run, so only models with the same IsBold
            // can share a list; a bold model and a plain one return false and stay separate.
            if(fromModel != null && fromModel.IsBold == _isBold)
            {
                // The other model's TextInfo objects are appended by reference, so later edits to
                // them show in both models.
                _textList.AddRange(fromModel.GetTextInfos());
                return true;
            }
            return false;
        }

        public void SetSize(int size)
        {
            for(int i = 0; i < _textList.Count; ++i)
            {
                _textList[i].fontSize = size;
            }
        }

        public void SetBold(bool bold)
        {
            // Goes through IsBold, so a bound view is updated too.
            IsBold = bold;
        }

        public void SetItalic(bool italic)
        {
            for (int i = 0; i < _textList.Count; ++i)
            {
                _textList[i].isItalic = italic;
            }
        }

        public void SetHyperlink(string url)
        {
            for (int i = 0; i < _textList.Count; ++i)
            {
                _textList[i].hyperlinkUrl = url;
            }
        }
        #endregion
    }
}
