/*
 * Checks the pipeline that turns reply HTML into view models and then into pooled views.
 * RichPanelUtil parses HTML into text, list and link models, each rendering as sized and coloured
 * rich text. ViewManager builds views for the models from an asset bundle and layout folder,
 * asynchronously, so tests wait over frames. The feedback flow goes through delegates on
 * FeedBackManager that the test supplies. ViewManager is reset by reflection before each test, and
 * Dispose unloads bundles and clears the scene so the next test loads them again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ResourceComponent;
using Tests.GarreLorTests;
using Tests.UIFrameworkTests;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ViewComponent;
using Xunit;

namespace Tests.ViewComponentTests
{
    public class ViewComponentTests : IDisposable
    {
        private readonly Transform _canvas;

        public ViewComponentTests()
        {
            // ViewManager pools views for the process; the views of a cleared scene are gone, so each test starts a fresh one.
            typeof(ViewManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            _canvas = AIAssistantUI.Start();
            // The bundle path and the ViewItems layout folder are where the views are built from.
            ViewManager.Instance.Initialize(Path.Combine(UIHelper.UIABDefaultDir, UIHelper.UIABDefaultName),
                Path.Combine(Application.streamingAssetsPath, "UIOutput/ViewItems"));
        }

        public void Dispose()
        {
            ABManager.Instance.UnloadAll(true);
            PlayerLoopRunner.ClearScene();
        }

        private static string Render(TextModel model)
        {
            // Joins every run's render text, so a model's whole markup is compared as one string.
            return string.Concat(model.TextInfos.Select(t => t.ToRenderText()));
        }

        // Job 1: reply HTML becomes a model tree: styled runs, lists, links.
        [Fact]
        public void HtmlBecomesModels()
        {
            var models = RichPanelUtil.ParseRichTextToModels("<font color=\"#ff0000\" size=\"20\"><b>Hot</b></font><ul><li>one</li><li>two</li></ul><a href=\"http://x/\">go</a>");

            Assert.Equal(new[] { "TextModel", "DivContainerModel", "TextModel" }, models.Select(m => m.GetType().Name));
            var hot = (TextModel)models[0];
            // Bold is a flag on the model; it does not appear as a tag in the rendered markup.
            Assert.True(hot.IsBold);
            // The font's size and colour become size and colour tags, with size outside.
            Assert.Equal("<size=20><color=#ff0000>Hot</color></size>", Render(hot));
            var items = models[1].GetChilds();
            Assert.Equal(2, items.Count);
            // List items and links each get their own default size and colour when the HTML gives
            // none.
            Assert.Equal("<size=12><color=#9CABBF>two</color></size>", Render((TextModel)((LiItemModel)items[1]).Model));
            Assert.Equal("<size=14><color=#579caf>go</color></size>", Render((TextModel)models[2]));
            Assert.Equal("http://x/", ((TextModel)models[2]).TextInfos[0].hyperlinkUrl);
        }

        // Rules of the parse: plain runs merge into one text, a link without href drops its text, a list item wraps
        // only its first model.
        [Fact]
        public void ParseRules()
        {
            var merged = RichPanelUtil.ParseRichTextToModels("a<i>b</i>c");
            // The three plain and italic runs merge into one TextModel; the italic run keeps its
            // <i> outside its size and colour tags.
            Assert.Equal("<size=14><color=#49505b>a</color></size><i><size=14><color=#49505b>b</color></size></i><size=14><color=#49505b>c</color></size>", Render((TextModel)merged.Single()));

            // A link with no href drops its text, so nothing is produced.
            Assert.Empty(RichPanelUtil.ParseRichTextToModels("<a name=\"x\">lost</a>"));

            var li = RichPanelUtil.ParseRichTextToModels("<li><ul><li>x</li></ul>tail</li>");
            // The list item wraps only its first model, the inner list, and "tail" follows it as a
            // separate TextModel.
            Assert.Equal(new[] { "LiItemModel", "TextModel" }, li.Select(m => m.GetType().Name));
        }

        // Jobs 2 and 4: the tester screen parses typed HTML into pooled views from the ViewItems layouts.
        [Fact]
        public void TesterRendersTypedHtmlAsViews()
        {
            // The tester's fields are wired by hand since no layout provides them; the scroll
            // container appears under richParent only after frames run.
            var tester = new GameObject("ViewTester").AddComponent<ViewTester>();
            tester.parseBtn = new GameObject("Parse").AddComponent<Button>();
            tester.clearBtn = new GameObject("Clear").AddComponent<Button>();
            tester.sourceText = new GameObject("Source").AddComponent<InputField>();
            tester.parsedText = new GameObject("Parsed").AddComponent<Text>();
            tester.richInfoText = new GameObject("Tree").AddComponent<Text>();
            tester.richParent = new GameObject("Rich", typeof(RectTransform)).transform;
            Assert.True(ResFactoryTests.Frames(() => tester.richParent.Find("ScrollContainer/Viewport/Content/RichPanel") != null));

            tester.sourceText.text = "<b>Title</b><ul><li>first</li></ul>";
            tester.parseBtn.onClick.Invoke();
            var panel = tester.richParent.Find("ScrollContainer/Viewport/Content/RichPanel");
            Assert.True(ResFactoryTests.Frames(() => panel.Find("DivContainer/LiItem/Text") != null));

            Assert.Equal("<size=14><color=#49505b>Title</color></size>", panel.Find("Text").GetComponent<Text>().text);
            Assert.Equal("<size=12><color=#9CABBF>first</color></size>", panel.Find("DivContainer/LiItem/Text").GetComponent<Text>().text);
            // The parsed text is the plain text of every run with no markup, while the tree dump
            // names the list tag.
            Assert.Equal("Titlefirst", tester.parsedText.text);
            Assert.Contains("[ ul ]", tester.richInfoText.text);

            // Cleared views go to the pool and come back for the next text.
            var text = panel.Find("Text").GetComponent<TextView>();
            tester.clearBtn.onClick.Invoke();
            // Clearing deactivates the views and returns them to the pool, so the next request for
            // a Text view gets the same instance back.
            Assert.False(text.gameObject.activeSelf);
            ViewBase again = null;
            ViewManager.Instance.GetView(ViewEnum.Text, v => again = v);
            Assert.Same(text, again);
        }

        // Job 3: a feedback link opens the panel; submitting hands the host intent, text and labels, then reports.
        [Fact]
        public void FeedbackGoesToTheHost()
        {
            string[] sent = null;
            bool? reported = null;
            // The stub records the arguments, reports success through done, and returns 0.
            FeedBackManager.Instance.feedbackFunc = (args, done) => { sent = args; done(true); return 0; };
            FeedBackManager.Instance.onFeedbackSuccess = ok => reported = ok;
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml("Answer");
            // Adds the feedback link to the answer's document, tagged with the intent "weather".
            RichPanelUtil.AddFeedbackNode(doc, "weather");
            var rich = new RichPanelModel();
            ViewBase richView = null;
            // AutoSetUpView builds the panel's view asynchronously; the callback puts it under the
            // canvas.
            ViewManager.Instance.AutoSetUpView(rich, v => { v.SetParent(_canvas, false); richView = v; });
            Assert.True(ResFactoryTests.Frames(() => richView != null));
            bool rendered = false;
            rich.AppendRichText(doc, () => rendered = true);
            Assert.True(ResFactoryTests.Frames(() => rendered));

            var textView = richView.GetComponentInChildren<TextView>();
            var model = (TextModel)textView.Model;
            // The feedback link is the last run of the answer's text; clicking it opens the
            // Feedback panel.
            var link = model.TextInfos.Last();
            link.onClick(textView);
            Assert.True(ResFactoryTests.Frames(() => richView.transform.Find("Feedback") != null));
            var panel = richView.transform.Find("Feedback");
            panel.Find("BtnAnsErr").GetComponent<Toggle>().isOn = true;
            // With the panel open, the last run is now the submit link.
            var confirm = model.TextInfos.Last();
            Assert.Equal("　提交", confirm.valueText);
            confirm.onClick(textView);

            // The host receives the intent, the answer text, and the chosen labels as a string
            // that contains label_id.
            Assert.Equal("weather", sent[0]);
            Assert.Equal("Answer", sent[1]);
            Assert.Contains("label_id", sent[2]);
            Assert.True(reported);
            // Once success is reported, the last run becomes the reported message and the panel is
            // hidden.
            Assert.Equal("　问题已反馈 ", model.TextInfos.Last().valueText);
            Assert.False(panel.gameObject.activeSelf);
        }
    }
}
