/*
 * Window code-behind whose constructor only loads its markup through InitializeComponent.
 */
using System.Windows;

namespace Dorrira.Modules.Books.Views;

public partial class CategoryManagementView : Window
{
    public CategoryManagementView()
    {
        InitializeComponent();
    }
}
