/*
 * Test scene for the rich-text views. It sets the asset paths, waits for UIFramework to finish
 * initializing, then builds a vertical-only scroll container under richParent and a RichPanelModel
 * inside its content panel. Pressing parse turns the input field's HTML into rich-text views and
 * fills two debug texts with the document's plain text and an indented node tree, and pressing
 * clear removes the rendered views. richModel is set only after both views are ready.
 */
using System.IO;
using System.Text;
using HtmlAgilityPack;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ViewComponent
{
    public class ViewTester : MonoBehaviour
    {
        public Button parseBtn;
        public Button clearBtn;
        public Transform richParent;
        public InputField sourceText;
        public Text parsedText;
        public Text richInfoText;

        RichPanelModel richModel;

        private void Start()
        {
            parseBtn.onClick.AddListener(Parse);

            // UIFactory gets the bundle directory, while ViewManager gets the file path of the
            // "uiframeres" bundle inside it and splits that back into directory and name.
            string uiFrameResDir = Path.Combine(Application.streamingAssetsPath,
                "AIAssistant/AssetBundle/Windows");
            string resDir = Path.Combine(uiFrameResDir, "uiframeres");
            string viewItemsDir = Path.Combine(Application.streamingAssetsPath, "UIOutput/ViewItems");

            UIFramework.UIFactory.Instance.Initialize(uiFrameResDir);
            ViewManager.Instance.Initialize(resDir, viewItemsDir);

            var scrollModel = new ScrollContainerModel();
            // Set before any view exists; the model keeps the flag and applies it when its view is
            // set up.
            scrollModel.BHorizontal = false;

            // EveryUpdate followed by First completes on the first frame in which InitDone is
            // true, so the setup below runs once.
            UniRx.Observable.EveryUpdate().First(_ => UIFramework.UIFactory.Instance.InitDone).
                Subscribe(_ =>
                {
                    ViewManager.Instance.AutoSetUpView(scrollModel, (view) =>
                    {
                        if (view != null)
                        {
                            view.SetParent(richParent, false);
                            RectTransform rectTransform = view.transform as RectTransform;
                            rectTransform.anchoredPosition = new Vector2(0, 0);
                            rectTransform.offsetMin = Vector2.zero;
                            rectTransform.sizeDelta = new Vector2(0, 353);

                            richModel = new RichPanelModel();
                            // The rich panel is requested only after the scroll view exists,
                            // because it is parented under that view's ContentPanel.
                            ViewManager.Instance.AutoSetUpView(richModel, (richView) =>
                            {
                                if (richView != null)
                                {
                                    richView.SetParent((view as ScrollContainerView).ContentPanel, false);
                                }
                                else
                                {
                                    Debug.LogError("MeetingChatBubble :: Create : richPanelView create failed!");
                                }
                            });
                        }
                    });
                });

            clearBtn.onClick.AsObservable().Subscribe(_ => richModel.ClearViews());
        }

        void Parse()
        {
            HtmlDocument htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(sourceText.text);


            // The content is appended rather than replaced, so repeated parses add to the panel
            // until clear is pressed.
            richModel.AppendRichText(htmlDocument);

            parsedText.text = htmlDocument.DocumentNode.InnerText;
            richInfoText.text = parseNodeTree(htmlDocument.DocumentNode);
        }

        /// <summary>
        /// Builds a debug outline of the HTML tree: text nodes appear as lines, and elements appear
        /// as "[ name attr =value ]" followed by their children one level deeper.
        /// </summary>
        string parseNodeTree(HtmlNode tree, int index = 0)
        {
            StringBuilder sb = new StringBuilder();
            string space = "";
            // Indent for depth index: every level but the last adds nine spaces and the last adds
            // seven dashes, so depth 2 gives nine spaces then the dashes and depth 0 gives none.
            for (int i = 0; i < index; ++i)
            {
                if (i == index - 1)
                {
                    space += "-------";
                }
                else
                {
                    space += "         ";
                }
            }

            // A text node passed in directly prints itself; for any other node only the children
            // are printed, so the root's own name never appears.
            if (tree.NodeType == HtmlNodeType.Text)
            {
                sb.Append(space + tree.InnerText);
                sb.Append("\n");
            }
            else
            {
                if (tree.HasChildNodes)
                {
                    HtmlNodeCollection childs = tree.ChildNodes;
                    for (int i = 0; i < childs.Count; ++i)
                    {
                        HtmlNode child = childs[i];
                        if (child.NodeType == HtmlNodeType.Text)
                        {
                            sb.Append(space + child.InnerText);
                            sb.Append("\n");
                        }
                        else
                        {
                            sb.Append(space + "[ " + child.OriginalName + " ");
                            HtmlAttributeCollection attributes = child.Attributes;
                            for (int j = 0; j < attributes.Count; ++j)
                            {
                                sb.Append(attributes[j].Name + " =" + attributes[j].Value + " ");
                            }
                            sb.Append("]");
                            sb.Append("\n");
                            // Recursing with index + 1 indents this element's children one level
                            // below its bracket line.
                            sb.Append(parseNodeTree(child, index + 1));
                        }
                    }
                }
            }

            return sb.ToString();
        }
    }
}
