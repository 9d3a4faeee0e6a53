using System;
using System.Linq;

using Microsoft.Phone.Controls;
using System.Windows.Controls;
using FetalDevelopment.Model;


namespace FetalDevelopment.Controls
{
    public partial class Track : UserControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the main page in which this control is hosted.
        /// </summary>
        public MainPage MainPage { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Track"/> class.
        /// </summary>
        public Track()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(Track_Loaded);
            calendar.SelectedDatesChanged += new System.Windows.RoutedEventHandler(calendar_SelectedDatesChanged);
        }

        /// <summary>
        /// Handles the Loaded event of the Track control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Track_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs on every Loaded, so the calendar is reset from the current configuration each
            // time.
            Bind();
        }

        /// <summary>
        /// Binds this instance.
        /// </summary>
        public void Bind()
        {
            ConfigData cData = Manager.ConfigManager.Find();
            // MinValue marks an unset date. After the due date has passed, the calendar spans
            // menstruation to due date and opens on the due date. A future menstruation date opens
            // there, and any other case opens on today.
            if (cData.ExpectedDate != DateTime.MinValue && cData.ExpectedDate < DateTime.Now)
            {
                calendar.BeginDate = cData.MenstruationDate;
                calendar.EndDate = cData.ExpectedDate;
                calendar.Date = cData.ExpectedDate;
            }
            else if (cData.MenstruationDate != DateTime.MinValue && cData.MenstruationDate > DateTime.Now)
            {
                calendar.BeginDate = cData.MenstruationDate;
                calendar.EndDate = cData.ExpectedDate;
                calendar.Date = cData.MenstruationDate;
            }
            else
                calendar.Date = DateTime.Now;

            tblkSelectedDate.Text = calendar.Date.ToString(Constants.DATE_FORMAT);
        }

        /// <summary>
        /// Shows the data to record Track istance.
        /// </summary>
        public void ShowTrackDataAdd()
        {
            var cData = Manager.ConfigManager.Find();

            switch (cData.WeightUnit)
            {
                case Weight.Pounds:
                    tblkMWeight.Text = string.Format("Mother's Weight (in {0})",cData.WeightUnit.ToString().ToLower());
                    tblkBWeight.Text = string.Format("Baby's Weight (in {0})", "ounce");
                    break;
                case Weight.Grams:
                    tblkMWeight.Text = string.Format("Mother's Weight (in {0})", "kgs");
                    tblkBWeight.Text = string.Format("Baby's Weight (in {0})", "grams");
                    break;
            }

            tblkBHeight.Text = string.Format("Baby's Height (in {0})", cData.HeightUnit.ToString().ToLower());

            tblkSelectedDate.Text = calendar.SelectedDate.ToString(Constants.DATE_FORMAT);

            // Days over 7 give fractional weeks. For example, 59 days after the menstruation date
            // gives about 8.43 weeks.
            var wksDiff = (calendar.SelectedDate.Date - cData.MenstruationDate.Date).TotalDays / 7.0;

            // Baby fields are offered only from week 8 through week 42. Outside that range Save
            // skips them, and they keep the value a new TrackData holds.
            if (wksDiff < 8 || wksDiff > 42)
            {
                gridBaby.Visibility = System.Windows.Visibility.Collapsed;
                txtMsg.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                gridBaby.Visibility = System.Windows.Visibility.Visible;
                txtMsg.Visibility = System.Windows.Visibility.Collapsed;
            }

            // SingleOrDefault throws if two records share the selected day, so each date is
            // expected to hold at most one record.
            var tdRec = Manager.TrackManager.Find().Where(d => d.Date.Date == calendar.SelectedDate.Date).SingleOrDefault();
            if (tdRec != null)
            {
                if (cData.HeightUnit == Model.Height.Inch)
                    txtBabyHeight.Text = tdRec.FetusHeight.ToUSLength().ToRoundedString();
                else
                    txtBabyHeight.Text = tdRec.FetusHeight.ToRoundedString();

                if (cData.WeightUnit == Weight.Pounds)
                {
                    txtMotherWeight.Text = tdRec.Weight.ToUSWeight().ToRoundedString();
                    //the baby's weight is saved from ounces: 16 to the pound
                    txtBabyWeight.Text = (tdRec.FetusWeight.ToUSWeight(true) * 16).ToRoundedString();
                }
                else
                {
                    // The mother's weight is stored in grams, so 65000 is shown as 65.
                    txtMotherWeight.Text = (tdRec.Weight / 1000.0).ToRoundedString();
                    txtBabyWeight.Text = tdRec.FetusWeight.ToRoundedString();
                }
            }
            else
            {
                ClearTrackData();
            }

            // Comes after the branch above because ClearTrackData collapses this panel.
            gridTrackData.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// change the calendar date.
        /// </summary>
        /// <param name="date"></param>
        public void SetDate(DateTime date)
        {
            this.calendar.Date = date;
        }

        /// <summary>
        /// Handles the SelectedDatesChanged event of the calendar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void calendar_SelectedDatesChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowTrackDataAdd();

            // Must come after ShowTrackDataAdd, which may call ClearTrackData and show the bar
            // again. MainPage must be set before any date is picked.
            MainPage.ApplicationBar.IsVisible = false;
        }

        /// <summary>
        /// Handles the Click event of the Button_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Button_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ClearTrackData();
        }

        /// <summary>
        /// Handles the Click event of the Button_Save control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Button_Save_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TrackData data = new TrackData();
            // Parse failures and conversion errors both fall to the catch below, which shows a
            // message and saves nothing.
            try
            {
                if (gridBaby.Visibility == System.Windows.Visibility.Visible)
                {
                    data.FetusHeight = double.Parse(txtBabyHeight.Text);
                    data.FetusWeight = double.Parse(txtBabyWeight.Text);
                }

                data.Weight = double.Parse(txtMotherWeight.Text);
                // The date is read back from the displayed text, so Constants.DATE_FORMAT must
                // parse with DateTime.Parse under the current culture, or the save ends in the
                // invalid-data message.
                data.Date = DateTime.Parse(tblkSelectedDate.Text);

                var cd = Manager.ConfigManager.Find();
                if (cd.HeightUnit == Model.Height.Inch)
                    data.FetusHeight = data.FetusHeight.ToStdLength();

                // Pounds mode takes the mother in pounds and the baby in ounces. Metric mode takes
                // kilograms for the mother and grams for the baby, so only the mother's value is
                // scaled.
                if (cd.WeightUnit == Weight.Pounds)
                {
                    data.FetusWeight = data.FetusWeight.ToStdWeightOunce();
                    data.Weight = data.Weight.ToStdWeightPound();
                }
                else
                {
                    //convert kg to gms
                    data.Weight *= 1000;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Please provide valid data.", "Invalid Data !!!", System.Windows.MessageBoxButton.OK);
                return;
            }

            // A successful save marks the graph data stale so the main page binds it again.
            if (Manager.TrackManager.Save(data))
                MainPage.GraphDataBinded = false;

            calendar.Date = data.Date;
            // Runs last so the entry panel ends closed and the app bar visible.
            ClearTrackData();
        }

        /// <summary>
        /// Clears the track data.
        /// </summary>
        private void ClearTrackData()
        {
            txtBabyHeight.Text = txtBabyWeight.Text = txtMotherWeight.Text = string.Empty;
            gridTrackData.Visibility = System.Windows.Visibility.Collapsed;

            MainPage.ApplicationBar.IsVisible = true;
        }
    }
}
