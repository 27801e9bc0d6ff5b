/*
 * Converts an HTML-like rich text string into a flat list of models by walking the HtmlAgilityPack
 * tree bottom-up. Each text node becomes a TextModel with one entry. For other nodes, the children
 * are converted first and adjacent combinable siblings are merged; the tag then styles the
 * children, wraps them in a container model or passes them through. AddFeedbackNode appends the
 * feedback tag that, once parsed, registers feedback links with FeedBackManager.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using UnityEngine;

namespace ViewComponent
{
    public static class RichPanelUtil
    {
        public static List<ModelBase> ParseRichTextToModels(string resource)
        {
            List<ModelBase> models = new List<ModelBase>();
            // Any exception during loading or conversion is logged and an empty list is returned,
            // so a caller never receives a partial result.
            try
            {
                HtmlDocument doc = new HtmlDocument();
                // Keeps tag names in the case they were written; the switch below lower-cases
                // them, so tag matching does not depend on case.
                doc.OptionOutputOriginalCase = true;
                doc.LoadHtml(resource);
                models = ParseHtmlTreeToModels(doc.DocumentNode);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return models;
        }

		public static List<ModelBase> ParseHtmlTreeToModels(HtmlNode root)
		{
			List<ModelBase> models = new List<ModelBase>();

			if(root.NodeType == HtmlNodeType.Text)
			{
				TextModel model = new TextModel();
				List<TextInfo> infos = new List<TextInfo>();
				TextInfo info = new TextInfo() { valueText = root.InnerText};
				infos.Add(info);
				model.TextInfos = infos;
				models.Add(model);
			}
			else
			{
				// Children are converted first, so each style below is applied to child models
				// that are already built, and nested tags take effect innermost first.
				string tag = root.OriginalName.ToLower();
				List<ModelBase> listChilds = new List<ModelBase>();
				for (int i = 0; i < root.ChildNodes.Count; i++)
				{
					listChilds.AddRange(ParseHtmlTreeToModels(root.ChildNodes[i]));
				}

				List<ModelBase> removeItems = new List<ModelBase>();
				// Walking from the end pairs each item with the one before it; when
				// child0.Combine(child1) returns true, the later item is queued for removal. For
				// three combinable items A, B and C where both calls succeed, C and then B are
				// queued and only A stays.
				for (int i = listChilds.Count-1; i > 0; i--)
				{
					var child1 = listChilds[i] as ICombinable;
					var child0 = listChilds[i - 1] as ICombinable;

					if (child1 != null && child0 != null)
					{
						if(child0.Combine(child1))
						{
							removeItems.Add(listChilds[i]);
						}
					}
				}

				for (int i = 0; i < removeItems.Count; i++)
				{
					listChilds.Remove(removeItems[i]);
				}
					
				switch(tag)
				{
                    case "font":
                        for (int i = 0; i < root.Attributes.Count; i++)
                        {
                            HtmlAttribute attr = root.Attributes[i];
                            switch (attr.Name.ToLower())
                            {
                                case "color":
                                    for (int j = 0; j < listChilds.Count; j++)
                                    {
                                        IColorable model = listChilds[j] as IColorable;
                                        if (model != null)
                                        {
                                            model.SetColor(attr.Value);
                                        }
                                    }
                                    break;
                                case "size":
                                    // Only an integer size is applied: size="16" calls
                                    // SetSize(16), while a value such as "large" fails TryParse
                                    // and leaves the children unchanged.
                                    int size = 14;
                                    if (int.TryParse(attr.Value, out size))
                                    {
                                        for (int j = 0; j < listChilds.Count; j++)
                                        {
                                            ISizeable model = listChilds[j] as ISizeable;
                                            if (model != null)
                                            {
                                                model.SetSize(size);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        models.AddRange(listChilds);
                        break;
                    case "b":
                        for (int i = 0; i < listChilds.Count; i++)
                        {
                            IBoldable model = listChilds[i] as IBoldable;
                            if (model != null)
                            {
                                model.SetBold(true);
                            }
                        }
                        models.AddRange(listChilds);
                        break;
                    case "i":
					for (int i = 0; i < listChilds.Count; i++)
					{
						IItalicable model = listChilds[i] as IItalicable;
						if(model!=null)
						{
							model.SetItalic(true);
						}
					}
					models.AddRange(listChilds);
					break;
				case "ul":
					// A ul becomes a single DivContainerModel that holds all of its converted
					// children.
					DivContainerModel divmodel = new DivContainerModel();
					divmodel.SetChilds(listChilds);
					models.Add(divmodel);
					break;
				case "li":
					// Only the first child is wrapped in an LiItemModel; any further children
					// follow it unwrapped, and an empty li adds nothing.
					for (int i = 0; i < listChilds.Count; i++)
					{
						if(i==0)
						{
                            LiItemModel liModel = new LiItemModel();
                            liModel.Model = listChilds[i];
                            models.Add(liModel);
						}
						else
						{
							models.Add(listChilds[i]);
						}
					}
					break;

				case "bg":
					BackgroundModel bgModel = new BackgroundModel();
					bgModel.SetChilds(listChilds);
					models.Add(bgModel);
					break;
				case "a":
					// Children reach the result only through the href case, once for each href
					// attribute, so an a tag without href contributes nothing.
					for (int i = 0; i < root.Attributes.Count; i++)
					{
						HtmlAttribute attr = root.Attributes[i];
						switch (attr.Name.ToLower())
						{
						case "href":
							for (int j = 0; j < listChilds.Count; j++)
							{
								IHyperlinkable model = listChilds[j] as IHyperlinkable;
								if (model != null)
								{
									model.SetHyperlink(attr.Value);
								}
							}
							models.AddRange(listChilds);
							break;
						}
					}
					break;
				case "feedback":
					for (int i = 0; i < root.Attributes.Count; i++)
					{
						HtmlAttribute attr = root.Attributes[i];
						switch (attr.Name.ToLower())
						{
						case "content":
                            // Every TextInfo of each TextModel child is registered with the
                            // content value as its feedback source; other child models pass
                            // through unregistered.
                            for (int j = 0; j < listChilds.Count; j++)
                            {
                                var model = listChilds[j] as TextModel;
                                if (model != null)
                                {
                                    var textInfos = model.GetTextInfos();
                                    for (int k = 0; k < textInfos.Count; k++)
                                    {
                                        FeedBackManager.Instance.RegisterFeedback(textInfos[k], attr.Value);
                                    }
                                }
                            }
							break;
						}
					}
					models.AddRange(listChilds);
					break;
				// Unknown tags, the document root and comment nodes fall through here; a comment
				// has no children and adds nothing.
				default:
					models.AddRange(listChilds);
					break;
				}
			}
			return models;
		}

        /// <summary>
        /// 动态添加反馈节点
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="intent"></param>
        public static void AddFeedbackNode(HtmlDocument doc, string intent)
        {
            if (doc != null)
            {
                // The document's InnerText is read before the node is appended, so the feedback
                // label is not part of the source. The intent and the text are joined by
                // #feedback#, which FeedBackManager splits on when the feedback is submitted.
                var nodeText = string.Format("<feedback content=\"{0}#feedback#{1}\">　反馈问题</feedback>",  intent, doc.DocumentNode.InnerText);
                var node = HtmlNode.CreateNode(nodeText);
                doc.DocumentNode.AppendChild(node);
            }
        }
    }
}
