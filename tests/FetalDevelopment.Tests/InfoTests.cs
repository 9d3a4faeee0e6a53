/*
 * Checks the week-by-week guide data and its grouping. There are 38 weeks from "4 weeks" to "41
 * weeks", each with a trimester and a non-blank description. Grouping by trimester gives the three
 * trimesters in order without reordering any week. Equality and hash of WeeksGrouping follow the
 * weeks they hold.
 */
using System.Linq;
using FetalDevelopment.Model;
using Xunit;

namespace FetalDevelopment.Tests
{
    public class InfoTests
    {
        [Fact]
        public void GuideRunsFromWeek4ToWeek41InOrder()
        {
            var weeks = WeeksInfoStore.Data;

            // Range(4, 38) yields 4 through 41.
            Assert.Equal(Enumerable.Range(4, 38).Select(n => n + " weeks"), weeks.Select(w => w.Week));
            Assert.All(weeks, w => Assert.EndsWith(" Trimester", w.Trimester));
            Assert.All(weeks, w => Assert.False(string.IsNullOrWhiteSpace(w.Description)));
        }

        [Fact]
        public void WeeksGroupIntoTheThreeTrimestersAsInfoBindGroupsThem()
        {
            var groups = (from week in WeeksInfoStore.Data
                          group week by week.Trimester into gr
                          orderby gr.Key
                          select new WeeksGrouping<string, WeeksInfo>(gr)).ToList();

            Assert.Equal(new[] { "First Trimester", "Second Trimester", "Third Trimester" }, groups.Select(g => g.Key));
            // Flattening gives back the data exactly, so each trimester's weeks sit together in
            // the data.
            Assert.Equal(WeeksInfoStore.Data, groups.SelectMany(g => g));

            var first = new WeeksGrouping<string, WeeksInfo>(WeeksInfoStore.Data.GroupBy(w => w.Trimester).First());
            // A grouping built separately over the same first-trimester weeks compares equal and
            // has the same hash.
            Assert.True(groups[0].Equals(first));
            Assert.Equal(groups[0].GetHashCode(), first.GetHashCode());
            Assert.False(groups[1].Equals(first));
        }

        [Fact]
        public void PascalCaseOfTheWeekTitle()
        {
            // InfoDetails titles "4 weeks" as "Week : 4".
            Assert.Equal("Week", "weeks".Replace("s", string.Empty).ToPascalCase());
            Assert.Equal(string.Empty, string.Empty.ToPascalCase());
        }
    }
}
