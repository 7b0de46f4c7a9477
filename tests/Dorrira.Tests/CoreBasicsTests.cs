/*
 * Tests the core building blocks one at a time: logging to entries, event and file; the error
 * handler's mapping of exception types to categories and codes; password hashing compatibility;
 * the JSON settings file; and the MySQL connector service against a fresh test database. Only the
 * error handler and MySQL tests need the database server from TestDb.
 */
using Dorrira.Core.Infrastructure.ErrorHandling;
using Dorrira.Core.Logging;
using Dorrira.Core.Security;
using Dorrira.Core.Services;
using Dorrira.Core.Settings;
using MySqlConnector;

namespace Dorrira.Tests;

public class CoreBasicsTests
{
    [Fact]
    public void LoggedEntryReachesEntriesEventAndLogFile()
    {
        // A unique temp file name keeps a run from reading an older log.
        var file = Path.Combine(Path.GetTempPath(), $"dorrira-{Guid.NewGuid():N}.log");
        var log = new LogService();
        log.RegisterLogger(new FileLogger(file));
        LogEntry? raised = null;
        log.EntryAdded += e => raised = e;

        log.LogWarning("Books", "Buch fehlt");

        var entry = Assert.Single(log.Entries);
        // The event must hand out the same instance that is stored in Entries.
        Assert.Same(entry, raised);
        Assert.Equal(LogLevel.Warning, entry.Level);
        Assert.Contains("[Warning] [Books] Buch fehlt", File.ReadAllText(file));
    }

    [Fact]
    public async Task ErrorHandlerMapsExceptionsAndLogsThemWithContext()
    {
        var db = TestDb.Settings();
        // A wrong password produces a real MySqlException from the server for the database case.
        db.Password = "falsch";
        var mySqlError = await Assert.ThrowsAsync<MySqlException>(async () =>
        {
            var service = new MySqlConnectorService(new LogService());
            service.Configure(db);
            await using var _ = await service.CreateOpenConnectionAsync();
        });

        // Each case pairs an exception with its expected category and code, and TimeoutException
        // is expected to map to System.
        var cases = new (Exception, ErrorCategory, string)[]
        {
            (new ArgumentException("a"), ErrorCategory.Validation, ErrorCode.Validation),
            (new UnauthorizedAccessException("b"), ErrorCategory.Authorization, ErrorCode.Authorization),
            (new IOException("c"), ErrorCategory.Storage, ErrorCode.Storage),
            (mySqlError, ErrorCategory.Database, ErrorCode.Database),
            (new TimeoutException("d"), ErrorCategory.System, ErrorCode.System),
        };

        foreach (var (exception, category, code) in cases)
        {
            // A new log for each case lets Assert.Single check that Handle writes exactly one
            // entry, prefixed with the context.
            var log = new LogService();
            var error = new ErrorHandler(log).Handle(exception, "Speichern");

            Assert.Equal(category, error.Category);
            Assert.Equal(code, error.Code);
            var entry = Assert.Single(log.Entries);
            Assert.Equal(LogLevel.Error, entry.Level);
            Assert.Equal(code, entry.Code);
            Assert.Equal("Speichern: " + exception.Message, entry.Message);
        }
    }

    [Fact]
    public void HashVerifiesItsOwnPasswordOnly()
    {
        var hash = PasswordHasher.Hash("geheim");
        Assert.True(PasswordHasher.Verify("geheim", hash));
        Assert.False(PasswordHasher.Verify("anders", hash));

        // CryptoService and PasswordHasher must accept each other's hashes in both directions.
        var crypto = new CryptoService();
        var cryptoHash = crypto.HashPassword("geheim");
        Assert.True(PasswordHasher.Verify("geheim", cryptoHash));
        Assert.True(crypto.VerifyPassword("geheim", hash));
        Assert.False(crypto.Verify("anders", cryptoHash));
    }

    [Fact]
    public async Task JsonConfigSavesLoadsAndCreatesTheSettingsFile()
    {
        var config = new JsonConfigService();
        // The settings file under the user's application data folder is deleted first, so
        // LoadOrCreateAsync has to create it.
        var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dorrira", "appsettings.json");
        File.Delete(file);

        var created = await config.LoadOrCreateAsync<AppSettings>();
        Assert.Empty(created.Tenants);
        Assert.True(config.Exists());

        var settings = new AppSettings { SelectedTenant = "bib" };
        // Port 3307 is not the default 3306, so reading it back proves the value was saved.
        settings.Tenants.Add(new TenantModel { Name = "bib", DatabaseSettings = new DatabaseSettings { Host = "h", Port = 3307, Database = "bib", User = "u", Password = "p" } });
        await config.SaveAsync(settings);

        var loaded = await config.LoadAsync<AppSettings>();
        Assert.Equal("bib", loaded!.SelectedTenant);
        var db = Assert.Single(loaded.Tenants).DatabaseSettings;
        Assert.Equal(("h", 3307, "bib", "u", "p"), (db.Host, db.Port, db.Database, db.User, db.Password));
    }

    /// <summary>
    /// DisplayName has to be filled from the display_name column, which tests snake_case mapping.
    /// </summary>
    private class Row
    {
        public int Id { get; set; }
        public string DisplayName { get; set; } = "";
    }

    [Fact]
    public async Task MySqlServiceConnectsExecutesAndMapsSnakeCase()
    {
        var log = new LogService();
        var service = new MySqlConnectorService(log);
        var db = await TestDb.CreateFreshAsync();
        service.Configure(db);
        Assert.True(await service.TestConnectionAsync());

        await service.ExecuteAsync("CREATE TABLE t (id INT PRIMARY KEY, display_name VARCHAR(50))");
        // ExecuteAsync returns the affected row count, here the two inserted rows.
        Assert.Equal(2, await service.ExecuteAsync("INSERT INTO t VALUES (@a, 'Anna'), (@b, 'Bert')", new { a = 1, b = 2 }));

        var rows = await service.QueryAsync<Row>("SELECT * FROM t WHERE id >= @min ORDER BY id", new { min = 1 });
        Assert.Equal(new[] { "Anna", "Bert" }, rows.Select(r => r.DisplayName));
        Assert.Equal(2, (await service.QuerySingleAsync<Row>("SELECT * FROM t WHERE id = @id", new { id = 2 }))!.Id);
        // QuerySingleAsync gives null when no row matches.
        Assert.Null(await service.QuerySingleAsync<Row>("SELECT * FROM t WHERE id = @id", new { id = 9 }));

        // Reconfiguring with a wrong password must make TestConnectionAsync return false and log a
        // database error instead of throwing.
        db.Password = "falsch";
        service.Configure(db);
        Assert.False(await service.TestConnectionAsync());
        Assert.Contains(log.Entries, e => e.Level == LogLevel.Error && e.Category == "Datenbank");
    }
}
