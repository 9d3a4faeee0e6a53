/*
 * Builds the data for the mother-weight, baby-height and baby-weight graphs on MainPage from the
 * tracked entries. Each entry is converted into the units chosen in ConfigManager. For entries
 * that fall between pregnancy weeks 8 and 42, counted from the menstruation date, it also adds an
 * expected fetal length and mass taken from Constants.Length and Constants.Mass. The helper
 * methods size the axis ticks so that each axis shows about five date steps or eight value steps.
 * Each baby graph is shown only when it has at least two positive measurements; otherwise its text
 * block is shown instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using FetalDevelopment.Model;
using FetalDevelopment.Controls;


namespace FetalDevelopment.Manager
{
    public class GraphManager
    {
        public static bool BindGraph(MainPage mainPage)
        {
            var list = TrackManager.Find();
            // With fewer than two entries nothing is bound, and all the graphs keep whatever they
            // showed before.
            if (list.Count < 2)
            {
                return false;
            }
            List<TrackData> trackData = new List<TrackData>();
            List<TrackData> expectedData = new List<TrackData>();
            foreach (var item in list)
            {
                // In pound mode, fetal weight goes through ToUSWeight(true) and is then multiplied
                // by 16. In grams mode, the mother's weight is divided by 1000; otherwise it goes
                // through ToUSWeight().
                trackData.Add(new TrackData
                {
                    Date = item.Date,
                    FetusHeight = ConfigManager.Find().HeightUnit== Height.Inch ? item.FetusHeight.ToUSLength() : item.FetusHeight,
                    FetusWeight = ConfigManager.Find().WeightUnit == Weight.Pounds ? item.FetusWeight.ToUSWeight(true) * 16 : item.FetusWeight,
                    Weight = ConfigManager.Find().WeightUnit == Weight.Grams ? item.Weight / 1000 : item.Weight.ToUSWeight()
                });
                var dif = item.Date - ConfigManager.Find().MenstruationDate;
                var week_days = (int)dif.TotalDays % 7;
                var weeks = (int)((item.Date - ConfigManager.Find().MenstruationDate).TotalDays) / 7;
                // Entries before week 8 or after week 42 get no expected point, and this includes
                // dates before the menstruation date, which give negative weeks.
                if (weeks >= 8 && weeks <= 42)
                {
                    weeks = weeks - 8;
                    // Offsets 0 to 12 map directly to table indexes. Offsets above 12 move up one
                    // slot, so offset 13 (day 147, week 21) reads index 14 and index 13 is never
                    // reached. The highest index read is 35.
                    if (weeks > 12) { weeks++; }
                    double length = 0;
                    double mass = 0;
                    // Interpolation is skipped on an exact week boundary, or when the index is the
                    // last table entry, where there is no next value to blend toward.
                    if (week_days == 0 || (weeks + 1) == Constants.Mass.Count)
                    {
                        length = Constants.Length[weeks];
                        mass = Constants.Mass[weeks];
                    }
                    else
                    {
                        // This is a linear blend toward the next week's value. With week_days 2,
                        // the result is Length[i] plus 2/7 of the gap to Length[i+1]. The same
                        // blend is applied to mass.
                        length = Constants.Length[weeks] + (Constants.Length[weeks + 1] - Constants.Length[weeks]) * week_days / 7;
                        mass = Constants.Mass[weeks] + (Constants.Mass[weeks + 1] - Constants.Mass[weeks]) * week_days / 7;
                    }
                    // Expected values get the same unit conversions as the measured ones above, so
                    // both series share one axis.
                    if(ConfigManager.Find().HeightUnit == Height.Inch)
                    {
                        length = length.ToUSLength();
                    }
                    if (ConfigManager.Find().WeightUnit == Weight.Pounds)
                    {
                        mass = mass.ToUSWeight(true) * 16;
                    }
                    expectedData.Add(new TrackData
                    {
                        Date = item.Date,
                        FetusHeight = length,
                        FetusWeight = mass,
                    });
                }
            }
            mainPage.graphs.graphMotherWeight.VerticalAxis = new NumericAxis
            {
                DisplayInterval = DisplayIntervalY_MW(trackData)
            };
            mainPage.graphs.graphMotherWeight.HorizontalAxis = new DateTimeAxis
            {
                FormatString = "d-MMM",
                DisplayInterval = DisplayIntervalX(trackData),
            };
            // The mother-weight graph always gets every entry, sorted by date, whatever its fetal
            // values are.
            mainPage.graphs.graphMotherWeight.ItemsSource =
                trackData
                .OrderBy(d => d.Date)
                .ToList();
            {
                // Zero or negative fetal heights are treated as not measured and are left off the
                // graph.
                var babyHeights = trackData
                .Where(w => w.FetusHeight > 0)
                .OrderBy(d => d.Date)
                .ToList();

                if (babyHeights.Count > 1)
                {
                    mainPage.graphs.graphBabyHeight.HorizontalAxis = new DateTimeAxis
                    {
                        FormatString = "d-MMM",
                        DisplayInterval = DisplayIntervalX(babyHeights),
                    };
                    mainPage.graphs.graphBabyHeight.VerticalAxis = new NumericAxis
                    {
                        DisplayInterval = DisplayIntervalY_BH(babyHeights, expectedData)
                    };
                    // ItemsSource2 holds the expected curve, drawn next to the measured heights in
                    // ItemsSource.
                    mainPage.graphs.graphBabyHeight.ItemsSource2 = expectedData.OrderBy(d => d.Date).ToList();
                    mainPage.graphs.graphBabyHeight.ItemsSource = babyHeights;
                    mainPage.graphs.graphBabyHeight.Visibility = Visibility.Visible;
                    mainPage.graphs.tblkBabyHeight.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mainPage.graphs.graphBabyHeight.Visibility = Visibility.Collapsed;
                    mainPage.graphs.tblkBabyHeight.Visibility = Visibility.Visible;
                }
            }

            
            {
                // Zero or negative fetal weights are treated as not measured and are left off the
                // graph.
                var babyWeights = trackData
                .Where(w => w.FetusWeight > 0)
                .OrderBy(d => d.Date)
                .ToList();

                if (babyWeights.Count > 1)
                {
                    mainPage.graphs.graphBabyWeigth.HorizontalAxis = new DateTimeAxis
                    {
                        FormatString = "d-MMM",
                        DisplayInterval = DisplayIntervalX(babyWeights),
                    };
                    mainPage.graphs.graphBabyWeigth.VerticalAxis = new NumericAxis
                    {
                        DisplayInterval = DisplayIntervalY_BW(babyWeights, expectedData)
                    };
                    mainPage.graphs.graphBabyWeigth.ItemsSource2 = expectedData.OrderBy(d => d.Date).ToList();
                    mainPage.graphs.graphBabyWeigth.ItemsSource = babyWeights;
                    mainPage.graphs.graphBabyWeigth.Visibility = Visibility.Visible;
                    mainPage.graphs.tblkBabyWeight.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mainPage.graphs.graphBabyWeigth.Visibility = Visibility.Collapsed;
                    mainPage.graphs.tblkBabyWeight.Visibility = Visibility.Visible;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns one fifth of the span between the earliest and latest dates. For example, a
        /// 10-day span gives a 2-day step. An empty list falls back to 3 days, and equal dates give
        /// a zero step.
        /// </summary>
        private static TimeSpan DisplayIntervalX(List<TrackData> data)
        {
            if (data.Count == 0)
            {
                return TimeSpan.FromDays(3);
            }
            var min = data.Select(d => d.Date).Min();
            var max = data.Select(d => d.Date).Max();
            return TimeSpan.FromSeconds((max - min).TotalSeconds/5);
        }
        private static double DisplayIntervalY_MW(List<TrackData> data)
        {
            if (data.Count == 0)
            {
                return 1;
            }
            var min = data.Select(d => d.Weight).Min();
            var max = data.Select(d => d.Weight).Max();
            // Math.Round rounds halves to even, so a range of 20 gives 20/8 = 2.5, which rounds to
            // 2. A result of 0 becomes 1.
            var result = Math.Round((max - min) / 8);
            return result > 0 ? result : 1;
        }
        private static double DisplayIntervalY_BW(List<TrackData> data, List<TrackData> data2)
        {
            if (data.Count == 0)
            {
                return 1;
            }
            // The expected points share this axis, so the minimum and maximum cover both lists.
            // The expected list is used only when it has items.
            var min = data2.Count == 0 ? data.Select(d => d.FetusWeight).Min() : Math.Min(data.Select(d => d.FetusWeight).Min(), data2.Select(d => d.FetusWeight).Min());
            var max = data2.Count == 0 ? data.Select(d => d.FetusWeight).Max() : Math.Max(data.Select(d => d.FetusWeight).Max(), data2.Select(d => d.FetusWeight).Max());
            var result = Math.Round((max - min) / 8);
            return result > 0 ? result : 1;
        }
        private static double DisplayIntervalY_BH(List<TrackData> data, List<TrackData> data2)
        {
            if (data.Count == 0)
            {
                return 1;
            }
            // This is the same range rule as the weight axis, applied to height: both series are
            // included, the range is divided by 8 and rounded, and the result is never below 1.
            var min = data2.Count == 0 ? data.Select(d => d.FetusHeight).Min() : Math.Min(data.Select(d => d.FetusHeight).Min(), data2.Select(d => d.FetusHeight).Min());
            var max = data2.Count == 0 ? data.Select(d => d.FetusHeight).Max() : Math.Max(data.Select(d => d.FetusHeight).Max(), data2.Select(d => d.FetusHeight).Max());
            var result = Math.Round((max - min) / 8);
            return result > 0 ? result : 1;
        }
    }
}
