/*
 * Code-behind for the book list control. The constructor sets the given view model as DataContext
 * and relays its OverlayRequested through OverlayRequestedFromUi, so the host can open overlays by
 * listening to the view alone. A double-click opens the selected book through OpenOverlayCommand.
 * A header click sorts the list's default collection view by that column.
 */
using Dorrira.Modules.Books.Models;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dorrira.Modules.Books.Views;

public partial class BookManagerView : UserControl
{
    public event Action<BookModel, bool, bool> OverlayRequestedFromUi;

    /// <summary>
    /// Last clicked header and direction, kept so repeated clicks toggle the sort.
    /// </summary>
    private GridViewColumnHeader _lastHeaderClicked = null;
    private ListSortDirection _lastDirection = ListSortDirection.Ascending;

    public BookManagerView(BookManagerViewModel vm)
    {
        Console.WriteLine("[BOOKS] BookManagerView ctor");
        InitializeComponent();
        DataContext = vm;
        Console.WriteLine("[BOOKS] BookManagerView fertig");
        vm.OverlayRequested += (book, isNew, isBorrow) =>
        {
            OverlayRequestedFromUi?.Invoke(book, isNew, isBorrow);
        };

    }

    /// <summary>
    /// Uses the list's SelectedItem rather than the clicked element, and does nothing when no
    /// BookModel is selected.
    /// </summary>
    private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        var vm = DataContext as BookManagerViewModel;
        if (vm != null &&
            BooksListView.SelectedItem is BookModel book)
        {
            vm.OpenOverlayCommand.Execute(book);
        }
    }
    private void ListViewColumnHeader_Click(object sender, MouseButtonEventArgs e)
    {
        var header = e.OriginalSource as GridViewColumnHeader;
        if (header == null || header.Column == null)
            return;

        // Property-Name aus dem Binding holen
        var binding = header.Column.DisplayMemberBinding as System.Windows.Data.Binding;
        // A column with a DisplayMemberBinding sorts by its path; any other column sorts by its
        // header text, which then has to name a property.
        string sortBy = binding != null
            ? binding.Path.Path
            : header.Column.Header.ToString();

        // Clicking Title twice gives ascending, then descending; a different header starts again
        // at ascending.
        ListSortDirection direction;

        // Wenn derselbe Header geklickt wird → Richtung toggeln
        if (_lastHeaderClicked == header)
        {
            direction = _lastDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
        }
        else
        {
            direction = ListSortDirection.Ascending;
        }

        // Sortierung anwenden
        var view = System.Windows.Data.CollectionViewSource.GetDefaultView(BooksListView.ItemsSource);
        // Clearing first keeps a single sort key. When ItemsSource is Books or BooksView, this is
        // the view BookFilter acts on, so sort and filter combine.
        view.SortDescriptions.Clear();
        view.SortDescriptions.Add(new SortDescription(sortBy, direction));
        view.Refresh();

        // Status speichern
        _lastHeaderClicked = header;
        _lastDirection = direction;
    }

}
