/*
 * Checks that CloudStatisticMain.Initialize writes CloudServer.ini into Plugins and starts the
 * statistics SDK with the expected app key, version, channel and environment. Both files are
 * deleted first, so they can only exist afterwards because of this call.
 */
using System.IO;
using CloudStatistic.Scripts;
using UnityEngine;
using Xunit;

namespace Tests.CloudStatistic
{
    [Collection("NativeStandIns")]
    public class CloudStatisticTests
    {
        [Fact]
        public void ModuleStartsStatisticsFromChannelJson()
        {
            string plugins = Path.Combine(Application.dataPath, "Plugins");
            File.Delete(Path.Combine(plugins, "CloudServer.ini"));
            File.Delete(Path.Combine(plugins, "NDDataSdk.log"));

            new CloudStatisticMain().Initialize(null);

            Assert.True(File.Exists(Path.Combine(plugins, "CloudServer.ini")));
            Assert.Contains("Init dir=" + plugins + " appKey=ebook-pc version=1.0.0 channel=PC env=0",
                File.ReadAllText(Path.Combine(plugins, "NDDataSdk.log")));
        }
    }
}
