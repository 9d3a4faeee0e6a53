/*
 * Replaces the built-in date picker flow for main page text boxes. Opening a box navigates the
 * root phone frame to the toolkit's date picker page, gives that page an image background and
 * swaps its year column for a bounded looping source. When the frame returns, the picked date is
 * written back into the box. The frame's Navigated, NavigationStopped and NavigationFailed events
 * drive each session, and _frame, _target and _dateTimePickerPage carry its state from open to
 * close. ClosePickerPage resets them so the next open starts fresh, and a picked date also clears
 * the main page's weeks box, plus the expected date box when the menstruation date box was the
 * target.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace FetalDevelopment
{
    public class DatePickerOverride
    {
        /// <summary>
        /// Page whose txtDate, txtExpectedDate and tboxWeeks boxes are updated when a date is
        /// picked.
        /// </summary>
        private MainPage _mainPage;
        /// <summary>
        /// Box that receives the picked date; it is set on every open, so an open call made while a
        /// session is active only retargets the result.
        /// </summary>
        private TextBox _target;
        private Uri PickerPageUri = new Uri("/Microsoft.Phone.Controls.Toolkit;component/DateTimePickers/DatePickerPage.xaml", UriKind.RelativeOrAbsolute);
        private PhoneApplicationFrame _frame;
        /// <summary>
        /// Page shown before navigating to the picker; a Navigated event carrying this same content
        /// means the picker was closed.
        /// </summary>
        private object _frameContentWhenOpened;
        /// <summary>
        /// Picker page of the current session, captured on its first Navigated event; null outside
        /// a session, which lets HandleFrameNavigated tell the first arrival from later ones.
        /// </summary>
        private IDateTimePickerPage _dateTimePickerPage;

        public DatePickerOverride(MainPage mainPage)
        {
            this._mainPage = mainPage;
        }

        /// <summary>
        /// A non-null _frame means a session is already open, so no second navigation starts; if
        /// the root visual is not a PhoneApplicationFrame, nothing opens.
        /// </summary>
        public void OpenPickerPage(TextBox sender)
        {
            _target = sender;

            if (null == this.PickerPageUri)
            {
                throw new ArgumentException("PickerPageUri property must not be null.");
            }

            // store the frame the first time the dialog is opened, so we can get back
            // to the right place in the backstack when the dialog is closed.
            if (this._frame == null)
            {
                this._frame = Application.Current.RootVisual as PhoneApplicationFrame;

                if (this._frame != null)
                {
                    this._frameContentWhenOpened = this._frame.Content;

                    this._frame.Navigated += this.HandleFrameNavigated;
                    this._frame.NavigationStopped += this.HandleFrameNavigationStoppedOrFailed;
                    this._frame.NavigationFailed += this.HandleFrameNavigationStoppedOrFailed;

                    // start navigation to picker page
                    this._frame.Navigate(PickerPageUri);
                }
            }
        }

        /// <summary>
        /// Runs when the frame returns to the original page or navigation stops or fails. Handlers
        /// are detached first so later navigations of the frame are not taken as picker events, and
        /// the date is written only if the picker page holds a value.
        /// </summary>
        private void ClosePickerPage()
        {
            // remove event handlers that were wired up on open
            if (this._frame != null)
            {
                this._frame.Navigated -= this.HandleFrameNavigated;
                this._frame.NavigationStopped -= this.HandleFrameNavigationStoppedOrFailed;
                this._frame.NavigationFailed -= this.HandleFrameNavigationStoppedOrFailed;

                this._frame = null;
                this._frameContentWhenOpened = null;
            }

            if (this._dateTimePickerPage != null)
            {
                if (this._dateTimePickerPage.Value != null)
                {
                    // The box gets the date in Constants.DATE_FORMAT, the same format the main
                    // page uses for its own date boxes.
                    this._target.Text = _dateTimePickerPage.Value.Value.ToString(Constants.DATE_FORMAT);
                    // A new menstruation date leaves the old expected date blank, so the main
                    // page's calculation recomputes it; the emptied weeks box makes that
                    // calculation derive weeks from the date.
                    if (_target == _mainPage.txtDate)  //Make Expected date Blank
                        _mainPage.txtExpectedDate.Text = "";
                    _mainPage.tboxWeeks.Text = ""; //Make textbox Blank.
                }

                // Dropping the page reference ends the session, so the next picker arrival is
                // handled as a new instance.
                this._dateTimePickerPage = null;
            }
        }

        private void HandleFrameNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // picker page was closed
            if (e.Content == this._frameContentWhenOpened)
            {
                this.ClosePickerPage();
                return;
            }

            // new page instance
            if (this._dateTimePickerPage == null)
            {
                this._dateTimePickerPage = e.Content as IDateTimePickerPage;

                // LayoutRoot and PrimarySelector are named elements of the toolkit page: the first
                // gets the image background, the second gets a YearSource in place of its own data
                // source.
                Grid grid = (e.Content as FrameworkElement).FindName("LayoutRoot") as Grid;
                if (grid !=null)
                   grid.Background = GetImageBrush();
                LoopingSelector ctrl = (e.Content as FrameworkElement).FindName("PrimarySelector") as LoopingSelector;
                if (this._dateTimePickerPage != null)
                {
                    // The picker starts on the date already in the box, or on the current time if
                    // the box is blank; the year column starts on that same value.
                    if (!string.IsNullOrWhiteSpace(this._target.Text))
                        this._dateTimePickerPage.Value = DateTime.Parse(this._target.Text);
                    else
                        this._dateTimePickerPage.Value = DateTime.Now;

                    ctrl.DataSource = new YearSource(this._dateTimePickerPage.Value.Value);
                }
                else
                    ctrl.DataSource = new YearSource(DateTime.Now);
            }
        }

        /// <summary>
        /// Background for the picker page: a relative app image at 30% opacity, stretched to fill
        /// the area while keeping its aspect ratio.
        /// </summary>
        private static ImageBrush GetImageBrush() //#FeedBack 22302377, issue of proper theme is set.
        {
            ImageBrush objImageBrush = new ImageBrush();
            objImageBrush.ImageSource =
            new BitmapImage(new Uri("Images/PanoramaBackground.png", UriKind.Relative));
            objImageBrush.Opacity = 0.3;
            objImageBrush.Stretch = Stretch.UniformToFill;
            return objImageBrush;
        }

        /// <summary>
        /// A stopped or failed navigation ends the session the same way as returning to the
        /// original page, so the frame handlers are not left attached.
        /// </summary>
        private void HandleFrameNavigationStoppedOrFailed(object sender, EventArgs e)
        {
            this.ClosePickerPage();
        }

        //Added to Edit year.
        public class YearSource : ILoopingSelectorDataSource
        {
            private DateTimeWrapper _selectedItem = new DateTimeWrapper(DateTime.Now);

            public YearSource(DateTime dateTime)
            {
                this._selectedItem = new DateTimeWrapper(dateTime);
            }

            /// <summary>
            /// The selector asks for the neighbours of a DateTimeWrapper; a null answer stops
            /// scrolling in that direction.
            /// </summary>
            public object GetNext(object relativeTo)
            {
                var ret = this.GetRelativeTo(((DateTimeWrapper)relativeTo).DateTime, 1);
                return ret == null ? null : new DateTimeWrapper(ret.Value);
            }

            public object GetPrevious(object relativeTo)
            {
                var ret = this.GetRelativeTo(((DateTimeWrapper)relativeTo).DateTime, -1);
                return ret == null ? null : new DateTimeWrapper(ret.Value);
            }

            /// <summary>
            /// Shifts the date by delta years and keeps month and time. Years outside the current
            /// year plus or minus one give null: with current year Y, moving Y+1 up by one gives
            /// Y+2 and returns null. The day is clamped to the target month, so 29 February moved
            /// into a non-leap year becomes 28 February.
            /// </summary>
            protected DateTime? GetRelativeTo(DateTime relativeDate, int delta)
            {
                int year = relativeDate.Year;
                year = year + delta;

                if (year > DateTime.Now.Year + 1 || year < DateTime.Now.Year - 1)
                    return null;

                int day = Math.Min(relativeDate.Day, DateTime.DaysInMonth(year, relativeDate.Month));
                return new DateTime(year, relativeDate.Month, day, relativeDate.Hour, relativeDate.Minute, relativeDate.Second);
            }

            public object SelectedItem
            {
                get
                {
                    return _selectedItem;
                }
                set
                {
                    // A change is raised only for a different reference whose date also differs,
                    // or when either side is null; SelectionChanged gets the old and new wrappers
                    // as one-item lists.
                    if (!ReferenceEquals(value, _selectedItem))
                    {
                        DateTimeWrapper newSelection = (DateTimeWrapper)value;
                        if (newSelection == null ||
                            _selectedItem == null ||
                            !DateTime.Equals(newSelection.DateTime, _selectedItem.DateTime))
                        {
                            object oldSelection = _selectedItem;
                            _selectedItem = newSelection;
                            var handlers = SelectionChanged;
                            if (handlers != null)
                            {
                                handlers(this, new SelectionChangedEventArgs(new[] { oldSelection }, new object[] { _selectedItem }));
                            }
                        }
                    }
                }
            }

            public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        }
    }
}
