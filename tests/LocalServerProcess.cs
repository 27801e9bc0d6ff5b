using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// stubs/LocalServer started as its own process on a free port with a fresh data folder, as runs start it. Not in
    /// the test process: once AngleSharp (027, 077) has registered its code-page provider, Mono's HttpListener fails
    /// to read requests in that process.
    /// </summary>
    public sealed class LocalServerProcess : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "localserver-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>http://localhost:PORT/</summary>
        public readonly string Url;
        private readonly Process _process;

        public LocalServerProcess()
        {
            string exe = typeof(LocalServer.Server).Assembly.Location;
            _process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 0 \"" + Data + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            string line = _process.StandardOutput.ReadLine() ?? "";
            int start = line.IndexOf("http://", StringComparison.Ordinal);
            if (start < 0) throw new InvalidOperationException("LocalServer did not start: " + line);
            Url = line.Substring(start, line.IndexOf(' ', start) - start);
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.Dispose();
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
        }
    }
}
