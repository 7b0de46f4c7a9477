/*
 * Switches the application's look by rebuilding the app-wide merged resource dictionaries for the
 * chosen theme, and records the choice in CurrentTheme.
 */
using System;
using System.Windows;

namespace Dorrira.UI.Services
{
    public class ThemeService
    {
        public void SetTheme(ThemeType theme)
        {
            CurrentTheme = theme;

            var app = Application.Current;
            // Clearing first removes every merged dictionary, including any added by App.xaml, so
            // resources from the old theme cannot remain.
            app.Resources.MergedDictionaries.Clear();

            // Order matters because later dictionaries can use keys from earlier ones, and on
            // duplicate keys the last one added wins. Dark gives Colors, DarkTheme, Logo.Dark,
            // Styles, and any value other than Light picks the dark files.
            var dictionaries = new[]
            {
                "Styles/Colors.xaml",
                theme == ThemeType.Light ? "Themes/LightTheme.xaml" : "Themes/DarkTheme.xaml",
                theme == ThemeType.Light ? "Themes/Logo.Light.xaml" : "Themes/Logo.Dark.xaml",
                "Styles/Styles.xaml"
            };

            foreach (var path in dictionaries)
            {
                app.Resources.MergedDictionaries.Add(
                    new ResourceDictionary { Source = new Uri(path, UriKind.Relative) });
            }
        }

        public ThemeType CurrentTheme { get; private set; } = ThemeType.Light;
    }
}
