/*
 * Runs the built pptToPic program as a separate Mono process in a temporary working folder and
 * checks which decks it marks. It also calls the program's deck listing method through reflection.
 * NewDir makes the data/ppt folder the program reads decks from, and each test deletes its folder
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests.pptToPic
{
    public class PptToPicTests
    {
        /// <summary>
        /// The program is loaded by assembly name, and its Location gives the file that Mono runs.
        /// </summary>
        private static readonly Assembly Exe = Assembly.Load("039_pptToPic");

        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ppt039_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "data", "ppt"));
            return dir;
        }

        [Fact]
        public void ConvertDecksWithoutOfficeMarksTheFirstDeckFaildAndStops()
        {
            string dir = NewDir();
            File.WriteAllText(Path.Combine(dir, "data", "ppt", "a.ppt"), "deck a");
            File.WriteAllText(Path.Combine(dir, "data", "ppt", "b.ppt"), "deck b");
            string temp = Path.Combine(dir, "data", "utils", "PPTConveter", "Temp");
            foreach (string deck in new[] { "a", "b" })
            {
                Directory.CreateDirectory(Path.Combine(temp, deck));
                // Both decks start with a "success" marker so that the test can tell which result
                // file the run overwrote.
                File.WriteAllText(Path.Combine(temp, deck, "result.txt"), "success\nfrom an earlier run\n");
            }

            // No COM under Mono: the PowerPoint CLSID cannot be reached, so the first deck fails.
            // Without a display the message box then throws and ends the process.
            var start = new ProcessStartInfo("mono", "\"" + Exe.Location + "\"")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // MONO_IOMAP=all makes Mono match paths without regard to case or separator style.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables.Remove("DISPLAY");
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                // After 60 seconds a hung run is killed, so the test still ends.
                if (!p.WaitForExit(60000)) p.Kill();
                // The program is expected to print its working folder after "ppt : ".
                Assert.Contains("ppt : " + dir, output);
            }

            // The failed deck's marker is replaced by "faild"; the other deck is never reached.
            var results = new[] { "a", "b" }.Select(d => File.ReadAllText(Path.Combine(temp, d, "result.txt"))).ToList();
            // Which deck comes first depends on the listing order, so the test counts the files
            // instead of naming one: exactly one holds "faild" and a newline, and one still starts
            // with "success".
            Assert.Equal(1, results.Count(r => r == "faild" + Environment.NewLine));
            Assert.Equal(1, results.Count(r => r.StartsWith("success")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DeckListingGivesFileNamesOfTheTypeOnly()
        {
            MethodInfo list = Exe.GetType("pptToPic.Program").GetMethod("GetFileNameByType");
            string dir = Path.Combine(NewDir(), "data", "ppt");
            File.WriteAllText(Path.Combine(dir, "one.ppt"), "");
            File.WriteAllText(Path.Combine(dir, "two.ppt"), "");
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "");

            // The folder is passed with a trailing slash; only names with the given type are
            // returned, as bare file names without the folder.
            var names = (List<string>)list.Invoke(null, new object[] { dir + "/", "ppt" });
            Assert.Equal(new[] { "one.ppt", "two.ppt" }, names.OrderBy(n => n));
            // A folder that doesn't exist and a blank type both give an empty list rather than an
            // exception.
            Assert.Empty((List<string>)list.Invoke(null, new object[] { Path.Combine(dir, "missing"), "ppt" }));
            Assert.Empty((List<string>)list.Invoke(null, new object[] { dir, " " }));
            // Two levels up from data/ppt is the folder NewDir made.
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dir)), true);
        }
    }
}
