/*
 * Month-view calendar control that fills the template's root grid with a fixed 6-by-7 block of
 * CalendarItem cells, starting on the Monday on or before the first of the month. The Date
 * property drives the control: changing it, directly or through the back and forward buttons,
 * restyles the existing cells in place and updates DisplayDate. Cells are created only in
 * OnApplyTemplate, so Date changes made before then are ignored until the template is applied.
 * Each cell's colours come from the brush properties, the BeginDate–EndDate range and
 * TrackManager.Find(), which marks days that have records. Clicking a cell moves the selection to
 * it and raises SelectedDatesChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FetalDevelopment.Manager;

namespace FetalDevelopment.Controls
{
    /// <summary>
    /// The template must supply a Grid with this name, because _initializeRoot adds the cells to
    /// its Children without a null check.
    /// </summary>
    [TemplatePart(Name = RootName, Type = typeof(Grid))]
    [StyleTypedProperty(Property = "ViewItemStyle", StyleTargetType = typeof(CalendarItem))]
    public class Calendar : Control
    {
        /// <summary>
        /// Raised with the header button's own event args; the calendar itself does nothing else on
        /// that click.
        /// </summary>
        public event RoutedEventHandler HeaderClick;
        /// <summary>
        /// Raised after a Date change has restyled every cell and updated DisplayDate.
        /// </summary>
        public event RoutedEventHandler MonthChanged;
        /// <summary>
        /// Raised after a click has moved the selection, even when the clicked cell was already
        /// selected.
        /// </summary>
        public event RoutedEventHandler SelectedDatesChanged;

        public static readonly DependencyProperty ViewItemStyleProperty =
            DependencyProperty.Register("ViewItemStyle", typeof(Style), typeof(Calendar), new PropertyMetadata(null));
        /// <summary>
        /// Used for days outside the shown month or outside BeginDate–EndDate; clicks are ignored
        /// on cells whose foreground is this exact brush instance.
        /// </summary>
        public static readonly DependencyProperty PastMonthForegroundProperty =
            DependencyProperty.Register("PastMonthForeground", typeof(Brush), typeof(Calendar), new PropertyMetadata(null));
        public static readonly DependencyProperty CurrentDayForegroundProperty =
            DependencyProperty.Register("CurrentDayForeground", typeof(Brush), typeof(Calendar), new PropertyMetadata(null));
        /// <summary>
        /// Background for days on which TrackManager.Find() returns at least one record.
        /// </summary>
        public static readonly DependencyProperty HasDataDateBackgroundProperty =
            DependencyProperty.Register("HasDataDateBackground", typeof(Brush), typeof(Calendar), new PropertyMetadata(null));
        /// <summary>
        /// Background for the cell whose date equals BeginDate exactly, time of day included;
        /// EndDate's brush wins if both match the same cell.
        /// </summary>
        public static readonly DependencyProperty BeginDateBackgroundProperty =
            DependencyProperty.Register("BeginDateBackground", typeof(Brush), typeof(Calendar), new PropertyMetadata(null));
        public static readonly DependencyProperty EndDateBackgroundProperty =
            DependencyProperty.Register("EndDateBackground", typeof(Brush), typeof(Calendar), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedDateForegroundProperty =
            DependencyProperty.Register("SelectedDateForeground", typeof(Brush), typeof(Calendar), new PropertyMetadata(null));
        /// <summary>
        /// The default, the first of the month current at startup, is computed once when the
        /// property is registered, not each time a Calendar is created.
        /// </summary>
        public static readonly DependencyProperty DateProperty =
            DependencyProperty.Register("Date", typeof(DateTime),
            typeof(Calendar), 
            new PropertyMetadata(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), new PropertyChangedCallback(Date_PropertyChanged)));
        /// <summary>
        /// Header text showing the month name and four-digit year; its default is fixed at
        /// registration in the same way as Date's.
        /// </summary>
        public static readonly DependencyProperty DisplayDateProperty =
            DependencyProperty.Register("DisplayDate", typeof(string),
            typeof(Calendar), 
            new PropertyMetadata(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).ToString(@"MMMM yyyy")));

        private const string RootName = "CalendarViewItemsRoot";

        private const string BackButtonName = "BackButton";
        private const string ForwardButtonName = "ForwardButton";
        private const string HeaderButtonName = "HeaderButton";

        /// <summary>
        /// Six rows of seven always cover a month: a 31-day month starting on a Sunday has offset
        /// 6, and 6 + 31 = 37 cells fit within 42.
        /// </summary>
        private const int Columns = 7;
        private const int Rows = 6;

        private Grid Root;
        private Button BackButton;
        private Button ForwardButton;
        private Button HeaderButton;
        /// <summary>
        /// Cells indexed as [row - 1][column - 1]; stays null until OnApplyTemplate builds the
        /// grid.
        /// </summary>
        private List<List<CalendarItem>> calendarViewItems;
        /// <summary>
        /// False until the template parts exist; Date changes made before then skip restyling
        /// because there are no cells yet.
        /// </summary>
        private bool _isContentLoaded;

        public Calendar()
        {
            // Lets the theme's default style for Calendar supply the control template.
            this.DefaultStyleKey = typeof(Calendar);
            this._isContentLoaded = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Root = this.GetTemplateChild(RootName) as Grid;

            BackButton = this.GetTemplateChild(BackButtonName) as Button;
            ForwardButton = this.GetTemplateChild(ForwardButtonName) as Button;
            HeaderButton = this.GetTemplateChild(HeaderButtonName) as Button;

            // Each button is optional; a missing one just leaves that navigation or header action
            // unavailable.
            if (BackButton != null) { BackButton.Click += new RoutedEventHandler(BackButton_Click); }
            if (ForwardButton != null) { ForwardButton.Click += new RoutedEventHandler(ForwardButton_Click); }
            if (HeaderButton != null) { HeaderButton.Click += new RoutedEventHandler(HeaderButton_Click); }

            // Set before the grid is built, so every later Date change restyles these cells.
            this._isContentLoaded = true;
            this._initializeRoot();
        }

        public Style ViewItemStyle
        {
            get { return (Style)GetValue(ViewItemStyleProperty); }
            set { SetValue(ViewItemStyleProperty, value); }
        }

        public Brush PastMonthForeground
        {
            get { return (Brush)GetValue(PastMonthForegroundProperty); }
            set { SetValue(PastMonthForegroundProperty, value); }
        }

        public Brush CurrentDayForeground
        {
            get { return (Brush)GetValue(CurrentDayForegroundProperty); }
            set { SetValue(CurrentDayForegroundProperty, value); }
        }

        public Brush HasDataDateBackground
        {
            get { return (Brush)GetValue(HasDataDateBackgroundProperty); }
            set { SetValue(HasDataDateBackgroundProperty, value); }
        }

        public Brush BeginDateBackground
        {
            get { return (Brush)GetValue(BeginDateBackgroundProperty); }
            set { SetValue(BeginDateBackgroundProperty, value); }
        }

        public Brush EndDateBackground
        {
            get { return (Brush)GetValue(EndDateBackgroundProperty); }
            set { SetValue(EndDateBackgroundProperty, value); }
        }

        public Brush SelectedDateForeground
        {
            get { return (Brush)GetValue(SelectedDateForegroundProperty); }
            set { SetValue(SelectedDateForegroundProperty, value); }
        }

        [Category("Common Properties")]
        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        /// <summary>
        /// The first build in OnApplyTemplate already reads the current Date, so skipping earlier
        /// changes loses nothing.
        /// </summary>
        private static void Date_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Calendar)
            {
                var calendar = d as Calendar;
                if (!calendar._isContentLoaded) return;
                calendar.OnDateChanged();
            }
        }

        private void OnDateChanged()
        {
            // Example: if the first of the month is a Thursday, the offset is 3, so the grid
            // starts on the Monday three days earlier and the first row begins with the previous
            // month's last days.
            var firstDay = new DateTime(this.Date.Year, this.Date.Month, 1);
            var beginDay = firstDay.AddDays(-_getOffsetDays(firstDay.DayOfWeek));

            _updateData(beginDay);
            this.DisplayDate = firstDay.ToString(@"MMMM yyyy");

            if (MonthChanged != null)
            {
                MonthChanged(this, new RoutedEventArgs());
            }
        }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public string DisplayDate
        {
            get { return (string)GetValue(DisplayDateProperty); }
            private set { SetValue(DisplayDateProperty, value); }
        }

        /// <summary>
        /// Scans all 42 cells row by row, so it needs the grid built by OnApplyTemplate; each read
        /// returns a new list.
        /// </summary>
        public List<CalendarItem> SelectedCalendarItems
        {
            get
            {
                return (from items in calendarViewItems
                        from c in items
                        where c.IsSelected && (c.Date != null)
                        select c
                       ).ToList();
            }
        }

        /// <summary>
        /// A new list is built from the selected cells on every read.
        /// </summary>
        public List<DateTime> SelectedDates
        {
            get { return (SelectedCalendarItems.Select(c => c.Date)).ToList(); }
        }

        /// <summary>
        /// Returns DateTime.MinValue when no cell is selected.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return SelectedDates.FirstOrDefault(); }
        }
        private void viewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var clicked = sender as CalendarItem;
            // The brush comparison is by reference, so cells greyed as other-month or out-of-range
            // days cannot be selected.
            if (clicked.Foreground == this.PastMonthForeground) return;

            _selectItem(clicked);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Snapped to day 1, and _setViewItem marks the cell matching Date as selected, so the
            // first of the new month is selected after navigation.
            var newDate = this.Date.AddMonths(-1);
            this.Date = new DateTime(newDate.Year, newDate.Month, 1);
        }

        private void ForwardButton_Click(object sender, RoutedEventArgs e)
        {
            var newDate = this.Date.AddMonths(1);
            this.Date = new DateTime(newDate.Year, newDate.Month, 1);
        }

        private void HeaderButton_Click(object sender, RoutedEventArgs e)
        {
            if (HeaderClick != null)
            {
                HeaderClick(this, e);
            }
        }

        /// <summary>
        /// Creates the 42 cells and hooks their click handler once; later month changes reuse these
        /// cells through _updateData.
        /// </summary>
        private void _initializeRoot()
        {
            var firstDay = new DateTime(Date.Year, Date.Month, 1);
            this.DisplayDate = firstDay.ToString(@"MMMM yyyy");
            // DisplayDate is taken from the first of the month before the start is moved back to
            // the Monday.
            firstDay = firstDay.AddDays(-_getOffsetDays(firstDay.DayOfWeek));
            calendarViewItems = new List<List<CalendarItem>>();

            for (int row = 1; row <= Rows; row++)
            {
                calendarViewItems.Add(new List<CalendarItem>());

                for (int column = 1; column <= Columns; column++)
                {
                    CalendarItem viewItem = new CalendarItem();
                    this._setViewItem(firstDay, viewItem);

                    // Positions are 1-based, so the cells occupy rows 1 to 6 and columns 1 to 7 of
                    // Root.
                    viewItem.SetValue(Grid.ColumnProperty, column);
                    viewItem.SetValue(Grid.RowProperty, row);

                    calendarViewItems[row - 1].Add(viewItem);
                    Root.Children.Add(viewItem);

                    viewItem.MouseLeftButtonUp += new MouseButtonEventHandler(viewItem_MouseLeftButtonUp);
                    firstDay = firstDay.AddDays(1);
                }
            } 
        }

        /// <summary>
        /// Styles one cell for one date; it runs for every cell on build and on each month change.
        /// The order matters because later rules overwrite the foreground and background set by
        /// earlier ones.
        /// </summary>
        private void _setViewItem(DateTime date, CalendarItem viewItem)
        {
            viewItem.ApplyTemplate();

            viewItem.Date = date;
            viewItem.Content = date.Day;

            // Matches records by calendar day, ignoring time, and queries TrackManager once per
            // cell, 42 times per month change.
            if (TrackManager.Find().Count(t => t.Date.Date == date.Date) > 0)
            {
                viewItem.HasData = true;
            }
            else
            {
                viewItem.HasData = false;
            }

            // Only the cell matching Date's day is marked selected; ResetSelected first clears any
            // earlier selection so that one cell stays selected.
            if (date.Date == Date.Date)
            {
                ResetSelected();
                viewItem.Foreground = this.SelectedDateForeground;
                viewItem.Background = new SolidColorBrush(Colors.Transparent);
                viewItem.IsSelected = true;
            }
            else if (date.Month != this.Date.Month)
            {
                viewItem.Foreground = this.PastMonthForeground;
                viewItem.Background = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                viewItem.Foreground = this.Foreground;
                viewItem.Background = new SolidColorBrush(Colors.Transparent);
            }

            // Background precedence from lowest to highest: transparent, has-data, BeginDate,
            // EndDate.
            if (viewItem.HasData) 
            {
                viewItem.Background = HasDataDateBackground;
            }

            if (this.BeginDate == viewItem.Date)
            {
                viewItem.Background = BeginDateBackground;
            }
            if (this.EndDate == viewItem.Date)
            {
                viewItem.Background = EndDateBackground;
            }
            // MinValue means no range is set. Once a range is set, dates outside
            // BeginDate..EndDate get the greyed foreground, even the selected cell, which also
            // blocks clicks on them.
            if(this.BeginDate != DateTime.MinValue)
            {
                if (viewItem.Date < this.BeginDate || this.EndDate < viewItem.Date)
                {
                    viewItem.Foreground = PastMonthForeground;
                }
            }

            // The cell keeps its own default style unless ViewItemStyle is set.
            if (this.ViewItemStyle != null)
            {
                viewItem.Style = this.ViewItemStyle;
            }
        }

        /// <summary>
        /// Clears only the selection flags; _setViewItem sets the colours afterwards.
        /// </summary>
        private void ResetSelected()
        {
            foreach (var item in this.SelectedCalendarItems)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Precondition: date must be a Monday, which OnDateChanged ensures through _getOffsetDays;
        /// any other day throws ArgumentException. Cells are then filled row by row, one day per
        /// cell.
        /// </summary>
        private void _updateData(DateTime date)
        {
            if (date.DayOfWeek != DayOfWeek.Monday)
            {
                throw new ArgumentException();
            }

            for (int row = 1; row <= Rows; row++)
            {
                for (int column = 1; column <= Columns; column++)
                {
                    CalendarItem viewItem = calendarViewItems[row - 1][column - 1];

                    this._setViewItem(date, viewItem);

                    date = date.AddDays(1);
                }
            } 
        }

        /// <summary>
        /// Number of days back to the preceding Monday, so weeks start on Monday; Sunday maps to 6.
        /// </summary>
        private int _getOffsetDays(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                case DayOfWeek.Sunday:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gives every previously selected cell its unselected look again, then applies the
        /// selected look to the clicked cell.
        /// </summary>
        private void _selectItem(CalendarItem viewItem)
        {
            foreach (var selectedItem in this.SelectedCalendarItems)
            {
                if (TrackManager.Find().Count(t => t.Date.Date == selectedItem.Date) > 0)
                {
                    selectedItem.HasData = true;
                }

                if (selectedItem.HasData)
                {
                    selectedItem.Background = this.HasDataDateBackground;
                }
                else
                {
                    selectedItem.Background =
                        new SolidColorBrush(Colors.Transparent);
                }
                if (selectedItem.Date.Month != Date.Month)
                {
                    selectedItem.Foreground = this.PastMonthForeground;
                }
                else
                {
                    selectedItem.Foreground = this.Foreground;
                }
                selectedItem.IsSelected = false;
                
                // The BeginDate and EndDate backgrounds are applied last so they take priority
                // over the has-data colour, as in _setViewItem.
                if (this.BeginDate == selectedItem.Date)
                {
                    selectedItem.Background = BeginDateBackground;
                }
                if (this.EndDate == selectedItem.Date)
                {
                    selectedItem.Background = EndDateBackground;
                }
            }
            if (TrackManager.Find().Count(t => t.Date.Date == viewItem.Date) > 0)
            {
                viewItem.HasData = true;
            }
            this.SelectedDates.Add(viewItem.Date);

            if (viewItem.HasData)
            {
                viewItem.Background = this.HasDataDateBackground;
            }
            else
            {
                viewItem.Background = new SolidColorBrush(Colors.Transparent);
            }


            // The selected foreground replaces any other foreground; the background keeps the same
            // precedence as for unselected cells.
            viewItem.Foreground = this.SelectedDateForeground;
            viewItem.IsSelected = true;

            if (this.BeginDate == viewItem.Date)
            {
                viewItem.Background = BeginDateBackground;
            }
            if (this.EndDate == viewItem.Date)
            {
                viewItem.Background = EndDateBackground;
            }

            if (SelectedDatesChanged != null)
            {
                SelectedDatesChanged(this, new RoutedEventArgs());
            }
        }
    }
}
