/*
 * A date-carrying calendar button that tracks selection and data flags and lets mouse releases
 * keep routing after the button's own handling.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FetalDevelopment.Controls
{
    public class CalendarItem : ButtonBase
    {
        public CalendarItem()
        {
            this.DefaultStyleKey = typeof(CalendarItem);
        }

        public bool IsSelected { get; set; }

        public bool HasData { get; set; }

        public DateTime Date { get; set; }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            // Resetting Handled after the base call lets ancestor elements still receive this
            // release, even if the button handling marked it handled.
            e.Handled = false;
        }
    }
}
