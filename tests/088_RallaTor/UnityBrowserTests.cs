/*
 * Tests the login-browser bridge from end to end. A player-like window is created through the
 * native plugin, and UnityIPC must find it. UnityBrowser then launches a shell script at the
 * browser's path, which records its arguments. After that, copy-data messages go both ways: the
 * test sends the browser's side to the player's window and spies on WndProcController's static
 * copy-data event for what UnityBrowser sends back. Everything the test creates is undone in the
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Autofac;
using RallaTor.UnityWnd;
using UnityEngine;
using Xunit;

namespace Tests.RallaTor
{
    /// <summary>
    /// 088's bridge to the outside login browser over the stand-in window system: the player's window found and hooked,
    /// the browser started with its arguments (IeForLogin.exe is a Windows program: here a script that keeps them), and
    /// the copy-data messages both ways (the test plays the browser, whose window is the player's own here).
    /// </summary>
    [Collection("NativeStandIns")]
    public class UnityBrowserTests
    {
        [DllImport("Data/Plugins/libUnityWnd.so")]
        static extern IntPtr CreateWindowEx(uint exStyle, string className, string windowName, uint style, int x, int y,
            int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("Data/Plugins/libUnityWnd.so")]
        static extern bool DestroyWindow(IntPtr hwnd);

        /// <summary>
        /// Polls every 50 ms for at most 100 rounds, about five seconds, then checks once more
        /// after the loop. A condition that turns true during the last sleep still passes.
        /// </summary>
        static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            return done();
        }

        [Fact]
        public void BrowserStartsWithThePlayersWindowAndTradesUrlsWithIt()
        {
            System.GC.KeepAlive(typeof(UnityIPC).Assembly);
            // The container must be built before UnityIPC and UnityBrowser are resolved from it
            // below.
            DependencyInjection.Build(null);
            string dir = Path.Combine(Application.streamingAssetsPath, "RallaTorPlugin/Mono/IeForLoginApp");
            string args = Path.Combine(dir, "args.txt");
            Directory.CreateDirectory(dir);
            // The script writes all its arguments on one line into args.txt. The launch command
            // can then be compared as one string once Trim drops echo's trailing newline.
            File.WriteAllText(Path.Combine(dir, "IeForLogin.exe"), "#!/bin/sh\necho \"$@\" > \"" + args + "\"\n");
            // Without the execute bit the script could not be started as a process. WaitForExit
            // makes sure the mode is set before StartBrowserProcess runs.
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(dir, "IeForLogin.exe") + "\"").WaitForExit();
            // ipc.Init is expected to pick exactly this window. Its 800 by 600 size reappears as
            // the browser's --width and --height.
            IntPtr player = CreateWindowEx(0, "UnityWndClass", Application.productName, 0, 0, 0, 800, 600, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            var ipc = DependencyInjection.Container.Resolve<UnityIPC>();
            var browser = DependencyInjection.Container.Resolve<UnityBrowser>();
            var seen = new List<string>();
            // Copies the unmanaged payload of cbData bytes into a managed array and records it as
            // "number text". The list is locked here and in the polling lambda, since the two may
            // run on different threads.
            UnityEngine.Events.UnityAction<COPYDATASTRUCT> spy = c =>
            {
                var bytes = new byte[c.cbData];
                Marshal.Copy(c.lpData, bytes, 0, c.cbData);
                lock (seen) seen.Add((int)c.dwData + " " + System.Text.Encoding.UTF8.GetString(bytes));
            };
            try
            {
                ipc.Init();
                Assert.Equal(player, ipc.MainWindowHandle);
                browser.StartBrowserProcess();
                // The script runs on its own, so the wait requires content in the file, not just
                // the file's existence.
                Assert.True(Wait(() => File.Exists(args) && File.ReadAllText(args).Length > 0));
                // IntPtr formats as a decimal number, and that text is what --notifywnd must
                // carry.
                Assert.Equal("--notifywnd=" + player + " --width=800 --height=600", File.ReadAllText(args).Trim());

                bool inited = false;
                string loaded = null;
                // Both callbacks are set before any message is sent, so no reply can slip past
                // them.
                browser.OnBrowserInited = () => inited = true;
                browser.OnUrlLoaded = url => loaded = url;
                // Sent to the player's own window, as the browser would send it, with the window
                // to notify in JSON.
                ImportFromDLL.SendCopyDataMsg(player, 7011, "{\"NotifyWnd\":" + player + "}");
                Assert.True(Wait(() => inited));

                // The spy is added only now, so it records only what OpenUrl causes.
                WndProcController.CopyDataHandlerTB += spy;
                browser.OpenUrl("http://login.example/a?b=1");
                // The URL must go out as message 7012 whose text is a JSON object holding it under
                // "url".
                Assert.True(Wait(() => { lock (seen) return seen.Contains("7012 {\"url\":\"http://login.example/a?b=1\"}"); }));
                // A 30005 message with plain URL text must reach OnUrlLoaded unchanged.
                ImportFromDLL.SendCopyDataMsg(player, 30005, "http://login.example/done");
                Assert.True(Wait(() => loaded == "http://login.example/done"));
            }
            finally
            {
                // The event is static, so the spy would outlive the test if it were not removed.
                WndProcController.CopyDataHandlerTB -= spy;
                browser.Release();
                DestroyWindow(player);
                // Deletes the whole RallaTorPlugin tree recursively, including the script and
                // args.txt.
                Directory.Delete(Path.Combine(Application.streamingAssetsPath, "RallaTorPlugin"), true);
            }
        }
    }
}
