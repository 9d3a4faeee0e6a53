/*
 * Code-behind for the Graphs user control; only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace FetalDevelopment.Controls
{
    public partial class Graphs : UserControl
    {
        public Graphs()
        {
            InitializeComponent();
        }
    }
}
