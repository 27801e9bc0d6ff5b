using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tests.GarreLorTests;
using Xunit;

namespace Tests.WordSearch
{
    /// <summary>
    /// 157's word game as the platform starts it: `UnityPlayer.exe --start Launcher LannerexArgs:...` in a process of
    /// its own (the game's statics and the SDK's cached arguments stay out of the test process), over a copy of out/
    /// made of copies and links whose StreamingAssets/Config points at the test's local server.
    /// </summary>
    [Collection("GarreLor")]
    public class WordGameTests : IClassFixture<ResPlatformFixture>, IDisposable
    {
        private const string Texture = "a1570001-0000-4000-8000-000000000001", Audio = "a1570001-0000-4000-8000-000000000002";
        private static ResPlatformFixture s_published;
        private readonly ResPlatformFixture _platform;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "wordgame-" + Guid.NewGuid().ToString("N"));
        private readonly StringBuilder _output = new StringBuilder();
        private Process _player;

        public WordGameTests(ResPlatformFixture platform)
        {
            _platform = platform;
            string server = _platform.ResHost.Substring(0, _platform.ResHost.Length - "res".Length);
            string authority = new Uri(server).Authority;
            string outDir = OutFolder();
            // the player's folder: links to out/, its own PersistentData and server settings
            Directory.CreateDirectory(Path.Combine(_dir, "Data/StreamingAssets/Config"));
            Link(outDir, _dir, "Data", "PersistentData");
            Link(Path.Combine(outDir, "Data"), Path.Combine(_dir, "Data"), "StreamingAssets");
            Link(Path.Combine(outDir, "Data/StreamingAssets"), Path.Combine(_dir, "Data/StreamingAssets"), "Config");
            File.WriteAllText(Path.Combine(_dir, "Data/StreamingAssets/Config/ServerConfig.json"), new JObject
            {
                ["CsHost"] = _platform.CsHost, ["ServerHost"] = _platform.ResHost, ["LoginIp"] = authority + "/room", ["LoginPort"] = 0,
                ["LockIp"] = false, ["ServerIp"] = "localhost", ["ServerPort"] = 0,
            }.ToString());
            File.WriteAllText(Path.Combine(_dir, "Data/StreamingAssets/Config/ResTransferConfig.json"),
                new JObject { ["NdrHost"] = server + "res", ["CsHost"] = server + "cs", ["UcHost"] = server + "uc" }.ToString());
            // the package, as the platform unpacks it: the shipped configs, the data store on the test's server
            string package = Path.Combine(_dir, "package/Config");
            Directory.CreateDirectory(package);
            foreach (var file in Directory.GetFiles(Path.Combine(outDir, "Data/StreamingAssets/develop/GameDatas/package/Config")))
                File.Copy(file, Path.Combine(package, Path.GetFileName(file)));
            var words = JObject.Parse(File.ReadAllText(Path.Combine(package, "WordConfig.json")));
            words["GameSetting"][0]["MmoSever"] = authority + "/mmo";
            File.WriteAllText(Path.Combine(package, "WordConfig.json"), words.ToString());
            File.WriteAllText(Path.Combine(_dir, "host.json"), "{\"MmoServer\":\"localhost\",\"MmoPort\":\"80\"}");
        }

        public void Dispose()
        {
            if (_player != null && !_player.HasExited) _player.Kill();
            Directory.Delete(_dir, true);
        }

        /// <summary>The build's out/ folder (the tests run from their own bin folder).</summary>
        internal static string OutFolder()
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(GM).Assembly.Location));
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "GamesMedia.sln"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "out");
        }

        /// <summary>A 4x4 PNG and a 0.1 s WAV tone: the game's background and click sound.</summary>
        private static byte[] Png()
        {
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGMwaDgARwzEcQBNUhcBw9TnFQAAAABJRU5ErkJggg==");
        }

        private static byte[] Wav()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            int samples = 2205;
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(22050); w.Write(44100); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
            for (int i = 0; i < samples; i++) w.Write((short)(8000 * Math.Sin(2 * Math.PI * 880 * i / 22050)));
            return ms.ToArray();
        }

        internal static void Link(string from, string to, params string[] except)
        {
            foreach (var entry in Directory.GetFileSystemEntries(from))
            {
                if (except.Contains(Path.GetFileName(entry))) continue;
                // Files are copied: Mono loads an assembly from a link's target, whose folder would then be the engine's.
                if (File.Exists(entry)) File.Copy(entry, Path.Combine(to, Path.GetFileName(entry)));
                else Process.Start("ln", "-s \"" + entry + "\" \"" + Path.Combine(to, Path.GetFileName(entry)) + "\"").WaitForExit();
            }
        }

        private void Start(string args)
        {
            _player = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(_dir, "UnityPlayer.exe") + "\" --start Launcher " + args)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            });
            _player.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _player.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _player.BeginOutputReadLine();
            _player.BeginErrorReadLine();
        }

        private string Output { get { lock (_output) return _output.ToString(); } }

        private void Send(params string[] commands)
        {
            foreach (var c in commands) _player.StandardInput.WriteLine(c);
            _player.StandardInput.Flush();
        }

        /// <summary>Runs frames (and prints the screen) until the output holds text.</summary>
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

        private string Arguments()
        {
            var args = new JObject { ["EbUserId"] = "42", ["UserName"] = "ann", ["AccountId"] = "42", ["AccessToken"] = "TOKEN42", ["MacKey"] = "KEY42",
                ["GameId"] = "wordsearch", ["PackagePath"] = Path.Combine(_dir, "package"), ["ConfigFilePath"] = Path.Combine(_dir, "host.json") };
            return "LannerexArgs:" + Convert.ToBase64String(Encoding.UTF8.GetBytes(args.ToString(Newtonsoft.Json.Formatting.None)));
        }

        /// <summary>The background and the click sound, published once on the class's server.</summary>
        private void PublishAssets()
        {
            if (s_published == _platform) return;
            _platform.Publish(Texture, "bg.png", Png());
            _platform.Publish(Audio, "click.wav", Wav());
            s_published = _platform;
        }

        [Fact]
        public void WithoutLaunchArgumentsTheGameStops()
        {
            Start("");
            Send("frames 5", "screen", "quit");
            Assert.True(_player.WaitForExit(60000));
            Assert.Contains("ebArgs is null", Output);
            Assert.DoesNotContain("Begin", Output);
        }

        [Fact]
        public void TheGamePreloadsShowsThemesPlaysALevelAndKeepsItsWords()
        {
            PublishAssets();
            Start(Arguments());
            // launch, action server, preload (both assets), start screen, then the themes of WordConfig.json
            Until("Canvas/ScrollView/Viewport/Content/Button2/Text  [Text \"Animals\"]");
            Assert.Contains("InitAgentSystem ip :localhost", Output);
            Assert.Contains(Texture + " load success", Output);
            Assert.Contains("Canvas/ScrollView/Viewport/Content/Button1/Text  [Text \"Fruit\"]", Output);

            // a level of the first theme: its words in the grid
            Send("click Canvas/ScrollView/Viewport/Content/Button1");
            Until("Canvas/Words  [Text \"APPLE PEAR KIWI\"]");

            // found words go into the theme's dictionary, saved on the server and read back on the main menu
            // one word at a time: each find saves the dictionary, and two saves in flight may land in either order
            Send("type Canvas/Answer kiwi");
            Until("\"store_value\":\"Fruit:KIWI;\"");
            Send("type Canvas/Answer apple");
            Until("\"store_value\":\"Fruit:KIWI,APPLE;\"");
            Send("click Canvas/Back");
            Until(Environment.NewLine + "Fruit:KIWI,APPLE;" + Environment.NewLine);
            Send("click Canvas/Dictionary");
            Until("Canvas/Theme1/Count  [Text \"2\"]");
            Send("click Canvas/Theme1");
            Until("Canvas/WordList/Word  [Text \"KIWI\\nAPPLE\\n\"]");
            Send("quit");
        }

        [Fact]
        public void APackageWithABlankPreloadEntryAndOnlyItsThemesListedStartsALevel()
        {
            PublishAssets();
            string config = Path.Combine(_dir, "package/Config/");
            var preload = JArray.Parse(File.ReadAllText(config + "PreloadAssetsConfig.json"));
            preload.Insert(0, new JObject { ["Guid"] = "", ["ResType"] = "Texture2D" });
            File.WriteAllText(config + "PreloadAssetsConfig.json", preload.ToString());
            var words = JObject.Parse(File.ReadAllText(config + "WordConfig.json"));
            foreach (var list in new[] { "UseNameList", "LevelCountList", "DisturbNameList" })
                words["ThemeMsg"][list] = new JArray(words["ThemeMsg"][list].Take(2));
            File.WriteAllText(config + "WordConfig.json", words.ToString());
            Start(Arguments());
            Until("Canvas/ScrollView/Viewport/Content/Button2/Text  [Text \"Animals\"]");
            Send("click Canvas/ScrollView/Viewport/Content/Button1");
            Until("Canvas/Words  [Text \"APPLE PEAR KIWI\"]");
            Assert.DoesNotContain("KEY42", Output);
            Send("quit");
        }

        [Fact]
        public void APublishedThemeReskinsTheMenuTheLevelAndTheDictionaries()
        {
            PublishAssets();
            // the theme's images by tag (main menu) or name, its sounds by the sound source's name
            File.WriteAllText(Path.Combine(_dir, "package/Config/ReplacedAssetsConfig.json"), new JObject
            {
                ["Texture"] = new JArray(new[] { "MainBackground", "ThemeButton", "GameBackground", "DicBackground", "DicType" }.Select(k => new JArray(k, Texture))),
                ["Audio"] = new JArray { new JArray("WordClick", Audio) }, ["Effect"] = new JArray(),
            }.ToString());
            Start(Arguments());
            Until("Canvas/ScrollView/Viewport/Content/Button1  [Image \"\"]  [Button]");
            Assert.Contains("Canvas/MainBackground  [Image \"\"]", Output);
            Assert.Contains("Canvas/Dictionary  [Button]", Output);
            Send("click Canvas/ScrollView/Viewport/Content/Button1");
            Until("Canvas/Grid/WordClick  [AudioSource \"wav\"]");
            Assert.Contains("Canvas/GameBackground  [Image \"\"]", Output);
            Send("click Canvas/Back", "frames 5", "click Canvas/Dictionary");
            Until("Canvas/DicBackground  [Image \"\"]");
            Assert.Contains("Canvas/Theme12  [Image \"\"]", Output);
            Assert.Contains("Canvas/DicTitle/Name  [Text \"My words\"]", Output);
            Send("quit");
        }
    }
}
