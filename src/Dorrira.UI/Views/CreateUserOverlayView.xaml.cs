/*
 * Create-user overlay code-behind. It mirrors each PasswordBox change into the view model, since
 * PasswordBox.Password cannot be data-bound.
 */
using Dorrira.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Dorrira.UI.Views
{
    public partial class CreateUserOverlayView : UserControl
    {
        public CreateUserOverlayView()
        {
            InitializeComponent();
        }

        public CreateUserOverlayView(CreateUserOverlayViewModel vm)
        {
            DataContext = vm;
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is CreateUserOverlayViewModel vm &&
                sender is PasswordBox pb)
            {
                // Here the box tagged "New" feeds Password rather than NewPassword, and "Confirm"
                // feeds ConfirmPassword; other or null tags are ignored.
                if ((string)pb.Tag == "New")
                    vm.Password = pb.Password;
                else if ((string)pb.Tag == "Confirm")
                    vm.ConfirmPassword = pb.Password;
            }
        }
    }
}
