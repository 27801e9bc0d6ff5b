/*
 * Keeps the rich-text content for a RichPanelView as a list of models, so the content outlives the
 * view binding. AppendRichText parses an HTML tree into models, adds them to the stored list and
 * renders only the new ones. SetUp clears the view and re-renders the whole list, and UnSetUp
 * copies the view's models back before unbinding.
 */
using UnityEngine;
using System.Collections.Generic;
using HtmlAgilityPack;
using System;

namespace ViewComponent
{
    public class RichPanelModel : ModelBase
    {
        private List<ModelBase> _models = new List<ModelBase>();

        /// <summary>
        /// Clears only the view; _models keeps its entries until UnSetUp replaces it with the
        /// view's list.
        /// </summary>
        public void ClearViews()
        {
            RichPanelView richPanelView = GetView<RichPanelView>();
            if (richPanelView != null)
            {
                richPanelView.ClearViews();
            }
        }

        public void RemoveLastView()
        {
            RichPanelView richPanelView = GetView<RichPanelView>();
            if (richPanelView != null)
            {
                richPanelView.RemoveLastView();
            }
        }

        public void AppendRichText(HtmlDocument hd, Action callback = null)
        {
            List<ModelBase> models = RichPanelUtil.ParseHtmlTreeToModels(hd.DocumentNode);
            _models.AddRange(models);

            RichPanelView richPanelView = GetView<RichPanelView>();
            if (richPanelView != null)
            {
                richPanelView.RenderModels(models, callback);
            }
            else
            {
                // Without a bound view the models are only stored, and the callback still runs at
                // once, so callers are not left waiting.
                if (callback != null)
                {
                    callback();
                }
            }
        }

        private void RenderAllRichText()
        {
            RichPanelView richPanelView = GetView<RichPanelView>();
            if (richPanelView != null)
            {
                // Clearing first means the view ends up holding exactly the stored list, even if
                // it already had items.
                richPanelView.ClearViews();
                richPanelView.RenderModels(_models, null);
            }
        }

        private void RestoreRichModels()
        {
            RichPanelView richPanelView = GetView<RichPanelView>();
            if (richPanelView != null)
            {
                _models = richPanelView.GetModels();
            }
        }

        public override void SetUp(string viewID)
        {
            base.SetUp(viewID);
            RenderAllRichText();
        }

        public override void UnSetUp()
        {
            // Read back before base.UnSetUp, while GetView can still be asked for the bound view.
            RestoreRichModels();
            base.UnSetUp();
        }
    }
}
