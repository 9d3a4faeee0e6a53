/*
 * A templated control that shows or hides busy content: setting IsBusy fires a static change
 * callback, which forwards to the instance and recomputes ContentVisibility for the template to
 * bind to. OverlayOpacity is only stored for the template; the control itself never reads it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FetalDevelopment.Controls
{
    public class BusyIndicator : Control
    {
        /// <summary>
        /// Defaults to NaN rather than a number, so no opacity is implied until one is set.
        /// </summary>
        public static readonly DependencyProperty OverlayOpacityProperty = DependencyProperty.Register("OverlayOpacity", typeof(double), typeof(BusyIndicator), new PropertyMetadata(double.NaN));
        /// <summary>
        /// The change callback registered here is what keeps ContentVisibility in step with IsBusy.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false, IsBusy_PropertyChanged));
        /// <summary>
        /// Collapsed matches IsBusy's default of false, so the pair agrees before IsBusy is ever
        /// set.
        /// </summary>
        public static readonly DependencyProperty ContentVisibilityProperty = DependencyProperty.Register("ContentVisibility", typeof(Visibility), typeof(BusyIndicator), new PropertyMetadata(Visibility.Collapsed));

        #region Public members
        public BusyIndicator()
        {
            // Makes the control look up its default style under its own type.
            DefaultStyleKey = typeof(BusyIndicator);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public double OverlayOpacity
        {
            get { return (double)GetValue(OverlayOpacityProperty); }
            set { SetValue(OverlayOpacityProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }        

        /// <summary>
        /// Static because property metadata takes a delegate; it casts the sender back to the
        /// control and forwards to the instance handler.
        /// </summary>
        public static void IsBusy_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BusyIndicator)
            {
                BusyIndicator target = d as BusyIndicator;
                target.OnIsBusyChanged();
            }
        }

        private void OnIsBusyChanged()
        {
            // Collapsed rather than Hidden, so the busy content takes no layout space while idle.
            ContentVisibility = IsBusy ? Visibility.Visible : Visibility.Collapsed;        
        }
        
        public Visibility ContentVisibility
        {
            get { return (Visibility)GetValue(ContentVisibilityProperty); }
            set { SetValue(ContentVisibilityProperty, value); }
        }
        #endregion
    }
}
