/*
 * Sits between callers that work with BookModel objects and the repository that works with
 * BookEntity rows, converting in both directions with ToEntity and ToModel. GetByIdAsync and
 * GetByIsbnAsync log whether a book was found. The add, update and delete methods stamp timestamps
 * where needed, log, and raise a dashboard action through the core services. AddAsync is gated by
 * the current license: the books module must be enabled and the stored count must be below the
 * license maximum. ISBN lookups are handed to IOpenLibraryService, and its BookInfo or null is
 * returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dorrira.Core;
using Dorrira.Core.Interfaces;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Models;
using Dorrira.Modules.Books.Repositories;

namespace Dorrira.Modules.Books.Services
{
    public class BookService : IBookService
    {
        private readonly IBookRepository _repo;
        private readonly IOpenLibraryService _openLibrary;
        private readonly ILoggingService _logger;
        private readonly ICoreServices _core;

        public BookService(
            IBookRepository repo,
            IOpenLibraryService openLibrary,
            ILoggingService logger, ICoreServices core)
        {
            _repo = repo;
            _openLibrary = openLibrary;
            _logger = logger;
            _core = core;
        }

        /// <summary>
        /// Copies field by field; History is not carried over.
        /// </summary>
        private static BookEntity ToEntity(BookModel m) =>
            new BookEntity
            {
                Id = m.Id,
                Title = m.Title,
                Subtitle = m.Subtitle,
                Volume = m.Volume,
                Author = m.Author,
                Isbn = m.Isbn,
                Year = m.Year,
                Category = m.Category,
                IsBorrowed = m.IsBorrowed,
                BorrowedBy = m.BorrowedBy,
                BorrowedAt = m.BorrowedAt,
                CoverUrl = m.CoverUrl,
                Room = m.Room,
                Shelf = m.Shelf,
                Compartment = m.Compartment,
                CreatedAt = m.CreatedAt,
                UpdatedAt = m.UpdatedAt
            };

        /// <summary>
        /// History is not mapped, so every model built here starts with an empty History list.
        /// </summary>
        private static BookModel ToModel(BookEntity e) =>
            new BookModel
            {
                Id = e.Id,
                Title = e.Title,
                Subtitle = e.Subtitle,
                Volume = e.Volume,
                Author = e.Author,
                Isbn = e.Isbn,
                Year = e.Year,
                Category = e.Category,
                IsBorrowed = e.IsBorrowed,
                BorrowedBy = e.BorrowedBy,
                BorrowedAt = e.BorrowedAt,
                CoverUrl = e.CoverUrl,
                Room = e.Room,
                Shelf = e.Shelf,
                Compartment = e.Compartment,
                CreatedAt = e.CreatedAt,
                UpdatedAt = e.UpdatedAt
            };

        public async Task<List<BookModel>> GetAllAsync()
        {
            // Writes the license type to the console before the read, or NULL when no license is
            // set.
            Console.WriteLine("LICENSE: " + (_core.License?.Type.ToString() ?? "NULL"));
            var list = await _repo.GetAllAsync();
            // Keeps the title order the repository returned.
            return list.Select(ToModel).ToList();
        }

        public async Task<BookModel> GetByIdAsync(Guid id)
        {
            var entity = await _repo.GetByIdAsync(id);
            // When no row is found the result is null, and null is returned to the caller after
            // the log entry.
            var model = entity == null ? null : ToModel(entity);
            _logger.LogInfo("Books", model == null
                ? $"GetById: Kein Buch gefunden (ID: {id})"
                : $"GetById: {model.Title}");
            return model;
        }

        public async Task<BookModel> GetByIsbnAsync(string isbn)
        {
            var entity = await _repo.GetByIsbnAsync(isbn);
            var model = entity == null ? null : ToModel(entity);
            _logger.LogInfo("Books", model == null
                ? $"GetByIsbn: Kein Buch gefunden (ISBN: {isbn})"
                : $"GetByIsbn: {model.Title}");
            return model;
        }

        // ---- ADD
        public async Task AddAsync(BookModel model)
        {
            var license = _core.License;

            if (!license.ModuleBooks)
                throw new InvalidOperationException("Das Bücher-Modul ist in dieser Lizenz nicht freigeschaltet.");

            // Counts the stored books by loading every row. With MaxBooks set to 50, a store
            // holding 49 books accepts the add and reaches 50, while a store holding 50 throws.
            var total = await _repo.GetAllAsync();
            var currentCount = total.Count;

            if (currentCount >= license.MaxBooks)
                throw new InvalidOperationException(
                    $"Limit erreicht: Max {license.MaxBooks} Bücher erlaubt.");

            // Overwrites the caller's model: any existing Id is replaced by a new Guid, and both
            // timestamps are set to local time. After the call returns, the model therefore
            // carries the identity that was stored.
            model.Id = Guid.NewGuid();
            model.CreatedAt = DateTime.Now;
            model.UpdatedAt = DateTime.Now;

            await _repo.AddAsync(ToEntity(model));

            _logger.LogInfo("Books", "Buch hinzugefügt: " + model.Title);
            // Runs only after the insert has succeeded; an exception from the repository skips
            // both the log entry and the dashboard event.
            _core.RaiseDashboardAction("Bücher", "Buch hinzugefügt: " + model.Title);
        }

        // ---- UPDATE
        public async Task UpdateAsync(BookModel model)
        {
            // Only the caller's model gets this local time; the repository's UPDATE stamps the
            // stored row with the database clock instead.
            model.UpdatedAt = DateTime.Now;
            await _repo.UpdateAsync(ToEntity(model));

            _logger.LogInfo("Books", "Buch aktualisiert: " + model.Title);
            _core.RaiseDashboardAction("Bücher", "Buch aktualisiert: " + model.Title);
        }

        // ---- DELETE
        public async Task DeleteAsync(Guid id)
        {
            // The warning and the dashboard action follow even when no row matched the id.
            await _repo.DeleteAsync(id);
            _logger.LogWarning("Books", $"Buch gelöscht (ID: {id})");
            _core.RaiseDashboardAction("Bücher", $"Buch gelöscht (ID: {id})");
        }

        // ---- ISBN LOOKUP
        public async Task<BookInfo?> LookupBookByIsbnAsync(string isbn)
        {
            _logger.LogInfo("Books", "ISBN-Lookup gestartet: " + isbn);

            // The OpenLibraryService implementation returns null both when no data was found and
            // on any error, rather than throwing.
            var result = await _openLibrary.LookupAsync(isbn);

            _logger.LogInfo("Books", result == null
                ? "ISBN-Lookup: Keine Daten gefunden (" + isbn + ")"
                : "ISBN-Lookup erfolgreich: " + result.Title);

            return result;
        }

        public Task AddHistoryAsync(string bookId, string action, string performedBy)
        {
            return Task.CompletedTask;
        }
    }
}
