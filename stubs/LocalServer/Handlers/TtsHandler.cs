// Stand-in for the text-to-speech service (Baidu's text2audio interface) that 136's TTSManager asks:
//   GET /tts/text2audio?tex=TEXT&per=VOICE&...   -> audio/wav: 16 kHz mono 16-bit, a tone of 0.2 s for each character of
//                                                  TEXT, at 440 Hz + 110 Hz x VOICE (the "per" number, 0 if none)
// Without text the answer is, as the service answers errors, JSON: 400 {"err_no":501,"err_msg":...}.
using System;
using System.Globalization;
using System.IO;
using System.Net;

namespace LocalServer.Handlers
{
    internal class TtsHandler : IServiceHandler
    {
        public const double SecondsPerCharacter = 0.2;
        private const int Rate = 16000;

        public string Service => "tts";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            if (path.Length != 1 || path[0] != "text2audio")
            {
                Server.Reply(context, 404, Server.Json("error", "unknown request"));
                return;
            }
            string text = context.Request.QueryString["tex"] ?? "";
            if (text.Trim().Length == 0)
            {
                Server.Reply(context, 400, "{\"err_no\":501,\"err_msg\":\"tex is empty\"}");
                return;
            }
            int voice;
            int.TryParse(context.Request.QueryString["per"], out voice);
            int characters = new StringInfo(text).LengthInTextElements;
            Server.Send(context, 200, "audio/wav", Tone(characters * SecondsPerCharacter, 440 + 110 * Math.Max(0, voice)));
        }

        private static byte[] Tone(double seconds, double frequency)
        {
            int samples = (int)Math.Round(seconds * Rate);
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(new[] { 'R', 'I', 'F', 'F' });
            w.Write(36 + samples * 2);
            w.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(Rate);
            w.Write(Rate * 2);
            w.Write((short)2);
            w.Write((short)16);
            w.Write(new[] { 'd', 'a', 't', 'a' });
            w.Write(samples * 2);
            for (int i = 0; i < samples; i++)
                w.Write((short)(16000 * Math.Sin(2 * Math.PI * frequency * i / Rate)));
            w.Flush();
            return ms.ToArray();
        }
    }
}
