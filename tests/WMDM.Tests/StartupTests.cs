/*
 * Tests that ConfigManager's shared instance reports settings from NAV once StandIn.Start has run,
 * and that values written to an XML file survive a save and reload until LoadFromNAV replaces
 * them.
 */
using System;
using System.IO;
using SOLRIFEN.WMDM.Common;
using Xunit;

namespace WMDM.Tests
{
    public class StartupTests
    {
        [Fact]
        public void ConfigurationComesFromTheServer()
        {
            StandIn.Start();

            Assert.True(ConfigManager.Instance.IsLoadedFromNav);
            Assert.Equal("WHITE", ConfigManager.Instance.GetLocation());
        }

        [Fact]
        public void SettingsAreSavedAndLoadedAgainAndTheServerOverridesThem()
        {
            StandIn.Start();
            // The original path is kept so the finally block can point the shared instance back at
            // it for later tests.
            string shared = ConfigManager.Instance.ConfigFileFullPath;
            // A GUID in the name gives each run its own file.
            string file = Path.Combine(StandIn.Folder, "Config-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                ConfigManager.Instance.ConfigFileFullPath = file;
                ConfigManager.Instance.ReloadConfigurationFile();
                // Reloading from a path with no file is expected to create it.
                Assert.True(File.Exists(file));
                ConfigManager.Instance.SetValueInConfigFile("location_code", "BLUE");
                ConfigManager.Instance.SetValueInConfigFile("removenonprint", false);
                ConfigManager.Instance.SaveXML();
                ConfigManager.Instance.ReloadConfigurationFile();

                Assert.Equal("BLUE", ConfigManager.Instance.GetLocation());
                Assert.False(ConfigManager.Instance.GetIgnoreNonPrintableCharacters());
                // Loading from NAV replaces the file's BLUE with WHITE.
                ConfigManager.Instance.LoadFromNAV();
                Assert.Equal("WHITE", ConfigManager.Instance.GetLocation());
            }
            finally
            {
                ConfigManager.Instance.ConfigFileFullPath = shared;
                ConfigManager.Instance.ReloadConfigurationFile();
                ConfigManager.Instance.LoadFromNAV();
            }
        }
    }
}
