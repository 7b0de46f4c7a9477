/*
 * Change-password overlay code-behind. It copies PasswordBox contents into the view model, because
 * PasswordBox.Password is not a bindable dependency property.
 */
using Dorrira.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Dorrira.UI.Views
{
    public partial class ChangePasswordOverlayView : UserControl
    {
        public ChangePasswordOverlayView()
        {
            InitializeComponent();
        }

        public ChangePasswordOverlayView(ChangePasswordOverlayViewModel vm)
        {
            DataContext = vm;
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is ChangePasswordOverlayViewModel vm &&
                sender is PasswordBox pb)
            {
                // Tag tells the boxes apart: "New" sets NewPassword, "Confirm" sets
                // ConfirmPassword, and any other tag, or a null one, is ignored.
                if ((string)pb.Tag == "New")
                    vm.NewPassword = pb.Password;
                else if ((string)pb.Tag == "Confirm")
                    vm.ConfirmPassword = pb.Password;
            }
        }
    }
}
