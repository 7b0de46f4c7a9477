/*
 * Drives the UI view models against a database-backed core from TestDb and checks three things:
 * their validation messages, their close callbacks, and what they actually stored. Stored results
 * are read back through the core's services. Failure paths come from pointing the master or tenant
 * connection at settings that cannot connect, after the success path has run on the same core. The
 * update check is the exception: it calls the static update service and then inspects the log file
 * it writes.
 */
using System.Security;
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Services;
using Dorrira.Core.Settings;
using Dorrira.Modules.Books.Models;
using Dorrira.UI.Modules.Settings;
using Dorrira.UI.Services;
using Dorrira.UI.ViewModels;

namespace Dorrira.Tests;

public class UiTests
{
    /// <summary>
    /// Builds the SecureString that the login view model takes, one character at a time, since
    /// SecureString has no constructor that takes a string.
    /// </summary>
    private static SecureString Secure(string text)
    {
        var secure = new SecureString();
        foreach (var c in text) secure.AppendChar(c);
        return secure;
    }

    // Ein Server, der auf diesem Port nicht läuft
    private static DatabaseSettings Unreachable()
    {
        // Keeps host, user, password and database from the test settings and changes only the
        // port, so any failure comes from the connection alone.
        var db = TestDb.Settings();
        db.Port = 1;
        return db;
    }

    [Fact]
    public async Task LoginRefusesEmptyAndWrongPasswordAndClosesOnSuccess()
    {
        var core = await TestDb.StartedCoreAsync();
        var vm = new LoginViewModel(core) { Email = "admin" };
        // Nullable so that null proves CloseAction was never invoked, while true records a
        // successful close.
        bool? closed = null;
        vm.CloseAction = r => closed = r;

        // No password has been set yet, so the empty case must be rejected before any credential
        // check.
        await vm.LoginAsync();
        Assert.Equal("Bitte Passwort eingeben.", vm.ErrorMessage);

        vm.SecurePassword = Secure("falsch");
        await vm.LoginAsync();
        Assert.Equal("Falsches Passwort.", vm.ErrorMessage);
        Assert.Null(closed);

        vm.SecurePassword = Secure(TestDb.Settings().Password);
        await vm.LoginAsync();
        Assert.True(closed);
        // A successful login also sets the current user on the shared auth service.
        Assert.Equal("admin", core.AuthService.CurrentUser!.Email);
    }

    [Fact]
    public async Task CreateUserOverlayRefusesBadInputAndCreatesALoginableUser()
    {
        var core = await TestDb.StartedCoreAsync();
        var vm = new CreateUserOverlayViewModel(UsersTests.NewService(core), core.LogService, core);
        var closed = false;
        vm.CloseAction = () => closed = true;

        vm.Email = "neu@bib.de";
        vm.Password = "eins";
        vm.ConfirmPassword = "zwei";
        await vm.CreateAsync();
        Assert.Equal("Die Passwörter stimmen nicht überein.", vm.ErrorMessage);

        // A whitespace-only email counts as missing, and the passwords now match, so only this
        // check can fail.
        vm.Email = " ";
        vm.ConfirmPassword = "eins";
        await vm.CreateAsync();
        Assert.Equal("Bitte E-Mail und Passwort eingeben.", vm.ErrorMessage);
        Assert.False(closed);

        vm.Email = "neu@bib.de";
        await vm.CreateAsync();
        Assert.True(closed);
        // The created user must pass the real login, which proves the password was stored in a
        // form the auth service accepts.
        Assert.True((await core.AuthService.LoginAsync("neu@bib.de", "eins")).IsSuccess);
    }

    [Fact]
    public async Task ChangePasswordOverlaySetsTheNewPassword()
    {
        var core = await TestDb.StartedCoreAsync();
        var admin = (await core.UserRepository.GetByEmailAsync("admin"))!;
        var vm = new ChangePasswordOverlayViewModel(admin, UsersTests.NewService(core), core.LogService, core)
        {
            NewPassword = "neu",
            ConfirmPassword = "anders"
        };

        await vm.SaveAsync();
        Assert.Equal("Die Passwörter stimmen nicht überein.", vm.ErrorMessage);

        vm.ConfirmPassword = "neu";
        await vm.SaveAsync();
        Assert.True((await core.AuthService.LoginAsync("admin", "neu")).IsSuccess);

        // Swaps the master connection after the successful save, so the same view model now fails
        // and must report this through ErrorMessage instead of throwing.
        core.MasterMySql.Configure(Unreachable());
        await vm.SaveAsync();
        Assert.Equal("Passwort konnte nicht geändert werden.", vm.ErrorMessage);
    }

    [Fact]
    public async Task BorrowOverlayLendsAndReturnsTheBook()
    {
        var core = await TestDb.StartedCoreAsync();
        var service = BooksTests.NewService(core);
        var book = new BookModel { Title = "Leihbuch" };
        await service.AddAsync(book);
        var vm = new BookBorrowOverlayViewModel(book, service, core.LogService, core);

        await vm.BorrowAsync();
        Assert.Equal("Bitte den Namen der ausleihenden Person eingeben.", vm.ErrorMessage);
        // An empty borrower name must not reach the database, so the stored book stays unborrowed.
        Assert.False((await service.GetByIdAsync(book.Id)).IsBorrowed);

        vm.BorrowerName = "Carla";
        await vm.BorrowAsync();
        var lent = await service.GetByIdAsync(book.Id);
        Assert.Equal((true, "Carla"), (lent.IsBorrowed, lent.BorrowedBy));
        // BorrowedAt is expected in local time near now, and the one-minute tolerance absorbs the
        // test's run time.
        Assert.True(Math.Abs((lent.BorrowedAt!.Value - DateTime.Now).TotalMinutes) < 1);

        await vm.ReturnAsync();
        var back = await service.GetByIdAsync(book.Id);
        Assert.Equal((false, null, null), (back.IsBorrowed, back.BorrowedBy, back.BorrowedAt));

        // Datenbank nicht erreichbar: Fehlermeldung, das geteilte Modell bleibt beim gespeicherten Stand
        core.TenantMySql.Configure(Unreachable());
        // Built on the model instance returned by the service, so the later assertion checks that
        // a failed save leaves that in-memory object unchanged.
        var failing = new BookBorrowOverlayViewModel(back, service, core.LogService, core) { BorrowerName = "Dora" };
        await failing.BorrowAsync();
        Assert.Equal("Buch konnte nicht gespeichert werden.", failing.ErrorMessage);
        Assert.Equal((false, null, null), (back.IsBorrowed, back.BorrowedBy, back.BorrowedAt));
    }

    [Fact]
    public async Task UsersViewModelListsUsersAndDisablesALogin()
    {
        var core = await TestDb.StartedCoreAsync();
        var vm = new UsersViewModel(UsersTests.NewService(core), core.LogService);
        await vm.ReloadAsync();

        // Assert.Single also checks that the started core holds only the admin account.
        var admin = Assert.Single(vm.Users);
        await vm.DisableAsync(admin);

        Assert.Equal("Benutzer ist deaktiviert.", (await core.AuthService.LoginAsync("admin", TestDb.Settings().Password)).Error);

        core.MasterMySql.Configure(Unreachable());
        // Errors in the users view model go to the log service rather than out of the call, so the
        // test looks for a matching log entry.
        await vm.ActivateAsync(admin);
        Assert.Contains(core.LogService.Entries, e => e.Message.StartsWith("Fehler beim Aktivieren"));
    }

    [Fact]
    public async Task SettingsSaveWritesTheTenantDatabaseToTheSettingsFile()
    {
        // Uses NewCoreAsync rather than StartedCoreAsync, since the test only reads the settings
        // file back.
        var core = await TestDb.NewCoreAsync();
        var vm = new SettingsViewModel(core.AuthService, UsersTests.NewService(core), new ThemeService(), new UISettingsService(), core.LogService, core)
        {
            TenantHost = "db.local",
            TenantPort = "3310",
            TenantUsername = "bib",
            TenantPassword = "geheim"
        };

        // Executed synchronously and the file is read right after, so the save must be finished by
        // the time Execute returns.
        vm.SaveCommand.Execute(null);

        var saved = (await new JsonConfigService().LoadAsync<AppSettings>())!;
        var db = saved.Tenants.Single(t => t.Name == saved.SelectedTenant).DatabaseSettings;
        // The port is entered as text and must come back as the number 3310, and the database name
        // is expected to equal the selected tenant's name.
        Assert.Equal(("db.local", 3310, "bib", "geheim", core.AppSettings.SelectedTenant), (db.Host, db.Port, db.User, db.Password, db.Database));
    }

    [Fact]
    public async Task UpdateCheckFindsNoNewerVersionOnTheServer()
    {
        var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dorrira", "logs", "update.log");
        // Creates the folder first so File.Delete does not fail on a missing directory, and
        // deleting the file makes it hold only this run's output.
        Directory.CreateDirectory(Path.GetDirectoryName(log)!);
        File.Delete(log);

        await UpdateService.CheckAndApplyUpdatesAsync();

        var text = File.ReadAllText(log);
        // Depends on what the update server currently reports, in this case version 1.0.2 and no
        // newer release.
        Assert.Contains("Server-Version: 1.0.2", text);
        Assert.Contains("Kein Update verfügbar.", text);
    }
}
