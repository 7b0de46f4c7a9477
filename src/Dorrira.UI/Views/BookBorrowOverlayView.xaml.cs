/*
 * Code-behind for a borrow overlay hosted inside ShellView. The parameterized constructor attaches
 * a view model, and the close button hides the overlay through the nearest ShellView ancestor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dorrira.UI.Views
{
    public partial class BookBorrowOverlayView : UserControl
    {
        public BookBorrowOverlayView()
        {
            InitializeComponent();
        }

        public BookBorrowOverlayView(Dorrira.UI.ViewModels.BookBorrowOverlayViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            var shell = FindShellView(this);
            shell?.HideOverlay();
        }

        private ShellView? FindShellView(DependencyObject? current)
        {
            // Walks up the visual tree from the overlay. Without a ShellView ancestor the loop
            // reaches the root and returns null, and the close click does nothing.
            while (current != null)
            {
                if (current is ShellView sv)
                    return sv;

                current = VisualTreeHelper.GetParent(current);
            }

            return null;
        }
    }
}
