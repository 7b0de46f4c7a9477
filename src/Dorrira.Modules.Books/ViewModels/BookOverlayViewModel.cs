/*
 * Backs the overlay that adds or edits one book. Changes go to Edited, a clone of the passed book,
 * so Original is untouched until SaveAsync copies them back, while a new book is saved as the
 * clone itself. Existing books open in view mode until EnterEditMode. Each change to Edited.Isbn
 * is reduced to digits, and at 10 or 13 digits a 600 ms DispatcherTimer is restarted. Its tick
 * runs LookupIsbnAsync, which fills only blank fields. The host sets SnackbarAction, CloseAction
 * and ReloadAction after construction.
 */
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

public class BookOverlayViewModel : ViewModelBase
{
    private readonly IBookService _service;
    private readonly ILoggingService _logger;
    private readonly bool _isNew;

    /// <summary>
    /// Debounce timer: each qualifying ISBN change stops and restarts it, so the lookup fires 600
    /// ms after the last edit, on the dispatcher thread.
    /// </summary>
    private readonly DispatcherTimer _isbnTimer;


    private string _statusMessage = "";

    public Action<string> SnackbarAction { get; set; }
    public Action CloseAction { get; set; }
    public Action ReloadAction { get; set; }
    public BookModel Original { get; }
    public BookModel Edited { get; }
    public List<string> Rooms { get; } = new()
    {
        "Wohnzimmer",
        "Flur",
        "Küche",
        "Schlafzimmer",
        "Abseite"
    };

    public bool IsViewMode { get; private set; }
    public bool IsEditMode => !IsViewMode;

    public ICommand EditCommand { get; }
    public ICommand SaveCommand { get; }
    public ICommand CancelCommand { get; }

    /// <summary>
    /// The getter hides the stored message once Edited.Title is non-blank, so "Buch gefunden."
    /// after a lookup that filled the title reads as empty. The setter also notifies
    /// ShouldShowStatus.
    /// </summary>
    public string StatusMessage
    {
        get => string.IsNullOrWhiteSpace(Edited.Title) ? _statusMessage : "";
        set
        {
            _statusMessage = value;
            OnPropertyChanged(nameof(StatusMessage));
            OnPropertyChanged(nameof(ShouldShowStatus));
        }
    }

    public bool ShouldShowStatus => string.IsNullOrWhiteSpace(Edited.Title);

    /// <summary>
    /// book must be non-null because it is cloned. The handler is subscribed before the ISBN is
    /// normalized, so a change event raised by that normalization already reaches it.
    /// </summary>
    public BookOverlayViewModel(
            BookModel book,
            bool isNew,
            IBookService service,
            ILoggingService logger)
    {
        Original = book;
        Edited = book.Clone();
        _isNew = isNew;
        _service = service;
        _logger = logger;

        // New books start in edit mode; existing ones are shown read-only first.
        IsViewMode = !_isNew;

        EditCommand = new RelayCommand(_ => EnterEditMode());
        SaveCommand = new RelayCommand(async _ => await SaveAsync());
        CancelCommand = new RelayCommand(_ => Cancel());

        _isbnTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(600)
        };
        _isbnTimer.Tick += async (_, __) => await LookupIsbnAsync();

        Edited.PropertyChanged += Edited_PropertyChanged;

        if (!string.IsNullOrWhiteSpace(Edited.Isbn))
        {
            // Formatierung entfernen
            Edited.Isbn = new string(Edited.Isbn.Where(char.IsDigit).ToArray());
        }

        var digits = new string(Edited.Isbn.Where(char.IsDigit).ToArray());

        // A lookup starts on open only when no author is set and the digits form an ISBN-10 or
        // ISBN-13. For example, "978-3-16-148410-0" is stored as "9783161484100", which has 13
        // digits.
        if (string.IsNullOrWhiteSpace(Edited.Author) &&
           (digits.Length == 10 || digits.Length == 13))
        {
            _isbnTimer.Start();
        }
    }

    private void Edited_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BookModel.Isbn))
        {
            // ISBN bereinigen
            var digits = new string(Edited.Isbn.Where(char.IsDigit).ToArray());

            // Wenn der Benutzer gerade etwas eingegeben hat → Formatierung korrigieren
            if (Edited.Isbn != digits)
            {
                Edited.Isbn = digits; // setzt erneut, löst aber keinen Loop aus
                // The nested change event from that assignment sees clean digits and runs the
                // timer logic itself, so this pass stops here.
                return;
            }

            // Lookup nur bei 10 oder 13 Ziffern
            if (digits.Length == 10 || digits.Length == 13)
            {
                // Stopping before starting makes the full 600 ms interval begin again.
                _isbnTimer.Stop();
                _isbnTimer.Start();
            }
            else
            {
                // Drops a pending lookup once the digit count leaves 10 or 13.
                _isbnTimer.Stop();
            }
        }
    }

    /// <summary>
    /// Stopping first means each burst of edits produces one lookup. The length is checked again
    /// before the service is called.
    /// </summary>
    private async Task LookupIsbnAsync()
    {
        _isbnTimer.Stop();
        StatusMessage = "Suche gestartet…";
        var cleanIsbn = new string(Edited.Isbn.Where(char.IsDigit).ToArray());

        if (cleanIsbn.Length != 10 && cleanIsbn.Length != 13)
            return;

        _logger.LogInfo("Books", $"ISBN-Lookup gestartet: {cleanIsbn}");
        var info = await _service.LookupBookByIsbnAsync(cleanIsbn);

        if (info == null)
        {
            StatusMessage = "Kein passendes Buch gefunden.";
            _logger.LogWarning("Books", $"ISBN-Lookup: Kein Treffer ({cleanIsbn})");
            return;
        }


        _logger.LogInfo("Books", $"ISBN-Lookup erfolgreich: {info.Title}");

        // Felder nur füllen, wenn der Nutzer noch nichts eingetragen hat
        if (string.IsNullOrWhiteSpace(Edited.Title) && !string.IsNullOrWhiteSpace(info.Title))
            Edited.Title = info.Title;

        if (string.IsNullOrWhiteSpace(Edited.Author) && !string.IsNullOrWhiteSpace(info.Author))
            Edited.Author = info.Author;

        // Uses the first four digits of the result's Year only while Edited.Year is still 0. For
        // example, "1999-05-01" gives "19990501" and the year 1999; fewer than four digits leave
        // Year unchanged.
        if (Edited.Year == 0 &&
            !string.IsNullOrWhiteSpace(info.Year))
        {
            var digits = new string(info.Year.Where(char.IsDigit).ToArray());
            if (digits.Length >= 4 && int.TryParse(digits.Substring(0, 4), out int y))
                Edited.Year = y;
        }

        if (string.IsNullOrWhiteSpace(Edited.Category) && !string.IsNullOrWhiteSpace(info.Category))
            Edited.Category = info.Category;

        if (string.IsNullOrWhiteSpace(Edited.CoverUrl) && !string.IsNullOrWhiteSpace(info.CoverUrl))
        {
            Edited.CoverUrl = info.CoverUrl;
        }

        StatusMessage = "Buch gefunden.";
    }

    /// <summary>
    /// IsEditMode is derived from IsViewMode, so both are raised.
    /// </summary>
    public void EnterEditMode()
    {
        IsViewMode = false;
        OnPropertyChanged(nameof(IsViewMode));
        OnPropertyChanged(nameof(IsEditMode));
        _logger.LogInfo("UI", $"Book-Overlay: Edit-Mode aktiviert ({Edited.Title} {Edited.Subtitle})");
    }
    /// <summary>
    /// A new book gets both timestamps and is added as the clone. An existing book has CreatedAt
    /// filled if unset, then Edited is copied into Original, which UpdateAsync receives. Reload and
    /// close follow only on success. On an exception a snackbar and a log entry appear, and the
    /// overlay stays open with the entered data.
    /// </summary>
    private async Task SaveAsync()
    {
        try
        {
            var now = DateTime.Now;

            if (_isNew)
            {
                Edited.CreatedAt = now;
                Edited.UpdatedAt = now;

                await _service.AddAsync(Edited);

                SnackbarAction?.Invoke("Buch wurde gespeichert.");
                _logger.LogInfo("Books", "Neues Buch gespeichert: " + Edited.Title + " " + Edited.Subtitle);
            }
            else
            {
                if (Original.CreatedAt == default)
                    Original.CreatedAt = now;

                Edited.UpdatedAt = now;
                Original.CopyFrom(Edited);

                await _service.UpdateAsync(Original);

                SnackbarAction?.Invoke("Änderungen gespeichert.");
                _logger.LogInfo("Books", "Buch aktualisiert: " + Edited.Title + " " + Edited.Subtitle);
            }

            ReloadAction?.Invoke();
            CloseAction?.Invoke();
        }
        catch (Exception ex)
        {
            SnackbarAction?.Invoke("Fehler beim Speichern des Buches.");
            _logger.LogError("Books", "Fehler beim Speichern: " + ex.Message);
        }
    }
    /// <summary>
    /// Closes without saving; the edits lived in the clone, so Original keeps its values.
    /// </summary>
    private void Cancel()
    {
        CloseAction?.Invoke();
    }
}
