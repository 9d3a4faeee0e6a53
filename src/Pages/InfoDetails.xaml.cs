/*
 * Shows one week's detail page from the ID query value. The value is split on spaces: its first
 * part must parse as an integer and a second part must exist. That number, minus 8, picks the baby
 * length and mass shown in the chosen units, and the full ID finds the matching store entry. The
 * entry's description is split into up to six paragraphs.
 */
using FetalDevelopment.Model;
using Microsoft.Phone.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace FetalDevelopment.Pages
{
    public partial class InfoDetails : PhoneApplicationPage
    {
        public InfoDetails()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            string idParam;
            if (NavigationContext.QueryString.TryGetValue("ID", out idParam))
            {
                string[] title = idParam.Split(new char[] { ' ' });
                // For an ID such as "12 weeks", removing every "s" and capitalizing gives the
                // title "Week : 12".
                PageTitle.Text = string.Format("{0} : {1}", title[1].Replace("s", string.Empty).ToPascalCase(), title[0]);

                // For example, 12 gives index 4; IDs below 8 give a negative index and hide the
                // size details.
                int calculationWeek = int.Parse(title[0]) - 8;

                // The match uses the whole ID string, so it must equal an entry's Week exactly.
                var item = WeeksInfoStore.Data.Where(d => string.Equals(d.Week, idParam)).FirstOrDefault();
                if (item != null)
                {
                    tblkNoData.Visibility = Visibility.Collapsed;
                    gridInfoPage.Visibility = Visibility.Visible;
                    BindData(item, calculationWeek);
                }
                else
                {
                    MessageBox.Show("No data available. Please press Back Key. Thanks.", "Information  !!!", MessageBoxButton.OK);
                    tblkNoData.Visibility = Visibility.Visible;
                    gridInfoPage.Visibility = Visibility.Collapsed;
                    return;
                }
            }
        }

        private void BindData(WeeksInfo item, int week)
        {
            trimester.Text = item.Trimester;
            ConfigData configDetails = Manager.ConfigManager.Find();
            double bHeight = 0.0;
            int bWeight = 0;
            if (week >= 0)
            {
                // Indexes above 12 skip one slot in the Length and Mass tables, so index 13 reads
                // slot 14.
                if (week > 12)
                    week = week + 1;

                bHeight = Constants.Length[week];
                bWeight = Constants.Mass[week];

                // Inch uses the US length string; any other unit shows centimeters rounded to two
                // places.
                tblkBabyHeight.Text = configDetails.HeightUnit == Model.Height.Inch ? bHeight.ToUSLengthStr() : Math.Round(bHeight, 2).ToString() + " cm";
                tblkBabyWeight.Text = configDetails.WeightUnit == Weight.Pounds ? bWeight.ToUSWeightStr() : bWeight.ToString() + " grams";
            }
            else
            {
                gridDetails.Visibility = Visibility.Collapsed;
            }

            // Date stays empty when the menstruation date was never set, and then the start line
            // is hidden.
            if (!string.IsNullOrWhiteSpace(item.Date))
            {
                date.Text = string.Format("Started on {0}", item.Date);
            }
            else
            { date.Visibility = Visibility.Collapsed; }

            // Empty pieces are dropped, and pieces beyond the sixth are not shown.
            string[] paras = item.Description.Split(new string[] { Constants.PARA_SPLIT }, StringSplitOptions.RemoveEmptyEntries);

            if (paras.Length > 0)
            {
                para1.Text = paras[0];
            }
            if (paras.Length > 1)
            {
                para2.Text = paras[1];
                // The second and third paragraphs each reveal a section header when present.
                para1Baby.Visibility = Visibility.Visible;
            }
            if (paras.Length > 2)
            {
                para3.Text = paras[2];
                para2You.Visibility = Visibility.Visible;
            }
            if (paras.Length > 3)
            {
                para4.Text = paras[3];
            }
            if (paras.Length > 4)
            {
                para5.Text = paras[4];
            }
            if (paras.Length > 5)
            {
                para6.Text = paras[5];
            }
        }
    }
}
