/*
 * Lets the user pick length and weight units: the pickers are filled when the control loads, and
 * the button stores the choices through ConfigManager. After a successful save it clears
 * GraphDataBinded on MainPage, so MainPage must be assigned before the button is clicked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FetalDevelopment.Manager;
using FetalDevelopment.Model;

namespace FetalDevelopment.Controls
{
    public partial class Settings : UserControl
    {
        public MainPage MainPage { get; set; }

        public Settings()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Settings_Loaded);
        }

        void Settings_Loaded(object sender, RoutedEventArgs e)
        {
            this.lstLengthPicker.ItemsSource = new List<string>(){"cm","inch"};
            this.lstWeightPicker.ItemsSource = new List<string>(){"grams","ounce"};      
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var config = ConfigManager.Find();
            // Only index 0 selects centimetres; any other index, including -1 when nothing is
            // selected, selects inches.
            if (this.lstLengthPicker.SelectedIndex == 0)
            {
                config.HeightUnit = FetalDevelopment.Model.Height.CM;
            }
            else
            {
                config.HeightUnit = FetalDevelopment.Model.Height.Inch;
            }

            // Index 0 gives grams; any other index, or no selection, gives the second weight unit.
            if (this.lstWeightPicker.SelectedIndex == 0)
            {
                config.WeightUnit = FetalDevelopment.Model.Weight.Grams;
            }
            else
            {
                config.WeightUnit = FetalDevelopment.Model.Weight.Pounds;
            }

            // A failed save leaves GraphDataBinded unchanged.
            if (ConfigManager.Save(config))
            {
                this.MainPage.GraphDataBinded = false;
            }
        }

        
    }
}
