// Stand-in for the speech helper program NatureLanProcess.exe (a Windows program with the microphone and the speech
// service) that 152's SpeechShell starts for 072's assistant. Started by the ProcessPlugin stand-in with the
// arguments 152's VoiceCompModule builds (-appid, -env, -loginName, -accessToken, ..., -hwnd WINDOW,
// -microPhoneEnable 1001|1000, -volSenderEnable 1003|1004), it
//   - opens its window (a local UDP port, the stand-in window system's window) and announces it as "HWND N";
//   - takes the commands sent to its window: 1000/1001 microphone off/on, 1002 number of devices (answered as
//     {"Header":"DeviceNum","Value":"1"}), 1003/1004 volume messages on/off;
//   - hears each WAV file that appears in its microphone folder ("microphone" in NatureLanProcess.json beside it,
//     relative to it) while the microphone is on (files there at start or put there while it is off are not): sends its peak
//     ({"Header":"Volume","Value":"0.5"}) when volume messages are on, posts it to the speech service of its -env
//     ("servers" in NatureLanProcess.json) as POST recognize?name=FILE, and sends the caller's window the recognised
//     text ({"Header":"Voice","Value":TEXT}) and the semantics ({"Header":"Message","Value":ANSWER});
//   - ends when its standard input ends (its starter has gone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace NatureLanProcess
{
    public static class Program
    {
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        static volatile bool s_Microphone, s_Volume;
        static UdpClient s_Window;
        static IPEndPoint s_Caller;

        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
            string Option(string key) { string v; return options.TryGetValue(key, out v) ? v : ""; }

            string home = AppDomain.CurrentDomain.BaseDirectory;
            var config = Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(home, "NatureLanProcess.json")));
            var servers = (Dictionary<string, object>)config["servers"];
            object server;
            servers.TryGetValue(Option("env") == "" ? "release" : Option("env"), out server);
            string microphone = Path.Combine(home, (string)config["microphone"]);
            Directory.CreateDirectory(microphone);

            s_Microphone = Option("microPhoneEnable") == "1001";
            s_Volume = Option("volSenderEnable") == "1003";
            int caller;
            if (int.TryParse(Option("hwnd"), out caller) && caller > 0) s_Caller = new IPEndPoint(IPAddress.Loopback, caller);
            var heard = new HashSet<string>(Directory.GetFiles(microphone));
            s_Window = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            Console.WriteLine("HWND " + ((IPEndPoint)s_Window.Client.LocalEndPoint).Port);
            Console.WriteLine("[NatureLanProcess] env " + Option("env") + ", user " + Option("loginName") + ", speech service " + server + ", microphone " + microphone);
            Console.Out.Flush();

            new Thread(() => { while (Console.In.ReadLine() != null) { } Environment.Exit(0); }) { IsBackground = true }.Start();
            new Thread(Commands) { IsBackground = true }.Start();

            for (;;)
            {
                Thread.Sleep(100);
                foreach (string file in Directory.GetFiles(microphone, "*.wav").OrderBy(f => f, StringComparer.Ordinal))
                {
                    // What arrives while the microphone is off is never heard.
                    if (!s_Microphone) heard.Add(file);
                    // A file still being written is heard once it has stayed unchanged for a moment.
                    if (heard.Contains(file) || DateTime.UtcNow - File.GetLastWriteTimeUtc(file) < TimeSpan.FromMilliseconds(300)) continue;
                    heard.Add(file);
                    Hear(file, server as string, options);
                }
            }
        }

        static void Commands()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            for (;;)
            {
                string command = Encoding.UTF8.GetString(s_Window.Receive(ref from));
                switch (command)
                {
                    case "1000": s_Microphone = false; break;
                    case "1001": s_Microphone = true; break;
                    case "1002": Send("DeviceNum", "1"); break;
                    case "1003": s_Volume = true; break;
                    case "1004": s_Volume = false; break;
                }
                Console.WriteLine("[NatureLanProcess] command " + command + ": microphone " + (s_Microphone ? "on" : "off") + ", volume messages " + (s_Volume ? "on" : "off"));
                Console.Out.Flush();
            }
        }

        static void Hear(string file, string server, Dictionary<string, string> options)
        {
            byte[] sample = File.ReadAllBytes(file);
            string name = Path.GetFileName(file);
            Console.WriteLine("[NatureLanProcess] heard " + name + " (" + sample.Length + " bytes)");
            if (s_Volume) Send("Volume", Peak(sample).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
            try
            {
                string url = server + "recognize?name=" + Uri.EscapeDataString(name) + "&appid=" + Uri.EscapeDataString(options.ContainsKey("appid") ? options["appid"] : "");
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "audio/wav";
                using (var body = request.GetRequestStream()) body.Write(sample, 0, sample.Length);
                string answer;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    answer = reader.ReadToEnd();
                var result = Json.Deserialize<Dictionary<string, object>>(answer);
                Send("Voice", result.ContainsKey("text") ? result["text"] : "");
                Send("Message", result);
            }
            catch (Exception e)
            {
                var web = e as WebException;
                string detail = web != null && web.Response != null ? new StreamReader(web.Response.GetResponseStream()).ReadToEnd() : "";
                Console.WriteLine("[NatureLanProcess] speech service: " + e.Message + " " + detail);
            }
            Console.Out.Flush();
        }

        /// <summary>The peak of a 16-bit PCM WAV's samples (0 for other data).</summary>
        static float Peak(byte[] wav)
        {
            float peak = 0;
            for (int pos = 12; pos + 8 <= wav.Length;)
            {
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (Encoding.ASCII.GetString(wav, pos, 4) == "data")
                {
                    for (int i = pos + 8; i + 1 < Math.Min(wav.Length, pos + 8L + size); i += 2)
                        peak = Math.Max(peak, Math.Abs(BitConverter.ToInt16(wav, i) / 32768f));
                    break;
                }
                if (size < 0) break;
                pos += 8 + size + (size & 1);
            }
            return peak;
        }

        /// <summary>A window message to the caller's window: {"Header":header,"Value":value}.</summary>
        static void Send(string header, object value)
        {
            if (s_Caller == null) return;
            byte[] data = Encoding.UTF8.GetBytes(Json.Serialize(new Dictionary<string, object> { { "Header", header }, { "Value", value } }));
            lock (s_Window) s_Window.Send(data, data.Length, s_Caller);
        }
    }
}
