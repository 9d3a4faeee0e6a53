using System;

namespace FetalDevelopment.Model
{
    /// <summary>
    /// Plain settings holder; nothing here keeps ExpectedDate consistent with MenstruationDate, and
    /// unset dates stay DateTime.MinValue.
    /// </summary>
    public class ConfigData
    {
        /// <summary>
        /// Date
        /// </summary>
        public DateTime MenstruationDate { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        public DateTime ExpectedDate { get; set; }

        /// <summary>
        /// Standard setting for weight.
        /// </summary>
        public Weight WeightUnit { get; set; }

        /// <summary>
        /// Standard setting for height.
        /// </summary>
        public Height HeightUnit { get; set; }
    }
}
