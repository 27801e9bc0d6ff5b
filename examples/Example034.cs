using System;
using System.Diagnostics;
using System.Threading;
using quadalia.Log;
using quadalia.Main;

namespace Examples
{
    // 034's offline notices, as a game started by the launcher takes them (the broker: Debian's mosquitto, e.g. mosquitto -p PORT &):
    //   mono out/Examples.exe 034 HOST:PORT USER PASSWORD LannerexArgs:BASE64
    // The launcher's argument (Base64 of the JSON of EbArgs, e.g. {"EbUserId":"42","GameId":"game7"}) is read from the
    // command line (EbGameSdk.Init, GetEbArgs); the offline callback is registered and the game connects to the broker
    // (ConnectToMqtt), subscribed to pushMessageToProduct@GAMEID; a push there with productStatus 0 is printed as
    // "offline: TEXT" (waits up to a minute), then the connection is closed. While it waits, the game's frames call
    // EbGameSdk.Update, which sends the online heartbeat to the host config's MmoServer:MmoPort (the SDK's log, which the
    // game routes to the console with LogMgr.SetLogAction, shows it).
    public static class Example034
    {
        public static int Run(string[] args)
        {
            var sdk = EbGameSdk.Instance;
            LogMgr.Instance.SetLogAction(Console.WriteLine, Console.Error.WriteLine);
            sdk.Init();
            var ebArgs = args.Length >= 3 ? sdk.GetEbArgs() : null;
            if (ebArgs == null)
            {
                Console.Error.WriteLine("usage: 034 HOST:PORT USER PASSWORD LannerexArgs:BASE64");
                return 2;
            }
            Console.WriteLine("game " + ebArgs.GameId + ", user " + ebArgs.EbUserId);
            string offline = null;
            sdk.RegisterOfflineEvent(text => offline = text);
            bool connected;
            try
            {
                connected = sdk.ConnectToMqtt(args[0], args[1], args[2]);
            }
            catch (Exception e)
            {
                Console.WriteLine("connect failed: " + e.Message);
                return 1;
            }
            Console.WriteLine("connected: " + connected + ", listening on pushMessageToProduct@" + ebArgs.GameId);
            if (!connected) return 1;
            var watch = Stopwatch.StartNew();
            while (offline == null && watch.Elapsed.TotalSeconds < 60)
            {
                sdk.Update();
                Thread.Sleep(20);
            }
            Console.WriteLine(offline == null ? "no offline notice" : "offline: " + offline);
            sdk.Close();
            return offline == null ? 1 : 0;
        }
    }
}
