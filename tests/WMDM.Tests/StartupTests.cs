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
    }
}
