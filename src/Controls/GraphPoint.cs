/*
 * A clickable point that toggles a popup from its template, so OnApplyTemplate must run before any
 * click.
 */
using System;

using System.Windows;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace FetalDevelopment.Controls
{
    public class GraphPoint : ButtonBase
    {
        private Popup popup;

        public GraphPoint()
        {
            DefaultStyleKey = typeof(GraphPoint);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            popup = GetTemplateChild("popup") as Popup;
            popup.Opened += popup_Opened;
        }

        protected override void OnClick()
        {
            base.OnClick();
            popup.IsOpen = !popup.IsOpen;
        }

        void popup_Opened(object sender, EventArgs e)
        {
            // Uses the child's measured size to centre the popup horizontally and lift it 5 units
            // above the point.
            double width = (popup.Child as FrameworkElement).ActualWidth;
            double height = (popup.Child as FrameworkElement).ActualHeight;
            popup.HorizontalOffset = - width / 2;
            popup.VerticalOffset = - (height + 5);
            // Unsubscribing means the offsets are computed once, at first opening, and reused
            // afterwards.
            popup.Opened -= popup_Opened;
        }
    }
}
