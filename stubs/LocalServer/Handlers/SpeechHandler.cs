// Stand-in for the speech service (recognition and understanding) that the speech helper of 072/152
// (stubs/NatureLanProcess) posts what its microphone heard to:
//   POST /speech/recognize?name=FILE   body: a WAV sample   -> {"text":TEXT,"semantic":[{"intent":INTENT,"slots":[{"normValue":WORD},...]}]}
// The sample is kept as <data>/speech/FILE. TEXT is the side file <data>/speech/NAME.txt beside it (NAME: FILE without
// its extension) if there is one, else NAME itself. The understanding: TEXT's first word is the intent, each further
// word a slot. A request without a name, or whose body is no WAV, is refused: 400 {"error":...}.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class SpeechHandler : IServiceHandler
    {
        public string Service => "speech";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            if (context.Request.HttpMethod != "POST" || path.Length != 1 || path[0] != "recognize")
            {
                Server.Reply(context, 404, Server.Json("error", "unknown request"));
                return;
            }
            string name = Path.GetFileName(context.Request.QueryString["name"] ?? "");
            byte[] sample = Server.ReadBody(context);
            if (name.Length == 0)
            {
                Server.Reply(context, 400, Server.Json("error", "no sample name"));
                return;
            }
            if (sample.Length < 12 || Encoding.ASCII.GetString(sample, 0, 4) != "RIFF" || Encoding.ASCII.GetString(sample, 8, 4) != "WAVE")
            {
                Server.Reply(context, 400, Server.Json("error", name + " is no WAV sample"));
                return;
            }
            File.WriteAllBytes(Path.Combine(folder, name), sample);

            string side = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + ".txt");
            string text = (File.Exists(side) ? File.ReadAllText(side, Encoding.UTF8) : Path.GetFileNameWithoutExtension(name)).Trim();
            string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var semantic = new JArray();
            if (words.Length > 0)
            {
                semantic.Add(new JObject
                {
                    ["intent"] = words[0],
                    ["slots"] = new JArray(words.Skip(1).Select(w => new JObject { ["normValue"] = w })),
                });
            }
            Server.Reply(context, 200, new JObject { ["text"] = text, ["semantic"] = semantic }.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
