using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BrowsingTests
    {
        static Host Start(string link = null)
        {
            Server.Start();
            var host = new Host(Server.DataFolder(), link);
            host.Run(3);
            return host;
        }

        [Fact]
        public void HomeListsFeaturedLocationsAndCategories()
        {
            var screen = Start().Screen();
            Assert.Contains("List: Main Quad | Library | East Wing | Grand Lobby", screen);
            Assert.Contains("Pages: ●○", screen);
            Assert.Contains("Categories: Colleges | Travel | Hotels", screen);
            Assert.Contains("Background: home", screen);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
