/*
 * Code-behind for a database setup window where the user enters host, port, database, user and
 * password. The user can test the connection, then confirm or cancel. A successful test enables
 * the continue button, and OnInputChanged disables it again. Continue packs the fields into Result
 * and closes with DialogResult true. Cancel stores a result with Success false and closes with
 * false.
 */
using Dorrira.Core.Services;
using Dorrira.Core.Settings;
using System;
using System.Windows;

namespace Dorrira.Views
{
    public partial class SetupDialog : Window
    {
        /// <summary>
        /// Starting with a default instance means Result is never null before a button is pressed.
        /// </summary>
        public SetupResult Result { get; private set; } = new();
        public SetupDialog()
        {
            InitializeComponent();
        }
        private void OnContinue(object sender, RoutedEventArgs e)
        {
            // Success is not set here, so it keeps SetupResult's default value.
            Result = new SetupResult
            {
                Host = HostBox.Text,
                Port = int.TryParse(PortBox.Text, out var p) ? p : 3306,
                Database = DatabaseBox.Text,
                User = UserBox.Text,
                Password = PasswordBox.Password
            };
            DialogResult = true;
            Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Result = new SetupResult { Success = false };
            DialogResult = false;
            Close();
        }

        private async void OnTest(object sender, RoutedEventArgs e)
        {
            // Werte aus den Feldern lesen
            string host = HostBox.Text;
            // Port text such as "abc" or empty fails TryParse and becomes 3306, while "3307" stays
            // 3307; OnContinue applies the same rule.
            int port = int.TryParse(PortBox.Text, out var p) ? p : 3306;
            string db = DatabaseBox.Text;
            string user = UserBox.Text;
            string pass = PasswordBox.Password;

            var settings = new DatabaseSettings
            {
                Host = host,
                Port = port,
                Database = db,
                User = user,
                Password = pass
            };

            // A separate service is built and configured from the typed values only for this test.
            var test = new MySqlConnectorService(new Dorrira.Core.Logging.LogService());
            test.Configure(settings);

            bool ok = await test.TestConnectionAsync();

            if (ok)
            {
                MessageBox.Show("Verbindung erfolgreich!", "OK", MessageBoxButton.OK, MessageBoxImage.Information);
                // The continue button's state follows the latest test result.
                ContinueButton.IsEnabled = true;
            }
            else
            {
                MessageBox.Show("Verbindung fehlgeschlagen!", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                ContinueButton.IsEnabled = false;
            }
        }

        private void OnInputChanged(object sender, RoutedEventArgs e)
        {
            // Change events can fire during InitializeComponent before ContinueButton is assigned,
            // hence the null check.
            if (ContinueButton == null) return;
            ContinueButton.IsEnabled = false;
        }
    }
}
