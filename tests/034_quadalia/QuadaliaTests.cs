/*
 * Tests the game SDK singleton from end to end. The constructor writes a host config and an
 * encoded launcher argument file into a new temp folder, then calls Init with that file's path.
 * Each test then reads back the decoded values, receives a push through an MQTT broker started on
 * a free local port, or calls Update and waits for the heartbeat file in the MMO server fixture's
 * data folder. Every test uses the one SDK instance, so Dispose closes it, kills any broker this
 * instance started and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lannerex.Args;
using quadalia.Main;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Quadalia
{
    /// <summary>
    /// 034's game SDK: the launcher's arguments, offline pushes through Debian's MQTT broker (mosquitto) on a free port,
    /// and the online heartbeat to the MMO server's stand-in (the host config's MmoServer and MmoPort).
    /// </summary>
    public class QuadaliaTests : IClassFixture<LocalServerProcess>, IDisposable
    {
        /// <summary>
        /// A new GUID-named folder per test class instance, so each test writes its own host.json
        /// and Launcher.temp without touching another's.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "quadalia-" + Guid.NewGuid().ToString("N"));
        private readonly LocalServerProcess _mmo;
        private Process _broker;

        // The SDK keeps the first arguments it reads for the process, so every test names the same server.
        public QuadaliaTests(LocalServerProcess mmo)
        {
            _mmo = mmo;
            Directory.CreateDirectory(_dir);
            // MmoPort is written as a JSON string, which is why the first test compares it with
            // the port's ToString; a fixture Url on port 5123 gives "5123".
            File.WriteAllText(Path.Combine(_dir, "host.json"), "{\"MmoServer\":\"localhost\",\"MmoPort\":\"" + new Uri(mmo.Url).Port + "\",\"UcHost\":\"uc.example\"}");
            var args = new EbArgs { EbUserId = "42", AccessToken = "TOKEN", MacKey = "KEY", GameId = "game7", ConfigFilePath = Path.Combine(_dir, "host.json") };
            // the platform's side: the argument as the launcher builds it
            File.WriteAllText(Path.Combine(_dir, "Launcher.temp"), EbGameSdk.Instance.EncodeEbArgs(args));
            // Init receives the path of the file written on the line above, so the write must come
            // first.
            EbGameSdk.Instance.Init(true, Path.Combine(_dir, "Launcher.temp"));
        }

        public void Dispose()
        {
            // Teardown order: close the SDK, kill the broker only if this test started one and it
            // is still running, then delete the folder and everything in it.
            EbGameSdk.Instance.Close();
            if (_broker != null && !_broker.HasExited) _broker.Kill();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void LaunchArgumentsAndHostConfigAreDecoded()
        {
            var args = EbGameSdk.Instance.GetEbArgs();
            Assert.Equal("42", args.EbUserId);
            Assert.Equal("game7", args.GameId);
            Assert.Equal("TOKEN", args.AccessToken);
            Assert.Equal(new Uri(_mmo.Url).Port.ToString(), EbGameSdk.Instance.GetHostConfig().MmoPort);
            // GetOriArgs is expected to return the arguments as raw JSON, so MacKey is checked as
            // a serialized key/value pair.
            Assert.Contains("\"MacKey\":\"KEY\"", EbGameSdk.Instance.GetOriArgs());
            // Invalid Base64 input is expected to decode to an empty string rather than throw.
            Assert.Equal("", quadalia.Util.Base64.Decode("not base64!"));
        }

        [Fact]
        public void AnOfflinePushReachesTheRegisteredCallback()
        {
            Assert.NotNull(EbGameSdk.Instance.GetEbArgs());
            int port = StartBroker();
            string offline = null;
            EbGameSdk.Instance.RegisterOfflineEvent(text => offline = text);
            // The callback is registered before connecting, so a push that arrives right after the
            // connection is still recorded.
            Assert.True(EbGameSdk.Instance.ConnectToMqtt("localhost:" + port, "player42", "pwd"));

            // Of these three pushes, only the third is on this game's topic with productStatus 0.
            // The first has status 1 and the second is for another product, so offline should end
            // up holding the third push's inner content.
            Publish(port, "pushMessageToProduct@game7", "{\"productStatus\":1,\"content\":{\"content\":\"still on\"}}");
            Publish(port, "pushMessageToProduct@other", "{\"productStatus\":0,\"content\":{\"content\":\"not ours\"}}");
            Publish(port, "pushMessageToProduct@game7", "{\"productStatus\":0,\"content\":{\"content\":\"closed for maintenance\"}}");
            // The callback arrives asynchronously from the broker, so the test polls for up to 10
            // seconds in 20 ms steps.
            var watch = Stopwatch.StartNew();
            while (offline == null && watch.Elapsed.TotalSeconds < 10) Thread.Sleep(20);
            Assert.Equal("closed for maintenance", offline);
        }

        // Job 3: the game's Update sends the online heartbeat to the MMO server, which counts the player online for the game.
        [Fact]
        public void UpdateSendsTheOnlineHeartbeatToTheMmoServer()
        {
            Assert.NotNull(EbGameSdk.Instance.GetEbArgs());
            EbGameSdk.Instance.Update();
            string online = Path.Combine(_mmo.Data, "mmo", "online.json");
            var watch = Stopwatch.StartNew();
            while (!File.Exists(online) && watch.Elapsed.TotalSeconds < 10) Thread.Sleep(20);
            // The extra 100 ms gives the server time to finish writing online.json after the file
            // first appears, before it is parsed.
            Thread.Sleep(100);
            // Single makes the test fail unless the file holds exactly one heartbeat entry.
            var beat = JArray.Parse(File.ReadAllText(online)).Single();
            Assert.Equal("game7", (string)beat["productid"]);
            Assert.Equal("42", (string)beat["playerid"]);
        }

        private int StartBroker()
        {
            // Listening on port 0 lets the OS pick a free port. The listener is stopped again so
            // mosquitto can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _broker = Process.Start(new ProcessStartInfo("/usr/sbin/mosquitto", "-p " + port) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            var watch = Stopwatch.StartNew();
            // The broker counts as ready once a TCP connect succeeds. Connects are retried every
            // 50 ms for up to 10 seconds, then the method throws TimeoutException.
            while (watch.Elapsed.TotalSeconds < 10)
            {
                try
                {
                    using (new TcpClient("localhost", port)) return port;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            throw new TimeoutException("mosquitto did not start");
        }

        private static void Publish(int port, string topic, string message)
        {
            // -q 2 publishes at QoS 2. The test fails if mosquitto_pub exits with a nonzero code.
            var p = Process.Start(new ProcessStartInfo("mosquitto_pub", "-p " + port + " -q 2 -t " + topic + " -m '" + message + "'") { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }
    }
}
