/*
 * Code-behind for the dashboard screen; it only builds the XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Dorrira.UI.Views
{
    /// <summary>
    /// Interaktionslogik für DashboardView.xaml
    /// </summary>
    public partial class DashboardView : UserControl
    {
        public DashboardView()
        {
            InitializeComponent();
        }
    }
}
