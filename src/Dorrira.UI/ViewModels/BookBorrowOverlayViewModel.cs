/*
 * Backs the overlay that lends or returns a book. Borrow and return first change the shared
 * BookModel; SaveAsync then writes the book and a history entry through the book service. On
 * success it logs, reloads and closes; on failure it restores the values captured at construction
 * and shows an error.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dorrira.Core;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Models;

namespace Dorrira.UI.ViewModels;

public class BookBorrowOverlayViewModel : ViewModelBase
{
    private readonly IBookService _service;
    private readonly ILoggingService _logger;
    private readonly CoreServices _core;
    /// <summary>
    /// Taken once in the constructor, so every rollback goes back to the state when the overlay
    /// opened, not to a later attempt.
    /// </summary>
    private readonly (bool IsBorrowed, string BorrowedBy, DateTime? BorrowedAt) _saved;
    private string _errorMessage = string.Empty;

    public BookModel Book { get; }
    public string BorrowerName { get; set; } = string.Empty;

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public ICommand BorrowCommand { get; }
    public ICommand ReturnCommand { get; }

    public Action? ReloadAction { get; set; }
    public Action? CloseAction { get; set; }

    public BookBorrowOverlayViewModel(BookModel book, IBookService service, ILoggingService logger, CoreServices core)
    {
        Book = book;
        _service = service;
        _logger = logger;
        _core = core;
        _saved = (book.IsBorrowed, book.BorrowedBy, book.BorrowedAt);

        BorrowCommand = new RelayCommand(async _ => await BorrowAsync());
        ReturnCommand = new RelayCommand(async _ => await ReturnAsync());
    }

    public async Task BorrowAsync()
    {
        // Whitespace-only names are rejected before the model is touched; valid names are stored
        // trimmed.
        if (string.IsNullOrWhiteSpace(BorrowerName))
        {
            ErrorMessage = "Bitte den Namen der ausleihenden Person eingeben.";
            return;
        }

        Book.IsBorrowed = true;
        Book.BorrowedBy = BorrowerName.Trim();
        Book.BorrowedAt = DateTime.Now;

        await SaveAsync("Ausgeliehen an " + Book.BorrowedBy);
    }

    public async Task ReturnAsync()
    {
        Book.IsBorrowed = false;
        // null! clears the borrower while satisfying the non-nullable property type.
        Book.BorrowedBy = null!;
        Book.BorrowedAt = null;

        await SaveAsync("Zurückgegeben");
    }

    private async Task SaveAsync(string action)
    {
        try
        {
            await _service.UpdateAsync(Book);
            // History is keyed by the book id as text and records the signed-in user's email, or
            // an empty string with nobody signed in; an exception from either call triggers the
            // rollback.
            await _service.AddHistoryAsync(Book.Id.ToString(), action, _core.AuthService.CurrentUser?.Email ?? string.Empty);
        }
        catch (Exception ex)
        {
            // Gespeicherten Stand wiederherstellen: die Buchliste teilt dieses Modell
            (Book.IsBorrowed, Book.BorrowedBy, Book.BorrowedAt) = _saved;
            ErrorMessage = "Buch konnte nicht gespeichert werden.";
            _logger.LogError("Books", "Fehler beim Speichern: " + ex.Message);
            return;
        }
        _logger.LogInfo("Books", $"{Book.Title}: {action}");

        // Reload runs before close, so the list already shows the saved values when the overlay
        // disappears.
        ReloadAction?.Invoke();
        CloseAction?.Invoke();
    }
}
