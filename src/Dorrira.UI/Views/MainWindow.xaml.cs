/*
 * Main window that shows global snackbar messages. When it closes, it either returns to login
 * after a logout or shuts the application down.
 */
using Dorrira.UI.ViewModels;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Dorrira.UI.Services;

namespace Dorrira.UI.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // The static event holds a reference to this window until OnClosed unsubscribes, so a
            // closed window stops receiving messages.
            SnackbarService.ShowRequested += ShowSnackbar;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            SnackbarService.ShowRequested -= ShowSnackbar;

            if (DataContext is ShellViewModel shell && shell.IsLogout)
            {
                ((App)Application.Current).ShowLogin(isLogout: true);
            }
            else
            {
                Application.Current.Shutdown();
            }
        }

        private void ShowSnackbar(string message)
        {
            GlobalSnackbarText.Text = message;
            GlobalSnackbar.Visibility = Visibility.Visible;

            var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(200));
            GlobalSnackbar.BeginAnimation(OpacityProperty, fadeIn);

            // Worked timing: full opacity at 0.2 s, fading starts at 3 s, fully hidden at 3.5 s,
            // and then Completed collapses the bar.
            var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(500))
            {
                BeginTime = TimeSpan.FromSeconds(3)
            };
            fadeOut.Completed += (s, e) =>
            {
                GlobalSnackbar.Visibility = Visibility.Collapsed;
                GlobalSnackbar.Opacity = 0;
            };

            // Compose keeps the fade-in running instead of replacing it; once its BeginTime
            // arrives, the fade-out's fixed From value takes over.
            GlobalSnackbar.BeginAnimation(OpacityProperty, fadeOut, HandoffBehavior.Compose);
        }
    }
}
