/*
 * Code-behind for a WPF user control that takes its bindings from a LoggingViewModel.
 */
using Dorrira.Modules.Logs.ViewModels;
using System.Windows.Controls;

namespace Dorrira.Modules.Logs.Views
{
    public partial class LoggingView : UserControl
    {
        public LoggingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls the parameterless constructor first so the XAML content is built before
        /// DataContext is set.
        /// </summary>
        public LoggingView(LoggingViewModel vm) : this()
        {
            DataContext = vm;
        }
    }
}
