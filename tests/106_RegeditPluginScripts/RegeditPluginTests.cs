/*
 * Runs the file-association module's Initialize and reads back the record file it writes under
 * StreamingAssets, one command per line. The directory init comes first, then one Assoc line per
 * extension naming the executable, its full path and an icon index.
 */
using System;
using System.IO;
using RegeditPlugin.Scripts;
using UnityEngine;
using Xunit;

namespace Tests.RegeditPlugin
{
    [Collection("NativeStandIns")]
    public class RegeditPluginTests
    {
        [Fact]
        public void ModuleAssociatesEbookFileTypesWithTheApp()
        {
            string record = Application.streamingAssetsPath + "/NDFileAssocSDK/NDFileAssoc.txt";
            // Deleting the record first means the lines read back come from this Initialize only.
            File.Delete(record);

            new RegeditPluginModule().Initialize(null);

            string app = Environment.CurrentDirectory + "/EBook.exe";
            Assert.Equal(new[]
            {
                "SetDirectoryInit " + Application.streamingAssetsPath + "/NDFileAssocSDK/",
                "Assoc .epub EBook.exe " + app + " icon=0",
                "Assoc .pdf EBook.exe " + app + " icon=0",
                "Assoc .ui EBook.exe " + app + " icon=0",
            }, File.ReadAllLines(record));
        }

        [Fact]
        public void UpdaterBesideTheAppTakesTheAssociations()
        {
            string record = Application.streamingAssetsPath + "/NDFileAssocSDK/NDFileAssoc.txt";
            string play = Environment.CurrentDirectory + "/play.exe";
            File.Delete(record);
            // An empty play.exe in the working directory makes the module name it instead of
            // EBook.exe; the finally block removes it even if Initialize throws.
            File.WriteAllText(play, "");
            try
            {
                new RegeditPluginModule().Initialize(null);
            }
            finally
            {
                File.Delete(play);
            }

            // Index 3 is the .ui line, the last of the four.
            Assert.Equal("Assoc .ui play.exe " + play + " icon=0", File.ReadAllLines(record)[3]);
        }
    }
}
