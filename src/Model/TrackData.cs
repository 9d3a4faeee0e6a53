/*
 * One dated entry holding a weight plus the fetus's weight and height.
 */
using System;

namespace FetalDevelopment.Model
{
    public class TrackData
    {
        public DateTime Date { get; set; }
        public double Weight { get; set; }

        public double FetusWeight { get; set; }

        public double FetusHeight { get; set; }
    }
}
