/*
 * Checks that EBookUtils loads its static isMobile and lastBookResId from the streaming-assets
 * config and writes them back through their setters. WithConfig swaps in the test's JSON, calls
 * Init and runs the test. Its finally then writes the original text back and calls Init again, so
 * the statics end as the shipped file sets them. Saved reads the file as it is now, which lets a
 * test tell a written value from one only held in memory.
 */
using System.IO;
using UnityEngine;
using utils;
using Xunit;

namespace Tests.utils
{
    public class EBookUtilsTests
    {
        private static readonly string ConfigPath = Application.streamingAssetsPath + "/EBook/Config/Config.json";

        /// <summary>
        /// JsonUtility fills public fields whose names match the JSON keys, so these names must
        /// stay as they are in the config.
        /// </summary>
        private class Info
        {
            public bool isMobile;
            public string lastBookResId;
        }

        private static Info Saved()
        {
            return JsonUtility.FromJson<Info>(File.ReadAllText(ConfigPath));
        }

        // Runs a test against the shipped config file and puts the file back afterwards.
        private static void WithConfig(string json, System.Action test)
        {
            string original = File.ReadAllText(ConfigPath);
            try
            {
                File.WriteAllText(ConfigPath, json);
                EBookUtils.Init();
                test();
            }
            finally
            {
                File.WriteAllText(ConfigPath, original);
                EBookUtils.Init();
            }
        }

        [Fact]
        public void InitLoadsTheSettingsFromStreamingAssets()
        {
            WithConfig("{\"isMobile\":true,\"lastBookResId\":\"book-7\"}", () =>
            {
                Assert.True(EBookUtils.isMobile);
                Assert.Equal("book-7", EBookUtils.lastBookResId);
            });
        }

        [Fact]
        public void SettersSaveTheConfigFile()
        {
            WithConfig("{\"isMobile\":true,\"lastBookResId\":\"book-7\"}", () =>
            {
                EBookUtils.isMobile = false;
                EBookUtils.lastBookResId = "book-9";
                Assert.False(Saved().isMobile);
                Assert.Equal("book-9", Saved().lastBookResId);
            });
        }

        [Fact]
        public void AnUnchangedBookIdIsNotWrittenAndAMissingFileIsNotCreated()
        {
            WithConfig("{\"isMobile\":false,\"lastBookResId\":\"same\"}", () =>
            {
                // The file is changed behind EBookUtils' back. Setting the unchanged id "same"
                // leaves "edited" in the file, so an equal value skips the write.
                File.WriteAllText(ConfigPath, "{\"isMobile\":true,\"lastBookResId\":\"edited\"}");
                EBookUtils.lastBookResId = "same";
                Assert.Equal("edited", Saved().lastBookResId);

                // With the file deleted, both setters still change the values in memory but do not
                // create the file again.
                File.Delete(ConfigPath);
                EBookUtils.isMobile = true;
                EBookUtils.lastBookResId = "other";
                Assert.False(File.Exists(ConfigPath));
                Assert.True(EBookUtils.isMobile);
                Assert.Equal("other", EBookUtils.lastBookResId);
            });
        }
    }
}
