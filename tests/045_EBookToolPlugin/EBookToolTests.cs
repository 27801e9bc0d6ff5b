/*
 * Exercises the e-book publishing tools end to end. In process, the menu opens DlgCreateRes or
 * DlgModifyRes, simulated typing and clicks fill them, file dialogs answer from a text file named
 * by COMDLG32_FILES, and the published record is read back from the resource platform's REST
 * endpoint. Out of process, a player laid out from the out folder signs in and publishes through
 * text commands on standard input. Each test writes the dialog answers before the clicks that
 * consume them, then runs frames until the dialog's tip shows the outcome.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using EBookToolPlugin;
using GarreLor;
using Newtonsoft.Json.Linq;
using NDPluginsKit.UISystem;
using ResTransfer;
using ResTransfer.UserCenter;
using Tests.GarreLorTests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.EBookToolTests
{
    /// <summary>
    /// 045's tools as the editor shell runs them: the menu entries open the dialogs, the file dialogs choose the paths the
    /// run lists (stubs/HostCalls/HostCalls.c through COMDLG32_FILES), the resource platform is the local server's.
    /// </summary>
    [Collection("ResTransfer")]
    public class EBookToolTests : IDisposable
    {
        private readonly ResPlatformFixture _platform;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ebooktool-tests-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// Path of the file that supplies the file dialogs' answers, one path per line, in the
        /// order the dialogs open.
        /// </summary>
        private readonly string _answers;

        public EBookToolTests(ResPlatformFixture platform)
        {
            _platform = platform;
            Directory.CreateDirectory(_dir);
            _answers = _dir + "dialogs.txt";
            Environment.SetEnvironmentVariable("COMDLG32_FILES", _answers);
            // The host's part: hosts, the signed-in user, the resource factory.
            string server = platform.ResHost.Substring(0, platform.ResHost.Length - 3);
            // The last three characters of ResHost are cut off, so a host ending in "res" becomes
            // the server root to which "cs" and "uc" are appended.
            ResTransferCompontent.Instance.Init(platform.ResHost, server + "cs", server + "uc", "", "", _dir + "cache", null);
            // Gives the resource transfer a signed-in user with a test token.
            ResTransferCompontent.Instance.SetMacToken(new UcMacToken("tests-token", DateTime.Now, "tests-key", "tester"));
            ResFactory.Instance.Init(platform.CsHost, platform.ResHost, _dir + "factory/", false, "tests");
            Assert.NotNull(typeof(EBookToolModule).Assembly);
            // The menu is built once per run; later test instances find its entry and skip the
            // build.
            if (GameObject.Find("FrameworkMenu/电子课本/个人作品发布") == null) FrameworkMenu.Build();
            // Simulated clicks go through an EventSystem, so one is made when none exists.
            if (EventSystem.current == null) new GameObject("EventSystem", typeof(EventSystem));
        }

        /// <summary>
        /// Closes both dialogs and runs frames so they are gone before the next test opens them. It
        /// then clears the variable and removes the test folder.
        /// </summary>
        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgCreateRes>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgModifyRes>();
            PlayerLoopRunner.RunFrames(2);
            Environment.SetEnvironmentVariable("COMDLG32_FILES", null);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Clicks the named entry under the e-book menu and returns the dialog of type T that the
        /// UI manager now holds, failing if none opened.
        /// </summary>
        private static T Open<T>(string menu) where T : FrameworkBaseDlg
        {
            EventSystem.SimulateClick(GameObject.Find("FrameworkMenu/电子课本/" + menu));
            var dlg = FrameworkUIManager.GetInstance().GetPDType<T>();
            Assert.NotNull(dlg);
            return dlg;
        }

        /// <summary>
        /// Searches inactive children too, so hidden buttons such as CopyBtn can be found; First
        /// throws when no child has the name.
        /// </summary>
        private static GameObject Find(Component dlg, string name)
        {
            return dlg.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }

        private static void Type(Component dlg, string field, string text) { InputField.SimulateTyping(Find(dlg, field).GetComponent<InputField>(), text); }
        private static string Field(Component dlg, string field) { return Find(dlg, field).GetComponent<InputField>().text; }
        private static string Tip(Component dlg) { return Find(dlg, "TipText").GetComponent<Text>().text; }
        private static void Click(Component dlg, string button) { EventSystem.SimulateClick(Find(dlg, button)); }

        private string Put(string name, byte[] content)
        {
            File.WriteAllBytes(_dir + name, content);
            return _dir + name;
        }

        /// <summary>
        /// A small encoded PNG used as the cover image.
        /// </summary>
        private static byte[] Png() { return new Texture2D(4, 4).EncodeToPNG(); }

        /// <summary>
        /// Fetches the asset record from the platform's REST endpoint; the include list asks for
        /// the extra sections the tests read.
        /// </summary>
        private JObject Record(string id)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return JObject.Parse(client.DownloadString(_platform.ResHost + "/v0.6/assets/" + id + "?include=TI,LC,CG"));
        }

        /// <summary>Publishes a book through DlgCreateRes: its package and cover chosen in the file dialogs.</summary>
        private string Publish(DlgCreateRes dlg, string title)
        {
            // The first path answers the package dialog opened by FileBtn and the second answers
            // the cover dialog opened by IconBtn, so the order must match the clicks.
            File.WriteAllLines(_answers, new[] { Put("book.pack", new byte[] { 1, 2, 3, 4 }), Put("cover.png", Png()) });
            Click(dlg, "FileBtn");
            Click(dlg, "IconBtn");
            Type(dlg, "TitleInputField", title);
            Type(dlg, "AnchorInputField", "alice");
            // The empty item between the commas is dropped: the record's tags come back as science
            // and fire.
            Type(dlg, "BookTagInputField", "science,,fire");
            Type(dlg, "BookNumberInputField", "978-7-0001");
            Type(dlg, "BookStudySpace2", "lab");
            Find(dlg, "DimensionDropdown").GetComponent<Dropdown>().value = 2;
            // BookType index 1 is stored as 教辅 in the record's booktype.
            Find(dlg, "BookTypeDropdown").GetComponent<Dropdown>().value = 1;
            Click(dlg, "ConfirmBtn");
            // Publishing is asynchronous, so frames run until the tip shows the new ID, and the
            // tip doubles as the failure message. The ID is then read from the clipboard.
            Assert.True(ObservableWait.Frames(() => Tip(dlg).Contains("的ID是")), Tip(dlg));
            return GUIUtility.systemCopyBuffer;
        }

        [Fact]
        public void APublishedBookCarriesItsDetailsAndItsIdIsCopied()
        {
            var dlg = Open<DlgCreateRes>("个人作品发布");
            // The copy button stays hidden until a book has been published.
            Assert.False(Find(dlg, "CopyBtn").activeSelf);
            string id = Publish(dlg, "Fire Book " + Guid.NewGuid().ToString("N").Substring(0, 6));

            Assert.Equal(_dir + "book.pack", Field(dlg, "FileInputField"));
            Assert.Contains(id, Tip(dlg));
            Assert.True(Find(dlg, "CopyBtn").activeSelf);
            var record = Record(id);
            Assert.StartsWith("Fire Book", (string)record["title"]);
            Assert.Equal(new[] { "science", "fire" }, record["tags"].Select(t => (string)t).ToArray());
            Assert.Equal("978-7-0001", (string)record["custom_properties"]["isbn"]);
            Assert.Equal("教辅", (string)record["custom_properties"]["booktype"]);
            Assert.Equal("lab", (string)record["custom_properties"]["studyspace2"]);
            string categories = record["categories"].ToString();
            Assert.Contains("$RA0000", categories);
            Assert.Contains("$RA1007", categories);
            Assert.Equal("alice", (string)record["life_cycle"]["creator"]);
            Assert.Contains("book.pack", record["tech_info"].ToString());

            // Clearing the clipboard first shows that the copy button, and not the earlier
            // publish, puts the ID there.
            GUIUtility.systemCopyBuffer = "";
            Click(dlg, "CopyBtn");
            Assert.Equal(id, GUIUtility.systemCopyBuffer);
        }

        [Fact]
        public void APackageOrCoverThatIsNotThereIsRefused()
        {
            var dlg = Open<DlgCreateRes>("个人作品发布");
            // An empty answers file makes the dialog return no path, so the package field stays
            // empty and confirming reports the missing package.
            File.WriteAllText(_answers, "");
            Click(dlg, "FileBtn");
            Assert.Equal("", Field(dlg, "FileInputField"));
            Click(dlg, "ConfirmBtn");
            Assert.Equal("配置文件不存在", Tip(dlg));

            // Typing the paths bypasses the dialogs. The package now exists, so the check moves on
            // to the cover and reports it missing.
            Type(dlg, "FileInputField", Put("book.pack", new byte[] { 1 }));
            Type(dlg, "IcoInputField", _dir + "none.png");
            Click(dlg, "ConfirmBtn");
            Assert.Equal("预览图不存在", Tip(dlg));
        }

        [Fact]
        public void ABookIsLookedUpByItsIdEditedAndSaved()
        {
            string id = Publish(Open<DlgCreateRes>("个人作品发布"), "Water Book " + Guid.NewGuid().ToString("N").Substring(0, 6));
            var dlg = Open<DlgModifyRes>("测试新上传工具");
            Type(dlg, "GuidInputField", id);
            Click(dlg, "QueryBtn");
            // The query is asynchronous; the title field filling in marks its end.
            Assert.True(ObservableWait.Frames(() => Field(dlg, "TitleInputField") != ""));
            Assert.StartsWith("Water Book", Field(dlg, "TitleInputField"));
            Assert.Equal("alice", Field(dlg, "AnchorInputField"));
            // The tags are shown joined by single commas, without the empty item typed at publish
            // time.
            Assert.Equal("science,fire", Field(dlg, "BookTagInputField"));
            Assert.Equal("978-7-0001", Field(dlg, "BookNumberInputField"));
            Assert.Equal(1, Find(dlg, "BookTypeDropdown").GetComponent<Dropdown>().value);

            Type(dlg, "TitleInputField", "Water Book 2");
            Type(dlg, "PublishInputField", "PEP");
            Click(dlg, "ModifyBtn");
            Assert.True(ObservableWait.Frames(() => Tip(dlg) == "更新成功"), Tip(dlg));
            var record = Record(id);
            Assert.Equal("Water Book 2", (string)record["title"]);
            Assert.Equal("PEP", (string)record["custom_properties"]["publisher"]);
            // A field the edit did not touch keeps its published value after the save.
            Assert.Equal("lab", (string)record["custom_properties"]["studyspace2"]);

            // a new cover, chosen in the file dialog, goes up with the next save as the book's thumbnail
            File.WriteAllLines(_answers, new[] { Put("cover2.png", Png()) });
            Click(dlg, "IconBtn");
            // Waits until the chosen cover has loaded into the Icon image before saving.
            Assert.True(ObservableWait.Frames(() => Find(dlg, "Icon").GetComponent<Image>().sprite != null));
            Click(dlg, "ModifyBtn");
            // The record is fetched on each frame until its preview lists a normal thumbnail; the
            // failure message shows the preview as it then stands.
            Assert.True(ObservableWait.Frames(() => Record(id)["preview"].ToString().Contains("Thumb_NORMAL")), Record(id)["preview"].ToString());
        }
    }

    /// <summary>
    /// 045's publishing with no host around it: `UnityPlayer.exe --load EBookToolPlugin --load LoginPlugin` in a process
    /// of its own, over a copy of out/ (copies and links, as the word game's test makes it) whose resource transfer setting
    /// (Config/ResTransferConfig.json) and user centre (LoginModule/HostConfig.json) are the test's local server.
    /// </summary>
    public class EBookToolSignedInTests : IDisposable
    {
        /// <summary>
        /// The local server the player's settings point at; it is disposed with the test.
        /// </summary>
        private readonly LocalServerProcess _server = new LocalServerProcess();
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ebooktool-player-" + Guid.NewGuid().ToString("N"));
        private readonly StringBuilder _output = new StringBuilder();
        private Process _player;

        public EBookToolSignedInTests()
        {
            // Lays out a player folder under _dir from the out folder using the word game test's
            // helpers. It then writes the two settings files with this server's URLs and puts a
            // package, a cover and the dialog answers file beside them.
            string outDir = Tests.WordSearch.WordGameTests.OutFolder(), assets = Path.Combine(_dir, "Data/StreamingAssets");
            Directory.CreateDirectory(Path.Combine(assets, "Config"));
            Directory.CreateDirectory(Path.Combine(assets, "LoginModule"));
            Tests.WordSearch.WordGameTests.Link(outDir, _dir, "Data", "PersistentData");
            Tests.WordSearch.WordGameTests.Link(Path.Combine(outDir, "Data"), Path.Combine(_dir, "Data"), "StreamingAssets");
            Tests.WordSearch.WordGameTests.Link(Path.Combine(outDir, "Data/StreamingAssets"), assets, "Config", "LoginModule");
            Tests.WordSearch.WordGameTests.Link(Path.Combine(outDir, "Data/StreamingAssets/Config"), Path.Combine(assets, "Config"), "ResTransferConfig.json");
            Tests.WordSearch.WordGameTests.Link(Path.Combine(outDir, "Data/StreamingAssets/LoginModule"), Path.Combine(assets, "LoginModule"), "HostConfig.json");
            // NdrHost, CsHost and UcHost point at the res, cs and uc paths under the local server.
            File.WriteAllText(Path.Combine(assets, "Config/ResTransferConfig.json"),
                new JObject { ["NdrHost"] = _server.Url + "res", ["CsHost"] = _server.Url + "cs", ["UcHost"] = _server.Url + "uc" }.ToString());
            // The login host settings keep their content, with the localhost address replaced by
            // this server's URL.
            File.WriteAllText(Path.Combine(assets, "LoginModule/HostConfig.json"), File.ReadAllText(Path.Combine(outDir, "Data/StreamingAssets/LoginModule/HostConfig.json"))
                .Replace("http://localhost:8081/", _server.Url));
            File.WriteAllBytes(Path.Combine(_dir, "book.pack"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(_dir, "cover.png"), new Texture2D(4, 4).EncodeToPNG());
            File.WriteAllLines(Path.Combine(_dir, "dialogs.txt"), new[] { Path.Combine(_dir, "book.pack"), Path.Combine(_dir, "cover.png") });
        }

        public void Dispose()
        {
            // The player is killed if a failing test left it running.
            if (_player != null && !_player.HasExited) _player.Kill();
            _server.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The output handlers append on other threads, so reads take the same lock.
        /// </summary>
        private string Output { get { lock (_output) return _output.ToString(); } }

        /// <summary>
        /// Each command is one line; flushing hands them to the player at once.
        /// </summary>
        private void Send(params string[] commands)
        {
            foreach (var c in commands) _player.StandardInput.WriteLine(c);
            _player.StandardInput.Flush();
        }

        /// <summary>
        /// Polls for up to 40 seconds, each round asking the player to run 20 frames and print its
        /// screen. It fails with the full output if the text never appears.
        /// </summary>
        private void Until(string text)
        {
            var watch = Stopwatch.StartNew();
            while (!Output.Contains(text) && watch.Elapsed.TotalSeconds < 40)
            {
                Send("frames 20", "screen");
                Thread.Sleep(300);
            }
            Assert.True(Output.Contains(text), "no \"" + text + "\" in:\n" + Output);
        }

        // The resource transfer takes its hosts from its setting and its user from the sign-in: the book goes up under
        // the signed-in user to the local server, whose record the new id names.
        [Fact]
        public void ASignedInUserPublishesToTheSettingsServer()
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(_dir, "UnityPlayer.exe") + "\" --load EBookToolPlugin --load LoginPlugin")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            // The player's file dialogs answer from the prepared list: the package first, then the
            // cover.
            start.EnvironmentVariables["COMDLG32_FILES"] = Path.Combine(_dir, "dialogs.txt");
            _player = Process.Start(start);
            // Standard output and error go into one buffer, read line by line on background
            // threads.
            _player.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _player.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _player.BeginOutputReadLine();
            _player.BeginErrorReadLine();

            const string login = "UIRoot/DlgLoginContainer/LoginModule/Background/LoginGroup/UserPwdGroup/", dlg = "UIRoot/DlgCreateRes/";
            // Signs in as dora through the login dialog's input fields and button.
            Send("frames 5", "type " + login + "L_UsernameInputField dora", "type " + login + "L_PasswordInputField secret", "click " + login + "L_LoginBtn");
            // The signed-in user's JSON appearing in the output marks a finished login.
            Until("\"UserName\":\"dora\"");
            Send("click FrameworkMenu/电子课本/个人作品发布", "frames 5", "click " + dlg + "FileBtn", "click " + dlg + "IconBtn",
                "type " + dlg + "TitleInputField Ice Book", "type " + dlg + "AnchorInputField dora", "click " + dlg + "ConfirmBtn");
            Until("Ice Book 的ID是 ");
            // The clipboard's content appears in the output on a line tagged [Clipboard]; the
            // first such line holds the new ID.
            string id = Output.Split('\n').First(l => l.StartsWith("[Clipboard] ")).Substring("[Clipboard] ".Length).Trim();
            // The record on the local server must carry the typed title, showing the book went to
            // the server named in the settings.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                Assert.Equal("Ice Book", (string)JObject.Parse(client.DownloadString(_server.Url + "res/v0.6/assets/" + id))["title"]);
            // Quit ends the player; Dispose kills it only if it is still running.
            Send("quit");
        }
    }
}
