/*
 * Checks the numeric and date graph axes. Each SetExtremes call widens the range to cover another
 * source, and an empty source leaves it unchanged. Items lists tick values from the minimum,
 * stepping by DisplayInterval. Offsets are measured from the minimum: in thousandths for numbers
 * and in seconds for dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FetalDevelopment.Controls;
using FetalDevelopment.Model;
using Xunit;

namespace FetalDevelopment.Tests
{
    public class GraphAxisTests
    {
        private static readonly DateTime Day = new DateTime(2026, 3, 2);

        private static List<TrackData> Entries(params int[] days)
        {
            // Weight tracks the day offset, so Entries(0, 10) gives weights 60 and 70 on Day and
            // Day + 10.
            return days.Select(d => new TrackData { Date = Day.AddDays(d), Weight = 60 + d }).ToList();
        }

        [Fact]
        public void NumericAxisSpansBothSourcesAndStepsByItsInterval()
        {
            // As Graph.RenderGraph sets it from ItemsSource and then ItemsSource2.
            var axis = new NumericAxis { DisplayInterval = 5 };
            axis.SetExtremes("Weight", Entries(0, 10));
            axis.SetExtremes("Weight", Entries(-5, 5));
            // An empty source must neither reset nor narrow the range set by the earlier calls.
            axis.SetExtremes("Weight", Entries());

            // The minimum of 55 comes from the second call's day −5, and the maximum of 70 from
            // the first call's day 10.
            Assert.Equal(55, axis.Minimum);
            Assert.Equal(70, axis.Maximum);
            // The ticks stop at 65: the maximum of 70 is not listed as a tick.
            Assert.Equal(new object[] { 55.0, 60.0, 65.0 }, axis.Items.Cast<object>());
            // 60 lies 5 above the minimum of 55, and 5 × 1000 = 5000.
            Assert.Equal(5000, axis.GetPointOffset(60.0), 6);
        }

        [Fact]
        public void DateTimeAxisSpansBothSourcesAndStepsByItsInterval()
        {
            var axis = new DateTimeAxis { DisplayInterval = TimeSpan.FromDays(2) };
            axis.SetExtremes("Date", Entries(1, 6));
            axis.SetExtremes("Date", Entries(0, 4));
            axis.SetExtremes("Date", Entries());

            // Day comes from the second call and Day + 6 from the first.
            Assert.Equal(Day, axis.Minimum);
            Assert.Equal(Day.AddDays(6), axis.Maximum);
            Assert.Equal(new object[] { Day, Day.AddDays(2), Day.AddDays(4) }, axis.Items.Cast<object>());
            Assert.Equal(6 * 86400, axis.Count);
            Assert.Equal(86400, axis.GetPointOffset(Day.AddDays(1)));
            // The unit value is the interval over the span: 2 days / 6 days.
            Assert.Equal(2 / 6.0, axis.GetUnitValue(), 9);
        }

        [Fact]
        public void DateTimeAxisOfOneDateHasAUnitValueOfOne()
        {
            var axis = new DateTimeAxis();
            axis.SetExtremes("Date", Entries(0, 0));

            // A span of zero gives 1 instead of dividing by zero, and no ticks.
            Assert.Equal(1, axis.GetUnitValue());
            Assert.Empty(axis.Items);
        }
    }
}
