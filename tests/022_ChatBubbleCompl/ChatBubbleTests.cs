/*
 * Exercises the chat bubble module: creating each bubble type from a layout file and a JSON
 * setting, and splitting shown text into lines, background blocks, bold runs and links. It also
 * covers driving the volume wave and the meeting bubble's HTML and button tags. The constructor
 * clears the ViewManager singleton by reflection and builds a fresh canvas. It then initialises
 * ViewManager and the bubble module with the same bundle path. Dispose unloads every asset bundle
 * and clears the scene. Bubbles arrive through a callback, so each test polls frames until that
 * callback has run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ChatBubbleCompl;
using ResourceComponent;
using Tests.GarreLorTests;
using Tests.UIFrameworkTests;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using ViewComponent;
using Xunit;

namespace Tests.ChatBubbleTests
{
    public class ChatBubbleTests : IDisposable
    {
        /// <summary>
        /// Setting shared by the senior executive bubble tests: size limits, plus the wave effect's
        /// bundle name and its resource counts.
        /// </summary>
        private const string SeniorSetting = "{\"maxBubbleHeight\":300,\"maxBubbleWidth\":600,\"volumnWaveEffect\":\"uiframeres\",\"volumnWaveResCountArr\":\"2,2,2\"}";
        private readonly Transform _canvas;

        public ChatBubbleTests()
        {
            // Nulling the private static _instance field lets the next ViewManager.Instance start
            // over for this test's canvas.
            typeof(ViewManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            _canvas = AIAssistantUI.Start();
            string res = Path.Combine(UIHelper.UIABDefaultDir, UIHelper.UIABDefaultName);
            ViewManager.Instance.Initialize(res, Path.Combine(Application.streamingAssetsPath, "UIOutput/ViewItems"));
            ChatBubbleModule.Instance.Initialize(res);
        }

        public void Dispose()
        {
            ABManager.Instance.UnloadAll(true);
            PlayerLoopRunner.ClearScene();
        }

        private T Create<T>(BubbleType type, string setting, string layout) where T : ChatBubbleBase
        {
            ChatBubbleBase made = null;
            // The error callback throws, so any setting error fails the calling test; Frames polls
            // until the success callback has stored the bubble.
            ChatBubbleModule.Instance.CreateBubble(type, setting, "AIAssistant/ChatBubble/" + layout + ".json", _canvas, (id, bubble) => made = bubble, e => { throw new Exception(e); });
            Assert.True(ResFactoryTests.Frames(() => made != null));
            // IsType checks that the bubble is of type T and returns it cast to T.
            return Assert.IsType<T>(made);
        }

        // Job 1: a bubble is built from its layout and setting and registered under the id handed out.
        [Fact]
        public void CreateBubbleBuildsAndRegistersIt()
        {
            string bubbleId = null;
            SimpleChatBubble bubble = null;
            ChatBubbleModule.Instance.CreateBubble(BubbleType.SimpleBubble, "{\"fontSize\":22}", "AIAssistant/ChatBubble/SimpleBubble.json", _canvas,
                (id, b) => { bubbleId = id; bubble = (SimpleChatBubble)b; }, e => { });
            Assert.True(ResFactoryTests.Frames(() => bubble != null));

            // The id passed to the callback must parse as a Guid.
            Assert.True(Guid.TryParse(bubbleId, out _));
            Assert.Equal(22, bubble.simpleBubbleSetting.fontSize);
            // The setting gave only fontSize, so fontCountPerRow keeps its default of 10, while
            // the content text takes the size 22.
            Assert.Equal(10, bubble.simpleBubbleSetting.fontCountPerRow);
            Assert.Equal(22, _canvas.Find("BubbleDialogue/Content").GetComponent<Text>().fontSize);
            // A newly created bubble is not shown.
            Assert.False(bubble.IsActive());
        }

        // A setting that is not JSON goes to the error callback; the bubble is still made with its defaults.
        [Fact]
        public void BadSettingIsReported()
        {
            string error = null;
            ChatBubbleBase made = null;
            ChatBubbleModule.Instance.CreateBubble(BubbleType.SimpleBubble, "{fontSize:", "AIAssistant/ChatBubble/SimpleBubble.json", _canvas, (id, b) => made = b, e => error = e);
            Assert.True(ResFactoryTests.Frames(() => made != null));
            Assert.NotNull(error);
            // The broken setting is reported, yet the bubble is still delivered with its default
            // font size of 18.
            Assert.Equal(18, ((SimpleChatBubble)made).simpleBubbleSetting.fontSize);
        }

        // Job 2: shown text is split into plain lines and background blocks, bold lines take the bold font, links stay
        // links; SetActive hides the bubble and empties it.
        [Fact]
        public void ShowContentParsesTheText()
        {
            var bubble = Create<SeniorExecutiveChatBubble>(BubbleType.SeniorExecutiveBubble, SeniorSetting, "SeniorExecutiveBubble");

            bubble.ShowContent("Hello <bd>boss</bd>\n\n<a href=http://x/doc>doc</a><textbg>Meeting at 10\nRoom 3</textbg>");

            var content = _canvas.Find("SeniorExecutiveBubble/ScrollContent/Viewport/Content");
            // SetActive(false) below leaves the children in place but inactive, so only active
            // children are counted as content.
            var nodes = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Where(t => t.gameObject.activeSelf).ToList();
            // The blank line between the first two lines makes no node, giving two text-only nodes
            // and then one background node.
            Assert.Equal(new[] { "TemplateTxtOnly(Clone)", "TemplateTxtOnly(Clone)", "TemplateTxtBg(Clone)" }, nodes.Select(n => n.name));
            var first = nodes[0].Find("Text").GetComponent<HrefText>();
            Assert.Equal("Hello boss", first.text);
            // The bd tags are removed from the text and make this node use the bold font.
            Assert.Equal("MSYHBD", first.font.name);
            // The link text keeps its href, which is exposed through Hrefs.
            Assert.Equal(new[] { "http://x/doc" }, nodes[1].Find("Text").GetComponent<HrefText>().Hrefs);
            var lines = nodes[2].Find("TextContainer").GetComponentsInChildren<HrefText>().Where(t => t.gameObject.activeSelf).Select(t => t.text);
            // Inside a background block, each line of the block becomes its own active text.
            Assert.Equal(new[] { "Meeting at 10", "Room 3" }, lines);
            Assert.True(bubble.IsActive());

            bubble.SetActive(false);
            Assert.False(bubble.IsActive());
            // Hiding the bubble also deactivates every content node.
            Assert.DoesNotContain(Enumerable.Range(0, content.childCount), i => content.GetChild(i).gameObject.activeSelf);
        }

        // Job 3: the wave plays the frames of the state set, its height follows the volume (3 to 12).
        [Fact]
        public void WaveFollowsStateAndVolume()
        {
            var bubble = Create<SeniorExecutiveChatBubble>(BubbleType.SeniorExecutiveBubble, SeniorSetting, "SeniorExecutiveBubble");
            var wave = _canvas.Find("SeniorExecutiveBubble/PnlWave/ImgWave").GetComponent<Image>();
            // Before any state is set, the wave already shows the sprites of its first state.
            Assert.StartsWith("收音前", wave.sprite.name);

            bubble.SetVolumnState(SeniorBubbleVolumnWaveType.Processing);
            // The frame animation advances only as player-loop frames run, so three frames are run
            // before the Processing sprites are checked.
            for (int i = 0; i < 3; i++) PlayerLoopRunner.RunFrame();
            Assert.StartsWith("收音中", wave.sprite.name);

            bubble.SetWaveVolume(250);
            // A volume of 250 gives 7.5, halfway between 3 and 12; a volume of 2000 stays at the
            // top of 12.
            Assert.Equal(7.5f, wave.rectTransform.sizeDelta.y, 3);
            bubble.SetWaveVolume(2000);
            Assert.Equal(12f, wave.rectTransform.sizeDelta.y, 3);
        }

        // The meeting bubble renders its HTML through 051's views; its button tags label the side buttons and
        // <show> keeps it up until closed.
        [Fact]
        public void MeetingBubbleShowsHtml()
        {
            var bubble = Create<MeetingChatBubble>(BubbleType.MeetingBubble, "", "MeetingBubble");
            bubble.ShowContent("<b>Agenda</b><ul><li>budget</li></ul><button_left>Join</button_left><show/>");
            var rich = _canvas.Find("MeetingBubble/Content/ScrollContainer/Viewport/Content/RichPanel");
            Assert.True(ResFactoryTests.Frames(() => rich.Find("DivContainer/LiItem/Text") != null));

            // The bold run is turned into Text wrapped in size and colour rich-text tags.
            Assert.Equal("<size=14><color=#49505b>Agenda</color></size>", rich.Find("Text").GetComponent<Text>().text);
            Assert.Equal("Join", _canvas.Find("MeetingBubble/Bottom/BtnLeft/Text").GetComponent<Text>().text);
            // Only button_left was given, so the right button stays hidden.
            Assert.False(_canvas.Find("MeetingBubble/Bottom/BtnRight").gameObject.activeSelf);
            bubble.SetActive(false);
            // Because of the show tag, SetActive(false) leaves the bubble up; it hides only after
            // the close button has been clicked.
            Assert.True(bubble.IsActive());
            _canvas.Find("MeetingBubble/BtnClose").GetComponent<Button>().onClick.Invoke();
            bubble.SetActive(false);
            Assert.False(bubble.IsActive());
        }

        // Splitting rules: <textbg> blocks stay whole, other text splits into its non-blank lines.
        [Fact]
        public void SplitContentRules()
        {
            var parts = SeniorExecutiveUtility.SplitContent("a\r\n \nb<textbg>c\nd</textbg>e");
            // The carriage return and the whitespace-only line are dropped; the textbg block keeps
            // its inner newline and splits the text around it into b and e.
            Assert.Equal(new[] { "a", "b", "<textbg>c\nd</textbg>", "e" }, parts);
            string block = parts[2];
            // Parsing a textbg block strips its tags and reports it as a background node.
            Assert.Equal(SeniorContentNodeType.TextBackground, SeniorExecutiveUtility.ParseBubbleContent(ref block));
            Assert.Equal("c\nd", block);
            string line = "x<textbg>y</textbg>";
            // A string that is not a textbg block as a whole parses as text-only, even when it
            // contains one.
            Assert.Equal(SeniorContentNodeType.TextOnly, SeniorExecutiveUtility.ParseBubbleContent(ref line));
        }
    }
}
