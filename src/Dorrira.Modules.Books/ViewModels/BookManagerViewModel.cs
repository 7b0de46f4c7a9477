/*
 * Holds the book list for the manager view together with a text filter. ReloadAsync refills Books
 * from IBookService and restores the previous selection by Id. BooksView, the default collection
 * view of Books, runs BookFilter whenever SearchText changes. The add, edit and borrow commands
 * open nothing themselves: they raise OverlayRequested, and the subscriber shows the overlay.
 * Deleting goes through the service and then reloads.
 */
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

/// <summary>
/// Plain carrier of book details in which every field, Year included, is a string.
/// </summary>
public class BookInfo
{
    public string Title { get; set; }
    public string Subtitle { get; set; }
    public string Author { get; set; }
    public string Year { get; set; }
    public string Category { get; set; }
    public string CoverUrl { get; set; }
}

public class BookManagerViewModel : ViewModelBase
{
    /// <summary>
    /// Default view from CollectionViewSource, so controls bound to Books share this filter and any
    /// sort applied to that view.
    /// </summary>
    private ICollectionView _booksView;
    public ICollectionView BooksView => _booksView;

    private bool _isLoaded = false;
    public ObservableCollection<BookModel> Books { get; } = new();
    private string _searchText = string.Empty;
    private readonly IBookService _service;
    private readonly ILoggingService _logger;

    private BookModel _selectedBook;


    /// <summary>
    /// Arguments are the book, whether it is new, and whether borrow mode is wanted.
    /// </summary>
    public event Action<BookModel, bool, bool> OverlayRequested;
    public IBookService Service => _service;


    public ICommand AddBookCommand { get; }
    public ICommand EditBookCommand { get; }
    public ICommand DeleteBookCommand { get; }
    public ICommand OpenOverlayCommand { get; }
    public BookModel SelectedBook
    {
        get => _selectedBook;
        set { _selectedBook = value; OnPropertyChanged(nameof(SelectedBook)); }
    }
    public ICommand BorrowBookCommand { get; }
    /// <summary>
    /// The constructor loads nothing, so Books stays empty until this or ReloadAsync runs.
    /// </summary>
    public async Task InitializeAsync()
    {
        await ReloadAsync();
    }

    public BookManagerViewModel(IBookService service,
                                ILoggingService logger)
    {
        _service = service;
        _logger = logger;

        // The command parameter is ignored; passing null makes OpenOverlay create a blank book.
        AddBookCommand = new RelayCommand(_ => OpenOverlay(null));
        EditBookCommand = new RelayCommand<BookModel>(OpenOverlay);
        DeleteBookCommand = new RelayCommand<BookModel>(DeleteBook);
        OpenOverlayCommand = new RelayCommand<BookModel>(OpenOverlay);
        BorrowBookCommand = new RelayCommand<BookModel>(OpenBorrowOverlay);
        _booksView = CollectionViewSource.GetDefaultView(Books);
        _booksView.Filter = BookFilter;
     
    }

    /// <summary>
    /// Selection is kept by Id because the reload replaces every instance; if the old book is gone,
    /// SelectedBook becomes null. The list stays empty while the service call is awaited.
    /// </summary>
    public async Task ReloadAsync()
    {
        _logger.LogInfo("Books", "ReloadAsync wurde ausgeführt");

        // vorherige Selektion merken
        var oldId = SelectedBook?.Id;

        // Liste leeren
        Books.Clear();

        // Daten laden
        var items = await _service.GetAllAsync();
        foreach (var book in items)
            Books.Add(book);

        // Selektion wiederherstellen
        if (oldId != null)
            SelectedBook = Books.FirstOrDefault(b => b.Id == oldId);
    }

    /// <summary>
    /// Refresh re-runs BookFilter over every item; the equality check skips that work when the text
    /// is unchanged.
    /// </summary>
    public string SearchText
    {
        get => _searchText;
        set
        {
            if (_searchText == value) return;
            _searchText = value;
            OnPropertyChanged(nameof(SearchText));
            _booksView?.Refresh();
        }
    }

    /// <summary>
    /// Matches the trimmed, lower-cased search text as a substring of eight fields, and a null
    /// field counts as no match. For example, " Krimi " becomes "krimi" and keeps a book whose
    /// Category is "Krimi". Blank or whitespace-only text keeps every book.
    /// </summary>
    private bool BookFilter(object obj)
    {
        if (obj is not BookModel b)
            return false;

        if (string.IsNullOrWhiteSpace(SearchText))
            return true;

        var s = SearchText.Trim().ToLowerInvariant();

        return
            (b.Title?.ToLowerInvariant().Contains(s) ?? false) ||
            (b.Subtitle?.ToLowerInvariant().Contains(s) ?? false) ||
            (b.Author?.ToLowerInvariant().Contains(s) ?? false) ||
            (b.Category?.ToLowerInvariant().Contains(s) ?? false) ||
            (b.Isbn?.ToLowerInvariant().Contains(s) ?? false) ||
            (b.Room?.ToLowerInvariant().Contains(s) ?? false) ||
            (b.Shelf?.ToLowerInvariant().Contains(s) ?? false) ||
            (b.Compartment?.ToLowerInvariant().Contains(s) ?? false);
        
    }

    /// <summary>
    /// A null book becomes a fresh BookModel with the is-new flag set; the borrow flag is false
    /// either way.
    /// </summary>
    public void OpenOverlay(BookModel book)
    {
        bool isNew = book == null;
        var target = book ?? new BookModel();

        // Overlay wird vom Hauptfenster geöffnet
        OverlayRequested?.Invoke(target, isNew, false);
    }

    /// <summary>
    /// Runs as async void from the command; a failed delete is logged and returns without
    /// reloading, so the list stays as it was.
    /// </summary>
    private async void DeleteBook(BookModel book)
    {
        _logger.LogInfo("Books", "DeleteBook wurde ausgeführt");
        if (book == null)
            return;

        try
        {
            await _service.DeleteAsync(book.Id);
        }
        catch (Exception ex)
        {
            _logger.LogError("Books", "Fehler beim Löschen: " + ex.Message);
            return;
        }
        _logger.LogWarning("Books", "Buch gelöscht: " + book.Title);
        await ReloadAsync();
    }

    /// <summary>
    /// Unlike OpenOverlay, this ignores a null book instead of turning it into a new one.
    /// </summary>
    private void OpenBorrowOverlay(BookModel book)
    {
        if (book == null)
            return;

        OverlayRequested?.Invoke(book, false, true); // false = kein neues Buch, true = Borrow-Modus
    }
}
