/*
 * Checks the date calculation, unit formatting and week tables. The first test saves a
 * menstruation date and the due date derived from it, drops the cached config, and reads both back
 * from isolated storage. The tests share the isolated storage collection, so they never run in
 * parallel against the same files. Each constructor empties the store and sets the invariant
 * culture, so decimals always print with a dot.
 */
using System;
using System.Globalization;
using FetalDevelopment.Manager;
using Xunit;

namespace FetalDevelopment.Tests
{
    [Collection(IsolatedStore.Collection)]
    public class CalculateTests
    {
        public CalculateTests()
        {
            IsolatedStore.Clear();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void DatesSavedByCalculateAreFoundAtTheNextStart()
        {
            // As MainPage.btnCalculate_Click saves them, and its constructor reads them.
            var config = ConfigManager.Find();
            config.MenstruationDate = new DateTime(2026, 6, 1);
            // Day 1 of June 2026 must land on 8 March 2027 as asserted below, which pins
            // PREGNANCY_DURATION_DAYS at 280.
            config.ExpectedDate = config.MenstruationDate.AddDays(Constants.PREGNANCY_DURATION_DAYS);
            StoreManager.Save(Constants.STORE_FILE, config);

            // Without this, Find would return the cached object and never prove that the file was
            // written.
            IsolatedStore.ForgetCaches();

            Assert.Equal(new DateTime(2026, 6, 1), ConfigManager.Find().MenstruationDate);
            Assert.Equal(new DateTime(2027, 3, 8), ConfigManager.Find().ExpectedDate);
        }

        [Theory]
        [InlineData(14, "0.49 ounce")]
        [InlineData(100, "3.53 ounces")]
        [InlineData(500, "1.1 pound")]
        [InlineData(1000, "2.2 pounds")]
        public void WeightIsOuncesUnderAPoundAndPoundsOver(int grams, string expected)
        {
            // 14 g is about 0.4938 oz, shown as 0.49. 500 g is about 1.1023 lb, shown as "1.1",
            // which keeps the singular. 3.53 and 2.2 take the plural.
            Assert.Equal(expected, grams.ToUSWeightStr());
        }

        [Theory]
        [InlineData(2.3, "0.91 inch")]
        [InlineData(10.1, "3.98 inches")]
        public void LengthIsInchesWithItsPlural(double cm, string expected)
        {
            // 2.3 / 2.54 ≈ 0.9055 rounds to 0.91, and 10.1 / 2.54 ≈ 3.976 rounds to 3.98.
            Assert.Equal(expected, cm.ToUSLengthStr());
        }

        [Fact]
        public void TablesHoldWeeks8To42WithWeek12Twice()
        {
            // Index = week - 8, and one more from index 13 on: index 12 is crown to rump, 13 crown to heel.
            Assert.Equal(42 - 8 + 2, Constants.Length.Count);
            Assert.Equal(42 - 8 + 2, Constants.Mass.Count);
            // Both index 12 and index 13 are week 12, so they share one mass.
            Assert.Equal(Constants.Mass[12], Constants.Mass[13]);
            // Only the length changes at week 12, because the measure switches from crown-to-rump
            // to crown-to-heel.
            Assert.True(Constants.Length[13] > Constants.Length[12]);
        }
    }
}
