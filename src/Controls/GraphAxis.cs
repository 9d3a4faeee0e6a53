using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace FetalDevelopment.Controls
{
    /// <summary>
    /// Represents a generic graph axis
    /// </summary>
    public class GraphAxis
    {
        /// <summary>
        /// Allows you to set a custom format string for the axis point.
        /// </summary>
        public virtual string FormatString { get; set; }

        /// <summary>
        /// Returns the number of points on an axis
        /// </summary>
        public virtual long Count { get; private set; }

        /// <summary>
        /// Returns the axis ponts to be displayed
        /// </summary>
        public virtual IList Items { get; set; }

        /// <summary>
        /// Returns the offset of the pasased value on the pot
        /// </summary>
        /// <param name="value">The value whose offset needs to be retrieved</param>
        public virtual double GetPointOffset(object value)
        {
            return Double.MinValue;
        }

        /// <summary>
        /// Calulates the extreme values of the from the property path passed.
        /// </summary>
        public virtual void SetExtremes(string path, IList items)
        {            
        }

        public virtual double GetUnitValue()
        {
            return Double.MinValue;
        }
    }
}
