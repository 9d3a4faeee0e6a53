/*
 * Drives the main pregnancy page: it loads the stored menstruation and expected dates into their
 * boxes, turns a typed week count or a picked date into a gestational age, and shows the length
 * and weight for that week. Calculate validates the input, keeps the date, weeks and expected date
 * boxes consistent, saves the dates through StoreManager, rebinds the tracking control and fills
 * the result texts in DaysOld. On tab changes, the saved configuration blocks the tracking and
 * graph tabs until a date is saved. GraphDataBinded and InfoDataBinded make the graph and info
 * tabs bind once per calculation, and the date boxes open the shared DatePickerOverride, which
 * writes back into them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using FetalDevelopment.Model;
using FetalDevelopment.Manager;
using System.Text;
using Microsoft.Phone.Shell;

namespace FetalDevelopment
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Lowest accepted week, and also the offset subtracted from the week count to index
        /// Constants.Length and Constants.Mass.
        /// </summary>
        private const int FIRST_STEP = 8;
        private const string RUMP = " (crown to rump)";
        private const string HEEL = " (crown to heel)";
        private DateTime _menstruationDate;
        private DatePickerOverride _datePickerOverride;
        /// <summary>
        /// Both flags are reset to false after each calculation, so the graph and info tabs rebind
        /// on their next visit.
        /// </summary>
        public bool GraphDataBinded;
        public bool InfoDataBinded;

        #region Constructor
        public MainPage()
        {
            InitializeComponent();
            this.btnCalculate.Click += new RoutedEventHandler(btnCalculate_Click); //Fix issue during Orientation Change.
            this.tboxWeeks.TextChanged += new TextChangedEventHandler(tboxWeeks_TextChanged); //Fix issue during Orientation Change.

            // DateTime.MinValue marks a date that was never saved; the page then shows today and
            // an expected date Constants.PREGNANCY_DURATION_DAYS after the shown date.
            ConfigData config = ConfigManager.Find();  //Bind By default sored data from Isolated Storage

            _menstruationDate = config.MenstruationDate;
            if (_menstruationDate != DateTime.MinValue)
                this.txtDate.Text = _menstruationDate.ToString(Constants.DATE_FORMAT);
            else
            {
                this.txtDate.Text = DateTime.Now.ToString(Constants.DATE_FORMAT);
                _menstruationDate = DateTime.Now;
            }

            if (config.ExpectedDate != DateTime.MinValue)
                this.txtExpectedDate.Text = config.ExpectedDate.ToString(Constants.DATE_FORMAT);
            else
                this.txtExpectedDate.Text = _menstruationDate.AddDays(Constants.PREGNANCY_DURATION_DAYS).ToString(Constants.DATE_FORMAT);

            this.OrientationChanged += new EventHandler<Microsoft.Phone.Controls.OrientationChangedEventArgs>(MainPage_OrientationChanged);  //Fix issue during Orientation Change.

            //Date picker override for all inbuilt DatePicker controls to open up one with more user controls.
            this._datePickerOverride = new DatePickerOverride(this);

            this.trackControl.MainPage = this;
            this.settingsControl.MainPage = this;
            this.infoControl.MainPage = this;
        }
        #endregion

        #region Event Handlers
        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            // The result grid stays hidden until every check passes, so a rejected input does not
            // leave old results on view.
            this.gridResult.Visibility = Visibility.Collapsed;
            int weeksOfGestation = -1;

            // A blank weeks box becomes 00, which parses to 0 and selects the date-based path
            // below.
            if (string.IsNullOrWhiteSpace(tboxWeeks.Text)) tboxWeeks.Text = "00";   //Fix Exception "The specified cast Is Not valid"

            StringBuilder sbVal = new StringBuilder();
            if (!int.TryParse(this.tboxWeeks.Text, out weeksOfGestation)) //Fix FeedBack:20640228, Fix Exception
                sbVal.Append(" Weeks ");
            if (sbVal.Length > 0)
            {
                sbVal.Append(".");
                sbVal = sbVal.Replace("  ", ", ");
                MessageBox.Show("Please enter valid " + sbVal.ToString(), "Information", MessageBoxButton.OK);
                return;
            }

            ConfigData config = ConfigManager.Find();

            // A positive week count overrides the date box. For example, 10 weeks sets the date to
            // today minus 70 days and the expected date to that date plus
            // Constants.PREGNANCY_DURATION_DAYS, overwriting both boxes.
            if (weeksOfGestation > 0)
            {
                _menstruationDate = DateTime.Today.AddDays(-7 * weeksOfGestation);
                txtDate.Text = _menstruationDate.ToString(Constants.DATE_FORMAT);
                config.ExpectedDate = _menstruationDate.AddDays(Constants.PREGNANCY_DURATION_DAYS);
                txtExpectedDate.Text = config.ExpectedDate.ToString(Constants.DATE_FORMAT);
            }
            else
            {
                // With zero or negative weeks the date box is parsed; a parse failure of either
                // date box shows the single date message.
                try
                {
                    _menstruationDate = DateTime.Parse(this.txtDate.Text);

                    if (weeksOfGestation == 0) //if user has entered only Start Date, 
                    {
                        DateTime current = DateTime.Now;
                        var span = current.Date - _menstruationDate.Date;
                        // Convert.ToInt32 rounds to the nearest whole week: 59 days gives 8.43, so
                        // 8 weeks.
                        weeksOfGestation = Convert.ToInt32((span.TotalDays / 7));
                        this.tboxWeeks.Text = weeksOfGestation.ToString();
                    }

                    // A blank expected date box, as the picker leaves it after a new menstruation
                    // date, is recomputed; otherwise the typed expected date is kept as entered.
                    if (string.IsNullOrWhiteSpace(this.txtExpectedDate.Text))
                    {
                        config.ExpectedDate = _menstruationDate.AddDays(Constants.PREGNANCY_DURATION_DAYS);
                        txtExpectedDate.Text = config.ExpectedDate.ToString(Constants.DATE_FORMAT);
                    }
                    else //Bug fix for (one month before caculation),fix. 20640228.
                        config.ExpectedDate = DateTime.Parse(this.txtExpectedDate.Text);
                }
                catch
                {
                    MessageBox.Show("Please enter valid date.", "Information", MessageBoxButton.OK);
                    return;
                }
            }

            //Fix FeedBack:20640228
            if (weeksOfGestation < FIRST_STEP || weeksOfGestation > 42)
            {
                // Negative week counts also end here, because the date path recomputes weeks only
                // when the box held 0.
                MessageBox.Show("Gestational age must be between 8 and 42 weeks.", "Information", MessageBoxButton.OK);
                return;
            }


            this.gridResult.Visibility = Visibility.Visible;

            // The dates are saved only after validation, so this handler never stores a rejected
            // input.
            config.MenstruationDate = _menstruationDate;
            StoreManager.Save(Constants.STORE_FILE, config);

            trackControl.Bind();

            // DaysOld recomputes the age from the date against now rather than using the typed
            // weeks; on the weeks path both agree, because the date was derived from today.
            DaysOld(_menstruationDate, DateTime.Now);

            GraphDataBinded = InfoDataBinded = false;
        }

        /// <summary>
        /// Focus moves to Calculate once two characters are typed; longer text keeps focus in the
        /// box.
        /// </summary>
        private void tboxWeeks_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tboxWeeks.Text.Length == 2)
                btnCalculate.Focus();
            if (tboxWeeks.Text.Length > 2)
                tboxWeeks.Focus();
        }

        /// <summary>
        /// Shared by the date boxes wired to this handler: focusing a box opens the picker with
        /// that box as its target.
        /// </summary>
        private void txtDate_GotFocus(object sender, RoutedEventArgs e)
        {
            //Date picker override for all inbuilt DatePicker controls to open up one with more user controls.
            this._datePickerOverride.OpenPickerPage((TextBox)sender);
        }
        #endregion

        /// <summary>
        /// Fills the length and weight texts for the age between date and compareDate. The index is
        /// rounded weeks minus FIRST_STEP, so 8 weeks reads entry 0 and 20 weeks reads entry 12.
        /// </summary>
        private void DaysOld(DateTime date, DateTime compareDate)
        {
            tblkLenCMSpecial.Text = tblkLenInchSpecial.Text = "";
            tblkLenCMSpecial.Height = tblkLenInchSpecial.Height = 0;

            //Fix FeedBack:20640228
            int weekOfGestation = Convert.ToInt32((compareDate.Date - date.Date).TotalDays / 7) - FIRST_STEP;

            // Entry 13 is read only as the crown-to-heel companion of entry 12, so indexes above
            // 12 shift by one: 21 weeks gives 13 and reads entry 14, and 42 weeks reads entry 35.
            if (weekOfGestation > 12) weekOfGestation++; //Special case : Week 13 is assigned to week 12 and read from that array because. 

            double Length = Constants.Length[weekOfGestation];
            int Mass = Constants.Mass[weekOfGestation];

            tblkLenCM.Text = Math.Round(Length, 2) + " cm";
            tblkLenInch.Text = Length.ToUSLengthStr();
            tblkWtGM.Text = Mass + " grams";
            tblkWtOunce.Text = Mass.ToUSWeightStr();

            // Below index 12, lengths are crown to rump; above it, they are crown to heel.
            if (weekOfGestation < 12)
            {
                tblkLenInch.Text += RUMP;
                tblkLenCM.Text += RUMP;
            }

            //Special case : Based on the Measurement StandardNotes, 12 and 13 to have both CROWN to HEEL 
            //and CROWN to RUMP measurement.
            if (weekOfGestation == 12)
            {
                // At index 12 the main lines keep the rump length, and the special lines carry the
                // heel length from entry 13, shown by giving them height 40. Other ages leave them
                // empty with the height of 0 set at the start.
                tblkLenInch.Text = Length.ToUSLengthStr() + RUMP;
                tblkLenInchSpecial.Text = Constants.Length[weekOfGestation + 1].ToUSLengthStr() + HEEL;

                tblkLenCM.Text = Math.Round(Length, 2) + " cm " + RUMP;
                tblkLenCMSpecial.Text += Math.Round(Constants.Length[weekOfGestation + 1], 2) + " cm " + HEEL;

                tblkLenCMSpecial.Height = tblkLenInchSpecial.Height = 40;
            }

            if (weekOfGestation > 12)
            {
                tblkLenInch.Text += HEEL;
                tblkLenCM.Text += HEEL;
            }
        }

        void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The app bar shows only on the tracking tab at index 1; tabs 1 and 2 send the user
            // back to tab 0 when no menstruation date is saved.
            ApplicationBar.IsVisible = pvtControl.SelectedIndex == 1;
            ConfigData config = ConfigManager.Find();

            if (pvtControl.SelectedIndex == 1 || pvtControl.SelectedIndex == 2)
            {
                if (config.MenstruationDate == DateTime.MinValue)
                {
                    MessageBox.Show("Please save your Last Menstruation Date first. Thanks.", "Information !!!", MessageBoxButton.OK);
                    pvtControl.SelectedIndex = 0;
                    return;
                }
            }

            if (pvtControl.SelectedIndex == 1)
            {
                // The tracking calendar spans the saved menstruation date to the saved expected
                // date.
                if (config.MenstruationDate != DateTime.MinValue)
                    trackControl.calendar.BeginDate = config.MenstruationDate;

                if (config.ExpectedDate != DateTime.MinValue)
                    trackControl.calendar.EndDate = config.ExpectedDate;
            }

            if (pvtControl.SelectedIndex == 2)
            {
                if (!GraphDataBinded)
                {
                    // The graph binds once per calculation. A failed bind moves to the tracking
                    // tab so entries can be added, and the flag stays false so binding is retried
                    // on the next visit.
                    if (GraphManager.BindGraph(this) == false)
                    {
                        MessageBox.Show("Please add data to Tracking (atleast two entries). Thanks.", "Information !!!", MessageBoxButton.OK);
                        pvtControl.SelectedIndex = 1;
                        GraphDataBinded = false;
                        return;
                    }
                    else
                        GraphDataBinded = true;
                }
            }

            if (pvtControl.SelectedIndex == 3 && !InfoDataBinded)
            {
                infoControl.Bind();
                InfoDataBinded = true;
            }
        }

        private void MainPage_OrientationChanged(object sender, OrientationChangedEventArgs e) //Fix issue during Orientation Change.
        {
            // Portrait orientations make the app bar half transparent; landscape makes it opaque.
            if (e.Orientation == PageOrientation.Portrait ||
                e.Orientation == PageOrientation.PortraitUp ||
                e.Orientation == PageOrientation.PortraitDown)
                ApplicationBar.Opacity = .5;
            else
                ApplicationBar.Opacity = 1;
        }

        #region Calendar
        /// <summary>
        /// The Begin and Expected buttons move the tracking calendar to the saved date, or show a
        /// message when that date was never saved.
        /// </summary>
        private void Begin_Button_Click(object sender, EventArgs e)
        {
            ConfigData config = ConfigManager.Find();
            if (config.MenstruationDate == DateTime.MinValue)
            {
                MessageBox.Show("Please save your Last Menstruation Date.", "Information required !!!", MessageBoxButton.OK);
                return;
            }
            trackControl.SetDate(config.MenstruationDate);
        }

        private void Add_Button_Click(object sender, EventArgs e)
        {
            trackControl.ShowTrackDataAdd();
        }

        private void Expected_Button_Click(object sender, EventArgs e)
        {
            ConfigData config = ConfigManager.Find();
            if (config.ExpectedDate == DateTime.MinValue)
            {
                MessageBox.Show("Please save your Expected Date.", "Information required !!!", MessageBoxButton.OK);
                return;
            }
            trackControl.SetDate(config.ExpectedDate);
        }
        #endregion
    }
}
