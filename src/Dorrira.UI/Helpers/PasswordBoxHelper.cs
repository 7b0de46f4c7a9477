/*
 * Adds an attached BoundPassword property that mirrors a PasswordBox's Password in both
 * directions, so the password can be data-bound. Values set through the binding reach
 * OnBoundPasswordChanged and are written into the box. Typing raises PasswordChanged, which writes
 * the box text back into BoundPassword while the private IsUpdating flag is set, so the change
 * callback does not copy it into the box a second time.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dorrira.UI.Helpers;

public static class PasswordBoxHelper
{
    public static readonly DependencyProperty BoundPasswordProperty =
        DependencyProperty.RegisterAttached(
            "BoundPassword",
            typeof(string),
            typeof(PasswordBoxHelper),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBoundPasswordChanged));

    /// <summary>
    /// Per-box flag that marks a BoundPassword write coming from the box itself.
    /// </summary>
    private static readonly DependencyProperty IsUpdatingProperty =
        DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(false));

    public static string GetBoundPassword(DependencyObject obj) => (string)obj.GetValue(BoundPasswordProperty);

    public static void SetBoundPassword(DependencyObject obj, string value) => obj.SetValue(BoundPasswordProperty, value);

    private static bool GetIsUpdating(DependencyObject obj) => (bool)obj.GetValue(IsUpdatingProperty);
    private static void SetIsUpdating(DependencyObject obj, bool value) => obj.SetValue(IsUpdatingProperty, value);

    private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is PasswordBox passwordBox)
        {
            // Detaching first and reattaching at the end keeps one handler per box and stops the
            // assignment below from re-entering it. This is the only place the handler is wired,
            // so the bound value must change once before typing flows back.
            passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
            if (!GetIsUpdating(passwordBox))
            {
                string newValue = e.NewValue?.ToString() ?? string.Empty;
                if (passwordBox.Password != newValue)
                    passwordBox.Password = newValue;
            }
            passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
        }
    }

    private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (sender is PasswordBox passwordBox)
        {
            SetIsUpdating(passwordBox, true);
            SetBoundPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }
    }
}
