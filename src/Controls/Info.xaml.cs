/*
 * Lists the week entries grouped by trimester in a long list selector, animates that list's group
 * jump view as it opens and closes, and opens the detail page for a tapped week. Bind must run
 * before the list is used. It fills each entry's start date from the stored menstruation date and
 * attaches the Loaded and selection handlers. The selection handler navigates through MainPage, so
 * that property has to be set first. The opening handler stores the selector in currentSelector.
 * The closing handler keeps the view open until its hide animation ends, then closes it through
 * that stored selector.
 */
using FetalDevelopment.Manager;
using FetalDevelopment.Model;
using Microsoft.Phone.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FetalDevelopment.Controls
{
    public partial class Info : UserControl
    {
        public MainPage MainPage { get; set; }
        public Info()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one storyboard that swings every realized group item's Border projection on
        /// RotationX from -60 to 0 over 85 ms. Items without a generated container or Border child
        /// are skipped.
        /// </summary>
        private void LongListSelector_GroupViewOpened(object sender, GroupViewOpenedEventArgs e)
        {
            currentSelector = sender as LongListSelector;
            var swivel = new QuadraticEase { EasingMode = EasingMode.EaseOut };
            var swivelShow = new Storyboard();
            foreach (var item in e.ItemsControl.Items)
            {
                var vpContainer = e.ItemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (vpContainer != null)
                {
                    var border = VisualTreeHelper.GetChild(vpContainer, 0) as Border;
                    if (border != null)
                    {
                        var da = new DoubleAnimationUsingKeyFrames();
                        da.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(0), Value = -60, EasingFunction = swivel });
                        da.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(85), Value = 0, EasingFunction = swivel });
                        Storyboard.SetTargetProperty(da, new PropertyPath(PlaneProjection.RotationXProperty));
                        Storyboard.SetTarget(da, border.Projection); swivelShow.Children.Add(da);
                    }
                }
            }
            swivelShow.Begin();
        }

        /// <summary>
        /// Set when a group view opens and cleared once the hide animation closes it, so the
        /// completion handler knows which selector to close.
        /// </summary>
        private LongListSelector currentSelector;

        private void LongListSelector_GroupViewClosing(object sender, GroupViewClosingEventArgs e)
        {
            // Cancelling the close keeps the group view visible while the hide animation runs;
            // swivelHide_Completed closes it afterwards.
            e.Cancel = true;
            if (e.SelectedGroup != null)
            {
                currentSelector.ScrollToGroup(e.SelectedGroup);
            }

            // we have to do asynchronous work so the UI will update before we animate the list items
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var swivel = new QuadraticEase { EasingMode = EasingMode.EaseOut };
                var swivelHide = new Storyboard();
                foreach (var item in e.ItemsControl.Items)
                {
                    var vpContainer = e.ItemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                    if (vpContainer != null)
                    {
                        var border = VisualTreeHelper.GetChild(vpContainer, 0) as Border;
                        if (border != null)
                        {
                            var da = new DoubleAnimationUsingKeyFrames();
                            da.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(0), Value = 0, EasingFunction = swivel });
                            // Rotating from 0 to 90 degrees over 125 ms turns each item edge-on,
                            // so it disappears before the view closes.
                            da.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(125), Value = 90, EasingFunction = swivel });
                            Storyboard.SetTargetProperty(da, new PropertyPath(PlaneProjection.RotationXProperty));
                            Storyboard.SetTarget(da, border.Projection); swivelHide.Children.Add(da);
                        }
                    }
                }
                // The view is only really closed once every item animation in the storyboard has
                // finished.
                swivelHide.Completed += swivelHide_Completed;
                swivelHide.Begin();
            }));
        }

        void swivelHide_Completed(object sender, EventArgs e)
        {
            // Clearing the field after closing means a later completion does nothing until a group
            // view is opened again.
            if (currentSelector != null)
            {
                currentSelector.CloseGroupView();
                currentSelector = null;
            }
        }

        /// <summary>
        /// Mutates the shared WeeksInfoStore.Data entries in place, so other readers see the
        /// computed dates too.
        /// </summary>
        public void Bind()
        {
            var weeksInfoList = WeeksInfoStore.Data;
            ConfigData item = ConfigManager.Find();
            // DateTime.MinValue marks an unset date; in that case existing Date values are left
            // untouched.
            if (item.MenstruationDate != DateTime.MinValue)
            {
                for (int i = 0; i < weeksInfoList.Count; i++)
                {
                    // Entry i starts (3 + i) weeks after the menstruation date, e.g. i = 0 is 21
                    // days later and i = 2 is 35 days later.
                    weeksInfoList[i].Date = item.MenstruationDate.AddDays((3 + i) * 7).ToString(Constants.DATE_FORMAT);
                }
            }

            // Groups are ordered by the trimester string, so their order follows string comparison
            // of the trimester values.
            var sortedGroup = from week in weeksInfoList
                              group week by week.Trimester into gr
                              orderby gr.Key
                              select new WeeksGrouping<string, WeeksInfo>(gr);

            lstWeeks.ItemsSource = sortedGroup;
            lstWeeks.Loaded += new RoutedEventHandler(lstWeeks_Loaded);
            // Removing before adding keeps a single selection handler when Bind is called more
            // than once.
            lstWeeks.SelectionChanged -= lstWeeks_SelectionChanged;
            lstWeeks.SelectionChanged += new SelectionChangedEventHandler(lstWeeks_SelectionChanged);
        }

        private void lstWeeks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WeeksInfo selectedWeek = lstWeeks.SelectedItem as WeeksInfo;
            if (selectedWeek != null)
            {
                // The whole Week string becomes the ID query value that InfoDetails splits and
                // matches.
                MainPage.NavigationService.Navigate(new System.Uri("/Pages/InfoDetails.xaml?ID=" + selectedWeek.Week, System.UriKind.Relative));
            }
        }

        private void lstWeeks_Loaded(object sender, RoutedEventArgs e)
        {
            // Scroll to the LMP date.
            ConfigData item = ConfigManager.Find();
            // If menstruation date is set then calculate the elapsed week.
            if (item.MenstruationDate != DateTime.MinValue)
            {
                TimeSpan ePeriod = DateTime.Now.Date - item.MenstruationDate.Date;
                // Whole weeks elapsed, minus the same 3-week offset used in Bind, give the entry
                // index. For example, 37 days gives 5 weeks and index 2. The cast truncates
                // partial weeks.
                int elapsedWeek = (int)(ePeriod.TotalDays / 7) - 3;

                // Before the third week, or past the last entry, the list is not scrolled.
                if (elapsedWeek >= 0 && elapsedWeek < WeeksInfoStore.Data.Count)
                {
                    WeeksInfo selectedWeek = WeeksInfoStore.Data[elapsedWeek];
                    lstWeeks.ScrollTo(selectedWeek);
                }
            }
        }
    }
}
