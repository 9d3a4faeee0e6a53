/*
 * Maps DateTime values onto a graph axis measured in Precision steps from Minimum. SetExtremes
 * widens the range from a data property, and then Count, Items, GetPointOffset and GetUnitValue
 * all derive from that range.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace FetalDevelopment.Controls
{
    public class DateTimeAxis : GraphAxis
    {
        public DateTimeAxis()
        {
            Precision = TimeSpan.FromSeconds(1);
            // Starts inverted so the first SetExtremes call replaces both ends and each later call
            // can only widen the range.
            Minimum = DateTime.MaxValue;
            Maximum = DateTime.MinValue;
            DisplayInterval = TimeSpan.FromDays(3);
        }

        public DateTime Minimum { get; private set; }
        public DateTime Maximum { get; private set; }
        public TimeSpan Precision { get; set; }
        public TimeSpan DisplayInterval { get; set; }
        public override long Count
        {
            get
            {
                // Integer tick division: with one-second precision, a one-day range gives 86400
                // points.
                return (Maximum.Ticks - Minimum.Ticks) / Precision.Ticks;
            }
        }

        public override IList Items
        {
            get
            {
                List<object> list = new List<object>();
                // Upper bound is exclusive: a six-day range with a three-day interval yields ticks
                // at day 0 and day 3, not day 6.
                for (DateTime date = Minimum; date < Maximum; date = date.Add(DisplayInterval))
                {
                    list.Add(date);
                }

                return list;
            }
        }

        public override double GetPointOffset(object value)
        {
            DateTime date = (DateTime)value;

            // Integer division happens before the result becomes double, so offsets are whole
            // Precision steps; 90.5 seconds past Minimum gives 90.
            return (date.Ticks - Minimum.Ticks) / Precision.Ticks;
        }

        public override void SetExtremes(string path, IList items)
        {
            if (items.Count == 0)
                return;

            // Reads the property named by path through reflection on each item's runtime type and
            // casts it to DateTime.
            DateTime min = items.Cast<object>().Min(o => (DateTime)o.GetType().GetProperty(path).GetValue(o, null));
            if (Minimum > min)
            {
                Minimum = min;
            }

            DateTime max = items.Cast<object>().Max(o => (DateTime)o.GetType().GetProperty(path).GetValue(o, null));
            if (max > Maximum)
            {
                Maximum = max;
            }
        }

        public override double GetUnitValue()
        {
            if (Maximum == Minimum)
                return 1;
            // Fraction of the range one DisplayInterval covers; a three-day interval over twelve
            // days gives 0.25, and equal extremes return 1 instead of dividing by zero.
            return DisplayInterval.Ticks / ((Maximum - Minimum).Ticks * 1d);
        }
    }
}
