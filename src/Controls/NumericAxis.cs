/*
 * Numeric counterpart to DateTimeAxis: SetExtremes widens a double range, positions are counted in
 * Precision units from Minimum, and Items gives ticks every DisplayInterval. GetUnitValue is
 * inherited, so it returns Double.MinValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FetalDevelopment.Controls
{
    public class NumericAxis : GraphAxis
    {
        public NumericAxis()
        {
            Precision = 0.001;
            // Inverted start, so the first data set sets both ends.
            Minimum = int.MaxValue;
            Maximum = int.MinValue;
            DisplayInterval = 20;
        }

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Precision { get; set; }
        public double DisplayInterval { get; set; }
        public override long Count
        {
            get
            {
                // The cast truncates: a range of 0 to 100 at 0.001 precision gives 100000.
                return (long)((Maximum - Minimum) / Precision);
            }
        }

        public override IList Items
        {
            get
            {
                List<object> list = new List<object>();
                // Ticks come from repeated addition with an exclusive bound; 0 to 100 by 20 gives
                // 0, 20, 40, 60 and 80.
                for (double d = Minimum; d < Maximum; d += DisplayInterval)
                {
                    list.Add(d);
                }

                return list;
            }
        }

        public override double GetPointOffset(object value)
        {
            double v = Convert.ToDouble(value);

            // Not truncated here, unlike DateTimeAxis; 12.5 with Minimum 0 gives 12500.
            return (v - Minimum) / Precision;
        }

        public override void SetExtremes(string path, IList items)
        {
            if (items.Count == 0)
                return;

            double min = items.Cast<object>().Min(o => Convert.ToDouble(o.GetType().GetProperty(path).GetValue(o, null)));
            if (Minimum > min)
            {
                Minimum = min;
            }

            double max = items.Cast<object>().Max(o => Convert.ToDouble(o.GetType().GetProperty(path).GetValue(o, null)));
            if (max > Maximum)
            {
                Maximum = max;
            }
        }
    }
}
