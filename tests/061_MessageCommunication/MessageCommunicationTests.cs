/*
 * Tests passing text between windows made through a window library called by P/Invoke. Windows
 * clears UniReciever's main handle, sends every received message into Received as "type text",
 * keeps the handles it makes and destroys them on Dispose. The tests check which window gets
 * hooked, with and without a host, which messages UniSender delivers, and the JSON that UniCore
 * builds for a command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using MessageCommunication;
using UnityEngine;
using Xunit;

namespace Tests.MessageCommunicationTests
{
    /// <summary>
    /// Windows of the stand-in window system (stubs/UnityWnd) made here in the player's or the host's role, and the
    /// messages UniReciever hands on (text and message type), collected from the hook's thread.
    /// </summary>
    public sealed class Windows : IDisposable
    {
        /// <summary>
        /// Same parameter list as the Win32 CreateWindowEx.
        /// </summary>
        [DllImport("Data/Plugins/libUnityWnd.so")]
        static extern IntPtr CreateWindowEx(uint exStyle, string className, string windowName, uint style, int x, int y,
            int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("Data/Plugins/libUnityWnd.so")]
        static extern bool DestroyWindow(IntPtr hwnd);

        /// <summary>
        /// Handles made through Create, destroyed in Dispose.
        /// </summary>
        private readonly List<IntPtr> _made = new List<IntPtr>();
        /// <summary>
        /// Filled from the hook's thread, so every read and write locks this list.
        /// </summary>
        public readonly List<string> Received = new List<string>();

        public Windows()
        {
            // Cleared so a handle found by an earlier test is not carried over.
            UniReciever.Instance.MainWindowHandle = IntPtr.Zero;
            CommunicationComponentManager.Instance.onRecieveMessage = text =>
            {
                // E.g. type 2000 and text "hi" give "2000 hi".
                lock (Received) Received.Add(UniReciever.GetDWData() + " " + text);
            };
        }

        public IntPtr Create(string className, string title, IntPtr parent = default(IntPtr))
        {
            IntPtr hwnd = CreateWindowEx(0, className, title, 0, 0, 0, 800, 600, parent, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            _made.Add(hwnd);
            return hwnd;
        }

        /// <summary>The messages received once count have come (or 5 s have passed).</summary>
        public List<string> Wait(int count)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (Received) if (Received.Count >= count) break;
                Thread.Sleep(50);
            }
            // A copy is returned so callers can read it while the hook thread may still be adding.
            lock (Received) return new List<string>(Received);
        }

        public void Dispose()
        {
            // Releases the receiver first, then clears the callback and handle, and destroys the
            // windows last.
            UniReciever.Instance.Release();
            CommunicationComponentManager.Instance.onRecieveMessage = null;
            UniReciever.Instance.MainWindowHandle = IntPtr.Zero;
            foreach (var hwnd in _made) DestroyWindow(hwnd);
        }
    }

    /// <summary>
    /// Shares its collection with the statistic tests, so none of them run at the same time.
    /// </summary>
    [Collection("NativeStandIns")]
    public class MessageCommunicationTests
    {
        [Fact]
        public void TextSentByAnotherProcessReachesThePlayersHookedWindow()
        {
            using (var windows = new Windows())
            {
                IntPtr player = windows.Create("UnityWndClass", Application.productName);
                // With no host, the top-level window of class UnityWndClass titled with the
                // product name is hooked.
                UniReciever.Instance.SetMainWindowHandle(IntPtr.Zero);
                Assert.Equal(player, UniReciever.Instance.MainWindowHandle);

                // The program's example sender (061's UniSender) in a process of its own.
                string examples = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../out/Examples.exe"));
                // The handle's string form is its number, passed on the command line as the target
                // for "send".
                var sender = Process.Start(new ProcessStartInfo("mono", "\"" + examples + "\" 061 send " + player + " \"hello 你好\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                });
                // Standard output is read to the end before waiting, so the child never blocks on
                // a full pipe.
                sender.StandardOutput.ReadToEnd();
                sender.WaitForExit();

                // Text sent this way arrives with message type 2000.
                Assert.Equal(new[] { "2000 hello 你好" }, windows.Wait(1));
            }
        }

        [Fact]
        public void UnderAHostWindowThePlayersChildWindowIsHooked()
        {
            using (var windows = new Windows())
            {
                IntPtr host = windows.Create("101PPT", "host");
                windows.Create("UnityWndClass", "another product", host);
                IntPtr player = windows.Create("UnityWndClass", Application.productName, host);
                windows.Create("UnityWndClass", Application.productName);

                // Given a host, its child with the right class and product name is chosen,
                // skipping the child of another product and the top-level player window.
                UniReciever.Instance.SetMainWindowHandle(host);
                Assert.Equal(player, UniReciever.Instance.MainWindowHandle);

                // With an explicit target, text arrives as type 2000.
                UniSender.Instance.SendAIData("to the player", player);
                Assert.Equal(new[] { "2000 to the player" }, windows.Wait(1));
            }
        }

        [Fact]
        public void SendingGoesToTheMessageWindowWhenNoneIsGivenWithTheTypeAskedAndWithinTheBuffer()
        {
            using (var windows = new Windows())
            {
                IntPtr player = windows.Create("UnityWndClass", Application.productName);
                UniReciever.Instance.SetMainWindowHandle(IntPtr.Zero);

                UniSender.Instance.SetMsgHwnd(IntPtr.Zero);
                // With neither a message window nor a target set, nothing arrives.
                UniSender.Instance.SendAIData("nowhere", IntPtr.Zero);
                UniSender.Instance.SetMsgHwnd(player);
                // 10241 characters is not delivered, while 10240 characters is.
                UniSender.Instance.SendAIData(new string('x', 10241), IntPtr.Zero);
                // With the third argument false, the given type 7 is delivered as is.
                UniSender.Instance.SendAIData(new string('y', 10240), IntPtr.Zero, false, 7);
                // With the third argument true, MSG_NONE arrives as type 1.
                UniSender.Instance.SendAIData("typed", IntPtr.Zero, true, (int)MessageType.MSG_NONE);
                // Reset so later sends have no message window.
                UniSender.Instance.SetMsgHwnd(IntPtr.Zero);

                // Only the two accepted messages arrive, in the order sent.
                Assert.Equal(new[] { "7 " + new string('y', 10240), "1 typed" }, windows.Wait(2));
            }
        }

        [Fact]
        public void CommandWrapperHoldsTheNameAndEachParameter()
        {
            // With no parameters, param is an empty object.
            Assert.Equal("{\"msg\":{\"name\":\"play\",\"param\":{}}}", UniCore.ParseUniWrapper("play"));
            // Parameters keep their insertion order; numbers stay unquoted and strings are quoted.
            Assert.Equal("{\"msg\":{\"name\":\"play\",\"param\":{\"page\":2,\"file\":\"a.ppt\"}}}",
                UniCore.ParseUniWrapper("play", new Dictionary<string, object> { { "page", 2 }, { "file", "a.ppt" } }));
        }
    }
}
