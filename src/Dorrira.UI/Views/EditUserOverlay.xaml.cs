/*
 * Edit-user overlay that takes any object as its DataContext; its XAML bindings define what that
 * object must expose.
 */
using System.Windows.Controls;

namespace Dorrira.UI.Views
{
    public partial class EditUserOverlay : UserControl
    {
        public EditUserOverlay(object viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
