/*
 * Integration tests for the books service against a freshly provisioned database from TestDb. They
 * cover storing and reading back, update and delete, the free license's book limit and the ISBN
 * lookup. Each test builds its own CoreServices, so the dashboard actions and log entries asserted
 * on belong to that test's core.
 */
using Dorrira.Core;
using Dorrira.Core.Logging;
using Dorrira.Modules.Books.Models;
using Dorrira.Modules.Books.Repositories;
using Dorrira.Modules.Books.Services;

namespace Dorrira.Tests;

public class BooksTests
{
    // BookService, wie das Programm ihn zusammensetzt
    internal static BookService NewService(CoreServices core) =>
        new(new BookRepository(core), new OpenLibraryService(core.LogService), core.LogService, core);

    /// <summary>
    /// Every stored field gets a non-default value, so a column that is not written or read back
    /// shows up in the round trip.
    /// </summary>
    private static BookModel Book(string title, string isbn = "") => new()
    {
        Title = title, Subtitle = "Untertitel", Volume = 2, Author = "Autorin", Isbn = isbn, Year = 2020,
        Category = "Roman", IsBorrowed = true, BorrowedBy = "Carla", BorrowedAt = new DateTime(2026, 3, 1, 10, 0, 0),
        CoverUrl = "http://cover/1.jpg", Room = "Flur", Shelf = "A", Compartment = "3"
    };

    [Fact]
    public async Task StoredBookComesBackWholeAndSorted()
    {
        var core = await TestDb.StartedCoreAsync();
        var service = NewService(core);
        var book = Book("Zebra", "9783161484100");
        await service.AddAsync(book);
        await service.AddAsync(Book("Apfel"));

        // Titles must come back in alphabetical order even though Zebra was added first.
        Assert.Equal(new[] { "Apfel", "Zebra" }, (await service.GetAllAsync()).Select(b => b.Title));

        // Both lookups, by id and by ISBN, must return the same full record.
        foreach (var stored in new[] { await service.GetByIdAsync(book.Id), await service.GetByIsbnAsync("9783161484100") })
        {
            Assert.Equal(
                (book.Id, "Zebra", "Untertitel", 2, "Autorin", 2020, "Roman", true, "Carla", book.BorrowedAt, "http://cover/1.jpg", "Flur", "A", "3"),
                (stored.Id, stored.Title, stored.Subtitle, stored.Volume, stored.Author, stored.Year, stored.Category, stored.IsBorrowed,
                 stored.BorrowedBy, stored.BorrowedAt, stored.CoverUrl, stored.Room, stored.Shelf, stored.Compartment));
            // CreatedAt is compared with a two-second tolerance instead of exactly, and UpdatedAt
            // only has to differ from default.
            Assert.True(Math.Abs((stored.CreatedAt - book.CreatedAt).TotalSeconds) < 2);
            Assert.NotEqual(default, stored.UpdatedAt);
        }

        Assert.Contains(core.DashboardActions, a => a.Module == "Bücher" && a.Action == "Buch hinzugefügt: Zebra");
    }

    [Fact]
    public async Task UpdateAndDeleteTakeEffect()
    {
        var core = await TestDb.StartedCoreAsync();
        var service = NewService(core);
        var book = Book("Alt");
        await service.AddAsync(book);

        book.Title = "Neu";
        book.IsBorrowed = false;
        // A cleared borrower must read back as null.
        book.BorrowedBy = null!;
        book.BorrowedAt = null;
        await service.UpdateAsync(book);
        var updated = await service.GetByIdAsync(book.Id);
        Assert.Equal(("Neu", false, null, null), (updated.Title, updated.IsBorrowed, updated.BorrowedBy, updated.BorrowedAt));

        await service.DeleteAsync(book.Id);
        Assert.Null(await service.GetByIdAsync(book.Id));
        Assert.Empty(await service.GetAllAsync());
        // The dashboard records add, update and delete in that order, and the delete entry names
        // the id instead of the title.
        Assert.Equal(new[] { "Buch hinzugefügt: Alt", "Buch aktualisiert: Neu", $"Buch gelöscht (ID: {book.Id})" },
            core.DashboardActions.Select(a => a.Action));
    }

    [Fact]
    public async Task FreeLicenseRefusesThe21stBook()
    {
        var core = await TestDb.StartedCoreAsync();
        var service = NewService(core);
        // Twenty books, numbered 00 to 19, fill the free limit, so the 21st add must throw and
        // store nothing.
        for (var i = 0; i < 20; i++)
            await service.AddAsync(Book($"Buch {i:00}"));

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => service.AddAsync(Book("Zu viel")));

        Assert.Equal("Limit erreicht: Max 20 Bücher erlaubt.", error.Message);
        Assert.Equal(20, (await service.GetAllAsync()).Count);
    }

    [Fact]
    public async Task IsbnLookupFindsAuthorDirectlyOrThroughTheWork()
    {
        // No database is provisioned, because this test only exercises the ISBN lookup.
        var core = TestDb.PlainCore();
        var service = NewService(core);

        var direct = await service.LookupBookByIsbnAsync("9783161484100");
        Assert.Equal(("Die Bibliothek am Fluss", "Anna Berger", "2019", "Roman"), (direct!.Title, direct.Author, direct.Year, direct.Category));
        Assert.Equal("https://covers.openlibrary.org/b/id/8231856-L.jpg", direct.CoverUrl);

        // The second ISBN covers an author found through the work record.
        var viaWork = await service.LookupBookByIsbnAsync("9780306406157");
        Assert.Equal(("Grundlagen der Physik", "Bernd Keller"), (viaWork!.Title, viaWork.Author));

        // The third ISBN checks that title and subtitle come back as separate fields.
        var split = await service.LookupBookByIsbnAsync("9781402894626");
        Assert.Equal(("Der Garten", "Ein Jahr im Grünen"), (split!.Title, split.Subtitle));

        // An unknown ISBN yields null and leaves both an error entry mentioning 404 and a no-data
        // message.
        Assert.Null(await service.LookupBookByIsbnAsync("9780000000000"));
        Assert.Contains(core.LogService.Entries, e => e.Category == "OpenLibrary" && e.Level == LogLevel.Error && e.Message.Contains("404"));
        Assert.Contains(core.LogService.Entries, e => e.Message == "ISBN-Lookup: Keine Daten gefunden (9780000000000)");
    }
}
