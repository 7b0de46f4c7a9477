/*
 * Code-behind for the settings screen; it only builds the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Dorrira.UI.Modules.Settings
{
    /// <summary>
    /// Interaktionslogik für SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
