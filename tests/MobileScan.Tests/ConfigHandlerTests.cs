/*
 * Checks ConfigHandler against the JsonSettings entry of Settings.Default. ResetConfig must keep
 * the first-start flag and date while producing a new AuthKey and GroupSecret, and CloneConfig
 * must copy every public property. Dispose empties and saves the entry after each test, and the
 * Settings collection keeps these tests from running in parallel with ProfileTests, which share
 * the store.
 */
using System;
using MobileScan.Helpers;
using MobileScan.Properties;
using Newtonsoft.Json;
using Xunit;

namespace MobileScan.Tests
{
    [Collection("Settings")]
    public class ConfigHandlerTests : IDisposable
    {
        public void Dispose()
        {
            Settings.Default["JsonSettings"] = "";
            Settings.Default.Save();
        }

        [Fact]
        public void ResetKeepsTheFirstStartButReplacesTheKeys()
        {
            var before = new Config.Config { FirstStartup = false, FirstStartupDate = new DateTime(2026, 12, 1, 8, 0, 0) };
            ConfigHandler.WriteConfig(before);

            ConfigHandler.ResetConfig();

            var after = JsonConvert.DeserializeObject<Config.Config>((string)Settings.Default["JsonSettings"]);
            Assert.False(after.FirstStartup);
            Assert.Equal(before.FirstStartupDate, after.FirstStartupDate);
            Assert.NotEqual(before.AuthKey, after.AuthKey);
            Assert.NotEqual(before.GroupSecret, after.GroupSecret);
        }

        [Fact]
        public void CloneConfigKeepsEverySetting()
        {
            var config = new Config.Config();
            foreach (var property in typeof(Config.Config).GetProperties())
            {
                var type = property.PropertyType;
                // Strings, ints and bools get distinct values and every other property is given a
                // DateTime, so a property of any other type makes SetValue throw.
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
