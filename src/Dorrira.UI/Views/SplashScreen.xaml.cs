/*
 * Splash window with no behaviour beyond loading its XAML layout.
 */
using System.Windows;

namespace Dorrira.UI.Views;

public partial class SplashScreen : Window
{
    public SplashScreen()
    {
        InitializeComponent();
    }
}
