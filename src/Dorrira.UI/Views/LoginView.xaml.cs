/*
 * Login window that binds a LoginViewModel and lets that view model close the window with a result
 * through CloseAction.
 */
using System.Windows;

namespace Dorrira.UI.Views
{
    public partial class LoginView : Window
    {
        public LoginView(LoginViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;

            vm.CloseAction = result =>
            {
                // DialogResult passes the outcome back to whoever opened the window with
                // ShowDialog.
                DialogResult = result;
                Close();
            };
        }

        private void PwdBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // SecurePassword is a plain property that XAML cannot bind, so it is copied on every
            // change.
            if (DataContext is LoginViewModel vm)
                vm.SecurePassword = PwdBox.SecurePassword;
        }
    }
}
