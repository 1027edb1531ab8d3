using System;
using MobileScan.Helpers;
using Xunit;

namespace MobileScan.Tests
{
    public class ConfigHandlerTests
    {
        [Fact]
        public void CloneConfigKeepsEverySetting()
        {
            var config = new Config.Config();
            foreach (var property in typeof(Config.Config).GetProperties())
            {
                var type = property.PropertyType;
                property.SetValue(config,
                    type == typeof(string) ? "x" + property.Name :
                    type == typeof(int) ? 4711 :
                    type == typeof(bool) ? !(bool)property.GetValue(config) :
                    (object)new DateTime(2020, 2, 3, 4, 5, 6));
            }

            var clone = ConfigHandler.CloneConfig(config);

            foreach (var property in typeof(Config.Config).GetProperties())
            {
                Assert.True(Equals(property.GetValue(config), property.GetValue(clone)), property.Name);
            }
        }
    }
}
