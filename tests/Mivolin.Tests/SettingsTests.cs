/*
 * Checks where settings live: the registry provider, the server URL built from the merchant and
 * terminal IDs, and SharedMidTid. The registry provider's values are read back by a second
 * instance and restored in finally. SharedMidTid is kept in a config.xml copied into the common
 * application data folder. The shared collection name keeps these tests from running in parallel
 * with the other registry tests.
 */
using System;
using System.IO;
using Mivolin.Integ.Domain.Utilities;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    [Collection("Registry and container")]
    public class SettingsTests
    {
        [Fact]
        public void RegistryProvider_WritesAndReadsValuesAndTheFileWatcherEntries()
        {
            var config = new RegistryConfigurationProvider();
            string posName = config.PosName, folder = config.FileWatcherDirectory;
            bool enabled = config.FileWatcherInterfaceEnabled;
            // The current values were saved above and are restored in finally, so the machine's
            // settings survive a failed assertion.
            try
            {
                config.PosName = "till " + Guid.NewGuid();
                config.FileWatcherDirectory = "/tmp/filewatcher";
                config.FileWatcherInterfaceEnabled = true;

                var reread = new RegistryConfigurationProvider();
                Assert.Equal(config.PosName, reread.PosName);
                Assert.Equal("/tmp/filewatcher", reread.FileWatcherDirectory);
                Assert.True(reread.FileWatcherInterfaceEnabled);
                // A later write through config is seen by the existing reread instance, so reads
                // go to the registry each time rather than to a cached copy.
                config.FileWatcherInterfaceEnabled = false;
                Assert.False(reread.FileWatcherInterfaceEnabled);
            }
            finally
            {
                config.PosName = posName;
                config.FileWatcherDirectory = folder;
                config.FileWatcherInterfaceEnabled = enabled;
            }
        }

        [Fact]
        public void FullServerUrl_NamesTheTerminalOrThrowsWhenAnIdIsMissing()
        {
            // The URL is the base URL plus terminals/mid/tid/, here 100 and 200. An empty merchant
            // ID throws as soon as the property is read.
            Assert.Equal(StandIn.Url + "terminals/100/200/", StandIn.Config().FullMivolinIntegrationServerUrl);
            Assert.Throws<MivolinConfigurationNotSetException>(() => StandIn.Config(mid: "").FullMivolinIntegrationServerUrl);
        }

        [Fact]
        public void SharedMidTid_IsKeptPerUserInTheShippedConfigFile()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mivolin");
            Directory.CreateDirectory(folder);
            // Overwriting with the shipped file resets SharedMidTid to empty. A fresh provider,
            // whose dictionary starts empty, then reads 100/200, so the value is kept in that file
            // rather than in the dictionary.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"), Path.Combine(folder, "config.xml"), true);
            var config = new TestConfigurationProvider();
            Assert.Equal(string.Empty, config.SharedMidTid);

            config.SharedMidTid = "100/200";

            Assert.Equal("100/200", new TestConfigurationProvider().SharedMidTid);
        }
    }
}
