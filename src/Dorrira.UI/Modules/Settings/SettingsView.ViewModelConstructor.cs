/*
 * Lets dependency injection build the settings view with its view model, which becomes the
 * DataContext right after the XAML loads.
 */
using System.Windows;
using System.Windows.Controls;
using Dorrira.UI.Modules.Settings;
using Dorrira.UI.ViewModels;

namespace Dorrira.UI.Modules.Settings
{
    public partial class SettingsView : UserControl
    {
        public SettingsView(SettingsViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
