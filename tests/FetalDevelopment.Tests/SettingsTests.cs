/*
 * Checks the settings file. Units saved through ConfigManager are found when the store file is
 * read directly. With no file, StoreManager returns null and ConfigManager supplies an unset
 * config. Each test starts from an emptied store.
 */
using System;
using FetalDevelopment.Manager;
using FetalDevelopment.Model;
using Xunit;

namespace FetalDevelopment.Tests
{
    [Collection(IsolatedStore.Collection)]
    public class SettingsTests
    {
        public SettingsTests()
        {
            IsolatedStore.Clear();
        }

        [Fact]
        public void SavedUnitsAreReadBackFromDataXml()
        {
            var config = ConfigManager.Find();
            config.HeightUnit = Height.Inch;
            config.WeightUnit = Weight.Pounds;

            Assert.True(ConfigManager.Save(config));

            // Reading through StoreManager bypasses ConfigManager's cache, so this proves the file
            // itself holds the units.
            var stored = StoreManager.Find<ConfigData>(Constants.STORE_FILE);
            Assert.Equal(Height.Inch, stored.HeightUnit);
            Assert.Equal(Weight.Pounds, stored.WeightUnit);
        }

        [Fact]
        public void WithNoFileStoreGivesTheDefaultAndConfigStartsUnset()
        {
            // A missing file yields null rather than an exception.
            Assert.Null(StoreManager.Find<ConfigData>(Constants.STORE_FILE));

            var config = ConfigManager.Find();
            // DateTime.MinValue marks that no date was entered.
            Assert.Equal(DateTime.MinValue, config.MenstruationDate);
            Assert.Equal(DateTime.MinValue, config.ExpectedDate);
            Assert.Equal(Height.CM, config.HeightUnit);
            Assert.Equal(Weight.Grams, config.WeightUnit);
        }
    }
}
