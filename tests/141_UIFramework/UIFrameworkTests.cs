/*
 * Covers the UI framework's path from layout JSON to a built window. AIAssistantUI clears the
 * scene, unloads bundles, adds a canvas and initialises UIFactory from the default bundle folder.
 * Open then asks the factory for a window and pumps frames until the callback hands back an id,
 * which it uses to look the window up. The facts check the built hierarchy, Save writing an edited
 * layout that builds the same window again, creating helpers and calling methods by name, parsing
 * of child data types and defaults, scroll-rect content paths, the order in which an input field
 * applies its settings, and refusal of non-.json paths. Each instance owns a unique temp folder,
 * and Dispose unloads bundles, clears the scene and deletes that folder.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ResourceComponent;
using Tests.GarreLorTests;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UIFrameworkTests
{
    /// <summary>The AI-assistant UI as a host starts it: a canvas and 141's factory over the shipped bundles.</summary>
    internal static class AIAssistantUI
    {
        /// <summary>
        /// Returns only after UIFactory reports InitDone, which Frames waits for by pumping frames;
        /// every fact that uses Open calls this first.
        /// </summary>
        public static Transform Start()
        {
            PlayerLoopRunner.ClearScene();
            ABManager.Instance.UnloadAll(true);
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            UIFactory.Instance.Initialize(UIHelper.UIABDefaultDir);
            Assert.True(ResFactoryTests.Frames(() => UIFactory.Instance.InitDone));
            return canvas.transform;
        }

        /// <summary>
        /// id starts at -1 and only the creation callback overwrites it, so Frames waits until a
        /// window exists. The layout is joined to streamingAssetsPath with Path.Combine, so a
        /// rooted path such as the saved file in the temp folder replaces it.
        /// </summary>
        public static UIControlBaseComponent Open(string layout, Transform parent, bool active = true)
        {
            int id = -1;
            UIFactory.Instance.CreateUI(new UIFrameParam { filePath = Path.Combine(Application.streamingAssetsPath, layout) }, active, parent, i => id = i);
            Assert.True(ResFactoryTests.Frames(() => id != -1));
            return UIFactory.Instance.GetUIById(id);
        }
    }

    public class UIFrameworkTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named folder per instance keeps saved layouts from one run out of another.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "uiframework-tests-" + Guid.NewGuid().ToString("N"));

        public UIFrameworkTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            ABManager.Instance.UnloadAll(true);
            PlayerLoopRunner.ClearScene();
            // Deletes recursively, so the saved AssistantWindow.json goes with the folder.
            Directory.Delete(_folder, true);
        }

        // Jobs 1-3: the basic bundle loads, a window is built from its .json and found by id and name.
        [Fact]
        public void CreateUIBuildsTheWindowOfItsJson()
        {
            bool fired = false;
            // Set up by hand instead of through Start so that the OnInitCompletedEvent handler is
            // attached before Initialize, which lets the fact observe it firing.
            PlayerLoopRunner.ClearScene();
            ABManager.Instance.UnloadAll(true);
            UIFactory.Instance.OnInitCompletedEvent += () => fired = true;
            var canvas = new GameObject("Canvas").transform;
            UIFactory.Instance.Initialize(UIHelper.UIABDefaultDir);
            Assert.True(ResFactoryTests.Frames(() => UIFactory.Instance.InitDone));
            Assert.True(fired);

            var window = AIAssistantUI.Open("AIAssistant/UI/AssistantWindow.json", canvas);

            Assert.Equal("AssistantWindow", window.name);
            Assert.Same(canvas, window.transform.parent);
            Assert.True(window.gameObject.activeSelf);
            // Only direct children are listed; BtnClose/Icon, checked below, is a grandchild.
            Assert.Equal(new[] { "Background", "Title", "Link", "BtnClose" }, Enumerable.Range(0, window.transform.childCount).Select(i => window.transform.GetChild(i).name));
            Assert.Equal("AI Assistant", window.transform.Find("Title").GetComponent<Text>().text);
            Assert.Equal(24, window.transform.Find("Title").GetComponent<Text>().fontSize);
            Assert.Equal(new Vector2(400, 300), ((RectTransform)window.transform).sizeDelta);
            Assert.Equal("icon_close", window.transform.Find("BtnClose/Icon").GetComponent<Image>().sprite.name);
            // The Link text keeps both its colour and its list of hrefs from the layout.
            var link = window.transform.Find("Link").GetComponent<HrefText>();
            Assert.Equal(Color.blue, link.hrefColor);
            Assert.Equal(new[] { "help.html" }, link.Hrefs);
            // Lookup by name returns every window with that name; Single passes only because the
            // scene was cleared, which leaves exactly one.
            Assert.Same(window, UIFactory.Instance.GetUIByName("AssistantWindow").Single());
        }

        // Job 4: a saved layout holds the edited state and builds the same window again.
        [Fact]
        public void SaveWritesTheEditedLayoutBack()
        {
            var canvas = AIAssistantUI.Start();
            var window = AIAssistantUI.Open("AIAssistant/UI/AssistantWindow.json", canvas);
            window.transform.Find("Title").GetComponent<Text>().text = "Edited";
            ((RectTransform)window.transform).sizeDelta = new Vector2(320, 200);
            // Points Save at the temp folder; the file name, AssistantWindow.json, matches the
            // window's name.
            window.controlPath = _folder;

            window.Save();

            var saved = JObject.Parse(File.ReadAllText(Path.Combine(_folder, "AssistantWindow.json")));
            // The saved root records the panel's full type name and the edited width of 320.
            Assert.Equal("UIFramework.UIPanel", (string)saved["type"]);
            Assert.Equal(320f, (float)saved["sizeDelta"]["x"]);
            var again = AIAssistantUI.Open(Path.Combine(_folder, "AssistantWindow.json"), canvas);
            Assert.Equal("Edited", again.transform.Find("Title").GetComponent<Text>().text);
            Assert.Equal(new Vector2(320, 200), ((RectTransform)again.transform).sizeDelta);
            // All four children survive the save and reload.
            Assert.Equal(4, again.transform.childCount);
        }

        // Job 5: a control prefab from the basic bundle; a class and a method by name.
        [Fact]
        public void HelpersCreateControlsAndCallByName()
        {
            var canvas = AIAssistantUI.Start();
            GameObject made = null;
            // CreateControl delivers the prefab through its callback on a later frame, parented
            // under the given canvas, so the fact waits for made.
            UIHelper.CreateControl("BaseText", go => made = go, canvas);
            Assert.True(ResFactoryTests.Frames(() => made != null));
            Assert.NotNull(made.GetComponent<UITextComponent>());
            Assert.Same(canvas, made.transform.parent);

            // Builds UIText from its namespace and class name as strings; its data object comes
            // out as a UITextData.
            var text = PluginHelper.CreateClassByName<UIControlBase>("UIFramework", "UIText");
            Assert.IsType<UITextData>(text.ControlData);
            // Invokes SetPrefabName by name with no arguments, after which the prefab name is
            // "BaseText", the same key CreateControl used above.
            PluginHelper.CallMethod(text, typeof(UIText), "SetPrefabName", null);
            Assert.Equal("BaseText", text.GetPrefabName());
        }

        // Layout reading: "dataType" picks each child's data class (the plain one without), nested children follow.
        [Fact]
        public void ParseReadsChildrenByTheirDataType()
        {
            var data = new UIControlData();
            data.Parse(JObject.Parse(@"{""name"": ""Root"", ""children"": [
                {""name"": ""T"", ""dataType"": ""UIFramework.UITextData"", ""fontSize"": 30, ""content"": ""hi"",
                 ""children"": [{""name"": ""I"", ""dataType"": ""UIImageData"", ""ColorA"": 0.5}]},
                {""name"": ""P"", ""content"": ""plain""}]}"));

            Assert.Equal("Root", data.name);
            var text = Assert.IsType<UITextData>(data.children[0]);
            Assert.Equal(30, text.fontSize);
            Assert.Equal("hi", text.content);
            // Nested children are parsed with their own data type two levels down, here reading
            // ColorA 0.5 into UIImageData.
            Assert.Equal(0.5f, Assert.IsType<UIImageData>(text.children[0]).ColorA);
            Assert.Equal("plain", Assert.IsType<UIControlData>(data.children[1]).content);

        }

        // Layout reading: a text node without scale, active or fontSize keeps the defaults 1, true and 18.
        [Fact]
        public void ParseKeepsTheDefaultsOfMissingKeys()
        {
            var text = new UITextData();
            // Only name and content are present, so scale, active and fontSize can only come from
            // UITextData's defaults.
            text.Parse(JObject.Parse(@"{""name"": ""T"", ""content"": ""hi""}"));
            Assert.Equal(new[] { 1f, 1f, 1f }, new[] { text.scale.x, text.scale.y, text.scale.z });
            Assert.True(text.active);
            Assert.Equal(18, text.fontSize);
        }

        // Layout reading: a part named by its path under the window's root (a scroll rect's content) is found again.
        [Fact]
        public void PartPathsResolveUnderTheRoot()
        {
            var root = new GameObject("Root").transform;
            var content = new GameObject("Content", typeof(RectTransform)).transform;
            var viewport = new GameObject("Viewport", typeof(RectTransform)).transform;
            viewport.SetParent(root);
            content.SetParent(viewport);
            var scroll = new UIScrollRect();

            // SetContent stores the content's path relative to root: Content sits under Viewport,
            // so the stored path is "Viewport/Content".
            scroll.SetContent((RectTransform)content, root);

            Assert.Equal("Viewport/Content", ((UIScrollRectData)scroll.ControlData).contentRect);
            Assert.Same(content, scroll.GetContent(root));
            // Resolving from viewport looks for Viewport/Content beneath Viewport itself, which
            // does not exist, so null comes back.
            Assert.Null(scroll.GetContent(viewport));
        }

        // An input field applied again takes its new limit and content type before its new text.
        [Fact]
        public void InputFieldAppliesItsLimitAndTypeBeforeItsText()
        {
            PlayerLoopRunner.ClearScene();
            var go = new GameObject("Field", typeof(RectTransform), typeof(InputField));
            var component = go.AddComponent<UIInputFieldComponent>();
            // With a limit of 3 and the integer type, "123" is accepted on the first Create.
            var ctrl = new UIInputField(go.GetInstanceID()) { CharacterLimit = 3, ContentType = InputField.ContentType.IntegerNumber, Text = "123" };
            component.UIControl = ctrl;
            component.Create(null);
            Assert.Equal("123", go.GetComponent<InputField>().text);

            // If the new text were applied before the new limit and type, "abcdefgh" would be cut
            // to three characters or rejected by the integer type. The full string coming through
            // shows the limit and type are applied first.
            ctrl.CharacterLimit = 8;
            ctrl.ContentType = InputField.ContentType.Standard;
            ctrl.Text = "abcdefgh";
            component.Create(null);
            Assert.Equal("abcdefgh", go.GetComponent<InputField>().text);
        }

        // A path that is not a .json file builds nothing.
        [Fact]
        public void CreateUIIgnoresOtherFiles()
        {
            var canvas = AIAssistantUI.Start();
            bool called = false;
            string txt = Path.Combine(_folder, "AssistantWindow.txt");
            // Copies a valid layout under a .txt name, so the extension is the only difference
            // from a file that would build.
            File.Copy(Path.Combine(Application.streamingAssetsPath, "AIAssistant/UI/AssistantWindow.json"), txt);
            UIFactory.Instance.CreateUI(new UIFrameParam { filePath = txt }, true, canvas, id => called = true);
            // Five frames give the factory time to act; the callback not firing and the canvas
            // having no children show that nothing was built.
            for (int i = 0; i < 5; i++) PlayerLoopRunner.RunFrame();
            Assert.False(called);
            Assert.Equal(0, canvas.childCount);
        }
    }
}
