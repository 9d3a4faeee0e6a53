using System;
using System.Linq;

namespace FetalDevelopment
{
    internal static class Extensions
    {
        /// <summary>
        /// As 1 gram is equal to 0.0352739619 ounce.
        /// </summary>
        private const double GRAM_TO_OUNCE = 0.0352739619;

        /// <summary>
        /// As 1 ounce is equal to 0.0625 pounds.
        /// </summary>
        private const double OUNCE_TO_POUND = 0.0625;
        /// <summary>
        /// As 1 CM is equal to 0.393700787 inches.
        /// </summary>
        private const double CM_TO_INCH = 0.393700787;

        /// <summary>
        /// Converts grams to ounces and pounds.
        /// </summary>
        /// <param name="value">Value in grams</param>
        /// <returns>Text containing pound and ounce value.</returns>
        public static string ToUSWeightStr(this int value)
        {
            // As 1 gram = 0.03527396 ounces
            double ounceValue = value * GRAM_TO_OUNCE;

            // As 1 ounce = 0.0625 pounds.
            double poundValue = ounceValue * OUNCE_TO_POUND;

            // Results above 1 lb are shown in pounds, otherwise in ounces. For example, 500 g is
            // 17.64 oz, which is 1.102 lb, shown as "1.1 pound".
            if (poundValue > 1)
            {
                double roundedPoundValue = Math.Round(poundValue, 2);
                // The plural test uses the unrounded value.
                return roundedPoundValue.ToString() + String.Format(" pound{0}", poundValue >= 2 ? "s" : string.Empty);
            }
            else
            {
                double roundedOunceValue = Math.Round(ounceValue, 2);
                return roundedOunceValue.ToString() + String.Format(" ounce{0}", ounceValue >= 2 ? "s" : string.Empty);
            }
        }

        /// <summary>
        /// Converts centimeters to inches.
        /// </summary>
        /// <param name="value">A <see cref="System.Double"/> value in cemtimeters.</param>
        /// <returns>A <see cref="System.String"/> value containing inch value.</returns>
        public static string ToUSLengthStr(this double value)
        {
            // As 1 cm = 0.393700787 inches.
            double inchValue = value * CM_TO_INCH;
            double roundedInchValue = Math.Round(inchValue, 2);
            // For example, 5 cm is 1.9685 in, shown as "1.97 inch".
            return roundedInchValue.ToString() + String.Format(" inch{0}", inchValue >= 2 ? "es" : string.Empty);
        }


        /// <summary>
        /// Converts grams to ounces and pounds.
        /// </summary>
        /// <param name="alwaysPound">if true then always returns value in pound.</param>
        /// <param name="value">Value in grams</param>
        /// <returns>Value in pounds or ounces.</returns>
        public static double ToUSWeight(this double value, bool alwaysPound = false)
        {
            // As 1 gram = 0.03527396 ounces
            double ounceValue = value * GRAM_TO_OUNCE;

            // As 1 ounce = 0.0625 pounds.
            double poundValue = ounceValue * OUNCE_TO_POUND;

            // The returned unit depends on magnitude unless alwaysPound is set, so callers cannot
            // assume pounds.
            if (poundValue > 1 || alwaysPound)
            {
                return poundValue;
            }
            else
            {
                return ounceValue;
            }
        }

        /// <summary>
        /// Converts centimeters to inches.
        /// </summary>
        /// <param name="value">A <see cref="System.Double"/> value in cemtimeters.</param>
        /// <returns>A <see cref="System.Double"/> value containing inch value.</returns>
        public static double ToUSLength(this double value)
        {
            // As 1 cm = 0.393700787 inches.
            return value * CM_TO_INCH;
        }

        /// <summary>
        /// Converts ounces to grams.
        /// </summary>
        /// <param name="value">value to be converetd to grams from ounces.</param>
        /// <returns>value in grams.</returns>
        public static double ToStdWeightOunce(this double value)
        {
            return value / GRAM_TO_OUNCE;
        }

        /// <summary>
        /// Converts pounds to grams.
        /// </summary>
        /// <param name="value">value to be converetd to grams from pounds.</param>
        /// <returns>value in grams.</returns>
        public static double ToStdWeightPound(this double value)
        {
            // One pound is 0.0022046 g⁻¹ inverted, about 453.6 g.
            return value / (GRAM_TO_OUNCE * OUNCE_TO_POUND);
        }

        /// <summary>
        /// Converts inches to centimeters.
        /// </summary>
        /// <param name="value">value to be converted to cm from inches.</param>
        /// <returns>value in centimeters.</returns>
        public static double ToStdLength(this double value)
        {
            return value / CM_TO_INCH;
        }

        public static string ToRoundedString(this double value)
        {
            double roundedValue = Math.Round(value, 2);
            // Formatted with the current culture's decimal separator.
            return roundedValue.ToString();
        }

        /// <summary>
        /// Uppercases only the first character, using the current culture. Null, empty or
        /// whitespace input gives an empty string.
        /// </summary>
        public static string ToPascalCase(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }
            else if (value.Length > 0)
            {
                return value[0].ToString().ToUpper() + value.Substring(1);
            }
            else
            {
                return value.ToUpper();
            }
        }
    }
}
